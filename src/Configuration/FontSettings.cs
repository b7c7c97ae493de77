/*
 * Holds a font's name, point size and style as XML attributes, copies them from a GDI+ Font or
 * from another instance, and builds either a GDI+ Font or a device TextFormat from them, using a
 * caller-supplied default when the name is empty.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using Ixrodor.Gfx;

namespace Ixrodor.Frontend.Configuration
{
	public sealed class FontSettings : NotifyPropertyChangedImpl
	{
		private string name = "IPA モナー Pゴシック";
		private float size = 12;
		private FontStyle style;

		public FontSettings() { }
		public FontSettings(string name, float size, FontStyle style)
		{
			this.name = name;
			this.size = size;
			this.style = style;
		}

		[XmlAttribute("name")]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		[XmlAttribute("size")]
		public float Size
		{
			get { return size; }
			set { size = value; }
		}
		[XmlAttribute("style")]
		public FontStyle Style
		{
			get { return style; }
			set { style = value; }
		}

		/// <summary>
		/// Takes SizeInPoints, so the stored size is in points whatever unit the Font was created
		/// with.
		/// </summary>
		public void Import(Font font)
		{
			name = font.Name;
			size = font.SizeInPoints;
			style = font.Style;
		}

		public void Import(FontSettings value)
		{
			name = value.name;
			size = value.size;
			style = value.style;
		}

		/// <summary>
		/// With an empty name and a positive size, this returns a copy of defaultFont at the
		/// default's own size and ignores this instance's size and style; a null defaultFont then
		/// gives null.
		/// </summary>
		public Font CreateFont(Font defaultFont)
		{
			// フォント名が指定されていない場合、デフォルトのフォントを使用する。
			if (String.IsNullOrEmpty(name) && size > 0)
			{
				if (defaultFont == null)
					return null;
				return new Font(defaultFont, defaultFont.Style);
			}

			return new Font(name, size, style);
		}

		/// <summary>
		/// Unlike the GDI+ overload, the fallback keeps the default's family and weight but uses
		/// this instance's size.
		/// </summary>
		public TextFormat CreateFont(Device device, TextFormat defaultFont)
		{
			// フォント名が指定されていない場合、デフォルトのフォントを使用する。
			if (String.IsNullOrEmpty(name) && size > 0)
			{
				if (defaultFont == null)
					return null;
				return device.CreateTextFormat(defaultFont.FamilyName, defaultFont.Weight, size);
			}

			// Only the Bold bit maps to a weight, and Italic, Underline and Strikeout are dropped;
			// for example, Bold|Italic becomes FontWeight.Bold.
			var weight = (style & FontStyle.Bold) == 0 ? FontWeight.Normal : FontWeight.Bold;
			return device.CreateTextFormat(name, weight, size);
		}
	}
}

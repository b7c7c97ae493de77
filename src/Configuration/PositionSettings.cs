/*
 * Stores a window's saved position and size as XML attributes, with Int32.MaxValue marking a value
 * that is not set, and lays the set values over a caller's default rectangle. The Rectangle
 * overload does the work. The WPF Rect overload truncates to integers, delegates to it and copies
 * the result back.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Ixrodor.Frontend.Configuration
{
	public class PositionSettings
	{
		[XmlAttribute("x")]
		public int X = Int32.MaxValue;
		[XmlAttribute("y")]
		public int Y = Int32.MaxValue;
		[XmlAttribute("width")]
		public int W = Int32.MaxValue;
		[XmlAttribute("height")]
		public int H = Int32.MaxValue;

		[XmlIgnore]
		public Rectangle Bounds
		{
			set
			{
				X = value.X;
				Y = value.Y;
				W = value.Width;
				H = value.Height;
			}
		}

		/// <summary>
		/// 最も適切な位置・大きさを、引数から計算して返す。
		/// </summary>
		/// <param name="rectangle"></param>
		/// <returns></returns>
		public Rectangle GetProperBounds(Rectangle rectangle)
		{
			// 値更新
			if (X != Int32.MaxValue)
				rectangle.X = X;
			if (Y != Int32.MaxValue)
				rectangle.Y = Y;
			if (W != Int32.MaxValue)
				rectangle.Width = W;
			if (H != Int32.MaxValue)
				rectangle.Height = H;

			// 読み込めない場合、移動する
			var screen = Screen.FromRectangle(rectangle);
			if (screen != null)
				if (!screen.WorkingArea.IntersectsWith(rectangle))
				{
					rectangle = screen.WorkingArea;
					rectangle.Width = 640;
					rectangle.Height = 480;
				}

			return rectangle;
		}

		/// <summary>
		/// 最も適切な位置・大きさを、引数から計算して返す。
		/// </summary>
		/// <param name="rectangle"></param>
		/// <returns></returns>
		public Rect GetProperBounds(Rect rectangle)
		{
			// The casts truncate fractions, so an X of 10.7 becomes 10 before the bounds are
			// checked.
			Rectangle rect = new Rectangle((int)rectangle.X, (int)rectangle.Y, (int)rectangle.Width, (int)rectangle.Height);
			rect = GetProperBounds(rect);
			rectangle.X = rect.X;
			rectangle.Y = rect.Y;
			rectangle.Width = rect.Width;
			rectangle.Height = rect.Height;
			return rectangle;
		}

	}
}

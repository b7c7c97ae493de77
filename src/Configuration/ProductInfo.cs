/*
 * Describes a product for XML serialization. Most properties are written as attributes, Promotions
 * is written as an array element, and BoardUrl is carried through the string BoardUrlText.
 */
using System;
using System.Xml.Serialization;
using Ixrodor.Providers;

namespace Ixrodor.Frontend.Configuration
{
	public class ProductInfo
	{
		[XmlIgnore]
		public Uri BoardUrl { get; set; }

		/// <summary>
		/// Null or empty text maps to a null Uri and back; any other text must be an absolute URI,
		/// since new Uri(string) throws UriFormatException otherwise.
		/// </summary>
		[XmlAttribute("BoardUrl")]
		public string BoardUrlText
		{
			get { return (BoardUrl != null) ? BoardUrl.ToString() : null; }
			set { BoardUrl = String.IsNullOrEmpty(value) ? null : new Uri(value); }
		}

		[XmlAttribute]
		public string IdType { get; set; }

		[XmlAttribute]
		public string ProductId { get; set; }

		[XmlAttribute]
		public string Genre { get; set; }

		[XmlAttribute]
		public string Title { get; set; }

		[XmlAttribute]
		public string Creator { get; set; }

		[XmlAttribute]
		public string ImageUrl { get; set; }

		[XmlAttribute]
		public bool ForAdult { get; set; }

		[XmlAttribute]
		public DateTime LastPromoted { get; set; }

		[XmlArray("Promotions")]
		public PromotionInfo[] Promotions { get; set; }
	}
}

/*
 * Holds a promotion record as plain properties, each written as an XML attribute by XmlSerializer;
 * the class has no logic of its own.
 */
namespace Ixrodor.Frontend.Configuration
{
	using System.Xml.Serialization;
	using System;
	using MISAZO.Utility;

	public class PromotionInfo
	{
		[XmlAttribute]
		public DateTime Timestamp { get; set; }
		[XmlAttribute]
		public string AffiliateUrl { get; set; }
		[XmlAttribute]
		public string AssociateTag { get; set; }
		[XmlAttribute]
		public string ScreenName { get; set; }
		[XmlAttribute]
		public string Comment { get; set; }
		[XmlAttribute]
		public string NodeAssociateTag { get; set; }
	}
}

/*
 * Image tip settings: a maximum size defaulting to 480 by 360 and a transparency that defaults to
 * 0.
 */
using System.Drawing;
using System.Xml.Serialization;

namespace Ixrodor.Frontend.Configuration.Settings
{
	public class ImageTipSettings
	{
		[XmlElement("maximumSize")]
		public Size MaximumSize = new Size(480, 360);
		
		[XmlAttribute("transparency")]
		public float Transparency { get; set; }
	}
}

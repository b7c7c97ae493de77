/*
 * Browse window settings: nested browser settings and an always-in-front flag that defaults to
 * true, on top of the inherited position.
 */
using System;
using System.Xml.Serialization;

namespace Ixrodor.Frontend.Configuration.Settings
{
	public class BrowseWindow : LiveWindow
	{
		[XmlElement("browser")]
		public BrowserSettings Browser = new BrowserSettings();
		
		public BrowseWindow()
		{
			AlwaysInFront = true;
		}
		
		[XmlAttribute("alwaysInFront")]
		public bool AlwaysInFront { get; set; }
		
		/// <summary>
		/// Has no storage of its own; it reads and writes Browser.Colorful.
		/// </summary>
		[XmlAttribute("colorful"), Obsolete]
		public bool Colorful {
			get { return Browser.Colorful; }
			set { Browser.Colorful = value; }
		}
	}
}

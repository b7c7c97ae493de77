/*
 * Base settings for live windows: a position element plus change notification support.
 */
using System.Xml.Serialization;

namespace Ixrodor.Frontend.Configuration.Settings
{
	[XmlType("livewindow")]
	public class LiveWindow : NotifyPropertyChangedImpl
	{
		[XmlElement("position")]
		public PositionSettings Position = new PositionSettings();
	}
}

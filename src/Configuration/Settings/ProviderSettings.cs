/*
 * Groups per-provider settings and holds only the nichannel element.
 */
using System.Xml.Serialization;
using Ixrodor.Frontend.Configuration.Settings.Providers;

namespace Ixrodor.Frontend.Configuration.Settings
{
	[XmlType("provider")]
	public class ProviderSettings
	{
		[XmlElement("nichannel")]
		public NichannelSettings Nichannel = new NichannelSettings();
	}
}

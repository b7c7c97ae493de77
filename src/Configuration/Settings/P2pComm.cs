/*
 * Peer-to-peer communication settings stored as attributes: UPnP usage level, connecting and
 * receiving ports, finished-file saving and the enabled flag, all defaulting to zero or false.
 */
using System.Xml.Serialization;

namespace Ixrodor.Frontend.Configuration.Settings
{
	[XmlType("p2pcomm")]
	public class P2pComm
	{
		[XmlAttribute("UpnpUsage")]
		public int UpnpUsageLevel { get; set; }

		[XmlAttribute("connectingPort")]
		public int ConnectingPort { get; set; }

		[XmlAttribute("receivingPort")]
		public int ReceivingPort { get; set; }

		[XmlAttribute("saveFinishedFiles")]
		public bool SaveFinishedFiles { get; set; }

		/// <summary>
		/// 新しい実況ウィンドウで P2P 連携を行うかどうか。
		/// </summary>
		[XmlAttribute("enabled")]
		public bool Enabled { get; set; }
	}
}

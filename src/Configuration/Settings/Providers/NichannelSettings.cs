/*
 * Holds the XML-stored network settings for Nichannel and derives from them a write timeout as a
 * TimeSpan, a combined Moritapo flag, and optional read and write proxies. The serializer runs the
 * constructor before reading attributes, so its defaults remain for any attribute missing from the
 * file.
 */
using System;
using System.Xml.Serialization;

namespace Ixrodor.Frontend.Configuration.Settings.Providers
{
	[XmlType("Nichannel")]
	public class NichannelSettings
	{
		public NichannelSettings()
		{
			WriteTimeout = 5;
			UseMoritapoToWrite = true;
		}

		/// <summary>
		/// Value is in seconds; the default of 5 yields a five-second TimeSpan below.
		/// </summary>
		[XmlAttribute]
		public int WriteTimeout { get; set; }

		[XmlIgnore]
		public TimeSpan WriteTimeoutAsTimeSpan
		{
			get { return TimeSpan.FromSeconds(WriteTimeout); }
		}

		[XmlAttribute]
		public bool UseWriteProxy { get; set; }

		[XmlAttribute]
		public string WriteProxyHost { get; set; }

		[XmlAttribute]
		public int WriteProxyPort { get; set; }

		[XmlAttribute]
		public bool UseReadProxy { get; set; }

		[XmlAttribute]
		public string ReadProxyHost { get; set; }

		[XmlAttribute]
		public int ReadProxyPort { get; set; }

		[XmlAttribute]
		public string MoritapoId { get; set; }

		[XmlAttribute]
		public string MoritapoPw { get; set; }

		[XmlIgnore]
		public bool UseMoritapo
		{
			// True when Moritapo is used for reading, for writing, or for both.
			get { return (UseMoritapoToRead || UseMoritapoToWrite); }
		}

		[XmlAttribute]
		public bool UseMoritapoToRead { get; set; }

		[XmlAttribute]
		public bool UseMoritapoToWrite { get; set; }

		[XmlIgnore]
		public System.Net.IWebProxy WriteProxy
		{
			get { return GetProxy(UseWriteProxy, WriteProxyHost, WriteProxyPort); }
		}

		[XmlIgnore]
		public System.Net.IWebProxy ReadProxy
		{
			get { return GetProxy(UseReadProxy, ReadProxyHost, ReadProxyPort); }
		}

		static System.Net.IWebProxy GetProxy(bool useProxy, string host, int port)
		{
			// Returns null when the proxy is disabled, the host is null or empty, or the port is
			// 0; if constructing the WebProxy throws, the result is also null.
			if ((!useProxy) || String.IsNullOrEmpty(host) || (port == 0)) return null;
			try { return new System.Net.WebProxy(host, port); }
			catch
			{
				host = null;
				port = 0;
				return null;
			}
		}
	}
}

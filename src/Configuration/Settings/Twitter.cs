/*
 * Twitter stream settings whose AccessInfo and UseHttpsProtocol have no storage of their own. They
 * forward to static members of TwitterService and TwitterClient, so every instance shares them and
 * loading preferences applies them process-wide.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Ixrodor.Providers.Twitter;

namespace Ixrodor.Frontend.Configuration.Settings
{
	public class Twitter
	{
		/// <summary>
		/// Defaults track #nicovideo, with no follow or location filters.
		/// </summary>
		public Twitter()
		{
			Track = "#nicovideo";
			Follow = string.Empty;
			Locations = string.Empty;
		}
		
		public OAuthAccessInfo AccessInfo {
			get { return TwitterService.AccessInfo; }
			set { TwitterService.AccessInfo = value; }
		}
		
		public string Track { get; set; }
		
		public string Follow { get; set; }
		
		public string Locations { get; set; }
		
		public bool UseHttpsProtocol {
			get { return TwitterClient.UseHttpsProtocol; }
			set {
				TwitterClient.UseHttpsProtocol = value;
			}
		}
	}
}

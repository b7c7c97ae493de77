// Stand-in for the Twitter sign-in service's access token (Ixrodor.Providers.Twitter).
// No Twitter account is reached here: the token is made on this machine by OAuthConsumer.
namespace Ixrodor.Providers.Twitter {
    // 連携したアカウントのアクセストークン。preferences.xml に XmlSerializer で保存される
    public class OAuthAccessInfo {
        public OAuthAccessInfo() {
            this.AccessToken = string.Empty;
            this.ScreenName = string.Empty;
        }

        // 空なら未連携
        public string AccessToken { get; set; }

        // アカウントのページに表示する名前
        public string ScreenName { get; set; }
    }
}

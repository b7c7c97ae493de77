// Stand-in for the Twitter sign-in service's entry point (Ixrodor.Providers.Twitter).
// Its consumer sends the user to an authorization page on this machine.
using System.Configuration;

namespace Ixrodor.Providers.Twitter {
    public static class TwitterService {
        private static OAuthAccessInfo accessInfo = new OAuthAccessInfo();

        // 認証ページの URL (App.config の TwitterAuthorizeUrl)
        public static string AuthorizeUrl = ConfigurationManager.AppSettings["TwitterAuthorizeUrl"];

        // 連携中のアカウント。未連携なら AccessToken が空 (null にはならない)
        public static OAuthAccessInfo AccessInfo {
            get { return accessInfo; }
            set { accessInfo = value ?? new OAuthAccessInfo(); }
        }

        public static OAuthConsumer CreateConsumer() {
            return new OAuthConsumer(AuthorizeUrl);
        }
    }
}

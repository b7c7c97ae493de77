// Stand-in for the Twitter sign-in service's request token (Ixrodor.Providers.Twitter).
// The authorization page it points at is on this machine (appSettings "TwitterAuthorizeUrl").
namespace Ixrodor.Providers.Twitter {
    // リクエストトークンと、PIN を受け取るための認証ページの URL
    public class OAuthRequestInfo {
        public OAuthRequestInfo(string requestToken, string requestUrl) {
            this.RequestToken = requestToken;
            this.RequestUrl = requestUrl;
        }

        public string RequestToken { get; private set; }

        public string RequestUrl { get; private set; }
    }
}

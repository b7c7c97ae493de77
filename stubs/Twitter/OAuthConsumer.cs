// Stand-in for the Twitter sign-in service's OAuth consumer (Ixrodor.Providers.Twitter).
// Request tokens are made at random here, and a PIN is exchanged for an access token made from
// the request token and the PIN, without asking any server.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Ixrodor.Providers.Twitter {
    public class OAuthConsumer {
        private readonly string authorizeUrl;

        public OAuthConsumer(string authorizeUrl) {
            this.authorizeUrl = authorizeUrl;
        }

        // 新しいリクエストトークンを作り、認証ページの URL を添えて返す
        public OAuthRequestInfo GetRequestToken() {
            var bytes = new byte[16];
            using (var random = new RNGCryptoServiceProvider()) {
                random.GetBytes(bytes);
            }
            var token = ToHex(bytes);
            var separator = this.authorizeUrl.Contains("?") ? "&" : "?";
            return new OAuthRequestInfo(token, this.authorizeUrl + separator + "oauth_token=" + Uri.EscapeDataString(token));
        }

        // PIN をアクセストークンに換える。リクエストトークンが無い・PIN が空なら拒否する
        public OAuthAccessInfo GetAccessToken(OAuthRequestInfo requestInfo, string pin) {
            if (requestInfo == null || string.IsNullOrEmpty(pin)) {
                throw new KeyNotFoundException("request token or PIN is missing");
            }
            byte[] hash;
            using (var sha = SHA256.Create()) {
                hash = sha.ComputeHash(Encoding.UTF8.GetBytes(requestInfo.RequestToken + ":" + pin));
            }
            return new OAuthAccessInfo {
                AccessToken = ToHex(hash),
                ScreenName = "user" + pin,
            };
        }

        private static string ToHex(byte[] bytes) {
            var builder = new StringBuilder(bytes.Length * 2);
            foreach (var b in bytes) {
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }
    }
}

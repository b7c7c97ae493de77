/*
 * Network helpers: finding URLs in text, repairing truncated schemes, and fetching the latest
 * version string over HTTP through CreateRequest, so the read proxy is used. LatestVersionUrl is
 * read from App.config once, when the class is first used.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Ixrodor {
    public static class NetUtility {
        // "ttp://" や "tp://" のように頭の欠けたものも拾う
        private static readonly Regex urlPattern = new Regex(@"(h?t?tps?|ftp)://[-_.!~*'()a-zA-Z0-9;/?:@&=+$,%#]+", RegexOptions.IgnoreCase);

        static NetUtility() {
            LatestVersionUrl = ConfigurationManager.AppSettings["LatestVersionUrl"];
        }

        // 最新版の番号を置いたテキストのアドレス (App.config の LatestVersionUrl)
        public static string LatestVersionUrl { get; set; }

        // 最新版の番号 ("1.2.3.4")。読めなければ null
        public static string GetLatestApplicationVersion() {
            // Only WebException and IOException turn into null; an unset LatestVersionUrl makes
            // new Uri throw, and that exception reaches the caller.
            try {
                using (var response = CreateRequest(LatestVersionUrl).GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.ASCII)) {
                    return reader.ReadToEnd().Trim();
                }
            }
            catch (WebException) {
                return null;
            }
            catch (IOException) {
                return null;
            }
        }

        public static MatchCollection MatchUrl(string text) {
            return urlPattern.Matches(text);
        }

        // 頭の欠けたスキーム ("ttp://"、"tp://"、"ttps://") を補う
        public static string SupplyUrlScheme(string url) {
            var m = Regex.Match(url, @"^(h?t?tp)(s?)://", RegexOptions.IgnoreCase);
            if (!m.Success) {
                return url;
            }
            return "http" + m.Groups[2].Value + url.Substring(m.Groups[1].Length + m.Groups[2].Length);
        }

        // 読み込み用のプロキシを通す要求
        internal static HttpWebRequest CreateRequest(string url) {
            return CreateRequest(new Uri(url));
        }

        internal static HttpWebRequest CreateRequest(Uri url) {
            var request = (HttpWebRequest) WebRequest.Create(url);
            request.Proxy = ProxyUtil.ReadProxy;
            return request;
        }
    }
}

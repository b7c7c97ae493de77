/*
 * Handles board-style servers on any host. TryParseUrl recognises thread and board paths without
 * checking the host. ReadArticleList downloads and parses the board's subject.txt. Post builds a
 * Shift_JIS form for bbs.cgi, sends it with the session's cookie container and returns the
 * response body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Ixrodor.Providers {
    // 2ch 形式のサーバ。どのホストのスレッド・板の URL も扱う
    internal class NichannelService : Service {
        public static readonly NichannelService Instance = new NichannelService();

        /// <summary>
        /// Thread path: "/test/read.cgi/BOARD/KEY" followed by "/" or the end. Anything after that
        /// slash, such as a range, is ignored.
        /// </summary>
        private static readonly Regex threadUrlPattern = new Regex(@"^/test/read\.cgi/(?<board>[A-Za-z0-9_]+)/(?<key>\d+)(/|$)", RegexOptions.ExplicitCapture);
        /// <summary>
        /// Board path: a single segment with an optional trailing slash. The reserved "test"
        /// segment is rejected below.
        /// </summary>
        private static readonly Regex boardUrlPattern = new Regex(@"^/(?<board>[A-Za-z0-9_]+)/?$", RegexOptions.ExplicitCapture);
        /// <summary>
        /// The title is lazy and the count must reach the end of the line, so the last "(N)" is the
        /// count. "1.dat&lt;&gt;A (2) B (30)" gives title "A (2) B" and count 30.
        /// </summary>
        private static readonly Regex subjectPattern = new Regex(@"^(?<key>\d+)\.dat<>(?<title>.*?)\s*\((?<count>\d+)\)\s*$", RegexOptions.ExplicitCapture);
        private static readonly DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private NichannelService() {
        }

        public override string Domain {
            get { return "2ch.net"; }
        }

        internal override bool TryParseUrl(Uri uri, out BoardDesc? boardDesc, out ArticleDesc? articleDesc) {
            boardDesc = null;
            articleDesc = null;
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) {
                return false;
            }
            // Authority keeps a non-default port, so boards on different ports get different keys.
            var host = uri.Authority;
            var m = threadUrlPattern.Match(uri.AbsolutePath);
            if (m.Success) {
                var board = new BoardKey(host, m.Groups["board"].Value);
                var key = new ArticleKey(board, m.Groups["key"].Value);
                boardDesc = new BoardDesc(board);
                articleDesc = new ArticleDesc(key);
                return true;
            }
            m = boardUrlPattern.Match(uri.AbsolutePath);
            if (m.Success && m.Groups["board"].Value != "test") {
                var board = new BoardKey(host, m.Groups["board"].Value);
                boardDesc = new BoardDesc(board);
                return true;
            }
            return false;
        }

        // subject.txt を読む: 一行一スレッド "KEY.dat<>TITLE (COUNT)"
        internal override ArticleInfo[] ReadArticleList(Board board) {
            var url = new Uri(board.Key.PermanentUrl, "subject.txt");
            var result = new List<ArticleInfo>();
            using (var response = NetUtility.CreateRequest(url).GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), NichannelUtil.Encoding)) {
                string line;
                while ((line = reader.ReadLine()) != null) {
                    var m = subjectPattern.Match(line);
                    // Lines that do not match are skipped silently instead of failing the whole
                    // list.
                    if (m.Success) {
                        var key = new ArticleKey(board.Key, m.Groups["key"].Value);
                        var title = WebUtility.HtmlDecode(m.Groups["title"].Value);
                        result.Add(new ArticleInfo(board, key, title, int.Parse(m.Groups["count"].Value)));
                    }
                }
            }
            return result.ToArray();
        }

        internal override Article CreateArticle(ArticleDesc desc) {
            return new Article(this, desc, 1000);
        }

        // bbs.cgi にフォームを Shift_JIS で送る
        internal override string Post(PostingSession session, HttpPostingContext context, TimeSpan timeout, IWebProxy proxy) {
            var key = session.ArticleDesc.Key;
            // Whole seconds since the Unix epoch in UTC.
            var time = (long) (Chronos.UtcNow - unixEpoch).TotalSeconds;
            var form = new StringBuilder();
            form.Append("bbs=").Append(Encode(key.Board.Name));
            form.Append("&key=").Append(Encode(key.Name));
            form.Append("&time=").Append(time);
            // The typed name, including any "#key", is sent so the server can compute the trip.
            form.Append("&FROM=").Append(Encode(session.TypedAuthor));
            form.Append("&mail=").Append(Encode(session.Mail));
            form.Append("&MESSAGE=").Append(Encode(String.Join("\n", session.Body)));
            form.Append("&submit=").Append(Encode("書き込む"));
            // After percent-encoding, every character is ASCII, so ASCII bytes give the exact
            // request body.
            var data = Encoding.ASCII.GetBytes(form.ToString());

            var request = (HttpWebRequest) WebRequest.Create("http://" + key.Board.Host + "/test/bbs.cgi");
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.Referer = "http://" + key.Board.Host + "/test/read.cgi/" + key.Board.Name + "/" + key.Name + "/";
            // Sharing the context's container lets cookies set by one response go with the next
            // post.
            request.CookieContainer = context.Cookies;
            request.Proxy = proxy;
            request.Timeout = (int) timeout.TotalMilliseconds;
            // The same limit applies to each read and write on the stream, in addition to the
            // overall request timeout.
            request.ReadWriteTimeout = request.Timeout;
            // Must be set before GetRequestStream; the body is then written in one call.
            request.ContentLength = data.Length;
            using (var stream = request.GetRequestStream()) {
                stream.Write(data, 0, data.Length);
            }
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), NichannelUtil.Encoding)) {
                return reader.ReadToEnd();
            }
        }

        private static string Encode(string value) {
            // Null becomes an empty field, so every form key is always present.
            return HttpUtility.UrlEncode(value ?? "", NichannelUtil.Encoding);
        }
    }
}

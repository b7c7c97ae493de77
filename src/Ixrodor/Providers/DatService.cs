/*
 * Replays recorded comments as threads on a single fixed board. RegisterDataSet stores comments
 * under a serial key and returns a thread URL. TryParseUrl, ReadArticleList and CreateArticle
 * resolve that URL from the in-memory table without network access. ReleaseDataSet removes the
 * entry and tells the base service to forget the article. The table is static and locked on every
 * access, and posting always throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace Ixrodor.Providers {
    // 記録したコメントをスレッドのように再生するサービス。データセットは playdat.ixrodor.jp の URL で登録され、
    // Service.ParseUrl はそれをネットワークを使わずに解決する
    public class DatService : Service {
        internal static readonly DatService Instance = new DatService();

        private const string Host = "playdat.ixrodor.jp";
        private const string BoardName = "play";
        /// <summary>
        /// Matches only paths on this board, such as "/test/read.cgi/play/3/"; the key must be all
        /// digits.
        /// </summary>
        private static readonly Regex threadUrlPattern = new Regex(@"^/test/read\.cgi/" + BoardName + @"/(?<key>\d+)/?$", RegexOptions.ExplicitCapture);
        private static readonly BoardKey boardKey = new BoardKey(Host, BoardName);

        private static readonly Dictionary<string, DataSet> dataSets = new Dictionary<string, DataSet>();
        private static int serial;
        /// <summary>
        /// volatile because it is written on the thread that creates the article and read on the UI
        /// thread.
        /// </summary>
        private static volatile DatArticlePlayer lastPlayer;

        private DatService() {
        }

        // 最後に再生を始めた再生器
        public static DatArticlePlayer LastPlayer {
            get { return lastPlayer; }
            set { lastPlayer = value; }
        }

        // コメントを登録し、それを再生するスレッドの URL を返す。epoch は再生の開始時刻 (UTC)
        public static Uri RegisterDataSet(CommentContents[] comments, DateTime epoch) {
            lock (dataSets) {
                // Keys are "1", "2", … in registration order and are never reused, even after a
                // release.
                var key = (++serial).ToString();
                dataSets.Add(key, new DataSet { Comments = comments, Epoch = epoch });
                return new Uri("http://" + Host + "/test/read.cgi/" + BoardName + "/" + key + "/");
            }
        }

        public static void ReleaseDataSet(Uri url) {
            var m = threadUrlPattern.Match(url.AbsolutePath);
            if (!m.Success) {
                return;
            }
            lock (dataSets) {
                dataSets.Remove(m.Groups["key"].Value);
            }
            // Forgetting the article makes a later lookup of the same URL find nothing, instead of
            // a stale player.
            Instance.ForgetArticle(new ArticleKey(boardKey, m.Groups["key"].Value));
        }

        public override string Domain {
            get { return Host; }
        }

        internal override bool TryParseUrl(Uri uri, out BoardDesc? boardDesc, out ArticleDesc? articleDesc) {
            boardDesc = null;
            articleDesc = null;
            // Returning false only for other hosts lets other services try the URL.
            if (!String.Equals(uri.Host, Host, StringComparison.OrdinalIgnoreCase)) {
                return false;
            }
            // このサービスのアドレスは、解放されたデータセットのものでもほかのサービスに渡さない
            var m = threadUrlPattern.Match(uri.AbsolutePath);
            if (m.Success) {
                lock (dataSets) {
                    if (!dataSets.ContainsKey(m.Groups["key"].Value)) {
                        // Returns true with both outputs null: a released or unknown key is
                        // claimed by this service but resolves to nothing.
                        return true;
                    }
                }
                var key = new ArticleKey(boardKey, m.Groups["key"].Value);
                articleDesc = new ArticleDesc(key);
            } else if (uri.AbsolutePath.Trim('/') != BoardName) {
                // Any path on this host other than a thread or the board itself is also claimed,
                // with both outputs null.
                return true;
            }
            boardDesc = new BoardDesc(boardKey);
            return true;
        }

        // 登録されているデータセット
        internal override ArticleInfo[] ReadArticleList(Board board) {
            lock (dataSets) {
                return dataSets.Select(pair => {
                    var key = new ArticleKey(boardKey, pair.Key);
                    var article = FindArticle(key);
                    // The title is null until an article for that key has been created; the count
                    // is the number of registered comments, including undated ones.
                    return new ArticleInfo(board, key, article != null ? article.Title : null, pair.Value.Comments.Length);
                }).ToArray();
            }
        }

        internal override Article CreateArticle(ArticleDesc desc) {
            DataSet dataSet;
            lock (dataSets) {
                // Fails for a key released between parsing and creation.
                if (!dataSets.TryGetValue(desc.Key.Name, out dataSet)) {
                    throw new ArgumentException("登録されていないデータセットです: " + desc.Key);
                }
            }
            return new DatArticle(this, desc, dataSet.Comments, dataSet.Epoch);
        }

        public override CommentContents ExtractCommectContents(ArticleKey key, Comment comment) {
            var article = FindArticle(key) as DatArticle;
            var contents = article != null ? article.ExtractContents(comment) : null;
            // Comments not found in a DatArticle fall back to the base class's handling.
            return contents ?? base.ExtractCommectContents(key, comment);
        }

        internal override string Post(PostingSession session, HttpPostingContext context, TimeSpan timeout, IWebProxy proxy) {
            throw new InvalidOperationException("記録ストリームには書き込めません。");
        }

        private class DataSet {
            public CommentContents[] Comments;
            public DateTime Epoch;
        }
    }
}

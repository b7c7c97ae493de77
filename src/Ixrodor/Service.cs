/*
 * Maps a board or thread URL to the service that handles it, and keeps one Board per board key and
 * one Article per thread key for each service instance. ParseUrl and SearchArticle ask DatService,
 * then NichannelService, and stop at the first that answers. GetBoard and GetArticle create an
 * object on the first request and return the same instance afterwards. ForgetArticle drops a
 * thread so that the next GetArticle builds a fresh one through CreateArticle.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Ixrodor.Providers;

namespace Ixrodor {
    // 掲示板のサービス (2ch 形式のサーバ、DAT 再生): URL の解析、板とスレッドの取得、コメントの解析、書き込み
    public abstract class Service {
        // 各サービスは自分の静的初期化の中でここを通りうるので、その都度集める
        private static Service[] Services {
            // The order of this array is the order in which ParseUrl and SearchArticle ask
            // services, and the first match wins.
            get { return new Service[] { DatService.Instance, NichannelService.Instance }; }
        }

        /// <summary>
        /// Each dictionary is used as its own lock, and every read and write below goes through a
        /// lock on it.
        /// </summary>
        private readonly Dictionary<BoardKey, Board> boards = new Dictionary<BoardKey, Board>();
        private readonly Dictionary<ArticleKey, Article> articles = new Dictionary<ArticleKey, Article>();

        public abstract string Domain { get; }

        // スレッドか板の URL を解析し、それを扱うサービスを返す。どのサービスのものでもなければ null
        public static Service ParseUrl(string url, out BoardDesc? boardDesc, out ArticleDesc? articleDesc) {
            boardDesc = null;
            articleDesc = null;
            Uri uri;
            // Input is trimmed and passed through NetUtility.SupplyUrlScheme before it is parsed
            // as an absolute URI. A null or unparsable string returns null with both descriptors
            // null.
            if (url == null || !Uri.TryCreate(NetUtility.SupplyUrlScheme(url.Trim()), UriKind.Absolute, out uri)) {
                return null;
            }
            foreach (var service in Services) {
                if (service.TryParseUrl(uri, out boardDesc, out articleDesc)) {
                    return service;
                }
            }
            return null;
        }

        // どれかのサービスで開かれているスレッドを探す
        public static Article SearchArticle(ArticleKey key) {
            foreach (var service in Services) {
                var article = service.FindArticle(key);
                if (article != null) {
                    return article;
                }
            }
            return null;
        }

        // 板を返す (板ごとに一つ)
        public Board GetBoard(BoardDesc desc) {
            lock (this.boards) {
                Board board;
                if (!this.boards.TryGetValue(desc.Key, out board)) {
                    board = new Board(this, desc);
                    this.boards.Add(desc.Key, board);
                }
                return board;
            }
        }

        // スレッドを返す (スレッドごとに一つ)
        public Article GetArticle(ArticleDesc desc) {
            lock (this.articles) {
                Article article;
                if (!this.articles.TryGetValue(desc.Key, out article)) {
                    // CreateArticle runs while the articles lock is held, so concurrent callers
                    // for the same key wait and then receive the one instance created here.
                    article = CreateArticle(desc);
                    this.articles.Add(desc.Key, article);
                }
                return article;
            }
        }

        // 開かれているスレッドを返す。無ければ null
        public Article FindArticle(ArticleKey key) {
            lock (this.articles) {
                Article article;
                return this.articles.TryGetValue(key, out article) ? article : null;
            }
        }

        /// <summary>
        /// The default ignores key and parses the comment with NichannelUtil. A service can
        /// override it to make use of the thread key.
        /// </summary>
        public virtual CommentContents ExtractCommectContents(ArticleKey key, Comment comment) {
            return NichannelUtil.ExtractCommectContents(comment);
        }

        public PostingSession CreatePostingSession(ArticleDesc desc, string author, string mail, string[] body) {
            return new PostingSession(this, desc, author, mail, body);
        }

        /// <summary>
        /// Removing the key does not touch the Article itself. Afterwards FindArticle returns null
        /// for it, and GetArticle creates a new instance.
        /// </summary>
        internal void ForgetArticle(ArticleKey key) {
            lock (this.articles) {
                this.articles.Remove(key);
            }
        }

        internal abstract bool TryParseUrl(Uri uri, out BoardDesc? boardDesc, out ArticleDesc? articleDesc);

        // 板のスレッド一覧を読む
        internal abstract ArticleInfo[] ReadArticleList(Board board);

        internal abstract Article CreateArticle(ArticleDesc desc);

        // 書き込みを送り、サーバの応答を返す
        internal abstract string Post(PostingSession session, HttpPostingContext context, TimeSpan timeout, IWebProxy proxy);
    }
}

/*
 * Holds one pending post: the target thread, the name, mail and body lines as the user typed them,
 * and a display Author derived from the name. PostMessage hands the session to the owning Service,
 * which builds and sends the request.
 */
using System;
using System.Net;

namespace Ixrodor {
    // 一回の書き込み
    public class PostingSession {
        private readonly Service service;

        internal PostingSession(Service service, ArticleDesc desc, string author, string mail, string[] body) {
            this.service = service;
            this.ArticleDesc = desc;
            this.TypedAuthor = author ?? "";
            // "名前#キー" のトリップはサーバがキーから作るので、戻ってくるまで分からない (null)
            // 空の名前はサーバが板の既定の名前 (名無しさん等) にするので、これも戻ってくるまで分からない (null)
            var sharp = this.TypedAuthor.IndexOf('#');
            var name = sharp >= 0 ? this.TypedAuthor.Substring(0, sharp) : this.TypedAuthor;
            // Examples: "abc#key" gives "abc"; "#key" or "  " gives null. Spaces around a
            // non-blank name are kept.
            this.Author = name.Trim().Length > 0 ? name : null;
            this.Mail = mail ?? "";
            this.Body = body;
        }

        public ArticleDesc ArticleDesc { get; private set; }
        // 名前欄 (トリップのキーを除く)。空なら null
        public string Author { get; private set; }
        public string Trip { get; private set; }
        public string Mail { get; private set; }
        public string[] Body { get; private set; }

        // 入力されたままの名前欄
        internal string TypedAuthor { get; private set; }

        // 書き込みを送り、サーバの応答 (HTML) を返す。クッキーは context に残る
        public string PostMessage(HttpPostingContext context, TimeSpan timeout, IWebProxy proxy) {
            // The service reads TypedAuthor, not Author, so the "#key" part still reaches the
            // server.
            return this.service.Post(this, context, timeout, proxy);
        }
    }
}

/*
 * Identifies a thread by board key and thread name, with value equality and a text form that Parse
 * reads back.
 */
using System;

namespace Ixrodor {
    // スレッドの識別子: 板とスレッドのキー。ToString() と Parse() は対になる ("host/board/key")
    public struct ArticleKey : IEquatable<ArticleKey> {
        /// <summary>
        /// The default value: an empty board key and a null name.
        /// </summary>
        public static readonly ArticleKey Invalid = new ArticleKey();

        private readonly BoardKey board;
        private readonly string name;

        public ArticleKey(BoardKey board, string name) {
            this.board = board;
            this.name = name;
        }

        public BoardKey Board {
            get { return this.board; }
        }

        public string Name {
            get { return this.name; }
        }

        public static ArticleKey Parse(string text) {
            if (text == null) {
                throw new ArgumentNullException("text");
            }
            // WebBrowser は相対の href を about: に対して解決して返す ("about:host/board/key")
            if (text.StartsWith("about:", StringComparison.Ordinal)) {
                text = text.Substring("about:".Length);
            }
            // Slashes at both ends are dropped first, so "/host/board/123/" gives host, board and
            // 123. An empty board part or thread part is rejected, but an empty host is not.
            var parts = text.Trim('/').Split('/');
            if (parts.Length != 3 || parts[1].Length == 0 || parts[2].Length == 0) {
                throw new FormatException("invalid article key: " + text);
            }
            return new ArticleKey(new BoardKey(parts[0], parts[1]), parts[2]);
        }

        public bool Equals(ArticleKey other) {
            // Hosts compare without case through BoardKey; thread names compare exactly.
            return this.board.Equals(other.board) && this.name == other.name;
        }

        public override bool Equals(object obj) {
            return obj is ArticleKey && Equals((ArticleKey) obj);
        }

        public override int GetHashCode() {
            // A null name hashes as empty, so Invalid can be used as a key.
            return this.board.GetHashCode() ^ (this.name ?? "").GetHashCode();
        }

        public override string ToString() {
            return this.board.Host + "/" + this.board.Name + "/" + this.name;
        }

        public static bool operator ==(ArticleKey a, ArticleKey b) {
            return a.Equals(b);
        }

        public static bool operator !=(ArticleKey a, ArticleKey b) {
            return !a.Equals(b);
        }
    }
}

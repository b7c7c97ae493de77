/*
 * Wraps an ArticleKey as the descriptor Service.GetArticle takes.
 */
namespace Ixrodor {
    // スレッドの記述子 (Service.ParseUrl が返し、書き込みにも使う)
    public struct ArticleDesc {
        private readonly ArticleKey key;

        internal ArticleDesc(ArticleKey key) {
            this.key = key;
        }

        public ArticleKey Key {
            get { return this.key; }
        }
    }
}

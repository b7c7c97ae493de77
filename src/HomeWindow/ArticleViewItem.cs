/*
 * Wraps a board and one of its articles as a list row. Read-only properties pass through the
 * article's key name, title and comment count for display.
 */
namespace Ixrodor.Frontend.HomeWindow {
    // 掲示板用表示リストビュー
    public class ArticleViewItem {
        private readonly Board board;
        private readonly ArticleInfo article;

        public ArticleViewItem(Board board, ArticleInfo article) {
            this.board = board;
            this.article = article;
        }

        public Board Board {
            get {
                return board;
            }
        }

        public ArticleInfo Article {
            get {
                return article;
            }
        }

        public string Name {
            get {
                return article.Key.Name;
            }
        }

        public string Title {
            get {
                return article.Title;
            }
        }

        public string CommentCount {
            get {
                // A negative count is shown as a dash, so -1 gives "-" while 25 gives "25".
                if (article.CommentCount < 0) {
                    return "-";
                }
                return article.CommentCount.ToString();
            }
        }
    }
}

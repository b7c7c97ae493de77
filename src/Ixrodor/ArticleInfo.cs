/*
 * One thread-list entry, which it can turn into the service's Article for its key.
 */
namespace Ixrodor {
    // スレッド一覧の一項目。CommentCount が負なら不明
    public class ArticleInfo {
        private readonly Board board;

        internal ArticleInfo(Board board, ArticleKey key, string title, int commentCount) {
            this.board = board;
            this.Key = key;
            this.Title = title;
            this.CommentCount = commentCount;
        }

        public ArticleKey Key { get; private set; }
        public string Title { get; private set; }
        public int CommentCount { get; private set; }

        // そのスレッドの Article (キーごとに一つ)
        public Article GetArticle() {
            var article = this.board.Service.GetArticle(new ArticleDesc(this.Key));
            // The list title is used only when the Article has none, so a title already read from
            // the DAT survives.
            if (article.Title == null) {
                article.Title = this.Title;
            }
            return article;
        }
    }
}

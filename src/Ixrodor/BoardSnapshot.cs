/*
 * One read of a board's thread list, held as an array of entries.
 */
namespace Ixrodor {
    // ある時点の板のスレッド一覧 (subject.txt の順: 最近書き込まれたものが先)
    public class BoardSnapshot {
        internal BoardSnapshot(ArticleInfo[] articleCollection) {
            this.ArticleCollection = articleCollection;
        }

        public ArticleInfo[] ArticleCollection { get; private set; }
    }
}

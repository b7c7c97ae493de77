namespace Ixrodor.Providers {
    // ThreadManager が選んだ候補のスレッド
    public class MonitoringArticle {
        internal MonitoringArticle(ArticleInfo info, int lastCommentNumber) {
            this.Info = info;
            this.LastCommentNumber = lastCommentNumber;
        }

        public ArticleInfo Info { get; private set; }

        /// <summary>
        /// Key and Title are read through Info, so they always agree with it.
        /// </summary>
        public ArticleKey Key {
            get { return this.Info.Key; }
        }

        public string Title {
            get { return this.Info.Title; }
        }

        public int LastCommentNumber { get; private set; }
    }
}

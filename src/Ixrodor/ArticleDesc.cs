using System;

namespace Ixrodor {
    // スレッドの記述子 (Service.ParseUrl が返し、書き込みにも使う)
    public struct ArticleDesc {
        private readonly ArticleKey key;
        private readonly Uri webEntityUrl;

        internal ArticleDesc(ArticleKey key, Uri webEntityUrl) {
            this.key = key;
            this.webEntityUrl = webEntityUrl;
        }

        public ArticleKey Key {
            get { return this.key; }
        }

        // スレッドのページの URL
        public Uri WebEntityUrl {
            get { return this.webEntityUrl; }
        }
    }
}

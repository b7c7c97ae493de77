using System;

namespace Ixrodor {
    // 板の記述子 (Service.ParseUrl が返す)
    public struct BoardDesc {
        private readonly BoardKey key;
        private readonly Uri webEntityUrl;

        internal BoardDesc(BoardKey key, Uri webEntityUrl) {
            this.key = key;
            this.webEntityUrl = webEntityUrl;
        }

        public BoardKey Key {
            get { return this.key; }
        }

        // 板のページの URL
        public Uri WebEntityUrl {
            get { return this.webEntityUrl; }
        }
    }
}

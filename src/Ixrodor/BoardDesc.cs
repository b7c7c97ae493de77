/*
 * Wraps a BoardKey as the descriptor Service.GetBoard takes, and exposes the board page address.
 */
using System;

namespace Ixrodor {
    // 板の記述子 (Service.ParseUrl が返す)
    public struct BoardDesc {
        private readonly BoardKey key;

        internal BoardDesc(BoardKey key) {
            this.key = key;
        }

        public BoardKey Key {
            get { return this.key; }
        }

        // 板のページの URL
        public Uri WebEntityUrl {
            get { return this.key.PermanentUrl; }
        }
    }
}

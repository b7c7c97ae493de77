/*
 * Immutable holder for the board array produced by one Provider fetch.
 */
namespace Ixrodor {
    // プロバイダの板一覧
    public class ProviderSnapshot {
        internal ProviderSnapshot(BoardInfo[] boardCollection) {
            this.BoardCollection = boardCollection;
        }

        public BoardInfo[] BoardCollection { get; private set; }
    }
}

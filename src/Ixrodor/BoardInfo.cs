/*
 * A board-menu entry that yields the service's Board for its descriptor.
 */
namespace Ixrodor {
    // 板一覧の一項目
    public class BoardInfo {
        private readonly Service service;

        internal BoardInfo(Service service, string title, string group, BoardDesc desc) {
            this.service = service;
            this.Title = title;
            this.Group = group;
            this.Desc = desc;
        }

        public string Title { get; private set; }
        public string Group { get; private set; }
        public BoardDesc Desc { get; private set; }

        public Board GetBoard() {
            var board = this.service.GetBoard(this.Desc);
            // Overwrites the title on every call, so the board shows the menu name instead of its
            // bare name.
            board.Title = this.Title;
            return board;
        }
    }
}

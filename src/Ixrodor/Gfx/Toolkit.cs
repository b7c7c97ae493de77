/*
 * Holds one font and five brushes handed in by its creator and returns them unchanged through
 * read-only properties; nothing here creates them. Release disposes all six but leaves the fields
 * set, so nobody may use the properties after Release.
 */
namespace Ixrodor.Gfx {
    // デバイスで共有するフォントとブラシ。デバイスが破棄するので、使う側は破棄しない
    public class Toolkit {
        private readonly TextFormat messageFont;
        private readonly Brush blackBrush;
        private readonly Brush whiteBrush;
        private readonly Brush dgrayBrush;
        private readonly Brush blueBrush;
        private readonly Brush redBrush;

        public Toolkit(TextFormat messageFont, Brush blackBrush, Brush whiteBrush, Brush dgrayBrush, Brush blueBrush, Brush redBrush) {
            this.messageFont = messageFont;
            this.blackBrush = blackBrush;
            this.whiteBrush = whiteBrush;
            this.dgrayBrush = dgrayBrush;
            this.blueBrush = blueBrush;
            this.redBrush = redBrush;
        }

        public TextFormat MessageFont {
            get { return this.messageFont; }
        }

        public Brush BlackBrush {
            get { return this.blackBrush; }
        }

        public Brush WhiteBrush {
            get { return this.whiteBrush; }
        }

        public Brush DGrayBrush {
            get { return this.dgrayBrush; }
        }

        public Brush BlueBrush {
            get { return this.blueBrush; }
        }

        public Brush RedBrush {
            get { return this.redBrush; }
        }

        // デバイスの破棄から呼ばれる
        internal void Release() {
            this.messageFont.Dispose();
            this.blackBrush.Dispose();
            this.whiteBrush.Dispose();
            this.dgrayBrush.Dispose();
            this.blueBrush.Dispose();
            this.redBrush.Dispose();
        }
    }
}

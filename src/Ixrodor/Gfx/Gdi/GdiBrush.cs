/*
 * Wraps a GDI+ SolidBrush. Native is used for fills, and Color builds the edge pen in
 * DrawEdgedText.
 */
using System.Drawing;

namespace Ixrodor.Gfx.Gdi {
    internal sealed class GdiBrush : Brush {
        private readonly SolidBrush brush;

        public GdiBrush(Color color) {
            this.brush = new SolidBrush(color);
        }

        internal SolidBrush Native {
            get { return this.brush; }
        }

        internal Color Color {
            get { return this.brush.Color; }
        }

        public override void Dispose() {
            this.brush.Dispose();
        }
    }
}

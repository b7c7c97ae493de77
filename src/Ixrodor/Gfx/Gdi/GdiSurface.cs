/*
 * Opens one Graphics on a canvas bitmap for the surface's lifetime. Contexts from BeginDraw draw
 * through it, and brushes and textures come from here. Dispose frees the shared brushes and then
 * the Graphics.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace Ixrodor.Gfx.Gdi {
    internal sealed class GdiSurface : Surface {
        private readonly Toolkit toolkit;
        private readonly Graphics graphics;
        private readonly Dictionary<Color, GdiBrush> sharedBrushes = new Dictionary<Color, GdiBrush>();

        public GdiSurface(Toolkit toolkit, Bitmap target) {
            this.toolkit = toolkit;
            this.graphics = Graphics.FromImage(target);
        }

        public override Toolkit Toolkit {
            get { return this.toolkit; }
        }

        // キャンバスのビットマップをそのまま描く (描く時点の内容が出る)
        public override Texture CreateTexture(Canvas canvas) {
            // No copy is made: the canvas bitmap itself is wrapped, with false passed where the
            // copying overload passes true.
            return new GdiTexture(((GdiCanvas) canvas).Bitmap, false);
        }

        // ビットマップは他のスレッドでも使われうるので、乗算済みアルファの複製を作る
        public override Texture CreateTexture(Bitmap bitmap) {
            // The copy is always premultiplied ARGB, whatever the source format, and is drawn
            // pixel for pixel at full size.
            var copy = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppPArgb);
            // Other code that locks the same bitmap is kept out while it is read.
            lock (bitmap) {
                using (var g = Graphics.FromImage(copy)) {
                    g.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel);
                }
            }
            return new GdiTexture(copy, true);
        }

        public override Context BeginDraw() {
            // Each context saves and restores the shared Graphics state, so contexts should be
            // disposed innermost first.
            return new GdiContext(this.graphics);
        }

        public override Brush CreateBrush(Color color) {
            // The caller owns and disposes this brush.
            return new GdiBrush(color);
        }

        /// <summary>
        /// One brush per color, reused across calls and disposed with the surface, so callers must
        /// not dispose it.
        /// </summary>
        public override Brush CreateSharedBrush(Color color) {
            lock (this.sharedBrushes) {
                GdiBrush brush;
                if (!this.sharedBrushes.TryGetValue(color, out brush)) {
                    brush = new GdiBrush(color);
                    this.sharedBrushes.Add(color, brush);
                }
                return brush;
            }
        }

        public override void Dispose() {
            lock (this.sharedBrushes) {
                foreach (var brush in this.sharedBrushes.Values) {
                    brush.Dispose();
                }
                this.sharedBrushes.Clear();
            }
            this.graphics.Dispose();
        }
    }
}

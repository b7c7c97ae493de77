/*
 * GdiSurface.BeginDraw creates this over the surface's Graphics. The constructor saves the
 * Graphics state and sets antialiased, bilinear, half-pixel-offset drawing, and Dispose restores
 * the saved state. Brushes, formats and textures are cast to their Gdi types, so only objects from
 * the GDI device work here.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace Ixrodor.Gfx.Gdi {
    // Graphics への描画。終わるとグラフィックスの状態を始めの時に戻す
    internal sealed class GdiContext : Context {
        private readonly Graphics graphics;
        private readonly GraphicsState state;
        private bool asciiArtCompatible;

        public GdiContext(Graphics graphics) {
            this.graphics = graphics;
            // Saved before the settings below so Dispose returns the Graphics to its earlier
            // state, including any transforms set later.
            this.state = graphics.Save();
            // 透明なキャンバスに描くので ClearType は使えない
            this.graphics.CompositingMode = CompositingMode.SourceOver;
            this.graphics.SmoothingMode = SmoothingMode.AntiAlias;
            this.graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            this.graphics.InterpolationMode = InterpolationMode.Bilinear;
            this.graphics.PixelOffsetMode = PixelOffsetMode.Half;
        }

        // アスキーアートでは字幅をピクセル格子に合わせ、作者の環境と同じ字幅で並べる
        public override bool AsciiArtCompatible {
            get { return this.asciiArtCompatible; }
            set {
                this.asciiArtCompatible = value;
                // GridFit snaps glyph widths to whole pixels, which changes text width compared
                // with plain AntiAlias.
                this.graphics.TextRenderingHint = value ? TextRenderingHint.AntiAliasGridFit : TextRenderingHint.AntiAlias;
            }
        }

        public override void Clear() {
            this.graphics.Clear(Color.Transparent);
        }

        public override void Fill(Brush brush, Rectangle rect) {
            var mode = this.graphics.CompositingMode;
            // SourceCopy writes the brush color, alpha included, instead of blending. For example,
            // a half-transparent fill over opaque pixels leaves them half transparent. The
            // previous mode is restored right after.
            this.graphics.CompositingMode = CompositingMode.SourceCopy;
            this.graphics.FillRectangle(((GdiBrush) brush).Native, rect);
            this.graphics.CompositingMode = mode;
        }

        public override void FillRectangle(Brush brush, Rectangle rect) {
            this.graphics.FillRectangle(((GdiBrush) brush).Native, rect);
        }

        public override void DrawString(string text, TextFormat format, Brush brush, float x, float y) {
            var f = (GdiTextFormat) format;
            this.graphics.DrawString(text, f.Font, ((GdiBrush) brush).Native, x, y, f.Format);
        }

        // 文字の輪郭を太さ delta * 2 のペンでなぞり、その上を塗る
        public override void DrawEdgedText(string text, TextFormat format, Brush brush, Brush edge, float x, float y, float delta) {
            var f = (GdiTextFormat) format;
            // GraphicsPath takes the em size in drawing units, so points are turned into pixels:
            // 12 pt at 96 dpi gives 16.
            float emSize = f.Font.SizeInPoints * this.graphics.DpiY / 72f;
            using (var path = new GraphicsPath()) {
                path.AddString(text, f.Font.FontFamily, (int) f.Font.Style, emSize, new PointF(x, y), f.Format);
                // The pen is centred on the outline, so a width of delta shows outside the glyphs,
                // and the fill drawn afterwards covers the inner half. Example: delta 1 gives a
                // 2-pixel pen and a 1-pixel visible edge. Round joins keep sharp corners from
                // growing spikes.
                using (var pen = new Pen(((GdiBrush) edge).Color, delta * 2)) {
                    pen.LineJoin = LineJoin.Round;
                    this.graphics.DrawPath(pen, path);
                }
                this.graphics.FillPath(((GdiBrush) brush).Native, path);
            }
        }

        public override void DrawImage(Texture texture, float x, float y, float width, float height) {
            this.graphics.DrawImage(((GdiTexture) texture).Image, new RectangleF(x, y, width, height));
        }

        public override void DrawImage(Texture texture, Rectangle dest, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit unit, float alpha) {
            var image = ((GdiTexture) texture).Image;
            // Example: alpha 0.5 goes through a color matrix that halves each pixel's opacity.
            // Alpha 0 or less draws nothing, and 1 or more skips the matrix.
            if (alpha <= 0f) {
                return;
            }
            if (alpha >= 1f) {
                this.graphics.DrawImage(image, dest, srcX, srcY, srcWidth, srcHeight, unit);
                return;
            }
            // A new ColorMatrix is the identity, so only alpha changes.
            var matrix = new ColorMatrix();
            matrix.Matrix33 = alpha;
            using (var attributes = new ImageAttributes()) {
                attributes.SetColorMatrix(matrix);
                this.graphics.DrawImage(image, dest, srcX, srcY, srcWidth, srcHeight, unit, attributes);
            }
        }

        public override void DrawImageUnscaled(Texture texture, Rectangle dest) {
            var image = ((GdiTexture) texture).Image;
            // Example: dest 100x50 with an 80x60 image draws the image's top-left 80x50 pixels at
            // the same size.
            int width = System.Math.Min(dest.Width, image.Width);
            int height = System.Math.Min(dest.Height, image.Height);
            if (width <= 0 || height <= 0) {
                return;
            }
            this.graphics.DrawImage(image, new Rectangle(dest.X, dest.Y, width, height), 0, 0, width, height, GraphicsUnit.Pixel);
        }

        public override void DrawTexture(Texture texture, Rectangle source, Rectangle target, float alpha) {
            // The source rectangle is read in pixels.
            this.DrawImage(texture, target, source.X, source.Y, source.Width, source.Height, GraphicsUnit.Pixel, alpha);
        }

        /// <summary>
        /// Example: with Origin (10, 20), a later draw at (0, 0) lands at (10, 20) until more
        /// transforms are added.
        /// </summary>
        public override void ResetTransform() {
            this.graphics.ResetTransform();
            this.graphics.TranslateTransform(this.Origin.X, this.Origin.Y);
        }

        public override void ScaleTransform(float sx, float sy) {
            this.graphics.ScaleTransform(sx, sy);
        }

        public override void TranslateTransform(float dx, float dy) {
            this.graphics.TranslateTransform(dx, dy);
        }

        public override void Dispose() {
            // Restores the state but leaves the Graphics open, since the surface owns and disposes
            // it.
            this.graphics.Restore(this.state);
        }
    }
}

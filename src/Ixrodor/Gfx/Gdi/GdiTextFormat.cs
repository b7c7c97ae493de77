/*
 * Holds a GDI+ font and a typographic StringFormat, which GdiContext uses for drawing and
 * MeasureText uses for measuring, plus a line height worked out once at creation. Measuring goes
 * through one shared 1x1 bitmap's Graphics, which is locked on each use.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Ixrodor.Gfx.Gdi {
    // GDI+ のフォント。測る時も描く時も同じ StringFormat を使い、大きさと描画を一致させる
    internal sealed class GdiTextFormat : TextFormat {
        // 測るための 96 dpi のグラフィックス (キャンバスと同じ解像度)
        private static readonly Bitmap measureBitmap = new Bitmap(1, 1, PixelFormat.Format32bppPArgb);
        private static readonly Graphics measureGraphics = Graphics.FromImage(measureBitmap);

        private readonly string familyName;
        private readonly FontWeight weight;
        private readonly Font font;
        private readonly StringFormat format;
        private readonly int height;

        public GdiTextFormat(string familyName, FontWeight weight, float sizeInPoints) {
            this.familyName = familyName;
            this.weight = weight;
            // Weights of 700 and up are bold; anything lower, such as 600, is regular.
            var style = weight >= FontWeight.Bold ? FontStyle.Bold : FontStyle.Regular;
            this.font = new Font(familyName, sizeInPoints, style, GraphicsUnit.Point);
            // Cloned so that adding flags leaves the shared GenericTypographic instance alone.
            // With these flags, trailing spaces are measured, lines never wrap and drawing is not
            // clipped to a layout box.
            this.format = (StringFormat) StringFormat.GenericTypographic.Clone();
            this.format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
            lock (measureGraphics) {
                // Line height in pixels, rounded up: 18.4 becomes 19.
                this.height = (int) Math.Ceiling(this.font.GetHeight(measureGraphics));
            }
        }

        internal Font Font {
            get { return this.font; }
        }

        internal StringFormat Format {
            get { return this.format; }
        }

        public override string FamilyName {
            get { return this.familyName; }
        }

        public override FontWeight Weight {
            get { return this.weight; }
        }

        public override float SizeInPoints {
            get { return this.font.SizeInPoints; }
        }

        public override int Height {
            get { return this.height; }
        }

        public override SizeF MeasureText(string text, float maxWidth, float maxHeight) {
            SizeF size;
            lock (measureGraphics) {
                // Measured from the origin with no layout box, so the width is the full
                // single-line width before clamping.
                size = measureGraphics.MeasureString(text, this.font, PointF.Empty, this.format);
            }
            // 改行で終わる文字列や空行も行の高さで数える
            if (size.Height < this.height) {
                size.Height = this.height;
            }
            // Example: text measuring 500x19 with limits of 300 and 100 returns 300x19.
            return new SizeF(Math.Min(size.Width, maxWidth), Math.Min(size.Height, maxHeight));
        }

        public override void Dispose() {
            this.font.Dispose();
            this.format.Dispose();
        }
    }
}

/*
 * Makes GDI+ canvases that all share one Toolkit. The toolkit is built here from the system
 * message-box font family in bold 12 pt and five solid brushes, and Dispose calls its Release.
 */
using System;
using System.Drawing;

namespace Ixrodor.Gfx.Gdi {
    // System.Drawing (GDI+) で描くデバイス
    public class GdiDevice : Device {
        private readonly Toolkit toolkit;

        public GdiDevice() {
            string family;
            // SystemFonts は呼ぶたびに新しい Font を作る
            using (var font = SystemFonts.MessageBoxFont) {
                family = font.FontFamily.Name;
            }
            this.toolkit = new Toolkit(
                new GdiTextFormat(family, FontWeight.Bold, 12f),
                new GdiBrush(Color.Black),
                new GdiBrush(Color.White),
                new GdiBrush(Color.DarkGray),
                new GdiBrush(Color.Blue),
                new GdiBrush(Color.Red));
        }

        public override Toolkit Toolkit {
            get { return this.toolkit; }
        }

        public override TextFormat CreateTextFormat(string familyName, FontWeight weight, float sizeInPoints) {
            return new GdiTextFormat(familyName, weight, sizeInPoints);
        }

        public override Canvas CreateCanvas(int width, int height) {
            return new GdiCanvas(this.toolkit, width, height);
        }

        public override void Dispose() {
            this.toolkit.Release();
        }
    }
}

using System.Drawing;
using System.Drawing.Imaging;

namespace Ixrodor.Gfx.Gdi {
    // 乗算済みアルファの 32 bit ビットマップ
    internal sealed class GdiCanvas : Canvas {
        private readonly Toolkit toolkit;
        private readonly Bitmap bitmap;

        public GdiCanvas(Toolkit toolkit, int width, int height) {
            this.toolkit = toolkit;
            this.bitmap = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
        }

        internal Bitmap Bitmap {
            get { return this.bitmap; }
        }

        public override Size Size {
            get { return this.bitmap.Size; }
        }

        public override Surface CreateSurface() {
            return new GdiSurface(this.toolkit, this.bitmap);
        }

        public override void Dispose() {
            this.bitmap.Dispose();
        }
    }
}

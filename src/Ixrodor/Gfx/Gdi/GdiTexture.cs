/*
 * Wraps a GDI+ Bitmap as a Texture. Width and height come straight from the bitmap, and Dispose
 * releases the bitmap only when the texture was created as its owner, so a caller that keeps its
 * own bitmap passes false and disposes it itself.
 */
using System.Drawing;

namespace Ixrodor.Gfx.Gdi {
    internal sealed class GdiTexture : Texture {
        private readonly Bitmap image;
        private readonly bool owned;

        // owned が true ならテクスチャの破棄で画像も破棄する
        public GdiTexture(Bitmap image, bool owned) {
            this.image = image;
            this.owned = owned;
        }

        /// <summary>
        /// Exposes the wrapped bitmap to code inside the assembly; once an owning texture is
        /// disposed, this bitmap is disposed too.
        /// </summary>
        internal Bitmap Image {
            get { return this.image; }
        }

        public override int Width {
            get { return this.image.Width; }
        }

        public override int Height {
            get { return this.image.Height; }
        }

        public override void Dispose() {
            if (this.owned) {
                this.image.Dispose();
            }
        }
    }
}

using System;
using System.Drawing;

namespace Ixrodor.Gfx {
    // デバイスのオフスクリーン ビットマップ。CreateSurface() で描画先を開く
    public abstract class Canvas : IDisposable {
        public abstract Size Size { get; }

        public abstract Surface CreateSurface();

        public abstract void Dispose();
    }
}

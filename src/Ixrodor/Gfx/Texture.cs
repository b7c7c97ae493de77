/*
 * Abstract image placed on a surface, with a pixel size and a need for disposal.
 */
using System;

namespace Ixrodor.Gfx {
    // サーフェスに載せた画像
    public abstract class Texture : IDisposable {
        public abstract int Width { get; }

        public abstract int Height { get; }

        public abstract void Dispose();
    }
}

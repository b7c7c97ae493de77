/*
 * Solid-color brush that a surface hands out; disposing it releases it.
 */
using System;

namespace Ixrodor.Gfx {
    // サーフェスの単色ブラシ
    public abstract class Brush : IDisposable {
        public abstract void Dispose();
    }
}

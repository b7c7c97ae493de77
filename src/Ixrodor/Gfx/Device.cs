using System;

namespace Ixrodor.Gfx {
    // 描画デバイス: フォントとオフスクリーンのキャンバスを作る
    public abstract class Device : IDisposable {
        /// <summary>
        /// Shared defaults handed to every canvas and surface of this device.
        /// </summary>
        public abstract Toolkit Toolkit { get; }

        public abstract TextFormat CreateTextFormat(string familyName, FontWeight weight, float sizeInPoints);

        /// <summary>
        /// Canvases made here can be pooled in BitmapCache, which reuses them by exact size.
        /// </summary>
        public abstract Canvas CreateCanvas(int width, int height);

        public abstract void Dispose();
    }
}

/*
 * Abstract drawing target that hands out textures, brushes and a drawing context. The float
 * overload of CreateBrush converts its components to bytes and forwards to the Color overload, so
 * implementations only supply the Color version.
 */
using System;
using System.Drawing;

namespace Ixrodor.Gfx {
    // キャンバスに結びついた描画先。テクスチャとブラシを作り、BeginDraw() で描画を始める
    public abstract class Surface : IDisposable {
        public abstract Toolkit Toolkit { get; }

        // キャンバスの現在の内容を写したテクスチャ
        public abstract Texture CreateTexture(Canvas canvas);

        public abstract Texture CreateTexture(Bitmap bitmap);

        public abstract Context BeginDraw();

        public abstract Brush CreateBrush(Color color);

        // 各成分は 0 から 1
        public Brush CreateBrush(float a, float r, float g, float b) {
            return this.CreateBrush(Color.FromArgb(ToByte(a), ToByte(r), ToByte(g), ToByte(b)));
        }

        // サーフェスが持ち続けるブラシ。サーフェスの破棄で破棄されるので、使う側は破棄しない
        public abstract Brush CreateSharedBrush(Color color);

        public abstract void Dispose();

        /// <summary>
        /// Clamps to 0..1 before scaling, so out-of-range input saturates: 1.2 gives 255 and -0.3
        /// gives 0, while 0.5 gives 127.5, which Math.Round's default to-even rounding turns into
        /// 128.
        /// </summary>
        private static int ToByte(float value) {
            return (int) Math.Round(Math.Max(0f, Math.Min(1f, value)) * 255f);
        }
    }
}

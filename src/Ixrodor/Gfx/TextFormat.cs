/*
 * Abstract font handle that reports its family, weight, point size and line height, and measures
 * text; the one-argument MeasureText forwards with infinite limits, so no limit applies.
 */
using System;
using System.Drawing;

namespace Ixrodor.Gfx {
    // デバイスのフォント
    public abstract class TextFormat : IDisposable {
        public abstract string FamilyName { get; }

        public abstract FontWeight Weight { get; }

        public abstract float SizeInPoints { get; }

        // 一行の高さ (ピクセル)
        public abstract int Height { get; }

        public SizeF MeasureText(string text) {
            return this.MeasureText(text, float.PositiveInfinity, float.PositiveInfinity);
        }

        // 折り返しなしで測った大きさを、maxWidth × maxHeight で切り詰めて返す
        public abstract SizeF MeasureText(string text, float maxWidth, float maxHeight);

        public abstract void Dispose();
    }
}

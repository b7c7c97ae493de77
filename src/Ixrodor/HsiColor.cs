/*
 * Stores alpha, hue in degrees, and saturation and intensity as fractions from 0 to 1. It converts
 * back to RGB with the sector formulas of the HSI model and clamps each channel into a byte;
 * HsiColorConverter builds the values from an RGB Color.
 */
using System;
using System.Drawing;

namespace Ixrodor {
    /// <summary>
    /// 色相 (H: 0 から 360 度)・彩度 (S)・明度 (I) で表した色。S と I は 0 から 255 の尺度です。
    /// 内部は実数で持つので、色相を変えなければ元の RGB に戻ります。
    /// </summary>
    public struct HsiColor {
        private int a;
        private double h;
        private double s;
        private double i;

        internal HsiColor(int a, double h, double s, double i) {
            this.a = a;
            this.h = h;
            this.s = s;
            this.i = i;
        }

        public int H {
            // The getter rounds before wrapping, so 359.6 reads as 0; the setter also wraps
            // negatives, so -30 is stored as 330.
            get { return (int) Math.Round(this.h) % 360; }
            set { this.h = ((value % 360) + 360) % 360; }
        }

        // 不透明な色を作る
        public static HsiColor FromAhsi(int h, int s, int i) {
            // s and i are divided by 255 into the internal fractions, and the hue goes through the
            // H setter so out-of-range degrees are wrapped.
            var color = new HsiColor(255, 0, s / 255.0, i / 255.0);
            color.H = h;
            return color;
        }

        public Color ToRgbColor() {
            double r, g, b;
            // In each 120-degree sector one channel sits at the minimum i(1-s) and one comes from
            // High. The third is 3i minus the other two, so the mean of r, g and b stays i; with s
            // = 0 all three equal i.
            double low = this.i * (1 - this.s);
            if (this.h < 120) {
                b = low;
                r = this.High(this.h);
                g = 3 * this.i - (r + b);
            } else if (this.h < 240) {
                r = low;
                g = this.High(this.h - 120);
                b = 3 * this.i - (r + g);
            } else {
                g = low;
                b = this.High(this.h - 240);
                r = 3 * this.i - (g + b);
            }
            return Color.FromArgb(this.a, ToByte(r), ToByte(g), ToByte(b));
        }

        private double High(double hue) {
            double rad = hue * Math.PI / 180;
            return this.i * (1 + this.s * Math.Cos(rad) / Math.Cos(Math.PI / 3 - rad));
        }

        /// <summary>
        /// The formulas can leave 0..1 for bright saturated colors, so the value is clamped before
        /// scaling to a byte.
        /// </summary>
        private static int ToByte(double value) {
            return (int) Math.Round(Math.Max(0, Math.Min(1, value)) * 255);
        }
    }
}

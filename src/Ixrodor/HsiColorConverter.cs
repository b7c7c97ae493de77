/*
 * Converts an RGB Color into HsiColor fractions using the geometric HSI formulas, keeping alpha as
 * it is.
 */
using System;
using System.Drawing;

namespace Ixrodor {
    public static class HsiColorConverter {
        public static HsiColor ToHsiColor(Color color) {
            double r = color.R / 255.0;
            double g = color.G / 255.0;
            double b = color.B / 255.0;
            double i = (r + g + b) / 3;
            // Black has no defined saturation, so i == 0 gives 0 instead of dividing by zero.
            double s = i == 0 ? 0 : 1 - Math.Min(r, Math.Min(g, b)) / i;
            double h = 0;
            // den is zero only when r, g and b are equal (grays), and then hue stays 0.
            double den = Math.Sqrt((r - g) * (r - g) + (r - b) * (g - b));
            if (den > 0) {
                // Rounding can push the ratio slightly past ±1, where Acos returns NaN, so it is
                // clamped. For pure blue the ratio is -0.5, which gives 120 degrees, and b > g
                // then reflects it to 240.
                double cos = Math.Max(-1, Math.Min(1, ((r - g) + (r - b)) / 2 / den));
                h = Math.Acos(cos) * 180 / Math.PI;
                if (b > g) {
                    h = 360 - h;
                }
            }
            return new HsiColor(color.A, h, s, i);
        }
    }
}

using System.Drawing;

namespace Ixrodor {
    // System.Drawing.Color の拡張メソッド
    public static class ColorExtensions {
        // RGB 値のみ(アルファチャンネル無し)に変換した値を int 型で得る
        public static int ToRgb(this Color self) {
            // Drops the alpha byte; for example, opaque red 0xFFFF0000 becomes 0xFF0000.
            return self.ToArgb() & 0xFFFFFF;
        }

        // RGB 値のみ(アルファチャンネル無し)を16進数表記で得る
        public static string ToRgbHex(this Color self) {
            // Always six uppercase hex digits, zero padded; for example, pure blue gives "0000FF".
            return ToRgb(self).ToString("X6");
        }
    }
}

/*
 * Splits a window message's LParam into signed 16-bit x and y, so points left of or above the
 * primary monitor come out negative.
 */
using System;

namespace Ixrodor.Win32 {
    // windowsx.h のマクロ
    public static class Windowsx {
        // LPARAM の下位ワードを符号付きで取り出す (マルチモニタの負の座標に対応)
        public static int GET_X_LPARAM(System.Windows.Forms.Message m) {
            return (short) (m.LParam.ToInt64() & 0xFFFF);
        }

        public static int GET_Y_LPARAM(System.Windows.Forms.Message m) {
            return (short) ((m.LParam.ToInt64() >> 16) & 0xFFFF);
        }
    }
}

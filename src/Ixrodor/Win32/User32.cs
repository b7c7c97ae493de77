/*
 * Declares user32 window functions, constants and structures for window placement, Z order, hit
 * testing and layered windows. WindowFromPoint builds on GetTopWindow, GetWindow and GetWindowRect
 * to find a top-level window under a screen point by walking the Z order.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Ixrodor.Win32 {
    // user32.dll の宣言
    public static class User32 {
        public const int SW_SHOWNOACTIVATE = 4;

        /// <summary>
        /// SWP flags combine with OR. SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE (0x13) leaves size
        /// and position alone, so SetWindowPos changes only the Z order and does not activate the
        /// window.
        /// </summary>
        public const uint SWP_NOSIZE = 0x01;
        public const uint SWP_NOMOVE = 0x02;
        public const uint SWP_NOACTIVATE = 0x10;

        /// <summary>
        /// These are values for the hwndInsertAfter argument of SetWindowPos. HWND_TOPMOST and
        /// HWND_NOTOPMOST move a window into and out of the topmost band.
        /// </summary>
        public static readonly IntPtr HWND_TOP = IntPtr.Zero;
        public static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        public static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);

        /// <summary>
        /// This GetWindow command steps to the window below in Z order, and WindowFromPoint walks
        /// the windows with it.
        /// </summary>
        public const uint GW_HWNDNEXT = 2;

        /// <summary>
        /// A window needs this extended style before UpdateLayeredWindow can draw it.
        /// </summary>
        public const int WS_EX_LAYERED = 0x80000;
        public const int WM_NCHITTEST = 0x84;
        /// <summary>
        /// A message number from WM_MOUSEFIRST to WM_MOUSELAST inclusive is a mouse message.
        /// </summary>
        public const int WM_MOUSEFIRST = 0x200;
        public const int WM_MOUSELAST = 0x20E;
        public const int HTCLIENT = 1;
        // WM_NCHITTEST の枠の値 (大きさを変える)
        public const int HTLEFT = 10;
        public const int HTRIGHT = 11;
        public const int HTTOP = 12;
        public const int HTTOPLEFT = 13;
        public const int HTTOPRIGHT = 14;
        public const int HTBOTTOM = 15;
        public const int HTBOTTOMLEFT = 16;
        public const int HTBOTTOMRIGHT = 17;

        /// <summary>
        /// ULW_ALPHA goes with a BLENDFUNCTION, while ULW_COLORKEY uses crKey as the transparent
        /// colour instead.
        /// </summary>
        public const int ULW_COLORKEY = 0x01;
        public const int ULW_ALPHA = 0x02;
        public const byte AC_SRC_OVER = 0x00;
        public const byte AC_SRC_ALPHA = 0x01;

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT {
            public int X;
            public int Y;

            public POINT(int x, int y) {
                this.X = x;
                this.Y = y;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SIZE {
            public int CX;
            public int CY;

            public SIZE(int cx, int cy) {
                this.CX = cx;
                this.CY = cy;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// The structure is four bytes with no padding. For per-pixel alpha, set BlendOp to
        /// AC_SRC_OVER, SourceConstantAlpha to 255 and AlphaFormat to AC_SRC_ALPHA.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BLENDFUNCTION {
            public byte BlendOp;
            public byte BlendFlags;
            public byte SourceConstantAlpha;
            public byte AlphaFormat;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWindowVisible(IntPtr hwnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hwnd, int cmdShow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindowAsync(IntPtr hwnd, int cmdShow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter, int x, int y, int cx, int cy, uint flags);

        [DllImport("user32.dll")]
        public static extern IntPtr GetTopWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindow(IntPtr hwnd, uint cmd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetWindowRect(IntPtr hwnd, out RECT rect);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

        /// <summary>
        /// pptDst is an IntPtr so that IntPtr.Zero can be passed to keep the window where it is.
        /// SetLastError lets Marshal.GetLastWin32Error report a failure.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, IntPtr pptDst, ref SIZE psize,
            IntPtr hdcSrc, ref POINT pptSrc, int crKey, ref BLENDFUNCTION pblend, int flags);

        /// <summary>
        /// 画面上の点 (x, y) を含むトップレベルウィンドウを Z オーダーの上から順に調べ、
        /// predicate が true を返した最初のウィンドウを返します。見つからなければ IntPtr.Zero です。
        /// </summary>
        public static IntPtr WindowFromPoint(int x, int y, Func<IntPtr, bool> predicate) {
            // GetTopWindow(IntPtr.Zero) yields the topmost child of the desktop, and each step
            // moves one window down until none is left.
            for (IntPtr hwnd = GetTopWindow(IntPtr.Zero); hwnd != IntPtr.Zero; hwnd = GetWindow(hwnd, GW_HWNDNEXT)) {
                RECT rect;
                // A window whose rectangle can't be read is skipped rather than treated as a
                // match.
                if (!GetWindowRect(hwnd, out rect)) {
                    continue;
                }
                // Right and bottom edges are exclusive. Hidden windows are not excluded here, so
                // the predicate decides, for example with IsWindowVisible.
                if (x < rect.Left || x >= rect.Right || y < rect.Top || y >= rect.Bottom) {
                    continue;
                }
                if (predicate(hwnd)) {
                    return hwnd;
                }
            }
            return IntPtr.Zero;
        }
    }
}

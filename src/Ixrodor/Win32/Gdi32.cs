/*
 * Declares GDI calls for memory device contexts. A DC from CreateCompatibleDC is released with
 * DeleteDC, and SelectObject returns the object that was selected before.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixrodor.Win32 {
    // gdi32.dll の宣言
    public static class Gdi32 {
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr obj);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteObject(IntPtr obj);
    }
}

/*
 * Borderless window marked WS_EX_LAYERED whose picture is pushed from the animator's thread
 * through UpdateLayer. The UI thread keeps lock-protected copies of the bounds and handle so that
 * thread can read them without touching the control. Hit tests and mouse input go to the root
 * Visualet first and fall back to normal form handling when it declines them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixrodor.Visualite;
using Ixrodor.Win32;

namespace Ixrodor.Overlay {
    /// <summary>
    /// 枠の無い、画素ごとのアルファを持つウィンドウ (レイヤード ウィンドウ)。内容は OverlayAnimator が
    /// UpdateLayeredWindow で描き、マウスの当たり判定とメッセージは Visualet の木に任せます。
    /// </summary>
    public class LayeredForm : Form {
        /// <summary>
        /// Root of the Visualet tree; it receives hit tests, mouse messages and double clicks.
        /// </summary>
        private readonly Visualet motherlet;
        private readonly object boundsLock = new object();
        /// <summary>
        /// Copied under boundsLock on the UI thread at construction and on every move and resize.
        /// </summary>
        private Rectangle cachedBounds;
        private IntPtr cachedHandle;

        public LayeredForm(Visualet motherlet) {
            this.motherlet = motherlet;
            this.FormBorderStyle = FormBorderStyle.None;
            // Fills the copy once so it is valid before the first move or resize event.
            this.UpdateCachedBounds();
        }

        protected override CreateParams CreateParams {
            get {
                var cp = base.CreateParams;
                cp.ExStyle |= User32.WS_EX_LAYERED;
                return cp;
            }
        }

        // 他のスレッドから読める、最後に知った画面上の位置と大きさ
        public Rectangle CachedBounds {
            get {
                lock (this.boundsLock) {
                    return this.cachedBounds;
                }
            }
        }

        // 他のスレッドから読めるウィンドウ ハンドル。作られる前と壊れた後は IntPtr.Zero
        internal IntPtr CachedHandle {
            get {
                lock (this.boundsLock) {
                    return this.cachedHandle;
                }
            }
        }

        private void UpdateCachedBounds() {
            var bounds = this.Bounds;
            lock (this.boundsLock) {
                this.cachedBounds = bounds;
            }
        }

        protected override void OnHandleCreated(EventArgs e) {
            lock (this.boundsLock) {
                // Stored before calling base, so the render thread can read the handle by the time
                // HandleCreated handlers run.
                this.cachedHandle = this.Handle;
            }
            base.OnHandleCreated(e);
        }

        protected override void OnHandleDestroyed(EventArgs e) {
            lock (this.boundsLock) {
                this.cachedHandle = IntPtr.Zero;
            }
            base.OnHandleDestroyed(e);
        }

        protected override void OnMove(EventArgs e) {
            this.UpdateCachedBounds();
            base.OnMove(e);
        }

        protected override void OnResize(EventArgs e) {
            this.UpdateCachedBounds();
            base.OnResize(e);
        }

        // 中身は UpdateLayeredWindow で出すので背景は塗らない
        protected override void OnPaintBackground(PaintEventArgs e) {
        }

        protected override void WndProc(ref System.Windows.Forms.Message m) {
            if (m.Msg == User32.WM_NCHITTEST) {
                // Runs the default hit test first and asks the tree only when Windows reports the
                // client area. A nonzero code from HitTest replaces the result, and zero keeps
                // HTCLIENT. WM_NCHITTEST carries screen coordinates, hence PointToClient.
                base.WndProc(ref m);
                if (m.Result.ToInt64() == User32.HTCLIENT) {
                    var pos = this.PointToClient(new Point(Windowsx.GET_X_LPARAM(m), Windowsx.GET_Y_LPARAM(m)));
                    int code = this.motherlet.HitTest(pos.X, pos.Y);
                    if (code != 0) {
                        m.Result = new IntPtr(code);
                    }
                }
                return;
            }
            if (m.Msg >= User32.WM_MOUSEFIRST && m.Msg <= User32.WM_MOUSELAST) {
                // マウス メッセージの座標はクライアント座標
                if (this.motherlet.ProcessMouseMessage(this, Windowsx.GET_X_LPARAM(m), Windowsx.GET_Y_LPARAM(m), ref m)) {
                    return;
                }
            }
            base.WndProc(ref m);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e) {
            // The tree gets double clicks first; base raises MouseDoubleClick only when the tree
            // returns false.
            if (!this.motherlet.OnMouseDoubleClick(this, e.X, e.Y, e.Button)) {
                base.OnMouseDoubleClick(e);
            }
        }

        /// <summary>
        /// ビットマップをウィンドウの内容にします。alpha が false なら、透明な所を色キーで抜きます。
        /// 描画スレッドから呼ばれます。
        /// </summary>
        internal void UpdateLayer(Bitmap bitmap, bool alpha) {
            // Reads the cached handle because Handle must not be read off the UI thread; before
            // the window is created or after it is destroyed, nothing is drawn.
            IntPtr hwnd = this.CachedHandle;
            if (hwnd == IntPtr.Zero) {
                return;
            }
            // This color key is the background GetHbitmap fills transparent pixels with, and also
            // the key UpdateLayeredWindow cuts out when alpha is off.
            var key = Color.FromArgb(1, 0, 1);
            IntPtr screenDC = User32.GetDC(IntPtr.Zero);
            IntPtr memDC = Gdi32.CreateCompatibleDC(screenDC);
            // GetHbitmap は乗算済みアルファの DIB を作る (alpha が無い時は色キーの上に合成する)
            IntPtr hbitmap = bitmap.GetHbitmap(alpha ? Color.FromArgb(0) : key);
            IntPtr old = Gdi32.SelectObject(memDC, hbitmap);
            try {
                var size = new User32.SIZE(bitmap.Width, bitmap.Height);
                var source = new User32.POINT(0, 0);
                var blend = new User32.BLENDFUNCTION {
                    BlendOp = User32.AC_SRC_OVER,
                    BlendFlags = 0,
                    SourceConstantAlpha = 255,
                    AlphaFormat = User32.AC_SRC_ALPHA,
                };
                // No destination point is passed, so the window keeps its position, while size
                // makes it take the bitmap's size. ULW_ALPHA uses per-pixel alpha, and
                // ULW_COLORKEY makes pixels equal to key transparent.
                User32.UpdateLayeredWindow(hwnd, screenDC, IntPtr.Zero, ref size, memDC, ref source,
                    ColorTranslator.ToWin32(key), ref blend, alpha ? User32.ULW_ALPHA : User32.ULW_COLORKEY);
            } finally {
                // The original bitmap is selected back before hbitmap is deleted, because a bitmap
                // still selected into a DC cannot be deleted; then the memory DC and the screen DC
                // are released.
                Gdi32.SelectObject(memDC, old);
                Gdi32.DeleteObject(hbitmap);
                Gdi32.DeleteDC(memDC);
                User32.ReleaseDC(IntPtr.Zero, screenDC);
            }
        }
    }
}

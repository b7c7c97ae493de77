/*
 * Keeps a window topmost while Enabled is on by calling SetWindowPos, then re-asserting topmost on
 * every tick of a one-second timer. If Enabled is set before the form has a handle, the change
 * waits for HandleCreated, and it is applied again whenever the handle is recreated. Each time the
 * enabled state is applied, the timer starts and Attached fires. Because the WinForms timer ticks
 * on the UI thread, the timer and the handle events never run at the same time.
 */
using System;
using System.Windows.Forms;
using Ixrodor.Win32;

namespace Ixrodor.Overlay {
    /// <summary>
    /// Enabled の間、ウィンドウを最前面に留めます (他の最前面ウィンドウに隠されても一秒ごとに上へ戻す)。
    /// 最前面に留め始めた時に Attached を起こします。UI スレッドで作り、使います。
    /// </summary>
    public class OverlayTracker : IDisposable {
        /// <summary>
        /// Re-assert period in milliseconds. Another topmost window can cover this one for up to
        /// this long.
        /// </summary>
        private const int Interval = 1000;

        private readonly LayeredForm form;
        private readonly Timer timer;
        /// <summary>
        /// Desired state. It stays set even while there is no handle, so form_HandleCreated can
        /// apply it later.
        /// </summary>
        private bool enabled;

        public event Action<OverlayTracker> Attached;

        public OverlayTracker(LayeredForm form) {
            this.form = form;
            this.timer = new Timer();
            this.timer.Interval = Interval;
            this.timer.Tick += this.timer_Tick;
            this.form.HandleCreated += this.form_HandleCreated;
        }

        public bool Enabled {
            get { return this.enabled; }
            set {
                // Setting the same value again does nothing, so Attached is not raised twice.
                if (this.enabled == value) {
                    return;
                }
                this.enabled = value;
                // Without a handle, SetWindowPos has nothing to act on. The HandleCreated handler
                // applies the stored value instead.
                if (this.form.IsHandleCreated) {
                    this.Apply();
                }
            }
        }

        /// <summary>
        /// Also runs when the form recreates its handle, because the new window starts without the
        /// topmost flag.
        /// </summary>
        private void form_HandleCreated(object sender, EventArgs e) {
            if (this.enabled) {
                this.Apply();
            }
        }

        private void timer_Tick(object sender, EventArgs e) {
            // Guards against a tick arriving after the handle is destroyed; reading Handle would
            // otherwise create a new one.
            if (this.form.IsHandleCreated) {
                this.SetTopMost(true);
            }
        }

        /// <summary>
        /// Both the setter and form_HandleCreated call this, so Attached is raised on every
        /// (re)attach, not just once.
        /// </summary>
        private void Apply() {
            this.SetTopMost(this.enabled);
            if (this.enabled) {
                this.timer.Start();
                if (this.Attached != null) {
                    this.Attached(this);
                }
            } else {
                this.timer.Stop();
            }
        }

        private void SetTopMost(bool topMost) {
            // The zero position and size are ignored because of NOMOVE and NOSIZE. Only the
            // z-order changes, and NOACTIVATE keeps focus where it is.
            User32.SetWindowPos(this.form.Handle, topMost ? User32.HWND_TOPMOST : User32.HWND_NOTOPMOST, 0, 0, 0, 0,
                User32.SWP_NOMOVE | User32.SWP_NOSIZE | User32.SWP_NOACTIVATE);
        }

        /// <summary>
        /// Unhooks from the form so that a later handle recreation does not call back into the
        /// disposed tracker.
        /// </summary>
        public void Dispose() {
            this.timer.Stop();
            this.timer.Dispose();
            this.form.HandleCreated -= this.form_HandleCreated;
        }
    }
}

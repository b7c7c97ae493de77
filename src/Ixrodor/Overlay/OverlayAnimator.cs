/*
 * Runs a dedicated background thread that repeats until disposed. Each pass drains queued actions,
 * then lays out and draws the Visualet tree into a canvas sized to the form's cached bounds and
 * pushes the result to the window. It then waits for the next frame, either with DwmFlush or with
 * a timed sleep followed by a spin. Settings are volatile fields the thread reads every frame, so
 * changes from the UI thread take effect on a later frame. After construction the tree, canvases
 * and device belong to this thread and are disposed on it when the loop ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Ixrodor.Gfx;
using Ixrodor.Visualite;
using Ixrodor.Win32;

namespace Ixrodor.Overlay {
    /// <summary>
    /// LayeredForm の描画ループ。専用のスレッドで Visualet の木を配置・描画し、ウィンドウへ出します。
    /// 木とデバイスはこのスレッドのもので、破棄の時にこのスレッドで破棄されます。
    /// </summary>
    public class OverlayAnimator : IDisposable {
        private readonly LayeredForm form;
        private readonly Device device;
        private readonly Visualet motherlet;
        private readonly Thread thread;
        /// <summary>
        /// Work queued from other threads; guarded by locking the queue itself.
        /// </summary>
        private readonly Queue<Action<OverlayAnimator, Device>> actions = new Queue<Action<OverlayAnimator, Device>>();
        private volatile bool running = true;
        private volatile bool vsync;
        private volatile bool alphaBlendingEnabled = true;
        private volatile bool doubleBuffered;
        private volatile int frameRate = 30;
        /// <summary>
        /// With the default 0, the wait is sleep first, then a spin for whatever remains.
        /// </summary>
        private volatile int spinSlice;

        // 描画先。二重バッファの時は back に描いて front へ写し、front を出す
        private Canvas front, back;
        private Surface frontSurface, backSurface;
        /// <summary>
        /// The double-buffer mode the current targets were built with; when it differs from
        /// doubleBuffered, the targets are rebuilt.
        /// </summary>
        private bool builtDoubleBuffered;

        public OverlayAnimator(LayeredForm form, Device device, Visualet motherlet) {
            this.form = form;
            this.device = device;
            this.motherlet = motherlet;
            this.thread = new Thread(this.Run);
            this.thread.Name = "OverlayAnimator";
            this.thread.IsBackground = true;
            this.thread.Priority = ThreadPriority.AboveNormal;
            // The thread starts at once, so the form, device and tree must be ready before the
            // constructor is called.
            this.thread.Start();
        }

        public Visualet Motherlet {
            get { return this.motherlet; }
        }

        // モニターの垂直同期 (DWM) に合わせて描くかどうか。DWM の合成が無効なら FrameRate で描く
        public bool Vsync {
            get { return this.vsync; }
            set { this.vsync = value; }
        }

        public bool AlphaBlendingEnabled {
            get { return this.alphaBlendingEnabled; }
            set { this.alphaBlendingEnabled = value; }
        }

        public bool DoubleBuffered {
            get { return this.doubleBuffered; }
            set { this.doubleBuffered = value; }
        }

        // 一秒あたりのコマ数
        public int FrameRate {
            get { return this.frameRate; }
            // Values below 1 become 1, which also keeps the division in WaitForNextFrame from
            // dividing by zero.
            set { this.frameRate = Math.Max(1, value); }
        }

        // 次のコマまでの待ちのうち、眠らずに回って待つ最後の時間 (ミリ秒)
        public int SpinSlice {
            get { return this.spinSlice; }
            set { this.spinSlice = Math.Max(0, value); }
        }

        // 描画スレッドで次のコマの前に実行する
        public void InvokeAsync(Action<OverlayAnimator, Device> action) {
            // Actions run in enqueue order; an exception in one is written to the console and does
            // not stop the rest.
            lock (this.actions) {
                this.actions.Enqueue(action);
            }
        }

        public void Dispose() {
            this.running = false;
            // Blocks until the loop and its cleanup finish. When called from an action on the
            // render thread itself, joining would deadlock, so it only clears the flag and the
            // loop ends after the current pass.
            if (Thread.CurrentThread != this.thread) {
                this.thread.Join();
            }
        }

        private void Run() {
            long frequency = Kernel32.PerformanceFrequency;
            long next = Kernel32.QueryPerformanceCounter();
            try {
                while (this.running) {
                    this.RunActions();
                    var bounds = this.form.CachedBounds;
                    // Frames are skipped while the form has no size or no window handle, but
                    // actions still run.
                    if (bounds.Width > 0 && bounds.Height > 0 && this.form.CachedHandle != IntPtr.Zero) {
                        try {
                            this.RenderFrame(bounds);
                        } catch (Exception ex) {
                            // 一コマの失敗ではループを止めない
                            Console.WriteLine(ex);
                        }
                    }
                    // DwmFlush returning 0 (S_OK) means the wait for the compositor succeeded, and
                    // the timer restarts from now. Otherwise timed waiting is used, which also
                    // covers vsync being off.
                    if (this.vsync && DwmApi.IsCompositionEnabled() && DwmApi.DwmFlush() == 0) {
                        next = Kernel32.QueryPerformanceCounter();
                    } else {
                        next = this.WaitForNextFrame(next, frequency);
                    }
                }
            } finally {
                // Cleanup order: first the tree bound to the targets, then the targets, then the
                // device that created them.
                this.motherlet.Dispose();
                this.ReleaseTargets();
                this.device.Dispose();
            }
        }

        private void RunActions() {
            while (true) {
                Action<OverlayAnimator, Device> action;
                lock (this.actions) {
                    if (this.actions.Count == 0) {
                        return;
                    }
                    // Dequeued under the lock but run outside it, so an action may enqueue more
                    // work, which then runs in the same pass.
                    action = this.actions.Dequeue();
                }
                try {
                    action(this, this.device);
                } catch (Exception ex) {
                    Console.WriteLine(ex);
                }
            }
        }

        private long WaitForNextFrame(long next, long frequency) {
            // Example: with 10,000,000 ticks per second and 30 fps, span is 333,333 ticks. If the
            // loop is more than one span behind, the schedule restarts from now rather than
            // rushing frames to catch up.
            long span = frequency / this.frameRate;
            next += span;
            long now = Kernel32.QueryPerformanceCounter();
            if (next < now - span) {
                // 遅れすぎたら今から数え直す
                next = now;
            }
            // With 20 ms left and SpinSlice 2, it sleeps 18 ms and spins the rest, since Sleep can
            // wake late.
            long remaining = (next - now) * 1000 / frequency - this.spinSlice;
            if (remaining > 0) {
                Thread.Sleep((int) remaining);
            }
            while (Kernel32.QueryPerformanceCounter() < next) {
                Thread.SpinWait(64);
            }
            return next;
        }

        private void RenderFrame(Rectangle bounds) {
            // Targets are rebuilt on the first frame, after a resize, or after DoubleBuffered
            // changes.
            if (this.front == null || this.front.Size != bounds.Size || this.builtDoubleBuffered != this.doubleBuffered) {
                this.BuildTargets(bounds.Size);
            }
            var canvas = this.builtDoubleBuffered ? this.back : this.front;
            var surface = this.builtDoubleBuffered ? this.backSurface : this.frontSurface;
            // Read once so layout, drawing and UpdateLayer all use the same mode in this frame.
            bool alpha = this.alphaBlendingEnabled;
            var cursor = Cursor.Position;
            // Turns the screen cursor position into window-relative coordinates for the tree.
            cursor.Offset(-bounds.X, -bounds.Y);

            using (var context = surface.BeginDraw()) {
                var dc = new DrawContext(this.device, canvas, surface, context, Kernel32.QueryPerformanceCounter(), alpha, cursor);
                // Layout runs before Render, inside the same drawing context.
                this.motherlet.Layout(dc);
                this.motherlet.Render(dc);
            }
            if (this.builtDoubleBuffered) {
                using (var texture = this.frontSurface.CreateTexture(this.back))
                using (var context = this.frontSurface.BeginDraw()) {
                    // The front is cleared first so that it ends up as an exact copy of the back,
                    // including transparent pixels, instead of blending with the previous frame.
                    context.Clear();
                    context.DrawImageUnscaled(texture, new Rectangle(Point.Empty, bounds.Size));
                }
            }
            // 大きさが変わる途中なら、古い大きさで出さない (ウィンドウが元の大きさに戻ってしまう)
            if (this.form.CachedBounds.Size == bounds.Size) {
                this.form.UpdateLayer(this.front.Bitmap, alpha);
            }
        }

        private void BuildTargets(Size size) {
            this.ReleaseTargets();
            // Recorded before the canvases are created, so the next frame compares against the
            // mode actually built.
            this.builtDoubleBuffered = this.doubleBuffered;
            this.front = this.device.CreateCanvas(size.Width, size.Height);
            this.frontSurface = this.front.CreateSurface();
            if (this.builtDoubleBuffered) {
                this.back = this.device.CreateCanvas(size.Width, size.Height);
                this.backSurface = this.back.CreateSurface();
            }
            // The root is resized to the canvas and bound to the canvas it draws on: the back one
            // when double buffered, otherwise the front one.
            this.motherlet.MoveTo(0, 0);
            this.motherlet.SizeTo(size);
            if (this.builtDoubleBuffered) {
                this.motherlet.Bind(this.device, this.back, this.backSurface);
            } else {
                this.motherlet.Bind(this.device, this.front, this.frontSurface);
            }
        }

        private void ReleaseTargets() {
            // Surfaces are disposed before their canvases. The fields are set to null so that
            // RenderFrame sees front == null and rebuilds.
            Utility.DisposeIfNotNull(this.backSurface);
            Utility.DisposeIfNotNull(this.back);
            Utility.DisposeIfNotNull(this.frontSurface);
            Utility.DisposeIfNotNull(this.front);
            this.backSurface = null;
            this.back = null;
            this.frontSurface = null;
            this.front = null;
        }
    }
}

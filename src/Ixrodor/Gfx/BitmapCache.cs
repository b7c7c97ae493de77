/*
 * Keeps returned canvases in a list of at most 64 and lends one only when its size matches the
 * request exactly; otherwise the device makes a new one. The pool lock guards the list and the
 * disposed flag, and canvases are disposed outside it.
 */
using System;
using System.Collections.Generic;

namespace Ixrodor.Gfx {
    /// <summary>
    /// メッセージ用キャンバスの使い回し。メッセージはキャンバス全体 (Size) を自分の大きさへ描くので、
    /// 貸し出すキャンバスは求めた大きさちょうどです。
    /// </summary>
    public class BitmapCache : IDisposable {
        private const int MaxPooled = 64;

        private readonly Device device;
        private readonly List<Canvas> pool = new List<Canvas>();
        private bool disposed;

        public BitmapCache(Device device) {
            this.device = device;
        }

        // 同じ大きさの溜めたキャンバスがあれば貸し出す。無ければ作る
        public Canvas LeaseBitmap(int minWidth, int minHeight) {
            lock (this.pool) {
                // Width and height must both match: a 100x20 request is not served by a 200x40
                // canvas.
                int index = this.pool.FindIndex(c => c.Size.Width == minWidth && c.Size.Height == minHeight);
                if (index >= 0) {
                    var canvas = this.pool[index];
                    this.pool.RemoveAt(index);
                    return canvas;
                }
            }
            return this.device.CreateCanvas(minWidth, minHeight);
        }

        /// <summary>
        /// Always new, and never taken from the pool.
        /// </summary>
        public Canvas CreateCompatibleBitmap(int width, int height) {
            return this.device.CreateCanvas(width, height);
        }

        // 返されたキャンバスを溜める。溜めすぎの時は一番古いものを、破棄の後は返されたものを破棄する
        public void ReturnBitmap(Canvas canvas) {
            Canvas oldest = canvas;
            lock (this.pool) {
                if (!this.disposed) {
                    this.pool.Add(canvas);
                    oldest = null;
                    // Example: the 65th canvas pushes out pool[0], the one returned longest ago.
                    if (this.pool.Count > MaxPooled) {
                        oldest = this.pool[0];
                        this.pool.RemoveAt(0);
                    }
                }
            }
            Utility.DisposeIfNotNull(oldest);
        }

        /// <summary>
        /// Canvases out on lease are not tracked here; ReturnBitmap disposes them when they come
        /// back.
        /// </summary>
        public void Dispose() {
            Canvas[] canvases;
            lock (this.pool) {
                this.disposed = true;
                canvases = this.pool.ToArray();
                this.pool.Clear();
            }
            foreach (var canvas in canvases) {
                canvas.Dispose();
            }
        }
    }
}

using System;
using System.Collections.Generic;

namespace Ixrodor.Gfx {
    /// <summary>
    /// メッセージ用キャンバスの使い回し。貸し出すキャンバスは求めた大きさ以上で、32 ピクセル単位に切り上げて作ります。
    /// </summary>
    public class BitmapCache : IDisposable {
        private const int Granularity = 32;
        private const int MaxPooled = 64;

        private readonly Device device;
        private readonly List<Canvas> pool = new List<Canvas>();
        private bool disposed;

        public BitmapCache(Device device) {
            this.device = device;
        }

        // 求めた大きさ以上のキャンバスのうち最も小さいものを貸し出す。無ければ作る
        public Canvas LeaseBitmap(int minWidth, int minHeight) {
            lock (this.pool) {
                int best = -1;
                long bestArea = long.MaxValue;
                for (int i = 0; i < this.pool.Count; i++) {
                    var size = this.pool[i].Size;
                    if (size.Width < minWidth || size.Height < minHeight) {
                        continue;
                    }
                    long area = (long) size.Width * size.Height;
                    if (area < bestArea) {
                        best = i;
                        bestArea = area;
                    }
                }
                if (best >= 0) {
                    var canvas = this.pool[best];
                    this.pool.RemoveAt(best);
                    return canvas;
                }
            }
            return this.device.CreateCanvas(RoundUp(minWidth), RoundUp(minHeight));
        }

        public Canvas CreateCompatibleBitmap(int width, int height) {
            return this.device.CreateCanvas(width, height);
        }

        // 返されたキャンバスを溜める。破棄の後や溜めすぎの時は破棄する
        public void ReturnBitmap(Canvas canvas) {
            lock (this.pool) {
                if (!this.disposed && this.pool.Count < MaxPooled) {
                    this.pool.Add(canvas);
                    return;
                }
            }
            canvas.Dispose();
        }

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

        private static int RoundUp(int value) {
            value = Math.Max(value, 1);
            return (value + Granularity - 1) / Granularity * Granularity;
        }
    }
}

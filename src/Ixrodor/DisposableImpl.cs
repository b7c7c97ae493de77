/*
 * Base for one-time disposal: the first Dispose call, even among racing threads, marks the object
 * disposed under a lock and then runs DisposeImpl outside the lock. Every later call returns at
 * once.
 */
using System;

namespace Ixrodor {
    // Dispose() が一度だけ DisposeImpl() を呼ぶ IDisposable の基底
    public abstract class DisposableImpl : IDisposable {
        private readonly object disposeLock = new object();
        private bool disposed;

        public bool Disposed {
            get { return this.disposed; }
        }

        public void Dispose() {
            lock (this.disposeLock) {
                if (this.disposed) {
                    return;
                }
                this.disposed = true;
            }
            DisposeImpl();
            GC.SuppressFinalize(this);
        }

        protected abstract void DisposeImpl();
    }
}

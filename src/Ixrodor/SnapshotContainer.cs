/*
 * Caches the most recent result of Fetch and serializes fetching behind one lock.
 * QueryLatestSnapshot fetches only while nothing is cached and turns network or I/O failures into
 * null, leaving the cache empty so that a later call tries again. CreateSnapshot always fetches
 * again and lets exceptions propagate, in which case the previous value stays.
 */
using System.IO;
using System.Net;

namespace Ixrodor {
    // 最新のスナップショット (プロバイダの板一覧、板のスレッド一覧) を持つ
    public abstract class SnapshotContainer<T> where T : class {
        private readonly object fetchLock = new object();
        /// <summary>
        /// The field is volatile so that HasSnapshot and LatestSnapshot, which read it without the
        /// lock, see the value stored by the last fetch.
        /// </summary>
        private volatile T latest;

        public bool HasSnapshot {
            get { return this.latest != null; }
        }

        public T LatestSnapshot {
            get { return this.latest; }
        }

        // 最新のスナップショットを返す。まだ無ければ取得し、取得できなければ null
        public T QueryLatestSnapshot() {
            lock (this.fetchLock) {
                if (this.latest == null) {
                    try {
                        this.latest = Fetch();
                    }
                    catch (WebException) {
                        return null;
                    }
                    catch (IOException) {
                        return null;
                    }
                }
                return this.latest;
            }
        }

        // 今すぐ取得し直す
        public T CreateSnapshot() {
            lock (this.fetchLock) {
                this.latest = Fetch();
                return this.latest;
            }
        }

        protected abstract T Fetch();
    }
}

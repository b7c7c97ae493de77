/*
 * Remembers each item with the time it was last added, and reports whether an item is new within a
 * fixed lifetime. A timer purges expired entries once per lifetime period. Add and the purge lock
 * the same dictionary.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ixrodor {
    // 最近見た項目の集合。寿命を過ぎた項目は忘れる (例: 30 分以内に見た URL は取り直さない)
    public sealed class CacheList<T> : IDisposable {
        private readonly Dictionary<T, DateTime> items = new Dictionary<T, DateTime>();
        private readonly TimeSpan lifetime;
        private readonly Timer purgeTimer;

        public CacheList(TimeSpan lifetime, string name) {
            this.lifetime = lifetime;
            this.Name = name;
            // 期限切れの項目を寿命ごとに掃除する
            this.purgeTimer = new Timer(state => Purge(), null, lifetime, lifetime);
        }

        public string Name { get; private set; }

        // 知らない (または寿命を過ぎた) 項目なら覚えて true、覚えている項目なら false
        public bool Add(T item) {
            var now = Chronos.UtcNow;
            lock (this.items) {
                DateTime seen;
                // An expired entry still in the dictionary counts as unknown, so results do not
                // depend on the purge having run.
                if (this.items.TryGetValue(item, out seen) && now - seen < this.lifetime) {
                    return false;
                }
                // Re-adding refreshes the timestamp, which restarts the lifetime.
                this.items[item] = now;
                return true;
            }
        }

        private void Purge() {
            var limit = Chronos.UtcNow - this.lifetime;
            lock (this.items) {
                // Keys are gathered first, because removing from a Dictionary while enumerating it
                // throws.
                var expired = new List<T>();
                foreach (var pair in this.items) {
                    if (pair.Value <= limit) {
                        expired.Add(pair.Key);
                    }
                }
                foreach (var item in expired) {
                    this.items.Remove(item);
                }
            }
        }

        public void Dispose() {
            this.purgeTimer.Dispose();
            lock (this.items) {
                this.items.Clear();
            }
        }
    }
}

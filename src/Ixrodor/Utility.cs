/*
 * Small helpers shared across the program: disposal that tolerates null, array comparison, lazy
 * list creation, queue operations that lock on the queue object itself, blank-string testing and
 * classification of CommentType values.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Ixrodor {
    public static class Utility {
        /// <summary>
        /// As an extension method it can be called on a null reference, which is simply ignored.
        /// </summary>
        public static void DisposeIfNotNull(this IDisposable self) {
            if (self != null) {
                self.Dispose();
            }
        }

        public static void WriteBytes(Stream stream, byte[] data) {
            stream.Write(data, 0, data.Length);
        }

        public static bool AreEqual<T>(T[] a, T[] b) {
            // The same reference, including both null, counts as equal, and one null or differing
            // lengths count as unequal. Otherwise elements are compared with the default comparer.
            if (ReferenceEquals(a, b)) {
                return true;
            }
            if (a == null || b == null || a.Length != b.Length) {
                return false;
            }
            var comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < a.Length; i++) {
                if (!comparer.Equals(a[i], b[i])) {
                    return false;
                }
            }
            return true;
        }

        // list が null なら作ってから追加する
        public static void Add<T>(ref List<T> list, T item) {
            if (list == null) {
                list = new List<T>();
            }
            list.Add(item);
        }

        /* キューをロックして操作する */

        public static T[] FlushLocked<T>(this Queue<T> queue) {
            // Every queue helper locks the queue instance, so other code that locks the same queue
            // is excluded as well. Copying and clearing inside one lock means no item is lost or
            // returned twice.
            lock (queue) {
                var items = queue.ToArray();
                queue.Clear();
                return items;
            }
        }

        // 追加後の要素数を返す
        public static int EnqueueLocked<T>(this Queue<T> queue, T item) {
            lock (queue) {
                queue.Enqueue(item);
                // For example, enqueueing into an empty queue returns 1, which lets a caller tell
                // that it added the first item.
                return queue.Count;
            }
        }

        // 空なら既定値を返す
        public static T DequeueLocked<T>(this Queue<T> queue) {
            lock (queue) {
                // For value types, a stored default(T) and an empty queue look the same to the
                // caller.
                return queue.Count > 0 ? queue.Dequeue() : default(T);
            }
        }

        public static bool IsNotBlank(this string self) {
            // null, "" and "  " all return false.
            return !String.IsNullOrEmpty(self) && self.Trim().Length > 0;
        }

        /* コメントの由来 */

        public static bool IsFirstRetrieve(this CommentType type) {
            return type == CommentType.FirstRetrieve;
        }

        public static bool FromPeerNetwork(this CommentType type) {
            return type == CommentType.PeerNetwork;
        }

        // 見ている間に書かれた: 自分で読んだものも、ピアから届いたものも
        public static bool IsWritten(this CommentType type) {
            return type == CommentType.Written || type == CommentType.PeerNetwork;
        }
    }
}

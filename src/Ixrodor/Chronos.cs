/*
 * Central clock and work-queue helper, so other code reads time through one place; Now converts
 * the UTC time to local time.
 */
using System;
using System.Threading;

namespace Ixrodor {
    // アプリケーションの時計
    public static class Chronos {
        public static DateTime UtcNow {
            get { return DateTime.UtcNow; }
        }

        public static DateTime Now {
            get { return UtcNow.ToLocalTime(); }
        }

        public static void QueueUserWorkItem(WaitCallback callback) {
            ThreadPool.QueueUserWorkItem(callback);
        }
    }
}

/*
 * Comments arrive on the manager's event thread and are only queued there. A background thread
 * started by Start drains them, measures lag, lets OnEnqueue handlers keep or change each message,
 * files it by due time, and raises OnSchedule once that time has passed. The thread sleeps on an
 * event that new comments and Dispose set, and otherwise wakes at least once a second. Lag samples
 * and the measured delay are touched only by that thread, while watched keys and pending entries
 * are guarded by locks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ixrodor {
    // 実況ウィンドウのメッセージの時刻表。
    // 受け取ったコメントをメッセージにしてすぐ OnEnqueue に渡し (ハンドラは書き換えも破棄もできる)、
    // 書き込まれた時刻 + CurrentDelay に OnSchedule で流す。まとめて取れたコメントも書かれた間隔で流れる
    public class DataScheduler : DisposableImpl {
        // 自動の遅延を測る期間: この間に届いたコメントの遅れの最大が遅延になる
        private static readonly TimeSpan LagWindow = TimeSpan.FromSeconds(60);

        /// <summary>
        /// One waiting message, with the UTC time at which OnSchedule should get it.
        /// </summary>
        private sealed class Entry {
            public DateTime Due;
            public Message Message;
        }

        private readonly DataManager manager;
        /// <summary>
        /// Comments handed over from the receive event, waiting for the scheduler thread.
        /// </summary>
        private readonly Queue<KeyValuePair<ArticleKey, Comment>> incoming = new Queue<KeyValuePair<ArticleKey, Comment>>();
        /// <summary>
        /// Messages in the order they go out. Enqueue never lets a due time fall below the previous
        /// one, so the head is the earliest and Run need only Peek.
        /// </summary>
        private readonly Queue<Entry> pending = new Queue<Entry>();
        /// <summary>
        /// Arrival time and lag of each recent non-initial comment, oldest first, kept only for
        /// LagWindow.
        /// </summary>
        private readonly Queue<KeyValuePair<DateTime, TimeSpan>> lags = new Queue<KeyValuePair<DateTime, TimeSpan>>();
        /// <summary>
        /// Extra keys from AddWatchingArticle; locked because callers may be on other threads.
        /// </summary>
        private readonly HashSet<ArticleKey> watching = new HashSet<ArticleKey>();
        private readonly AutoResetEvent signal = new AutoResetEvent(false);
        private Thread thread;
        private volatile bool stopping;
        /// <summary>
        /// Largest lag in lags, recomputed on each sample; used as the delay in Automatic mode.
        /// </summary>
        private TimeSpan measuredDelay;
        /// <summary>
        /// Due time of the last queued entry, used under the pending lock to keep due times
        /// non-decreasing.
        /// </summary>
        private DateTime lastDue;

        public DataScheduler(DataManager manager) {
            this.manager = manager;
            this.FixedDelay = TimeSpan.FromSeconds(5);
            this.manager.OnReceiveComment += this.manager_OnReceiveComment;
        }

        // 自動 (板の遅れから) か固定か
        public DelayMode DelayMode { get; set; }

        // 固定のときの遅延
        public TimeSpan FixedDelay { get; set; }

        public TimeSpan CurrentDelay {
            // Example: in Automatic mode with lags of 3 s and 8 s in the last 60 s, this is 8 s;
            // in Fixed mode it is FixedDelay, 5 s unless set.
            get { return this.DelayMode == DelayMode.Fixed ? this.FixedDelay : this.measuredDelay; }
        }

        // P2P で届いたコメントを、遅れていても見ていないスレッドのものでも流す
        public bool ScheduleAllComments { get; set; }

        public event MessageEnqueueHandler OnEnqueue;
        public event MessageHandler OnSchedule;

        // このスレッドに P2P で届いたコメントも流す (監視中のスレッドのものは初めから流す)
        public void AddWatchingArticle(ArticleKey key) {
            lock (this.watching) {
                this.watching.Add(key);
            }
        }

        // 始めるまでに届いたコメントは始めてから処理する
        public void Start() {
            this.thread = new Thread(this.Run);
            this.thread.IsBackground = true;
            this.thread.Name = "DataScheduler";
            this.thread.Start();
        }

        /// <summary>
        /// Runs on the manager's thread, so it only hands the pair over and wakes the scheduler.
        /// </summary>
        private void manager_OnReceiveComment(ArticleKey key, Comment comment) {
            this.incoming.EnqueueLocked(new KeyValuePair<ArticleKey, Comment>(key, comment));
            this.signal.Set();
        }

        /// <summary>
        /// Each pass drains incoming, sends every entry already due, then waits until the next
        /// entry is due, never more than one second, or until signalled. With an empty queue it
        /// waits the full second.
        /// </summary>
        private void Run() {
            while (!this.stopping) {
                foreach (var item in this.incoming.FlushLocked()) {
                    Enqueue(item.Key, item.Value);
                }
                var wait = TimeSpan.FromSeconds(1);
                while (!this.stopping) {
                    Entry entry;
                    lock (this.pending) {
                        if (this.pending.Count == 0) {
                            break;
                        }
                        var left = this.pending.Peek().Due - Chronos.UtcNow;
                        if (left > TimeSpan.Zero) {
                            // Example: 300 ms left on the head entry gives a 300 ms wait.
                            wait = left < wait ? left : wait;
                            break;
                        }
                        entry = this.pending.Dequeue();
                    }
                    var handler = this.OnSchedule;
                    if (handler != null) {
                        handler(entry.Message);
                    }
                }
                this.signal.WaitOne(wait);
            }
        }

        /// <summary>
        /// Example with a fixed 5 s delay: a comment written at t=100 that arrives at t=103 has lag
        /// 3 and is due at t=105. One written at t=90 would be due at t=95, before now, so it is
        /// over time. A peer comment like that is dropped unless ScheduleAllComments is set; any
        /// other goes to OnEnqueue with timeover true and is queued for now.
        /// </summary>
        private void Enqueue(ArticleKey key, Comment comment) {
            var now = Chronos.UtcNow;
            // A comment without a time counts as written now, so its lag is zero.
            var time = comment.Time.HasValue ? ToUniversalTime(comment.Time.Value) : now;
            // 初回取得は履歴なので、遅れの測定には使わない
            if (!comment.Type.IsFirstRetrieve()) {
                MeasureLag(now, now - time);
            }
            var due = time + this.CurrentDelay;
            var timeover = due < now;

            if (comment.Type.FromPeerNetwork() && !this.ScheduleAllComments && (timeover || !IsWatching(key))) {
                return;
            }

            var message = new Message(key, this.manager.Service.ExtractCommectContents(key, comment));
            var handler = this.OnEnqueue;
            if (handler != null) {
                // Handlers get the message by ref and may replace it, or set it to null to drop
                // it.
                handler(ref message, timeover);
            }
            if (message == null) {
                return;
            }

            // 遅れたものはすぐに。届いた順は崩さない
            if (due < now) {
                due = now;
            }
            lock (this.pending) {
                // Example: an entry due at t=105 that is queued after one due at t=107 is moved to
                // t=107, so a later arrival never goes out first.
                if (due < this.lastDue) {
                    due = this.lastDue;
                }
                this.lastDue = due;
                this.pending.Enqueue(new Entry { Due = due, Message = message });
            }
        }

        /// <summary>
        /// A negative lag, from a comment time ahead of the local clock, counts as zero. The sample
        /// just added has age zero, so the trimming loop stops before the queue empties and Max
        /// always has input.
        /// </summary>
        private void MeasureLag(DateTime now, TimeSpan lag) {
            if (lag < TimeSpan.Zero) {
                lag = TimeSpan.Zero;
            }
            this.lags.Enqueue(new KeyValuePair<DateTime, TimeSpan>(now, lag));
            while (now - this.lags.Peek().Key > LagWindow) {
                this.lags.Dequeue();
            }
            this.measuredDelay = this.lags.Max(x => x.Value);
        }

        private bool IsWatching(ArticleKey key) {
            lock (this.watching) {
                if (this.watching.Contains(key)) {
                    return true;
                }
            }
            return this.manager.ChannelManager.IsMonitoring(key);
        }

        // 時刻の種類が分からないものは地方時とみなす
        private static DateTime ToUniversalTime(DateTime time) {
            // Local and Unspecified times both go through ToUniversalTime, which treats them as
            // local.
            return time.Kind == DateTimeKind.Utc ? time : time.ToUniversalTime();
        }

        /// <summary>
        /// Only sets the flag and wakes the thread; Run leaves after its current pass, and nothing
        /// waits for the thread.
        /// </summary>
        protected override void DisposeImpl() {
            this.manager.OnReceiveComment -= this.manager_OnReceiveComment;
            this.stopping = true;
            this.signal.Set();
        }
    }
}

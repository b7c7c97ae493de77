/*
 * Drives comment retrieval for one board window on a background thread. FetchLoop lets
 * ThreadManager choose the monitored threads, retrieves each one, and raises OnReceiveComment at
 * most once per thread and number. The same limit covers comments from PeerManager, through the
 * shared delivered map. The fetched set makes a thread's first read in this window go out as
 * history. PreparePeer replaces PeerManager, so it must run before StartPeering or
 * StartToCollaborate, which use whichever instance is current.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Ixrodor.Providers;
using Ixrodor.Providers.P2P;

namespace Ixrodor {
    // 実況ウィンドウ一つ分のデータの中心
    public class DataManager : IDisposable {
        // 即時処理コマンド: パス → 応答を返す処理
        private static readonly Dictionary<string, Func<DataManager, string, string, string[], string>> globalQueryHandlers =
            new Dictionary<string, Func<DataManager, string, string, string[], string>>();

        /// <summary>
        /// Applies to every DataManager; registering the same path again replaces the handler.
        /// </summary>
        public static void RegisterGlobalQueryHandler(string path, Func<DataManager, string, string, string[], string> handler) {
            lock (globalQueryHandlers) {
                globalQueryHandlers[path] = handler;
            }
        }

        // 再取得の最短間隔 (秒)。取得に失敗が続くと間隔をこの数倍まで延ばす
        public static double MinRetrieveInterval { get; set; }

        static DataManager() {
            // FetchLoop reads this once at start, so a change affects only loops started later.
            MinRetrieveInterval = 10;
        }

        /// <summary>
        /// Per-window handlers, which override global ones with the same path in QueryHandlers.
        /// </summary>
        private readonly Dictionary<string, Func<DataManager, string, string, string[], string>> queryHandlers =
            new Dictionary<string, Func<DataManager, string, string, string[], string>>();
        // 流したコメントの番号 (自分の取得と P2P で同じコメントを二度流さない)
        private readonly Dictionary<ArticleKey, HashSet<int>> delivered = new Dictionary<ArticleKey, HashSet<int>>();
        // 一度でも取得したスレッド (取得ループだけが触る)
        private readonly HashSet<ArticleKey> fetched = new HashSet<ArticleKey>();
        /// <summary>
        /// Set by ShutdownAsync, so the loop's wait ends at once instead of lasting the full
        /// interval.
        /// </summary>
        private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);
        private Thread fetchThread;
        /// <summary>
        /// Volatile because the caller's thread writes it while the fetch thread and peer callbacks
        /// read it.
        /// </summary>
        private volatile bool stopping;
        private bool collaborating;

        // 取得の数字
        private int fetchCount;
        private int commentCount;
        private int peerCommentCount;
        private int errorCount;
        private DateTime? lastFetch;
        private TimeSpan interval;

        public DataManager(Board board) {
            this.Board = board;
            this.Service = board.Service;
            this.ChannelManager = new ThreadManager(board);
            // P2P を使わない窓の節点: 網に加わらないので、商品の紹介は誰にも届かない (0 を返す)
            this.PeerManager = new PeerManager(Guid.Empty);
        }

        public Board Board { get; private set; }
        public Service Service { get; private set; }
        public ThreadManager ChannelManager { get; private set; }
        // PreparePeer で網に加わる節点に替わる
        public PeerManager PeerManager { get; private set; }

        // 新しいコメント (取得したスレッドの、または P2P で届いた)
        public event Action<ArticleKey, Comment> OnReceiveComment;

        public void RegisterQueryHandler(string path, Func<DataManager, string, string, string[], string> handler) {
            lock (this.queryHandlers) {
                this.queryHandlers[path] = handler;
            }
        }

        /* 取得するスレッド */

        // このスレッドだけ (自動移住しない)
        public void PrepareFetchForArticle(ArticleKey key) {
            this.ChannelManager.PrepareArticle(key);
        }

        // タイトルのシリーズ (次スレ) を追う
        public void PrepareFetchForArticleSeries(string title) {
            this.ChannelManager.PrepareSeries(title);
        }

        // フィルタ語に合うスレッドを追う
        public void PrepareFetchForFilteredArticles(string filter) {
            this.ChannelManager.PrepareFilter(filter);
        }

        // 板の勢いのあるスレッドを追う
        public void PrepareFetchForBoard() {
            this.ChannelManager.PrepareBoard();
        }

        /* P2P */

        public void PreparePeer(Guid peerId) {
            // Attaches the comment handler only to the new instance, so from now on peer comments
            // pass through Raise.
            this.PeerManager = new PeerManager(peerId);
            this.PeerManager.OnReceiveComment += this.PeerManager_OnReceiveComment;
        }

        public void StartPeering() {
            this.PeerManager.Start();
        }

        // 取得したコメントを同じスレッドを見ているピアと融通しあう
        public void StartToCollaborate() {
            this.collaborating = true;
            // Joining or leaving a thread re-announces the full set of watched keys; the changed
            // article is ignored.
            this.ChannelManager.OnJoinArticle += this.AnnounceWatching;
            this.ChannelManager.OnExitArticle += this.AnnounceWatching;
            // Covers threads that were already monitored before the handlers were attached.
            this.AnnounceWatching(null);
        }

        private void AnnounceWatching(Article changed) {
            this.PeerManager.Collaborate(this.ChannelManager.GetMonitoringArticles().Select(a => a.Key).ToArray());
        }

        private void PeerManager_OnReceiveComment(ArticleKey key, Comment comment) {
            // Drops peer comments during shutdown, and any for threads this window does not
            // monitor.
            if (this.stopping || !this.ChannelManager.IsMonitoring(key)) {
                return;
            }
            // Counted only when Raise delivers it, so a comment already fetched here is not
            // counted twice.
            if (Raise(key, comment)) {
                Interlocked.Increment(ref this.peerCommentCount);
            }
        }

        /* 取得 */

        // 取得ループを始める。article は最初に取得するスレッド
        public void StartFetch(Article article) {
            this.fetchThread = new Thread(() => FetchLoop(article));
            this.fetchThread.IsBackground = true;
            this.fetchThread.Name = "DataManager " + this.Board.Name;
            this.fetchThread.Start();
        }

        private void FetchLoop(Article initial) {
            // Example with the default of 10 seconds: successive failing passes wait 20, 40, then
            // 60, 60 seconds. One clean pass resets the wait to 10.
            var floor = TimeSpan.FromSeconds(MinRetrieveInterval);
            this.interval = floor;
            this.ChannelManager.Start(initial);
            while (!this.stopping) {
                var failed = false;
                try {
                    this.ChannelManager.Update();
                } catch (Exception ex) {
                    // 通信の失敗 (WebException、読み途中で切れた IOException) や窓のハンドラの例外で
                    // 取得ループを (プログラムごと) 落とさない
                    Console.WriteLine("DataManager: " + ex);
                    failed = true;
                }
                // Every monitored thread is fetched even if Update failed; a failed fetch only
                // marks the pass as failed.
                foreach (var article in this.ChannelManager.GetMonitoringArticles()) {
                    if (this.stopping) {
                        return;
                    }
                    failed |= !Fetch(article);
                }
                // 失敗が続く間は間隔を延ばす (最短間隔の 6 倍まで)
                this.interval = failed ? TimeSpan.FromTicks(Math.Min(this.interval.Ticks * 2, floor.Ticks * 6)) : floor;
                // Returns after the interval or as soon as ShutdownAsync sets the event.
                this.stopEvent.WaitOne(this.interval);
            }
        }

        private bool Fetch(Article article) {
            Comment[] comments;
            try {
                // 同じスレッドを別の窓も読んでいれば、Retrieve() はその窓が読んだ分を返さない。
                // まだ流していない番号をスレッドから拾う
                article.Retrieve();
                // Example: the last number is 10 and 1 to 7 are already delivered, so this yields
                // 8, 9 and 10 if the Article stored them.
                comments = Enumerable.Range(1, article.LastCommentNumber)
                    .Where(number => !IsDelivered(article.Key, number))
                    .Select(number => article.FindComment(number))
                    .Where(comment => comment != null)
                    .ToArray();
            } catch (Exception ex) {
                // Only web and I/O errors count as a failed fetch; other exceptions leave Fetch.
                if (!(ex is WebException || ex is IOException)) {
                    throw;
                }
                Interlocked.Increment(ref this.errorCount);
                // The WebException, or null for an I/O error, goes to ThreadManager with the
                // article.
                this.ChannelManager.Retrieved(article, ex as WebException);
                return false;
            }
            // この窓の初めての取得で拾った分は、別の窓が先に読んでいても履歴として流す
            // (書き込みとして流すと遅延の測定や画像の取得、P2P の中継が昔のコメントに及ぶ)
            if (this.fetched.Add(article.Key)) {
                comments = comments.Select(AsHistory).ToArray();
            }
            Interlocked.Increment(ref this.fetchCount);
            this.lastFetch = Chronos.UtcNow;
            foreach (var comment in comments) {
                // A batch cut off by shutdown leaves the rest undelivered.
                if (this.stopping) {
                    return true;
                }
                if (Raise(article.Key, comment)) {
                    Interlocked.Increment(ref this.commentCount);
                    // Relays only comments whose type counts as written, and only after Raise has
                    // delivered them here.
                    if (this.collaborating && comment.Type.IsWritten()) {
                        this.PeerManager.Relay(article.Key, comment);
                    }
                }
            }
            this.ChannelManager.Retrieved(article, null);
            return true;
        }

        /// <summary>
        /// Re-tags a written comment as FirstRetrieve in a new object, keeping its number, time,
        /// body, attribute and title. Other types are returned as they are.
        /// </summary>
        private static Comment AsHistory(Comment comment) {
            if (!comment.Type.IsWritten()) {
                return comment;
            }
            return new Comment(comment.Number, comment.Time, comment.Body, comment.Attribute, CommentType.FirstRetrieve) {
                ArticleTitle = comment.ArticleTitle,
            };
        }

        private bool IsDelivered(ArticleKey key, int number) {
            lock (this.delivered) {
                HashSet<int> numbers;
                return this.delivered.TryGetValue(key, out numbers) && numbers.Contains(number);
            }
        }

        // まだ流していないコメントなら流して true
        private bool Raise(ArticleKey key, Comment comment) {
            // The handler runs while this lock is held, so peer and fetch deliveries are
            // serialized. A handler that blocks holds up both.
            lock (this.delivered) {
                HashSet<int> numbers;
                if (!this.delivered.TryGetValue(key, out numbers)) {
                    numbers = new HashSet<int>();
                    this.delivered.Add(key, numbers);
                }
                // False means this number was already delivered for the thread.
                if (!numbers.Add(comment.Number)) {
                    return false;
                }
                var handler = this.OnReceiveComment;
                if (handler != null) {
                    handler(key, comment);
                }
                return true;
            }
        }

        /* 終了 */

        public void ShutdownAsync() {
            // The flag is set before the event, so a loop that wakes sees it and exits.
            this.stopping = true;
            this.stopEvent.Set();
            this.PeerManager.Dispose();
        }

        public void WaitForShutdown() {
            // Does nothing if StartFetch never ran. Otherwise it blocks until the loop returns,
            // which needs ShutdownAsync first.
            var thread = this.fetchThread;
            if (thread != null) {
                thread.Join();
            }
        }

        // 取得ループの終わりは待たない (ループは止まる印を見て抜ける)
        public void Dispose() {
            ShutdownAsync();
        }

        /* 状態ダンプ */

        public void ReportStatus(Dictionary<string, string> status, SubsystemType subsystem) {
            // Each subsystem writes its own keys into the shared dictionary; any other subsystem
            // value adds nothing.
            switch (subsystem) {
                case SubsystemType.Database:
                    status["DB/FETCHES"] = this.fetchCount.ToString(CultureInfo.InvariantCulture);
                    status["DB/COMMENTS"] = this.commentCount.ToString(CultureInfo.InvariantCulture);
                    status["DB/PEERCOMMENTS"] = this.peerCommentCount.ToString(CultureInfo.InvariantCulture);
                    status["DB/ERRORS"] = this.errorCount.ToString(CultureInfo.InvariantCulture);
                    status["DB/INTERVAL"] = this.interval.TotalSeconds.ToString(CultureInfo.InvariantCulture);
                    // Round-trip format of the UTC time; empty before the first successful fetch.
                    status["DB/LASTFETCH"] = this.lastFetch.HasValue ? this.lastFetch.Value.ToString("o", CultureInfo.InvariantCulture) : "";
                    break;
                case SubsystemType.LiveChat:
                    status["LIVE/MODE"] = this.ChannelManager.ModeName;
                    status["LIVE/AUTOIMMIGRATE"] = this.ChannelManager.AutoImmigrate.ToString();
                    status["LIVE/MIGRATING"] = this.ChannelManager.Migrating.ToString();
                    status["LIVE/CANDIDATES"] = this.ChannelManager.CandidateCount.ToString(CultureInfo.InvariantCulture);
                    status["LIVE/MONITORING"] = string.Join("; ", this.ChannelManager.GetMonitoringArticles()
                        .Select(a => a.Key + " (" + a.LastCommentNumber + ")"));
                    break;
                case SubsystemType.Core:
                    status["P2P/PEERS"] = this.PeerManager.PeerCount.ToString(CultureInfo.InvariantCulture);
                    // Each handler is called with no arguments. Its answer, or the exception
                    // message, is stored under its path.
                    foreach (var pair in QueryHandlers()) {
                        string answer;
                        try {
                            answer = pair.Value(this, this.Service.Domain, pair.Key, new string[0]);
                        } catch (Exception ex) {
                            answer = "error: " + ex.Message;
                        }
                        status[pair.Key] = answer;
                    }
                    break;
            }
        }

        // 全体のハンドラにこの窓のハンドラを重ねたもの
        private Dictionary<string, Func<DataManager, string, string, string[], string>> QueryHandlers() {
            // Copies the global table under its lock, then overlays this window's handlers.
            // Callers iterate a private copy, so registrations made during a report cannot disturb
            // it.
            Dictionary<string, Func<DataManager, string, string, string[], string>> handlers;
            lock (globalQueryHandlers) {
                handlers = new Dictionary<string, Func<DataManager, string, string, string[], string>>(globalQueryHandlers);
            }
            lock (this.queryHandlers) {
                foreach (var pair in this.queryHandlers) {
                    handlers[pair.Key] = pair.Value;
                }
            }
            return handlers;
        }
    }
}

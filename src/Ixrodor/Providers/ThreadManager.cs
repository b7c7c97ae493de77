/*
 * Chooses which threads of a board are monitored and reports changes through events. A Prepare
 * method sets the mode and how many threads to follow. The fetch loop then calls Start with the
 * first article, Update to re-rank the board's thread list, and Retrieved after each fetch. Update
 * keeps monitored threads while they stay on the ranked list and fills free places with the
 * busiest candidates, while Retrieved marks closed threads as ended, so they never return, and
 * sets Migrating so the next Update reloads at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Ixrodor.Providers {
    // 板のどのスレッドを監視するかを決める。
    // スレ固定ではそのスレッドだけ。自動 (シリーズ・フィルタ・板) ではスレ一覧から候補を選び、
    // 監視中のスレッドが埋まるか落ちるまで追い、そうなったら次の候補へ移る
    public class ThreadManager {
        private enum Mode {
            Article,
            Series,
            Filter,
            Board,
        }

        // 移住中でないときにスレ一覧を読み直す間隔
        private static readonly TimeSpan BoardRefreshInterval = TimeSpan.FromSeconds(60);

        private readonly Board board;
        /// <summary>
        /// Join and Exit compare entries by the Article's own equality.
        /// </summary>
        private readonly List<Article> monitorings = new List<Article>();
        /// <summary>
        /// Keys of threads seen closed; excluded from every later ranking.
        /// </summary>
        private readonly HashSet<ArticleKey> ended = new HashSet<ArticleKey>();
        /// <summary>
        /// Consecutive timeout count for each thread; removed after a successful fetch.
        /// </summary>
        private readonly Dictionary<ArticleKey, int> timeouts = new Dictionary<ArticleKey, int>();
        private Mode mode = Mode.Board;
        private ArticleKey fixedKey;
        private string seriesName;
        private string filter;
        // 自動で最初にスレ一覧を読むまでは null (Status は「処理を待っています」と出す)
        private MonitoringArticle[] candidates;
        /// <summary>
        /// Null until the first reload, which makes the first Update reload.
        /// </summary>
        private DateTime? lastRefresh;

        internal ThreadManager(Board board) {
            this.board = board;
            // Board mode with three threads applies until a Prepare method runs.
            this.MonitoringThreadCount = 3;
        }

        public Service Service {
            get { return this.board.Service; }
        }

        public int MonitoringThreadCount { get; set; }

        public bool AutoImmigrate {
            get { return this.mode != Mode.Article; }
        }

        // 監視していたスレッドが終わり、次のスレッドをまだ見つけていない間 true
        public bool Migrating { get; private set; }

        // 候補 (順位順) と監視中のスレッド
        public event Action<MonitoringArticle[], Article[]> OnUpdateMonitoringStatus;
        public event Action<Article> OnJoinArticle;
        public event Action<Article> OnExitArticle;
        // 取得がタイムアウトしたスレッドと連続回数
        public event Action<Article, int> OnTimeout;

        public Article[] GetMonitoringArticles() {
            lock (this.monitorings) {
                return this.monitorings.ToArray();
            }
        }

        internal string ModeName {
            get { return this.mode.ToString(); }
        }

        internal int CandidateCount {
            get { return this.candidates != null ? this.candidates.Length : 0; }
        }

        internal bool IsMonitoring(ArticleKey key) {
            lock (this.monitorings) {
                return this.monitorings.Any(a => a.Key == key);
            }
        }

        /* 監視のしかた */

        internal void PrepareArticle(ArticleKey key) {
            // Each Prepare sets the mode and the thread count together: Article and Series follow
            // one thread, Filter and Board three.
            this.mode = Mode.Article;
            this.fixedKey = key;
            this.MonitoringThreadCount = 1;
        }

        internal void PrepareSeries(string title) {
            this.mode = Mode.Series;
            this.seriesName = SeriesName(title);
            this.MonitoringThreadCount = 1;
        }

        internal void PrepareFilter(string filter) {
            this.mode = Mode.Filter;
            this.filter = filter;
            this.MonitoringThreadCount = 3;
        }

        internal void PrepareBoard() {
            this.mode = Mode.Board;
            this.MonitoringThreadCount = 3;
        }

        // シリーズの名前: 番号と空白を除いたタイトル ("実況 Part12" と "実況 Part 13" は同じシリーズ)
        private static string SeriesName(string title) {
            // Drops digits and whitespace anywhere in the title, so "Live Part12" and "Live Part
            // 13" both give "LivePart"; a null title gives an empty name.
            return new string((title ?? "").Where(c => !char.IsDigit(c) && !char.IsWhiteSpace(c)).ToArray());
        }

        /* 取得ループから呼ばれる */

        // 取得を始めるスレッド。スレ固定ならそのスレッド、自動なら候補に入っていれば最初の監視先になる
        internal void Start(Article article) {
            // In Board mode every article passes, and in Article mode only the fixed key does.
            if (IsCandidate(article.Key, article.Title)) {
                Join(article);
            }
            RaiseStatus();
        }

        // 自動のとき、移住中か読み直しの間隔が過ぎていればスレ一覧を読み直して監視先を選ぶ
        internal void Update() {
            if (this.mode == Mode.Article) {
                return;
            }
            var now = Chronos.UtcNow;
            // Skips the reload only when all of these hold: not migrating, reloaded before, under
            // 60 seconds since then, and something is monitored. For example, a reload 20 seconds
            // ago with two threads monitored returns here, but with none monitored it reloads.
            if (!this.Migrating && this.lastRefresh.HasValue && now - this.lastRefresh.Value < BoardRefreshInterval
                    && GetMonitoringArticles().Length > 0) {
                return;
            }
            this.lastRefresh = now;
            var snapshot = this.board.CreateSnapshot();
            // Read fresh on each reload; a thread with a null rate ranks as 0.
            var cpm = this.board.GetCpmForEachArticles();

            // 勢い (1 分あたりのレス数) の順
            var ranked = snapshot.ArticleCollection
                .Where(info => !this.ended.Contains(info.Key) && IsCandidate(info.Key, info.Title))
                .OrderByDescending(info => cpm[info.Key] ?? 0)
                .ToArray();

            // 監視中のスレッドは終わるまで追い、空いた分を上位の候補で埋める
            var current = GetMonitoringArticles();
            // A monitored thread is kept only while it stays on the ranked list; one that has left
            // the board list or no longer matches is exited.
            var keep = current.Where(a => ranked.Any(info => info.Key == a.Key)).ToList();
            foreach (var article in current.Except(keep)) {
                Exit(article);
            }
            foreach (var info in ranked) {
                // Filling stops at MonitoringThreadCount, and kept threads count first, so a
                // busier new candidate does not displace them.
                if (keep.Count >= this.MonitoringThreadCount) {
                    break;
                }
                if (keep.Any(a => a.Key == info.Key)) {
                    continue;
                }
                var article = info.GetArticle();
                keep.Add(article);
                Join(article);
            }
            // Migration ends only once at least one thread is monitored; otherwise the next Update
            // reloads again at once.
            if (keep.Count > 0) {
                this.Migrating = false;
            }

            this.candidates = ranked.Select(info => {
                var monitored = keep.FirstOrDefault(a => a.Key == info.Key);
                // Shows the larger of the list's count and the monitored article's last number,
                // since the list can lag; for example, 950 on the list and 953 fetched shows 953.
                return new MonitoringArticle(info, Math.Max(info.CommentCount, monitored != null ? monitored.LastCommentNumber : 0));
            }).ToArray();
            RaiseStatus();
        }

        private bool IsCandidate(ArticleKey key, string title) {
            switch (this.mode) {
                case Mode.Article:
                    return key == this.fixedKey;
                case Mode.Series:
                    return SeriesName(title) == this.seriesName;
                case Mode.Filter:
                    // A title is a candidate when FilterUtility returns anything for it under the
                    // stored filter; a null title is checked as empty.
                    return FilterUtility.FilterCollection(this.filter, new[] { title ?? "" }, FilterUtility.NormalizeText, t => new[] { t }).Any();
                default:
                    return true;
            }
        }

        // 取得の結果。終わったスレッドからは離れる (自動なら次を探し始める)
        internal void Retrieved(Article article, WebException error) {
            // Example: three timeouts in a row report 3. A successful fetch resets the count, and
            // other errors leave it unchanged.
            if (error != null && error.Status == WebExceptionStatus.Timeout) {
                int chain;
                lock (this.timeouts) {
                    this.timeouts.TryGetValue(article.Key, out chain);
                    this.timeouts[article.Key] = ++chain;
                }
                var handler = this.OnTimeout;
                if (handler != null) {
                    handler(article, chain);
                }
            } else if (error == null) {
                lock (this.timeouts) {
                    this.timeouts.Remove(article.Key);
                }
            }
            // A closed thread is left in every mode, but only the automatic modes start migrating,
            // so in Article mode monitoring simply stops.
            if (article.IsClosed) {
                this.ended.Add(article.Key);
                Exit(article);
                if (this.AutoImmigrate) {
                    this.Migrating = true;
                }
                RaiseStatus();
            }
        }

        private void Join(Article article) {
            lock (this.monitorings) {
                // Duplicates are ignored, so OnJoinArticle fires once for each article; events are
                // raised outside the lock.
                if (this.monitorings.Contains(article)) {
                    return;
                }
                this.monitorings.Add(article);
            }
            var handler = this.OnJoinArticle;
            if (handler != null) {
                handler(article);
            }
        }

        private void Exit(Article article) {
            lock (this.monitorings) {
                // OnExitArticle fires only if the article was being monitored.
                if (!this.monitorings.Remove(article)) {
                    return;
                }
            }
            var handler = this.OnExitArticle;
            if (handler != null) {
                handler(article);
            }
        }

        private void RaiseStatus() {
            var handler = this.OnUpdateMonitoringStatus;
            if (handler != null) {
                // Candidates can still be null before the first reload.
                handler(this.candidates, GetMonitoringArticles());
            }
        }
    }
}

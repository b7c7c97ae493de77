/*
 * Represents one board. The snapshot base class calls Fetch to read the thread list through the
 * service. GetCpmForEachArticles reads the latest snapshot and estimates each thread's posting
 * rate, taking the thread key as a Unix creation time in seconds.
 */
using System;
using System.Collections.Generic;

namespace Ixrodor {
    // 板。スナップショットはサーバから読んだスレッド一覧
    public class Board : SnapshotContainer<BoardSnapshot> {
        private static readonly DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private string title;

        internal Board(Service service, BoardDesc desc) {
            this.Service = service;
            this.Desc = desc;
        }

        public Service Service { get; private set; }

        internal BoardDesc Desc { get; private set; }

        public BoardKey Key {
            get { return this.Desc.Key; }
        }

        public string Name {
            get { return this.Key.Name; }
        }

        // 板メニューから開かれていなければ板名
        public string Title {
            get { return this.title ?? this.Name; }
            internal set { this.title = value; }
        }

        protected override BoardSnapshot Fetch() {
            return new BoardSnapshot(this.Service.ReadArticleList(this));
        }

        // 最新のスレッド一覧の各スレッドの勢い (1 分あたりのコメント数: 立ってからのコメント数 / 経過分)。
        // スナップショットが無ければ null、勢いが分からないスレッドは null
        public IDictionary<ArticleKey, double?> GetCpmForEachArticles() {
            var snapshot = this.LatestSnapshot;
            if (snapshot == null) {
                return null;
            }
            var now = Chronos.UtcNow;
            var result = new Dictionary<ArticleKey, double?>();
            foreach (var info in snapshot.ArticleCollection) {
                double? cpm = null;
                long seconds;
                // Needs both a known count and a numeric key; otherwise the rate stays null.
                if (info.CommentCount >= 0 && long.TryParse(info.Key.Name, out seconds)) {
                    // Example: 300 comments on a thread made 60 minutes ago give 5.0. A creation
                    // time at or after now leaves null, avoiding division by zero or a negative
                    // rate.
                    var minutes = (now - unixEpoch.AddSeconds(seconds)).TotalMinutes;
                    if (minutes > 0) {
                        cpm = info.CommentCount / minutes;
                    }
                }
                // If a key repeats in the list, the last entry's rate wins.
                result[info.Key] = cpm;
            }
            return result;
        }

        public override string ToString() {
            return this.Title;
        }
    }
}

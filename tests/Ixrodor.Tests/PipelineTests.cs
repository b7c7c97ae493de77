/*
 * Drives DataManager against a StandInBoard in four scenarios: a fixed thread fed through a
 * DataScheduler, two managers on one thread, series mode moving to the next part, and filter and
 * board modes choosing threads. WaitFor polls a condition every 50 ms and fails with "timed out"
 * after 15 s; PeerTests uses it too. The static constructor sets MinRetrieveInterval to 0.2 so
 * fetches repeat quickly. PeerTests also writes that static value, which is why both classes share
 * the "Pipeline" collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixrodor.Providers;
using Xunit;

namespace Ixrodor.Tests {
    [Collection("Pipeline")]
    public class PipelineTests {
        static PipelineTests() {
            DataManager.MinRetrieveInterval = 0.2;
        }

        /// <summary>
        /// The condition is checked before the deadline, so a condition that becomes true just
        /// before the limit still passes. A condition that never holds fails the test after about
        /// 15 s.
        /// </summary>
        internal static void WaitFor(Func<bool> condition) {
            var limit = DateTime.UtcNow.AddSeconds(15);
            while (!condition()) {
                Assert.True(DateTime.UtcNow < limit, "timed out");
                Thread.Sleep(50);
            }
        }

        [Fact]
        public void FixedThreadDeliversWrittenCommentsInOrderAndSchedulesThemAfterTheDelay() {
            using (var bbs = new StandInBoard()) {
                // The three posts written here arrive as first-retrieve history.
                var key = bbs.WriteThread(60, "実況スレ Part1", 3);
                var article = bbs.OpenArticle(key);
                var manager = new DataManager(bbs.OpenBoard());
                manager.PrepareFetchForArticle(article.Key);
                var received = new List<Comment>();
                manager.OnReceiveComment += (k, c) => { lock (received) received.Add(c); };
                var scheduler = new DataScheduler(manager);
                var enqueued = new List<int>();
                var scheduled = new List<KeyValuePair<Message, TimeSpan>>();
                scheduler.OnEnqueue += (ref Message m, bool timeover) => { lock (enqueued) enqueued.Add(m.Number); };
                scheduler.OnSchedule += m => {
                    // Records how long after its write time each message was handed out, for the
                    // delay checks below.
                    lock (scheduled) scheduled.Add(new KeyValuePair<Message, TimeSpan>(m, DateTime.UtcNow - m.Time.Value.ToUniversalTime()));
                };
                manager.RegisterQueryHandler("UI/LIVEMODE", (m, domain, path, args) => "mode=test");
                DataManager.RegisterGlobalQueryHandler("TEST/GLOBAL", (m, domain, path, args) => "path=" + path);
                scheduler.Start();
                manager.StartFetch(article);
                // Waiting for the history first keeps the next three posts in a separate fetch, so
                // they arrive as Written.
                WaitFor(() => received.Count == 3);
                bbs.Write(key, "一番目", "二番目", "三番目");
                WaitFor(() => scheduled.Count == 6);
                // Shutting down before the asserts stops further events from changing the lists
                // while they are checked.
                manager.ShutdownAsync();
                manager.WaitForShutdown();
                scheduler.Dispose();

                Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, received.Select(c => c.Number));
                Assert.True(received.Take(3).All(c => c.Type.IsFirstRetrieve()) && received.Skip(3).All(c => c.Type.IsWritten()));
                Assert.Equal(new[] { "一番目", "二番目", "三番目" }, received.Skip(3).Select(c => string.Join("", c.Body).Trim()));
                Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, enqueued);
                Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, scheduled.Select(s => s.Key.Number));
                // 一度に取れた書き込みも、書かれた時刻 + 遅延 (いちばん遅れて届いたレスの遅れ) に一秒おきに流れる
                var delay = scheduler.CurrentDelay;
                // Write stamps the three posts one second apart, ending at the moment of writing,
                // so the first is already about 2 s old when fetched. That sets the lower bound,
                // and the upper bound leaves room for polling and load.
                Assert.InRange(delay.TotalSeconds, 2, 8);
                foreach (var s in scheduled.Skip(3)) {
                    // Each written post is scheduled no earlier than 50 ms before its write time
                    // plus the delay, and no later than one second after it.
                    Assert.InRange(s.Value.TotalSeconds, delay.TotalSeconds - 0.05, delay.TotalSeconds + 1);
                }

                var status = new Dictionary<string, string>();
                // One dictionary collects the reports of every subsystem, so keys from different
                // subsystems sit side by side.
                foreach (SubsystemType subsystem in Enum.GetValues(typeof(SubsystemType))) {
                    manager.ReportStatus(status, subsystem);
                }
                Assert.Equal("6", status["DB/COMMENTS"]);
                Assert.Equal("mode=test", status["UI/LIVEMODE"]);
                // The global handler builds its answer from the path it receives, so this checks
                // that the path is passed through.
                Assert.Equal("path=TEST/GLOBAL", status["TEST/GLOBAL"]);
                // P2P を使わない窓でも商品の紹介は「届かなかった」(0) と答える
                Assert.Equal(0, manager.PeerManager.AdvertiseProduct("ASIN", "B000TEST01", "", "", "", new ArticleKey[0]));
            }
        }

        // 後から開いた窓は、先の窓が書き込みとして読んだ分も履歴として受け取る
        [Fact]
        public void TwoWindowsOnOneThreadEachReceiveEveryComment() {
            using (var bbs = new StandInBoard()) {
                var key = bbs.WriteThread(60, "実況スレ Part1", 3);
                var article = bbs.OpenArticle(key);
                // Two managers on separate Board objects watch the same article.
                var managers = new[] { new DataManager(bbs.OpenBoard()), new DataManager(bbs.OpenBoard()) };
                var received = new[] { new List<string>(), new List<string>() };
                for (int i = 0; i < 2; i++) {
                    var numbers = received[i];
                    managers[i].PrepareFetchForArticle(article.Key);
                    managers[i].OnReceiveComment += (k, c) => { lock (numbers) numbers.Add(c.Number + " " + c.Type); };
                }
                managers[0].StartFetch(article);
                WaitFor(() => received[0].Count == 3);
                bbs.Write(key, "四番目");
                WaitFor(() => received[0].Count == 4);
                // The second manager starts after post 4 exists, so post 4 reaches it as history,
                // while the first manager saw it as Written.
                managers[1].StartFetch(article);
                WaitFor(() => received[1].Count == 4);
                bbs.Write(key, "五番目");
                WaitFor(() => received.All(r => r.Count == 5));
                foreach (var manager in managers) {
                    manager.ShutdownAsync();
                    manager.WaitForShutdown();
                }
                var history = Enumerable.Range(1, 3).Select(n => n + " FirstRetrieve");
                Assert.Equal(history.Concat(new[] { "4 Written", "5 Written" }), received[0]);
                Assert.Equal(history.Concat(new[] { "4 FirstRetrieve", "5 Written" }), received[1]);
            }
        }

        [Fact]
        public void SeriesModeMovesToTheNextThreadWhenTheWatchedOneEnds() {
            using (var bbs = new StandInBoard()) {
                var first = bbs.WriteThread(60, "ニュース実況 Part1", 2);
                bbs.WriteThread(30, "雑談スレ", 2);
                var manager = new DataManager(bbs.OpenBoard());
                // Series mode starts from the title of part 1.
                manager.PrepareFetchForArticleSeries("ニュース実況 Part1");
                var events = new List<string>();
                manager.ChannelManager.OnJoinArticle += a => { lock (events) events.Add("join " + a.Key.Name); };
                manager.ChannelManager.OnExitArticle += a => { lock (events) events.Add("exit " + a.Key.Name); };
                manager.StartFetch(bbs.OpenArticle(first));
                WaitFor(() => events.Count == 1);
                // Part 2 is created before part 1 is removed, so the manager has a successor to
                // move to when part 1 disappears.
                var next = bbs.WriteThread(1, "ニュース実況 Part2", 1);
                bbs.Remove(first);
                WaitFor(() => events.Count == 3);
                Assert.True(manager.ChannelManager.AutoImmigrate);
                Assert.Equal(new[] { "join " + first, "exit " + first, "join " + next }, events);
                Assert.Equal(next, manager.ChannelManager.GetMonitoringArticles().Single().Key.Name);
                // Migrating reads false once the move to part 2 has finished.
                Assert.False(manager.ChannelManager.Migrating);
                manager.Dispose();
            }
        }

        [Fact]
        public void FilterAndBoardModesPickTheirThreads() {
            using (var bbs = new StandInBoard()) {
                var busy = bbs.WriteThread(10, "ニュース実況 Part1", 50);
                var baseball = bbs.WriteThread(11, "野球実況 1", 5);
                var chat = bbs.WriteThread(12, "雑談", 20);
                // With the limit of two set in Monitored, the filter keeps only the baseball
                // thread even when fetching starts from the chat thread. Board mode is expected to
                // return the two threads with 50 and 20 posts, not the one with 5.
                Assert.Equal(new[] { baseball }, Monitored(bbs, m => m.PrepareFetchForFilteredArticles("野球"), chat));
                Assert.Equal(new[] { busy, chat }, Monitored(bbs, m => m.PrepareFetchForBoard(), busy));
            }
        }

        /// <summary>
        /// Waits for the first monitoring-status update, then disposes the manager and reads which
        /// articles it monitored. The captured candidates serve only as the signal that the update
        /// arrived.
        /// </summary>
        static string[] Monitored(StandInBoard bbs, Action<DataManager> prepare, string start) {
            var manager = new DataManager(bbs.OpenBoard());
            prepare(manager);
            manager.ChannelManager.MonitoringThreadCount = 2;
            MonitoringArticle[] candidates = null;
            manager.ChannelManager.OnUpdateMonitoringStatus += (c, m) => candidates = c;
            manager.StartFetch(bbs.OpenArticle(start));
            WaitFor(() => candidates != null);
            manager.Dispose();
            return manager.ChannelManager.GetMonitoringArticles().Select(a => a.Key.Name).ToArray();
        }
    }
}

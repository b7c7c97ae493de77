/*
 * Runs the 2ch provider end to end against the local server from BbsServerFixture. The tests cover
 * the board menu, one board's thread list with its comments-per-minute table, reading a thread,
 * posting into it and reading back only the new comment, recording a thread to a DAT file, and
 * fetching the latest version number. One fixture instance is shared by every test in the class,
 * so anything a test writes to the server stays there for the others. Provider.BoardMenuUrl and
 * NetUtility.LatestVersionUrl are static, and each test sets them just before use.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Ixrodor.Frontend.Views;
using Ixrodor.Providers;
using Xunit;

namespace Ixrodor.Tests {
    // 板一覧、スレッド一覧、スレッドの読み込みと書き込み (サーバの代わりに対して)
    public class BoardsTests : IClassFixture<BbsServerFixture> {
        private readonly BbsServerFixture fixture;

        public BoardsTests(BbsServerFixture fixture) {
            this.fixture = fixture;
        }

        /// <summary>
        /// Builds a read.cgi URL, lets Service.ParseUrl pick the service and the thread
        /// description, then asks that service for the article; ad.Value throws if the URL did not
        /// resolve to a thread.
        /// </summary>
        private Article OpenThread(string board, string key) {
            BoardDesc? bd;
            ArticleDesc? ad;
            var service = Service.ParseUrl(this.fixture.BaseUrl + "test/read.cgi/" + board + "/" + key + "/", out bd, out ad);
            return service.GetArticle(ad.Value);
        }

        [Fact]
        public void ProviderListsTheBoardsWithTheirGroups() {
            // Points the static menu address at the local server before the snapshot is taken.
            Provider.BoardMenuUrl = this.fixture.BaseUrl + "bbsmenu.html";
            var boards = Provider.Providers.Single(p => p.ToString() == "2ch.net").CreateSnapshot().BoardCollection;
            // The ordinal sort gives a fixed, culture-independent order for the group/title pairs.
            Assert.Equal(new[] { "ニュース/ニュース速報", "実況ch/テレビ実況", "実況ch/実況テスト" },
                boards.Select(b => b.Group + "/" + b.Title).OrderBy(s => s, StringComparer.Ordinal));
            var board = boards.Single(b => b.Title == "テレビ実況").GetBoard();
            Assert.Equal("tv", board.Name);
            Assert.Equal("テレビ実況", board.ToString());
        }

        [Fact]
        public void BoardListsThreadsMostRecentlyWrittenFirstWithCounts() {
            BoardDesc? bd;
            ArticleDesc? ad;
            // A board URL yields only a board description, so bd is read and ad is left unused.
            var board = Service.ParseUrl(this.fixture.BaseUrl + "tv/", out bd, out ad).GetBoard(bd.Value);
            // Before any thread list is fetched, the board has no snapshot and no
            // comments-per-minute table.
            Assert.False(board.HasSnapshot);
            Assert.Null(board.GetCpmForEachArticles());
            var threads = board.QueryLatestSnapshot().ArticleCollection;
            Assert.Equal(new[] { "夜のドラマを実況するスレ (1)", "朝のニュース番組を実況するスレ (3)" },
                threads.Select(t => t.Title + " (" + t.CommentCount + ")"));
            // The article reached from the list entry is the same object the service finds by key.
            Assert.Same(threads[1].GetArticle(), board.Service.FindArticle(threads[1].Key));
            // Once a snapshot exists, every thread in it has a positive comments-per-minute value.
            Assert.True(board.GetCpmForEachArticles().Values.All(cpm => cpm > 0));
        }

        [Fact]
        public void ThreadReadsCommentsThenOnlyWhatIsPostedAfter() {
            var article = OpenThread("livetest", "1714557600");
            // The first Retrieve returns every comment posted so far, each one marked as a first
            // retrieval.
            var first = article.Retrieve();
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, first.Select(c => c.Number));
            Assert.True(first.All(c => c.Type.IsFirstRetrieve()));
            Assert.Equal("実況テストスレ Part1", article.Title);
            // ExtractCommectContents splits a comment into author, trip, mail, ID hash and time,
            // and the time comes out in UTC.
            var third = article.Service.ExtractCommectContents(article.Key, article.FindComment(3));
            Assert.Equal(new object[] { "テスト", "◆Trip12345", "", "aBcD1234", new DateTime(2024, 5, 1, 10, 1, 5, DateTimeKind.Utc) },
                new object[] { third.Author, third.Trip, third.Mail, third.Hash, third.Time });
            Assert.Equal(new[] { ">>4 AA & 乙 <b>" }, article.FindComment(5).Body);

            int updates = 0;
            article.OnUpdatedLastCommentNumber += a => updates++;
            var context = new HttpPostingContext();
            // 空の名前とトリップのキー: どちらもサーバが決める
            var session = article.Service.CreatePostingSession(article.Desc, "#key", "sage", new[] { "書き込み", "二行目" });
            // The first post gets the server's cookie confirmation page; the same context is
            // passed again and the second post goes through.
            Assert.Contains("<!-- 2ch_X:cookie -->", session.PostMessage(context, TimeSpan.FromSeconds(10), null));
            Assert.Contains("書きこみが終わりました", session.PostMessage(context, TimeSpan.FromSeconds(10), null));

            // Retrieve now returns only comment 6, the one just posted, typed Written, with the
            // server's default name and an eight-character ID.
            var written = article.Retrieve().Single();
            var contents = article.Service.ExtractCommectContents(article.Key, written);
            Assert.Equal(new object[] { 6, CommentType.Written, "名無しさん", "sage" }, new object[] { written.Number, written.Type, contents.Author, contents.Mail });
            Assert.Equal(new[] { "書き込み", "二行目" }, written.Body);
            Assert.Equal(8, contents.Hash.Length);
            // The update event fired once, for the new last number.
            Assert.Equal(new[] { 6, 1 }, new[] { article.LastCommentNumber, updates });
            // PostingForm が知らせるとおりに覚えた書き込みが、戻ってきた自分のコメントと分かる
            var manager = new PostingManager(null, null);
            PostingManagerTests.Finish(manager, PostingResult.Success, session.ArticleDesc.Key, 6, session.Author, session.Trip, session.Mail, session.Body);
            // CheckAndRemove recognises the comment that came back from the server as the post the
            // manager remembered.
            Assert.True(manager.CheckAndRemove(article.Key, new Message(article.Key, contents)));
            // Nothing further was posted, so the next Retrieve is empty.
            Assert.Empty(article.Retrieve());

            // A third post within ten seconds is refused by the server's flood check.
            Assert.Contains("連続投稿ですか？？ 10 sec たたないと書けません", session.PostMessage(context, TimeSpan.FromSeconds(10), null));
            Assert.False(article.IsClosed);
            // A thread key the server does not have reads as empty and marks that article closed,
            // while the live thread stays open.
            var gone = OpenThread("livetest", "1");
            Assert.Empty(gone.Retrieve());
            Assert.True(gone.IsClosed);
        }

        [Fact]
        public void RecorderWritesADatThatParsesBackToTheSameComments() {
            var article = OpenThread("news", "1714600000");
            var comments = article.Retrieve();
            // Record writes the thread under RecDat/<board>/<key>.dat relative to the working
            // folder, and the file is read back as Shift_JIS.
            Recorder.Record(article.Service, article.Key.Board, article, comments[0]);
            var path = Path.Combine("RecDat", "news", "1714600000.dat");
            var lines = File.ReadAllLines(path, Encoding.GetEncoding("shift_jis"));
            // The folder is removed before the asserts run, so a failing assert still leaves no
            // file behind.
            Directory.Delete("RecDat", true);
            Assert.Equal(comments.Length, lines.Length);
            for (int i = 0; i < lines.Length; i++) {
                var expected = article.Service.ExtractCommectContents(article.Key, comments[i]);
                // Each written line is parsed back as DAT line i + 1 and must give the same fields
                // as the comment it came from.
                var actual = NichannelUtil.ExtractCommectContents(NichannelUtil.ParseCommentLine(DateTime.UtcNow, i + 1, lines[i], CommentType.MessageDat, false, true));
                Assert.Equal(new object[] { expected.Author, expected.Trip, expected.Mail, expected.Hash, expected.Time, expected.ArticleTitle },
                    new object[] { actual.Author, actual.Trip, actual.Mail, actual.Hash, actual.Time, actual.ArticleTitle });
                Assert.Equal(expected.Body, actual.Body);
            }
        }

        [Fact]
        public void LatestVersionIsReadFromTheConfiguredAddress() {
            // The local server serves version.txt, and its text must parse as version 1.0.1.0.
            NetUtility.LatestVersionUrl = this.fixture.BaseUrl + "version.txt";
            Assert.Equal(new Version(1, 0, 1, 0), new Version(NetUtility.GetLatestApplicationVersion()));
        }

        [Fact]
        public void LatestVersionIsNullWhereNothingListens() {
            // FreePort gives a port with nothing listening, so the fetch fails and the method
            // returns null instead of throwing.
            NetUtility.LatestVersionUrl = "http://127.0.0.1:" + PeerTests.FreePort() + "/version.txt";
            Assert.Null(NetUtility.GetLatestApplicationVersion());
        }

        [Fact]
        public void BoardWhoseServerDoesNotAnswerHasNoSnapshot() {
            BoardDesc? bd;
            ArticleDesc? ad;
            // With no server answering, the board's snapshot query returns null.
            var board = Service.ParseUrl("http://127.0.0.1:" + PeerTests.FreePort() + "/tv/", out bd, out ad).GetBoard(bd.Value);
            Assert.Null(board.QueryLatestSnapshot());
        }
    }
}

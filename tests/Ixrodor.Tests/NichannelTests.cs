/*
 * Covers the 2ch parsing helpers: turning URLs into services with board and thread descriptions,
 * splitting DAT lines into fields, matching anchors and URLs, filter word matching, ASCII-art
 * detection, and DatService playback of a registered comment set. The playback test uses static
 * DatService state, LastPlayer and the registered set, and sets and clears it as it goes.
 */
using System;
using System.Linq;
using Ixrodor.Providers;
using Xunit;

namespace Ixrodor.Tests {
    // URL、DAT 行、アンカー、絞り込み、AA、DAT 再生
    public class NichannelTests {
        [Fact]
        public void ParseUrlResolvesThreadBoardPlaybackAndNotForeignUrls() {
            BoardDesc? bd;
            ArticleDesc? ad;
            var service = Service.ParseUrl("ttp://bbs.example.jp:8080/test/read.cgi/livetest/1714557600/l50", out bd, out ad);
            Assert.Equal("2ch.net", service.Domain);
            Assert.Equal("bbs.example.jp:8080/livetest/1714557600", ad.Value.Key.ToString());
            Assert.Equal("http://bbs.example.jp:8080/livetest/", bd.Value.WebEntityUrl.AbsoluteUri);

            // A board URL on the same host without a port resolves to the same service object and
            // gives no thread.
            Assert.Same(service, Service.ParseUrl("http://bbs.example.jp/news/", out bd, out ad));
            Assert.Equal(new object[] { "news", null }, new object[] { bd.Value.Key.Name, ad });

            // An address that is neither a board nor a thread gives a null service and null
            // descriptions.
            Assert.Null(Service.ParseUrl("http://example.com/img/a.png", out bd, out ad));
            Assert.Null(Service.ParseUrl("mailto:someone@example.com", out bd, out ad));
            Assert.Null(bd);
        }

        [Fact]
        public void DatLinesGiveAuthorTripBeBodyAndTitle() {
            // A single DAT line of name<>mail<>date, ID and BE<>body<>title; the trip and the
            // region sit in <b> markup, and the body is HTML with entities and a <br>.
            var line = "名無し </b>◆AbCdEf1234 <b></b>(東京都)<b><>sage<>2024/05/01(水) 19:00:00.50 ID:aBcD1234 BE:123456-2BP(1000)<> &gt;&gt;1 <a href=\"../test/read.cgi/x/1/1\">&gt;&gt;1</a> <br>  AA &amp; &quot;q&quot; <>スレ &amp; タイトル";
            var comment = NichannelUtil.ParseCommentLine(DateTime.UtcNow, 1, line, CommentType.FirstRetrieve, false, true);
            var contents = NichannelUtil.ExtractCommectContents(comment);
            Assert.Equal(new object[] { "名無し", "◆AbCdEf1234", "(東京都)", "sage", "aBcD1234", "123456-2BP(1000)", "スレ & タイトル" },
                new object[] { contents.Author, contents.Trip, contents.Repl, contents.Mail, contents.Hash, contents.BeId, contents.ArticleTitle });
            // Links collapse to their text, entities are decoded, and <br> splits the body into
            // lines; the second line keeps its leading space.
            Assert.Equal(new[] { ">>1 >>1", " AA & \"q\"" }, contents.Body);
            // 19:00:00.50 in Japan time is 10:00:00.500 UTC, nine hours earlier.
            Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0, 500, DateTimeKind.Utc), contents.Time);

            var offset = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // A deleted comment has no date: with the fifth argument true its time falls back to
            // the given offset, otherwise it is null.
            var deleted = "あぼーん<>あぼーん<>あぼーん<>あぼーん<>";
            Assert.Null(NichannelUtil.ParseCommentLine(offset, 2, deleted, CommentType.Written, false, false).Time);
            Assert.Equal(offset, NichannelUtil.ParseCommentLine(offset, 2, deleted, CommentType.Written, true, false).Time);
            // A line without separators gives null, or throws FormatException when the last
            // argument is true.
            Assert.Null(NichannelUtil.ParseCommentLine(offset, 3, "broken", CommentType.Written, false, false));
            Assert.Throws<FormatException>(() => NichannelUtil.ParseCommentLine(offset, 3, "broken", CommentType.Written, false, true));
        }

        [Fact]
        public void AnchorRangesCoverListsRangesAndOpenEnds() {
            // ">>1-3,5" gives 1-3 and 5-5, and the full-width ＞10- has no end, so it runs to
            // int.MaxValue.
            Assert.Equal(new[] { "1-3", "5-5", "10-" + int.MaxValue },
                NichannelUtil.MatchAnchorRange("見て >>1-3,5 と ＞10-").Select(r => r.StartNumber + "-" + r.LastNumber));
            // Anchors match in both raw and entity-encoded form, and MatchPointings exposes the
            // range ends as groups n0 and n1.
            Assert.Equal(new[] { "&gt;&gt;12", ">>7-8" }, NichannelUtil.MatchAnchors("&gt;&gt;12 と >>7-8").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value));
            var pointing = NichannelUtil.MatchPointings(">>7-8")[0];
            Assert.Equal(new[] { "7", "8" }, new[] { pointing.Groups["n0"].Value, pointing.Groups["n1"].Value });
        }

        [Fact]
        public void AnyFilterWordMatchesAfterNormalizing() {
            var titles = new[] { "【実況】ＮＨＫ総合 Part1", "テレビ東京 実況", "ニュース" };
            // Words split by a full-width space each match on their own, so any one of them is
            // enough, and NormalizeText lets lower-case nhk find the full-width ＮＨＫ.
            Assert.Equal(new[] { "【実況】ＮＨＫ総合 Part1", "ニュース" },
                FilterUtility.FilterCollection("nhk　ニュース", titles, FilterUtility.NormalizeText, t => new[] { t }));
            // Without normalising, 実況 still matches two titles and ラジオ matches none.
            Assert.Equal(2, FilterUtility.FilterCollection("実況 ラジオ", titles, t => new[] { t }).Count());
            // A filter of only blanks keeps every item.
            Assert.Equal(3, FilterUtility.FilterCollection(" ", titles, t => new[] { t }).Count());
        }

        [Fact]
        public void AsciiArtIsTellFromPlainText() {
            Assert.True(BbsUtility.IsAsciiArt(new[] { "　　∧＿∧", "　（　´∀｀）", "　（　　　　）" }));
            Assert.False(BbsUtility.IsAsciiArt(new[] { "普通の文", "二行目も普通", "" }));
        }

        [Fact]
        public void UrlsAreFoundAndGetTheirScheme() {
            var urls = NetUtility.MatchUrl("画像 ttp://127.0.0.1:8080/img/tiny.png と https://example.com/?a=1&amp;b=2 だよ")
                .Cast<System.Text.RegularExpressions.Match>().Select(m => NetUtility.SupplyUrlScheme(m.Value));
            Assert.Equal(new[] { "http://127.0.0.1:8080/img/tiny.png", "https://example.com/?a=1&amp;b=2" }, urls);
            Assert.Equal("https://x.jp/", NetUtility.SupplyUrlScheme("ttps://x.jp/"));
        }

        [Fact]
        public void PlaybackDataSetIsResolvedAndDeliveredInTimeOrder() {
            var epoch = DateTime.UtcNow.AddMinutes(-10);
            // make builds comment n stamped a given number of seconds after epoch; the set is
            // registered out of order and includes one comment at -5 seconds, before the epoch.
            Func<int, double, CommentContents> make = (n, seconds) =>
                new CommentContents(new Comment(n, epoch.AddSeconds(seconds), new[] { "c" + n }, null, CommentType.MessageDat), "a" + n, null, null, epoch.AddSeconds(seconds));
            // RegisterDataSet returns a URL that Service.ParseUrl maps to a DatService.
            var url = DatService.RegisterDataSet(new[] { make(4, 120), make(1, -5), make(3, 1), make(2, 0.5) }, epoch);

            BoardDesc? bd;
            ArticleDesc? ad;
            var service = Service.ParseUrl(url.ToString(), out bd, out ad);
            Assert.IsType<DatService>(service);
            Assert.Null(DatService.LastPlayer);
            var article = service.GetArticle(ad.Value);
            // 再生器は作られたときに出る (DatPlayPage が UI スレッドで待つ)。再生は初めての読み込みから
            var player = DatService.LastPlayer;
            Assert.False(player.Playing);
            // The first Retrieve starts playback and returns nothing at position zero; the
            // duration is the latest offset, 120 seconds.
            Assert.Empty(article.Retrieve());
            Assert.True(player.Playing);
            Assert.Equal(TimeSpan.FromSeconds(120), player.Duration);
            // 一時停止は次の読み込みでも続き、再生器は出し直さない (DatPlayPage が取った後に消す)
            player.Pause();
            DatService.LastPlayer = null;
            Assert.Empty(article.Retrieve());
            Assert.Equal(new object[] { false, null }, new object[] { player.Playing, DatService.LastPlayer });
            player.Position = TimeSpan.FromSeconds(0.5);
            // Comments arrive in time order and are numbered from 1: a2 at 0.5 s, then a3 at 1 s.
            // The comment at -5 s is not among those returned.
            var first = article.Retrieve().Single();
            player.Position = TimeSpan.FromSeconds(1);
            var second = article.Retrieve().Single();
            Assert.Equal(new[] { "a2", "a3" }, new[] { first, second }.Select(c => service.ExtractCommectContents(article.Key, c).Author));
            Assert.Equal(new[] { 1, 2 }, new[] { first.Number, second.Number });

            // Nothing is due at 119 s; the last comment arrives at 120 s, and the thread stays
            // open.
            player.Position = TimeSpan.FromSeconds(119);
            Assert.Empty(article.Retrieve());
            player.Position = TimeSpan.FromSeconds(120);
            Assert.Equal(new[] { "c4" }, article.Retrieve().Single().Body);
            Assert.False(article.IsClosed);

            // After the release the URL still maps to the same DatService, but it no longer yields
            // a thread.
            DatService.ReleaseDataSet(url);
            Assert.Same(service, Service.ParseUrl(url.ToString(), out bd, out ad));
            Assert.Null(ad);
        }
    }
}

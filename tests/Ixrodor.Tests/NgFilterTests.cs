/*
 * Exercises NG filtering. NgCondition.IsMatch tests one message against a target and an expression
 * kind. NgSettings.ProcessMessage runs the filters in order: Accept stops the chain, IgnoreComment
 * turns the message into null, replace and text actions rewrite it and carry on, and ChatMode
 * limits the mode a filter applies in. RemoveObsoleteFilters drops ID filters dated before the
 * start of the current day in Japan time. NewMessage builds a fresh message with fixed fields for
 * every check, so runs share no state.
 */
using System;
using System.Linq;
using Ixrodor.Frontend;
using Ixrodor.Frontend.Configuration.NgFilter;
using Ixrodor.Frontend.Configuration.Settings;
using Xunit;

namespace Ixrodor.Tests {
    public class NgFilterTests {
        /// <summary>
        /// The body is "first line" followed by the given line; the author is 名無しさん, the mail is
        /// sage, the ID is AbCd1234 and the trip is TripXyz. The time has no kind set, and the date
        /// target treats it as UTC.
        /// </summary>
        static Message NewMessage(string body) {
            var comment = new Comment(1, new DateTime(2026, 1, 2, 3, 4, 5), new[] { "first line", body }, null, CommentType.Written);
            var contents = new CommentContents(comment, "名無しさん", "sage", "AbCd1234", comment.Time) { Trip = "TripXyz" };
            return new Message(new ArticleKey(new BoardKey("127.0.0.1:8080", "livetest"), "1700000000"), contents);
        }

        /// <summary>
        /// Filters default to every chat mode and to plain matching.
        /// </summary>
        static NgCondition Filter(NgAction action, NgTarget target, string expression, NgExpressionType type = NgExpressionType.Plain) {
            return new NgCondition { ChatMode = LiveChatMode.ALL, Action = action, Target = target, Expression = expression, ExpressionType = type };
        }

        /// <summary>
        /// ProcessMessage takes the message by ref, so what comes back is the message, a rewritten
        /// one, or null.
        /// </summary>
        static Message Run(NgSettings settings, string body, LiveChatMode mode = LiveChatMode.Overlay) {
            var message = NewMessage(body);
            settings.ProcessMessage(mode, ref message);
            return message;
        }

        [Fact]
        public void AcceptStopsTheChainAndIgnoreDropsTheMessage() {
            var settings = new NgSettings {
                Filters = new[] {
                    Filter(NgAction.Accept, NgTarget.Body, "good"),
                    Filter(NgAction.IgnoreComment, NgTarget.Author, "名無し"),
                }
            };
            // "good news" hits Accept first and never reaches the author filter; "bad news" misses
            // it and falls to the author filter, which matches 名無し.
            Assert.NotNull(Run(settings, "good news"));
            Assert.Null(Run(settings, "bad news"));
        }

        [Fact]
        public void ReplaceRewritesAuthorAndBodyAndGoesOn() {
            // ReplaceComment replaces both the author and the whole body with あぼーん.
            var replace = Filter(NgAction.ReplaceComment, NgTarget.Body, "spam");
            var message = Run(new NgSettings { Filters = new[] { replace } }, "spam here");
            Assert.Equal("あぼーん", message.Author);
            Assert.Equal(new[] { "あぼーん" }, message.Body);
            // the next filter sees the rewritten author
            var settings = new NgSettings { Filters = new[] { replace, Filter(NgAction.IgnoreComment, NgTarget.Author, "あぼーん") } };
            Assert.Null(Run(settings, "spam here"));
        }

        [Fact]
        public void ChatModeLimitsAFilter() {
            var ignore = Filter(NgAction.IgnoreComment, NgTarget.Body, "news");
            // A filter limited to Bbs mode leaves Overlay messages alone.
            ignore.ChatMode = LiveChatMode.Bbs;
            var settings = new NgSettings { Filters = new[] { ignore } };
            Assert.NotNull(Run(settings, "news", LiveChatMode.Overlay));
            Assert.Null(Run(settings, "news", LiveChatMode.Bbs));
        }

        /// <summary>
        /// The rows run against a body of "first line" and "second line". Plain, wildcard and regex
        /// matching ignore case: S?G* matches sage, *LINE matches, and ^trip[x-z]+$ matches
        /// TripXyz. A wildcard must cover the whole value, so sa misses sage, while plain matching
        /// finds a substring. The ID begins AbCd, so ^1234 fails. No digit follows line, so line\d
        /// fails. The stored time shown in local time falls on 1 or 2 January in any zone, so
        /// 2026/01/03* fails.
        /// </summary>
        [Theory]
        [InlineData(NgTarget.Author, NgExpressionType.Plain, "無し", true)]
        [InlineData(NgTarget.Author, NgExpressionType.Plain, "有り", false)]
        [InlineData(NgTarget.Mail, NgExpressionType.Wildcard, "S?G*", true)]
        [InlineData(NgTarget.Mail, NgExpressionType.Wildcard, "sa", false)]
        [InlineData(NgTarget.Trip, NgExpressionType.RegularExp, "^trip[x-z]+$", true)]
        [InlineData(NgTarget.Trip, NgExpressionType.Plain, "Trip", true)]
        [InlineData(NgTarget.Hash, NgExpressionType.Wildcard, "*1234", true)]
        [InlineData(NgTarget.Hash, NgExpressionType.RegularExp, "^1234", false)]
        [InlineData(NgTarget.Date, NgExpressionType.Wildcard, "2026/01/03*", false)]
        [InlineData(NgTarget.Body, NgExpressionType.Plain, "second", true)]
        [InlineData(NgTarget.Body, NgExpressionType.Wildcard, "*LINE", true)]
        [InlineData(NgTarget.Body, NgExpressionType.RegularExp, @"line\d", false)]
        public void MatchesEachTarget(NgTarget target, NgExpressionType type, string expression, bool expected) {
            Assert.Equal(expected, Filter(NgAction.IgnoreComment, target, expression, type).IsMatch(NewMessage("second line")));
        }

        [Fact]
        public void DialogChoicesMatchAndRewriteWithoutThrowing() {
            // 全て: 名前、トリップ、メール、日時、ID、本文のどれか
            Assert.True(Filter(NgAction.IgnoreComment, NgTarget.All, "Xyz").IsMatch(NewMessage("x")));
            Assert.True(Filter(NgAction.IgnoreComment, NgTarget.All, "second").IsMatch(NewMessage("second")));
            Assert.False(Filter(NgAction.IgnoreComment, NgTarget.All, "nothing").IsMatch(NewMessage("x")));
            // 無い値は空文字列
            var comment = new Comment(1, null, new[] { "x" }, null, CommentType.Written);
            var bare = new Message(new ArticleKey(new BoardKey("127.0.0.1:8080", "livetest"), "1"), new CommentContents(comment, null, null, null, null));
            Assert.True(Filter(NgAction.IgnoreComment, NgTarget.Trip, "^$", NgExpressionType.RegularExp).IsMatch(bare));
            // For a bare message, All searches only empty fields and the body x, so y matches
            // nothing.
            Assert.False(Filter(NgAction.IgnoreComment, NgTarget.All, "y").IsMatch(bare));
            // 日時は窓に出るとおりの地方時
            var shown = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc).ToLocalTime().ToString("yyyy/MM/dd HH:mm");
            Assert.True(Filter(NgAction.IgnoreComment, NgTarget.Date, shown).IsMatch(NewMessage("x")));
            // 文字列の削除と置換は本文の一致した部分だけを書き換え、次の条件へ進む
            var settings = new NgSettings {
                Filters = new[] {
                    Filter(NgAction.RemoveText, NgTarget.Body, "spam"),
                    Filter(NgAction.ReplaceText, NgTarget.Body, "b[a-z]d", NgExpressionType.RegularExp),
                    Filter(NgAction.IgnoreComment, NgTarget.Body, "spam"),
                }
            };
            // Worked example: "spam and bad spam" loses both spam to give " and bad ", the regex
            // turns bad into あぼーん, and the later ignore on spam finds nothing left. The first line
            // is untouched.
            Assert.Equal(new[] { "first line", " and あぼーん " }, Run(settings, "spam and bad spam").Body);
            // 空の文字列は取り除くものが無く、本文はそのまま
            Assert.Equal(new[] { "first line", "spam" }, Run(new NgSettings { Filters = new[] { Filter(NgAction.RemoveText, NgTarget.Body, "") } }, "spam").Body);
        }

        [Fact]
        public void IdFiltersFromBeforeTodayInJapanAreRemoved() {
            // The start of today in Japan (UTC+9), expressed in UTC: add nine hours, take the
            // date, then subtract nine hours. At 20:00 UTC this gives 15:00 UTC of the same day.
            var startOfTodayUtc = DateTime.UtcNow.AddHours(9).Date.AddHours(-9);
            var oldId = Filter(NgAction.IgnoreComment, NgTarget.Hash, "old");
            oldId.UpdateUtcTime = startOfTodayUtc.AddMinutes(-1);
            var newId = Filter(NgAction.IgnoreComment, NgTarget.Hash, "new");
            newId.UpdateUtcTime = startOfTodayUtc;
            var oldName = Filter(NgAction.IgnoreComment, NgTarget.Author, "name");
            oldName.UpdateUtcTime = startOfTodayUtc.AddDays(-30);
            var settings = new NgSettings { Filters = new[] { oldId, newId, oldName } };
            settings.RemoveObsoleteFilters();
            // The ID filter one minute before the boundary is removed and the one exactly at it
            // stays; the name filter stays however old it is.
            Assert.Equal(new[] { "new", "name" }, settings.Filters.Select(f => f.Expression));
        }
    }
}

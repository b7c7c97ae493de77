/*
 * Checks that PostingManager records only successful posts and matches the first fitting comment
 * once, ignoring surrounding whitespace and blank lines. It also checks that anchors in a body are
 * recognised as pointing at the recorded post, and that two forms load their designer resources.
 * Finish calls the private handler by reflection with the argument order of
 * form_OnPostingFinished.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using Ixrodor.Frontend.Views;
using Ixrodor.Frontend.Views.BulletinBoard;
using Xunit;

namespace Ixrodor.Tests {
    public class PostingManagerTests {
        static readonly ArticleKey Thread = new ArticleKey(new BoardKey("127.0.0.1:8080", "livetest"), "1700000000");
        static readonly ArticleKey Other = new ArticleKey(new BoardKey("127.0.0.1:8080", "livetest"), "1700000001");

        static Message NewMessage(ArticleKey key, int number, string author, params string[] body) {
            var comment = new Comment(number, DateTime.UtcNow, body, null, CommentType.Written);
            return new Message(key, new CommentContents(comment, author, "sage", "AbCd1234", comment.Time));
        }

        // PostingForm.OnPostingFinished の受け手 (PostingManager.Show が繋ぐもの)
        internal static void Finish(PostingManager manager, PostingResult result, ArticleKey key, int smallestNumber, string name, string trip, string mail, string[] body) {
            // The method is looked up by its string name, so renaming the handler or changing its
            // parameters breaks this at run time.
            typeof(PostingManager).GetMethod("form_OnPostingFinished", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(manager, new object[] { result, key, smallestNumber, name, trip, mail, body });
        }

        [Fact]
        public void OwnPostIsRecognisedOnceAndRepliesToItAreFlagged() {
            var manager = new PostingManager(null, null);
            Finish(manager, PostingResult.RejectByContinuesPost, Thread, 1, "名無し ", null, "sage", new[] { "拒否された" });
            Finish(manager, PostingResult.Success, Thread, 10, "名無し ", null, "sage", new[] { "こんにちは ", "", "二行目" });

            // The rejected post was never recorded, so its text does not match.
            Assert.False(manager.CheckAndRemove(Thread, NewMessage(Thread, 5, "名無し", "拒否された")));
            // Post 9 is below the smallest number 10 given at posting, so it does not match.
            Assert.False(manager.CheckAndRemove(Thread, NewMessage(Thread, 9, "名無し", "こんにちは", "二行目")));
            Assert.False(manager.CheckAndRemove(Other, NewMessage(Other, 12, "名無し", "こんにちは", "二行目")));
            Assert.False(manager.CheckAndRemove(Thread, NewMessage(Thread, 12, "別人", "こんにちは", "二行目")));
            // Post 12 matches despite the trailing space in the recorded name and the extra spaces
            // and blank lines in the body. The next call returns false because this match removes
            // the record.
            Assert.True(manager.CheckAndRemove(Thread, NewMessage(Thread, 12, "名無し", " こんにちは", "二行目", " ")));
            Assert.False(manager.CheckAndRemove(Thread, NewMessage(Thread, 13, "名無し", "こんにちは", "二行目")));

            // The range >>10-15 covers post 12, the matched post, while >>11 and a reference in
            // the other thread do not point at it.
            Assert.True(manager.PointsToPostedComment(Thread, new[] { "ok", ">>10-15 それな" }));
            Assert.False(manager.PointsToPostedComment(Thread, new[] { ">>11" }));
            Assert.False(manager.PointsToPostedComment(Other, new[] { ">>12" }));
        }

        [Fact]
        public void LiveWindowsFindTheirDesignerResources() {
            // Both forms must find their designer resources, an icon and a bitmap, by the name the
            // designer stores.
            Assert.IsType<Icon>(new ComponentResourceManager(typeof(BalloonForm)).GetObject("trayIcon.Icon"));
            Assert.IsType<Bitmap>(new ComponentResourceManager(typeof(BbsForm2)).GetObject("openPostingForm.Image"));
        }
    }
}

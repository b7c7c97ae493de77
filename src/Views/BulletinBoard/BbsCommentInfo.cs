/*
 * Immutable snapshot of one bulletin-board comment. It is filled from a live message, from stored
 * comment contents plus an article key, or from just a number and body lines.
 */
using System;

namespace Ixrodor.Frontend.Views.BulletinBoard {
    // 掲示板コメント
    public sealed class BbsCommentInfo {
        public readonly ArticleKey ArticleKey;
        // nullであるかもしれない
        public readonly Comment Source;
        public readonly int Number;
        public readonly string[] Body;
        public readonly CommentType Type;
        public readonly string Author;

        public readonly string Repl;
        public readonly string Trip;
        public readonly string Mail;
        public readonly string Hash;
        public readonly string BeId;
        public readonly DateTime? Time;
        public readonly bool Mine;
        public readonly bool Cite;

        public BbsCommentInfo(Message message) {
            ArticleKey = message.ArticleKey;
            Source = message.Source;
            Number = message.Number;
            Body = message.Body;
            Type = message.Type;
            Author = message.Author;
            Repl = message.Repl;
            Trip = message.Trip;
            Mail = message.Mail;
            Hash = message.Hash;
            BeId = message.BeId;
            Time = message.Time;
            // Only this constructor sets Mine and Cite; the other two leave them false.
            Mine = message.MyComment;
            Cite = message.ReplyForMe;
        }

        public BbsCommentInfo(ArticleKey articleKey, CommentContents contents) {
            // The article key comes from the argument, not from the contents.
            ArticleKey = articleKey;
            Source = contents.Source;
            Number = contents.Number;
            Body = contents.Body;
            Type = contents.Type;
            Author = contents.Author;
            Repl = contents.Repl;
            Trip = contents.Trip;
            Mail = contents.Mail;
            Hash = contents.Hash;
            BeId = contents.BeId;
            Time = contents.Time;
        }

        /// <summary>
        /// Builds a bare comment with only number and body set; other fields stay null, false or
        /// default. A negative number throws ArgumentException and a null body throws
        /// ArgumentNullException. Passing no strings through params gives an empty body array.
        /// </summary>
        public BbsCommentInfo(int number, params string[] body) {
            if (number < 0) {
                throw new ArgumentException();
            }
            if (body == null) {
                throw new ArgumentNullException("body");
            }
            Number = number;
            Body = body;
        }
    }
}

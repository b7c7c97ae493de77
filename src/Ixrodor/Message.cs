/*
 * Defines the handler delegates for messages and the Message class, which copies a comment's
 * fields into its own properties when it is built.
 */
using System;

namespace Ixrodor {
    public delegate void MessageHandler(Message msg);

    // スケジューラに入るメッセージ。ref で差し替えたり null にして捨てたりできる
    public delegate void MessageEnqueueHandler(ref Message message, bool timeover);

    // 実況の流れを通るコメント。NG フィルタが Author や Body を書き換える
    public class Message {
        public Message(ArticleKey articleKey, CommentContents contents) {
            // Takes a snapshot of the contents; reassigning Body or Author on this message leaves
            // the contents object and Source untouched.
            this.ArticleKey = articleKey;
            this.Source = contents.Source;
            this.Body = contents.Body;
            this.Author = contents.Author;
            this.Repl = contents.Repl;
            this.Trip = contents.Trip;
            this.Mail = contents.Mail;
            this.Hash = contents.Hash;
            this.BeId = contents.BeId;
            this.Time = contents.Time;
        }

        public ArticleKey ArticleKey { get; private set; }
        public Comment Source { get; private set; }

        public int Number {
            // Number and Type are read through Source, so filters that rewrite Body or Author do
            // not alter them.
            get { return this.Source.Number; }
        }

        public string[] Body { get; set; }

        public CommentType Type {
            get { return this.Source.Type; }
        }

        public string Author { get; set; }
        public string Repl { get; private set; }
        public string Trip { get; private set; }
        public string Mail { get; private set; }
        public string Hash { get; private set; }
        public string BeId { get; private set; }
        public DateTime? Time { get; private set; }
        /// <summary>
        /// Settable flags that get no value from the contents; they start false.
        /// </summary>
        public bool MyComment { get; set; }
        public bool ReplyForMe { get; set; }
    }
}

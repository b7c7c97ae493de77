/*
 * Holds a comment's fields split into author, mail, ID hash and time. Number, body and type are
 * read through from the source Comment, so they always match it.
 */
using System;

namespace Ixrodor {
    // コメントの各欄を解析したもの
    public class CommentContents {
        public CommentContents(Comment source, string author, string mail, string hash, DateTime? time) {
            this.Source = source;
            this.Author = author;
            this.Mail = mail;
            this.Hash = hash;
            this.Time = time;
        }

        public Comment Source { get; private set; }

        public int Number {
            get { return this.Source.Number; }
        }

        public string[] Body {
            get { return this.Source.Body; }
        }

        public CommentType Type {
            get { return this.Source.Type; }
        }

        public string Author { get; private set; }
        // 名前欄のトリップ以外の付記 (</b>...<b> の部分)
        public string Repl { get; internal set; }
        /// <summary>
        /// Trip, Repl, BeId and ArticleTitle have internal setters, so code in this assembly fills
        /// them after construction.
        /// </summary>
        public string Trip { get; internal set; }
        public string Mail { get; private set; }
        public string Hash { get; private set; }
        public string BeId { get; internal set; }
        /// <summary>
        /// Kept apart from Source.Time; it does not read through to it.
        /// </summary>
        public DateTime? Time { get; private set; }
        // 1 番のコメントに付くスレッドタイトル
        public string ArticleTitle { get; internal set; }
    }
}

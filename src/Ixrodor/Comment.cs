/*
 * One comment as read from a DAT or received from peers: its number, optional time, body lines,
 * raw attribute field and origin type.
 */
using System;

namespace Ixrodor {
    // スレッドのコメント (生データ)。Attribute は DAT 行の名前・メール・日付/ID 欄 ("NAME<>MAIL<>DATE ID:HASH")
    public class Comment {
        public Comment(int number, DateTime? time, string[] body, string attribute, CommentType type) {
            this.Number = number;
            this.Time = time;
            this.Body = body;
            this.Attribute = attribute;
            this.Type = type;
        }

        public int Number { get; private set; }
        public DateTime? Time { get; private set; }
        public string[] Body { get; private set; }
        public string Attribute { get; private set; }
        public CommentType Type { get; private set; }
        // 1 番のコメントの行の末尾にあるスレッドタイトル
        internal string ArticleTitle { get; set; }
    }
}

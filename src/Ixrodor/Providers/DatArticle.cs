using System;
using System.Collections.Generic;

namespace Ixrodor.Providers {
    // DAT 再生のスレッド。Retrieve() は再生位置に来た登録コメントを返す
    internal class DatArticle : Article {
        private readonly object retrieveLock = new object();
        // 渡したコメント → 登録されたコメント
        private readonly Dictionary<Comment, CommentContents> sources = new Dictionary<Comment, CommentContents>();
        /// <summary>
        /// Last number handed out. Comments are numbered 1, 2, 3… in delivery order, regardless of
        /// their numbers in the recording.
        /// </summary>
        private int number;
        private bool started;

        internal DatArticle(Service service, ArticleDesc desc, CommentContents[] comments, DateTime epoch)
            : base(service, desc, int.MaxValue) {
            this.Player = new DatArticlePlayer(comments, epoch);
            // 実況窓を始める DatPlayPage が UI スレッドで待っている
            DatService.LastPlayer = this.Player;
        }

        internal DatArticlePlayer Player { get; private set; }

        // 初めて読まれたとき (実況窓が始まったとき) に再生を始める。終わりまで来てもスレッドは閉じない
        public override Comment[] Retrieve() {
            // Serialises the start check, the numbering and the draining of due comments, so two
            // concurrent callers never get the same comment or number.
            lock (this.retrieveLock) {
                if (!this.started) {
                    this.started = true;
                    this.Player.Play();
                }
                var result = new List<Comment>();
                foreach (var due in this.Player.TakeDueComments()) {
                    var source = due.Value;
                    // due.Key is the real-time moment the comment became due, not its recorded
                    // time, so the comment appears as if posted live.
                    var comment = new Comment(++this.number, due.Key, source.Body, null, CommentType.MessageDat);
                    lock (this.sources) {
                        this.sources[comment] = source;
                    }
                    result.Add(comment);
                }
                return Accept(result);
            }
        }

        // 渡したコメントの欄は登録されたコメントのもの
        internal CommentContents ExtractContents(Comment comment) {
            CommentContents source;
            lock (this.sources) {
                // Comments that did not come from this article's Retrieve give null, so the caller
                // can fall back to other parsing.
                if (!this.sources.TryGetValue(comment, out source)) {
                    return null;
                }
            }
            // Time is the replayed comment.Time, consistent with what Retrieve reported; the other
            // fields come from the recording.
            return new CommentContents(comment, source.Author, source.Mail, source.Hash, comment.Time) {
                Repl = source.Repl,
                Trip = source.Trip,
                BeId = source.BeId,
                ArticleTitle = source.ArticleTitle,
            };
        }
    }
}

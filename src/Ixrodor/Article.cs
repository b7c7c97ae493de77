/*
 * Tracks one board thread and reads its DAT file over HTTP in steps. Retrieve asks only for the
 * bytes after the last complete line it has read. It parses each newly finished line into a
 * Comment and passes the batch to Accept. Accept stores comments by number and raises
 * OnUpdatedLastCommentNumber when the highest number grows. A 404 or 410 response, or reaching
 * MaxCommentCount, makes IsClosed true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Ixrodor.Providers;

namespace Ixrodor {
    // 追っているスレッド。Retrieve() がサーバの DAT から新しいコメントを読む (初回の後は増えた分だけ)
    public class Article {
        /// <summary>
        /// Makes whole Retrieve calls run one at a time, so two callers never read the same range
        /// and then both move datLength forward.
        /// </summary>
        private readonly object retrieveLock = new object();
        /// <summary>
        /// Guarded by locking the dictionary itself, because FindComment may run on other threads
        /// while Accept writes.
        /// </summary>
        private readonly Dictionary<int, Comment> comments = new Dictionary<int, Comment>();
        private int lastCommentNumber;
        /// <summary>
        /// Decides whether parsed lines are tagged FirstRetrieve or Written.
        /// </summary>
        private bool retrieved;
        private bool gone;
        // 読み終えた DAT のバイト数と行数
        private long datLength;
        private int datLines;

        internal Article(Service service, ArticleDesc desc, int maxCommentCount) {
            this.Service = service;
            this.Desc = desc;
            this.MaxCommentCount = maxCommentCount;
        }

        public event Action<Article> OnUpdatedLastCommentNumber;

        public Service Service { get; private set; }
        public ArticleDesc Desc { get; private set; }

        public ArticleKey Key {
            get { return this.Desc.Key; }
        }

        public string Title { get; set; }

        // コメント数の上限 (2ch は 1000)
        public int MaxCommentCount { get; private set; }

        public int LastCommentNumber {
            get { return this.lastCommentNumber; }
        }

        // スレッドが終わった: サーバがもう出さない (404) か、上限の番号に達した
        public virtual bool IsClosed {
            get { return this.gone || this.lastCommentNumber >= this.MaxCommentCount; }
        }

        public Comment FindComment(int number) {
            lock (this.comments) {
                Comment comment;
                return this.comments.TryGetValue(number, out comment) ? comment : null;
            }
        }

        // 前回から増えたコメントを番号順に返す。初回はスレッドの履歴 (FirstRetrieve)、以後は Written
        public virtual Comment[] Retrieve() {
            lock (this.retrieveLock) {
                var request = NetUtility.CreateRequest(this.DatUrl);
                // On the first call nothing has been read, so the whole file is requested.
                if (this.datLength > 0) {
                    request.AddRange(this.datLength);
                }
                byte[] data;
                bool partial;
                try {
                    using (var response = (HttpWebResponse) request.GetResponse())
                    using (var stream = response.GetResponseStream())
                    using (var buffer = new MemoryStream()) {
                        stream.CopyTo(buffer);
                        data = buffer.ToArray();
                        // Only a 206 response means the data begins at datLength; any other
                        // success is treated as the whole file from byte 0.
                        partial = response.StatusCode == HttpStatusCode.PartialContent;
                    }
                } catch (WebException e) {
                    var response = e.Response as HttpWebResponse;
                    if (response == null) {
                        throw;
                    }
                    var status = response.StatusCode;
                    response.Close();
                    if (status == HttpStatusCode.RequestedRangeNotSatisfiable) {
                        // 増えていない
                        this.retrieved = true;
                        return new Comment[0];
                    }
                    if (status == HttpStatusCode.NotFound || status == HttpStatusCode.Gone) {
                        this.gone = true;
                        return new Comment[0];
                    }
                    throw;
                }

                // 範囲指定が無視されたら全体を読み直し、持っている番号は飛ばす
                long start = partial ? this.datLength : 0;
                int number = partial ? this.datLines : 0;
                var type = this.retrieved ? CommentType.Written : CommentType.FirstRetrieve;
                var now = Chronos.UtcNow;
                var result = new List<Comment>();
                int lineStart = 0;
                for (int i = 0; i < data.Length; i++) {
                    if (data[i] != (byte) '\n') {
                        continue;
                    }
                    number++;
                    // 書き込み途中の行 (改行が無い) は次回に読む
                    if (number > this.datLines) {
                        var line = NichannelUtil.Encoding.GetString(data, lineStart, i - lineStart).TrimEnd('\r');
                        var comment = NichannelUtil.ParseCommentLine(now, number, line, type, true, false);
                        if (comment != null) {
                            // Only fills an empty title, so a title already taken from the thread
                            // list is kept.
                            if (comment.ArticleTitle != null && this.Title == null) {
                                this.Title = comment.ArticleTitle;
                            }
                            result.Add(comment);
                        }
                    }
                    // lineStart ends just past the last newline, so a trailing unfinished line is
                    // not counted.
                    lineStart = i + 1;
                }
                // Example: a partial read from offset 1000 returns 250 bytes whose last newline is
                // at index 199. lineStart becomes 200 and datLength becomes 1200, so the other 50
                // bytes are requested again next time.
                this.datLength = start + lineStart;
                this.datLines = Math.Max(this.datLines, number);
                this.retrieved = true;
                return Accept(result);
            }
        }

        private Uri DatUrl {
            get { return new Uri("http://" + this.Key.Board.Host + "/" + this.Key.Board.Name + "/dat/" + this.Key.Name + ".dat"); }
        }

        // 新しいコメントを覚え、最後の番号が変わったら知らせる
        internal Comment[] Accept(List<Comment> newComments) {
            bool updated = false;
            lock (this.comments) {
                foreach (var comment in newComments) {
                    // A number already stored is replaced, not duplicated.
                    this.comments[comment.Number] = comment;
                    if (comment.Number > this.lastCommentNumber) {
                        this.lastCommentNumber = comment.Number;
                        updated = true;
                    }
                }
            }
            // 書き込み窓は UI スレッドで外すので、一度読んだものを呼ぶ
            var handler = this.OnUpdatedLastCommentNumber;
            if (updated && handler != null) {
                handler(this);
            }
            // Returns every comment it was given, in the given order, even ones whose numbers were
            // already stored.
            return newComments.ToArray();
        }
    }
}

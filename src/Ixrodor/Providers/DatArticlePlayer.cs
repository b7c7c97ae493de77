/*
 * Maps recorded comment times onto a movable playback clock. Position is basePosition plus the
 * real time elapsed since startedAt while playing. Play and Pause fold elapsed time into
 * basePosition. TakeDueComments advances cursor past every comment whose offset from epoch is at
 * or before Position. All mutable state is guarded by syncRoot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixrodor.Providers {
    // DAT 再生の再生器。登録されたコメントを、開始時刻 (epoch) から数えた時刻が再生位置に来たときに渡す
    public class DatArticlePlayer {
        private readonly object syncRoot = new object();
        private readonly CommentContents[] comments;
        private readonly DateTime epoch;
        // 次に渡すコメント
        private int cursor;
        // 再生中なら startedAt (実時間) から進む
        private TimeSpan basePosition;
        private DateTime startedAt;
        private bool playing;

        internal DatArticlePlayer(CommentContents[] comments, DateTime epoch) {
            // Comments without a time are dropped, and the rest are sorted so the cursor can walk
            // forward. Comments recorded before epoch are skipped by the IndexAt(Zero) below.
            this.comments = comments.Where(c => c.Time.HasValue).OrderBy(c => c.Time.Value).ToArray();
            this.epoch = epoch;
            this.cursor = IndexAt(TimeSpan.Zero);
        }

        public bool Playing {
            get { return this.playing; }
        }

        // 開始時刻から最後のコメントまで
        public TimeSpan Duration {
            get {
                if (this.comments.Length == 0) {
                    return TimeSpan.Zero;
                }
                var last = this.comments[this.comments.Length - 1].Time.Value - this.epoch;
                // Clamped: if every comment is before epoch, the difference is negative and
                // Duration reports zero.
                return last > TimeSpan.Zero ? last : TimeSpan.Zero;
            }
        }

        // 開始時刻からの再生位置。動かすと、その位置より後のコメントから渡し直す
        public TimeSpan Position {
            get {
                lock (this.syncRoot) {
                    return this.playing ? this.basePosition + (Chronos.UtcNow - this.startedAt) : this.basePosition;
                }
            }
            set {
                lock (this.syncRoot) {
                    this.basePosition = value;
                    // Resetting startedAt makes playing time count from this moment. While paused
                    // it has no effect until Play sets it again.
                    this.startedAt = Chronos.UtcNow;
                    // Moving backward re-delivers comments from that point. Comments exactly at
                    // the new position are delivered, and earlier ones are skipped.
                    this.cursor = IndexAt(value);
                }
            }
        }

        public void Play() {
            lock (this.syncRoot) {
                if (!this.playing) {
                    // Only the start moment is set; basePosition keeps the position reached before
                    // the pause.
                    this.startedAt = Chronos.UtcNow;
                    this.playing = true;
                }
            }
        }

        public void Pause() {
            lock (this.syncRoot) {
                if (this.playing) {
                    // Adds the elapsed run time so that Position stays where it was when paused.
                    this.basePosition += Chronos.UtcNow - this.startedAt;
                    this.playing = false;
                }
            }
        }

        // 再生位置に来たコメントを時刻順に取り出す。各々の時刻は、実時間でそれが来た時刻
        internal List<KeyValuePair<DateTime, CommentContents>> TakeDueComments() {
            lock (this.syncRoot) {
                var now = Chronos.UtcNow;
                // Calling Position re-enters syncRoot, which is allowed because Monitor locks are
                // reentrant on the same thread.
                var position = this.Position;
                var due = new List<KeyValuePair<DateTime, CommentContents>>();
                while (this.cursor < this.comments.Length) {
                    var offset = this.comments[this.cursor].Time.Value - this.epoch;
                    if (offset > position) {
                        break;
                    }
                    // Backdates by how far playback has passed the comment. Example: position 10 s
                    // and offset 7 s give now minus 3 s.
                    due.Add(new KeyValuePair<DateTime, CommentContents>(now - (position - offset), this.comments[this.cursor]));
                    this.cursor++;
                }
                return due;
            }
        }

        /// <summary>
        /// Returns the index of the first comment whose offset is not before position, or Length if
        /// there is none. This is a linear scan.
        /// </summary>
        private int IndexAt(TimeSpan position) {
            int i = 0;
            while (i < this.comments.Length && this.comments[i].Time.Value - this.epoch < position) {
                i++;
            }
            return i;
        }
    }
}

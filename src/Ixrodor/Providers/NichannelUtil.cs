/*
 * Parses the Shift_JIS thread formats. ParseCommentLine splits one DAT line into a Comment,
 * keeping the raw name, mail and date fields joined as its Attribute. ExtractCommectContents later
 * splits that Attribute into author, trip, extra name parts, mail, ID and BE. MatchAnchorRange
 * turns anchor text such as ">>1-3,5" into comment ranges. ParseTime converts the date field from
 * Japan time to UTC.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Ixrodor.Providers {
    // 2ch の DAT 行とアンカーの解析
    public static class NichannelUtil {
        // DAT、subject.txt、板メニュー、書き込みの文字コード
        internal static readonly Encoding Encoding = Encoding.GetEncoding("shift_jis");

        // DAT の日時は日本時間
        private static readonly TimeSpan japanOffset = TimeSpan.FromHours(9);

        /// <summary>
        /// Two- to four-digit year, an optional bracketed weekday, then hours and minutes, optional
        /// seconds and up to three fraction digits.
        /// </summary>
        private static readonly Regex datePattern = new Regex(
            @"(?<y>\d{2,4})/(?<mo>\d{1,2})/(?<d>\d{1,2})(\([^)]*\))?\s*(?<h>\d{1,2}):(?<mi>\d{1,2})(:(?<s>\d{1,2})(\.(?<f>\d{1,3}))?)?",
            RegexOptions.ExplicitCapture);
        /// <summary>
        /// Consumes one space on each side of &lt;br&gt;, so line breaks do not leave edge spaces.
        /// </summary>
        private static readonly Regex brPattern = new Regex(@" ?<br> ?", RegexOptions.IgnoreCase);
        private static readonly Regex tagPattern = new Regex(@"<[^>]*>");
        /// <summary>
        /// Captures text between a closing and an opening bold tag, which is where the server puts
        /// the trip and other additions inside the name field.
        /// </summary>
        private static readonly Regex namePartPattern = new Regex(@"</b>(?<part>.*?)<b>", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);
        /// <summary>
        /// Requires a start or whitespace before "ID:", so text ending in "ID:" inside a word is
        /// not taken.
        /// </summary>
        private static readonly Regex idPattern = new Regex(@"(^|\s)ID:(?<id>\S+)", RegexOptions.ExplicitCapture);
        private static readonly Regex bePattern = new Regex(@"(^|\s)BE:(?<be>\S+)", RegexOptions.ExplicitCapture);
        // ">>1-3,5" (本文のまま、HTML にしたもの、全角)。"1-" は終わりまで
        private static readonly Regex anchorPattern = new Regex(@"(&gt;|>|＞){1,2}[0-9]+(-[0-9]*)?(,[0-9]+(-[0-9]*)?)*", RegexOptions.ExplicitCapture);
        /// <summary>
        /// Run on each anchor's text: n0 is a number, n1 the end of a "-N" range if present.
        /// </summary>
        private static readonly Regex pointingPattern = new Regex(@"(?<n0>[0-9]+)(-(?<n1>[0-9]+))?", RegexOptions.ExplicitCapture);

        // DAT の一行 "NAME<>MAIL<>DATE ID:HASH<> BODY <>TITLE" を index 番のコメントにする。
        // 日時の読めない行 (あぼーん等) は useOffsetForUndated なら offset の時刻、でなければ時刻なし。
        // 欄の足りない行は strict なら FormatException、でなければ null
        public static Comment ParseCommentLine(DateTime offset, int index, string line, CommentType type, bool useOffsetForUndated, bool strict) {
            // Empty fields are kept, so positions stay fixed: 0 name, 1 mail, 2 date, 3 body, 4
            // title.
            var parts = line.Split(new[] { "<>" }, StringSplitOptions.None);
            if (parts.Length < 4) {
                if (strict) {
                    throw new FormatException("DAT の " + index + " 行目が壊れています");
                }
                return null;
            }

            DateTime? time = ParseTime(parts[2]);
            if (time == null && useOffsetForUndated) {
                time = offset;
            }

            var body = parts[3];
            // Only one space is removed at each end, matching the padding around DAT bodies;
            // further spaces are kept.
            if (body.StartsWith(" ")) {
                body = body.Substring(1);
            }
            if (body.EndsWith(" ")) {
                body = body.Substring(0, body.Length - 1);
            }
            var lines = brPattern.Split(body);
            for (int i = 0; i < lines.Length; i++) {
                // Tags are removed before decoding, so encoded text like "&lt;b&gt;" survives as
                // literal "<b>".
                lines[i] = WebUtility.HtmlDecode(tagPattern.Replace(lines[i], ""));
            }

            // The first three raw fields are stored so that ExtractCommectContents can parse them
            // later.
            var comment = new Comment(index, time, lines, parts[0] + "<>" + parts[1] + "<>" + parts[2], type);
            if (parts.Length >= 5) {
                // In practice only the first line carries a title; lines whose title is blank
                // after decoding leave ArticleTitle unset.
                var title = WebUtility.HtmlDecode(parts[4]).Trim();
                if (title.Length > 0) {
                    comment.ArticleTitle = title;
                }
            }
            return comment;
        }

        // 名前欄 ("名前 </b>◆トリップ <b>")、メール欄、日付欄の ID と BE を分ける
        public static CommentContents ExtractCommectContents(Comment comment) {
            string author = null, mail = null, hash = null, trip = null, repl = null, beId = null;
            if (comment.Attribute != null) {
                // A missing mail or date field simply leaves that value null.
                var parts = comment.Attribute.Split(new[] { "<>" }, StringSplitOptions.None);
                var name = parts[0];
                foreach (Match m in namePartPattern.Matches(name)) {
                    var part = WebUtility.HtmlDecode(tagPattern.Replace(m.Groups["part"].Value, "")).Trim();
                    // If several trip parts appear, the last one wins.
                    if (part.StartsWith("◆")) {
                        trip = part;
                    } else if (part.Length > 0) {
                        // Other non-empty parts are joined with single spaces in order.
                        repl = repl == null ? part : repl + " " + part;
                    }
                }
                // Each extra part is replaced by a space before trimming. "abc </b>◆x <b>" gives
                // author "abc".
                author = WebUtility.HtmlDecode(tagPattern.Replace(namePartPattern.Replace(name, " "), "")).Trim();
                if (parts.Length > 1) {
                    mail = WebUtility.HtmlDecode(parts[1]);
                }
                if (parts.Length > 2) {
                    var m = idPattern.Match(parts[2]);
                    if (m.Success) {
                        hash = m.Groups["id"].Value;
                    }
                    m = bePattern.Match(parts[2]);
                    if (m.Success) {
                        beId = m.Groups["be"].Value;
                    }
                }
            }
            return new CommentContents(comment, author, mail, hash, comment.Time) {
                Trip = trip,
                Repl = repl,
                BeId = beId,
                ArticleTitle = comment.ArticleTitle,
            };
        }

        // アンカーの範囲。">>1-3,5" は 1-3 と 5、">>10-" は 10 から終わりまで
        public static IEnumerable<CommentRange> MatchAnchorRange(string text) {
            // Example: ">>1-3,5" yields (1,3) and (5,5).
            foreach (Match anchor in MatchAnchors(text)) {
                foreach (Match m in MatchPointings(anchor.Value)) {
                    int start = int.Parse(m.Groups["n0"].Value);
                    int last = start;
                    if (m.Groups["n1"].Success) {
                        last = int.Parse(m.Groups["n1"].Value);
                    } else if (m.Index + m.Length < anchor.Length && anchor.Value[m.Index + m.Length] == '-') {
                        last = int.MaxValue;
                    }
                    // Reversed ranges such as ">>5-3" are dropped.
                    if (last >= start) {
                        yield return new CommentRange(start, last);
                    }
                }
            }
        }

        // アンカー全体 (">>1-3,5"、HTML の "&gt;&gt;1")
        public static MatchCollection MatchAnchors(string text) {
            return anchorPattern.Matches(text);
        }

        // アンカーの中の番号と範囲 (グループ n0、n1)
        public static MatchCollection MatchPointings(string text) {
            return pointingPattern.Matches(text);
        }

        // 日本時間の日付欄を UTC にする。読めなければ null
        private static DateTime? ParseTime(string field) {
            var m = datePattern.Match(field);
            if (!m.Success) {
                return null;
            }
            int year = int.Parse(m.Groups["y"].Value);
            if (year < 100) {
                // Two-digit years are taken as this century: n becomes 2000 + n.
                year += 2000;
            }
            int second = m.Groups["s"].Success ? int.Parse(m.Groups["s"].Value) : 0;
            int millisecond = 0;
            if (m.Groups["f"].Success) {
                // Padding turns the fraction into milliseconds: ".5" gives 500 and ".05" gives 50.
                millisecond = int.Parse(m.Groups["f"].Value.PadRight(3, '0'));
            }
            try {
                // The Japan clock value is built with UTC kind, so subtracting nine hours gives
                // real UTC: 21:15 becomes 12:15.
                var local = new DateTime(year, int.Parse(m.Groups["mo"].Value), int.Parse(m.Groups["d"].Value),
                    int.Parse(m.Groups["h"].Value), int.Parse(m.Groups["mi"].Value), second, millisecond, DateTimeKind.Utc);
                return local - japanOffset;
            } catch (ArgumentOutOfRangeException) {
                return null;
            }
        }
    }
}

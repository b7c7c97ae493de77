/*
 * Appends received comments for each article to RecDat/<board>/<article>.dat in Shift_JIS, one
 * line per comment in a dat-style format. recordLogs remembers, per article, the highest comment
 * number already written. The first call for an article in a process deletes any old file, so the
 * file is rebuilt from comment 1. The lock serializes calls, so concurrent comments for one
 * article are not written twice.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Web;

namespace Ixrodor.Frontend.Views
{
	/// <summary>
	/// 受信した実況情報を、実況したスレッド名のファイルに記録します。
	/// </summary>
	static public class Recorder
	{
		static Encoding encoding = Encoding.GetEncoding("shift_jis");
		/// <summary>
		/// Article key to the last comment number appended; 0 means nothing has been written yet.
		/// </summary>
		static Dictionary<ArticleKey, int> recordLogs = new Dictionary<ArticleKey, int>();

		public static void Record(Service service, BoardKey board, Article article, Comment comment)
		{
			string dirpath = Path.Combine("RecDat", board.Name);
			string filepath = Path.Combine(dirpath, article.Key.Name + ".dat");
			lock (recordLogs) {
				// First call for this article: create the directory or delete the old file. I/O
				// errors are ignored, and appending is still attempted.
				if (!recordLogs.ContainsKey(article.Key)) {
					recordLogs[article.Key] = 0;
					try {
						if (!Directory.Exists(dirpath))
							Directory.CreateDirectory(dirpath);
						else
							File.Delete(filepath);
					} catch (IOException) {
					}
				}
				// Writes every comment after the last one recorded, stopping at the first missing
				// number. Example: last written 5, LastCommentNumber 9, comment 7 not found: it
				// writes 6, records 6, and retries 7 on the next call.
				int from = recordLogs[article.Key] + 1;
				int i;
				for (i = from; i <= article.LastCommentNumber; ++i) {
					comment = article.FindComment(i);
					if (comment == null)
						break;
					CommentContents contents = service.ExtractCommectContents(article.Key, comment);
					var buf = new StringBuilder();
					BuildLine(buf, contents);
					// Only the first comment's line carries the HTML-encoded article title after
					// its final separator.
					if(comment.Number == 1)
						buf.Append(HttpUtility.HtmlEncode(article.Title));
					buf.Append("\n");
					try {
						File.AppendAllText(filepath, buf.ToString(), encoding);
					} catch (IOException) {
					}
				}
				recordLogs[article.Key] = i - 1;
			}
		}

		/// <summary>
		/// Builds name&lt;&gt;mail&lt;&gt;date ID BE&lt;&gt; body &lt;&gt;, HTML-encoding each text
		/// field. A trip is wrapped in closing and opening bold tags after the name, and the body
		/// lines are joined with &lt;br&gt;.
		/// </summary>
		private static void BuildLine(StringBuilder buf, CommentContents contents)
		{
			buf.AppendFormat("{0}", HttpUtility.HtmlEncode(contents.Author));
			if (!string.IsNullOrEmpty(contents.Trip))
				buf.AppendFormat(" </b>{0} <b>", HttpUtility.HtmlEncode(contents.Trip));
			buf.Append("<>");
			buf.AppendFormat("{0}<>", HttpUtility.HtmlEncode(contents.Mail));
			if (contents.Time != null)
				buf.AppendFormat("{0:yyyy/MM/dd(ddd) HH:mm:ss.ff}", contents.Time.Value.AddHours(9)); // UTC → DAT の日本時間
			if (!string.IsNullOrEmpty(contents.Hash))
				buf.AppendFormat(" ID:{0}", HttpUtility.HtmlEncode(contents.Hash));
			if (!string.IsNullOrEmpty(contents.BeId))
				buf.AppendFormat(" BE:{0}", HttpUtility.HtmlEncode(contents.BeId));
			buf.Append("<> ");
			foreach (var line in contents.Body) {
				buf.Append(HttpUtility.HtmlEncode(line));
				buf.Append(" <br> ");
			}
			// Removes the trailing separator, which an empty body does not have.
			if (contents.Body.Length > 0)
				buf.Length -= " <br> ".Length;
			buf.Append(" <>");
		}
	}
}

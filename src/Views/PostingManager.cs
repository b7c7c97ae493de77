/*
 * Tracks comments posted from a PostingForm so they can be recognised when they come back in the
 * thread. A finished post is queued with its trimmed name, trip, mail and body. CheckAndRemove
 * matches incoming messages against that queue and moves each match's article and number into
 * history, and PointsToPostedComment tests whether a body's anchors reach a number in history.
 * Queue entries older than five minutes are dropped before each record or match, and both lists
 * are locked while they change.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixrodor.Frontend.Views
{
	public class PostingManager
	{
		readonly Providers.ThreadManager manager;
		readonly DataScheduler scheduler;

		PostingForm form;

		readonly List<PostingInfo> queue = new List<PostingInfo>();
		readonly List<PostingDesc> history = new List<PostingDesc>();

		public PostingManager(Providers.ThreadManager manager, DataScheduler scheduler)
		{
			this.manager = manager;
			this.scheduler = scheduler;
		}

		public bool Visible
		{
			get { return (form != null) && form.Visible; }
		}

		public bool CheckCondition(System.Windows.Forms.Form owner, bool forceAlert)
		{
			// Posting is allowed only while the delay is under 20 seconds. At 25 seconds, for
			// example, the form is hidden and false is returned, with a message box shown when
			// forced or when the form is open.
			if (scheduler.CurrentDelay.TotalSeconds < 20.0) return true;
			if (forceAlert || Visible) System.Windows.Forms.MessageBox.Show(owner, "20秒を超える遅延時間のときは書き込みできません。", "確認");
			Hide();
			return false;
		}

		public void Show(System.Windows.Forms.Form owner)
		{
			// At most one form exists at a time. FormClosed clears the field, so after Hide or a
			// user close, Show can open a new one.
			if (form != null) return;
			if (!CheckCondition(owner, true)) return;

			form = new PostingForm(manager, scheduler);
			form.FormClosed += (_, _2) => form = null;
			form.OnPostingFinished += form_OnPostingFinished;
			form.Show(owner);
		}

		public void Hide()
		{
			if (form == null) return;
			form.Close();
		}

		void form_OnPostingFinished(
			PostingResult result,
			ArticleKey articleKey,
			int smallestNumber,
			string name,
			string trip, string mail, string[] body)
		{
			// Only these outcomes are recorded, since in each of them the post may have reached
			// the thread; any other result records nothing.
			switch (result)
			{
				case PostingResult.Success:
				case PostingResult.NoResponse:
				case PostingResult.MaybeFailed:
					break;

				default:
					return;
			}

			RemoveTooOldHistory();

			var info = new PostingInfo
			{
				ArticleKey = articleKey,
				SmallestNumber = smallestNumber,
				Name = GetComparableText(name),
				Trip = GetComparableText(trip),
				Mail = GetComparableText(mail),
				Body = GetComparableBody(body),
				Timestamp = Chronos.UtcNow
			};
			// A name containing '!' is not compared, because a null field matches any value in
			// CheckAndRemove.
			if ((name != null) && name.Contains("!")) info.Name = null;

			lock (queue)
			{
				queue.Add(info);
			}
		}

		void RemoveTooOldHistory()
		{
			var now = Chronos.UtcNow;

			lock (queue)
			{
				var i = 0;
				for (; i < queue.Count; i++)
				{
					// Entries are appended in arrival order, so the scan stops at the first one
					// younger than five minutes. With ages of 7, 6 and 3 minutes, i ends at 2 and
					// the first two entries are removed.
					if ((now - queue[i].Timestamp).TotalMinutes < 5.0) break;
				}
				if (i > 0) queue.RemoveRange(0, i);
			}
		}

		public bool CheckAndRemove(ArticleKey articleKey, Message message)
		{
			if (queue.Count == 0) return false;

			RemoveTooOldHistory();

			var name = GetComparableText(message.Author);
			var trip = GetComparableText(message.Trip);
			var mail = GetComparableText(message.Mail);
			var body = GetComparableBody(message.Body);
			lock (queue)
			{
				for (var i = 0; i < queue.Count; i++)
				{
					var entry = queue[i];
					if (entry.ArticleKey != articleKey) continue;
					// A matching message must have a number at least as large as the smallest
					// number recorded with the post. Null name, trip, mail or body fields in the
					// entry match anything.
					if (entry.SmallestNumber > message.Number) continue;
					if ((entry.Name != null) && (entry.Name.Equals(name)) == false) continue;
					if ((entry.Trip != null) && (entry.Trip.Equals(trip)) == false) continue;
					if ((entry.Mail != null) && (entry.Mail.Equals(mail)) == false) continue;
					// Bodies are compared after trimming each line and dropping empty ones, so
					// blank lines and surrounding spaces do not affect the match.
					if ((entry.Body != null) && (Utility.AreEqual(entry.Body, body) == false)) continue;

					// Each entry matches only once: it leaves the queue, and the message's number
					// goes into history for anchor checks.
					queue.RemoveAt(i);
					lock (history)
					{
						history.Add(new PostingDesc { ArticleKey = articleKey, Number = message.Number });
					}
					return true;
				}
			}
			return false;
		}

		public bool PointsToPostedComment(ArticleKey articleKey, string[] body)
		{
			if (history.Count == 0) return false;

			int[] postedNumbers;
			// Numbers are copied under the lock, so the anchor scan below works on a snapshot.
			lock (history) postedNumbers = history.Where(entry => (entry.ArticleKey == articleKey)).Select(entry => entry.Number).ToArray();
			if (postedNumbers.Length == 0) return false;

			foreach (var line in body)
			{
				foreach (var range in Providers.NichannelUtil.MatchAnchorRange(line))
				{
					if (PointsToPostedComment(postedNumbers, range)) return true;
				}
			}
			return false;
		}

		bool PointsToPostedComment(int[] postedNumbers, CommentRange range)
		{
			// True when any posted number lies inside the anchor range.
			return postedNumbers.Any(number => range.Contains(number));
		}

		static string GetComparableText(string value)
		{
			if (value == null) return null;
			return value.Trim();
		}

		static string[] GetComparableBody(string[] body)
		{
			if (body == null) return null;
			// Lines are trimmed and empty ones removed, so ["a ", "", " b"] becomes ["a", "b"].
			return body.Select(line => line.Trim()).Where(line => (line.Length > 0)).ToArray();
		}

		class PostingInfo
		{
			public ArticleKey ArticleKey;
			public int SmallestNumber;

			public string Name;
			public string Trip;
			public string Mail;
			public string[] Body;

			public DateTime Timestamp;
		}

		class PostingDesc
		{
			public ArticleKey ArticleKey;
			public int Number;
		}
	}
}

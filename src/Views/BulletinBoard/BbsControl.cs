/*
 * Shows bulletin-board comments as HTML in a WebBrowser whose document is written once at
 * construction, adding each message as a "reply" div inside the body's last section div. Message
 * text goes through getBodyHtml and getLineHtml, which turn URLs, image links and reply anchors
 * into elements tagged with a "kind" attribute. integrateHtmlElements then walks those elements,
 * attaches hover handlers and queues image downloads. The download callbacks fill in thumbnails on
 * the UI thread through Invoke and share queueLength and downloadCount via Interlocked, reporting
 * changes through DownloadCountChanged. A timer eases the scroll position toward the bottom, and
 * programmedScrollTop lets Window_Scroll tell those moves apart from user scrolling.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows.Forms;

using Ixrodor.Frontend.Configuration.Settings;
using Ixrodor.Providers;

namespace Ixrodor.Frontend.Views.BulletinBoard
{
	public class BbsControl : WebBrowser
	{
		#region Private fields

		/// <summary>
		/// Reply popup currently shown, or null; while it is non-null scroller_Tick does nothing,
		/// and any mouse move over the document closes it.
		/// </summary>
		BbsTip tooltip;
		/// <summary>
		/// Number of reply elements added since the last clear; AppendMessage trims the oldest ones
		/// once this reaches 1200.
		/// </summary>
		int count;
		/// <summary>
		/// Hue in degrees (0–359) of the last colourful message; each colourful AppendMessage moves
		/// it on.
		/// </summary>
		int hue;
		/// <summary>
		/// Scroll position most recently set by SetScrollTop, so that Window_Scroll can ignore the
		/// scroll event it causes.
		/// </summary>
		int? programmedScrollTop;
		/// <summary>
		/// Auto-scroll speed in pixels per second, eased on every timer tick.
		/// </summary>
		double velocity;

		/// <summary>
		/// Private copy that Configure imports into; the caller's settings object is not kept.
		/// </summary>
		readonly BrowserSettings settings = new BrowserSettings();
		/// <summary>
		/// Thumbnail temp files to delete on dispose; PreprocessImageUrl can create thumbnails
		/// before marshalling to the UI thread, so the queue is only touched through its Locked
		/// helpers.
		/// </summary>
		readonly Queue<String> temporaryImageFiles = new Queue<String>();
		readonly ImageTip imageTip = new ImageTip();
		readonly Random rnd = new Random();

		#endregion

		#region ctor

		public BbsControl()
			: base()
		{
			// Creates the scroller timer and turns off navigation before the document is built.
			this.InitializeComponent();

			// Assigning empty DocumentText gives the control a document for the Write below.
			this.DocumentText = String.Empty;
			// The body starts with one empty div, the first section; CurrentSection always takes
			// the body's last child, so messages go here until AppendSection adds another.
			this.Document.Write(
@"<html lang='ja'>
<head>
<style type='text/css'>
A.point { font-family:'ＭＳ Ｐゴシック'; }
.num { color: blue; font-weight: bold; }
.auth { color: forestgreen; }
.repl { color: gray; }
.trip { color: forestgreen; }
.mail { color: lightgray; }
.hash { color: black; }
.msg { line-height: 1.125em; }
.attr { font-size: 60%; }
</style>
</head>
<body style='margin:0; padding:10px;'>
<div></div>
</body>
</html>");

			this.Document.Click += new HtmlElementEventHandler(this.Document_Click);
			this.Document.MouseMove += new HtmlElementEventHandler(this.Document_MouseMove);
			this.Document.Window.Scroll += new HtmlElementEventHandler(this.Window_Scroll);

			this.VisibleChanged += new EventHandler(this.BbsControl_VisibleChanged);
			this.Disposed += new EventHandler(this.BbsControl_Disposed);
		}

		/// <summary>
		/// The form is not known at construction, so this waits until the control sits on a form,
		/// then unsubscribes itself so the form handlers are attached only once.
		/// </summary>
		void BbsControl_VisibleChanged(object sender, EventArgs e)
		{
			var form = base.FindForm();
			if (form != null)
			{
				this.VisibleChanged -= this.BbsControl_VisibleChanged;
				form.FormClosing += this.BbsControl_FormClosing;
				form.FormClosed += this.form_FormClosed;
			}
		}
		/// <summary>
		/// Hides both popups while the form is closing; FormClosed closes them afterwards.
		/// </summary>
		void BbsControl_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (this.imageTip != null && !this.imageTip.IsDisposed)
				this.imageTip.Hide();
			if (this.tooltip != null && !this.tooltip.IsDisposed)
				this.tooltip.Hide();
		}
		void form_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (this.imageTip != null && !this.imageTip.IsDisposed)
				this.imageTip.Close();
			if (this.tooltip != null && !this.tooltip.IsDisposed)
				this.tooltip.Close();
		}

		/// <summary>
		/// Disposes the popups, cancels downloads registered for this control and deletes the
		/// thumbnail temp files on a separate foreground thread, so the process does not exit
		/// mid-loop. A file that raises IOException is left in place.
		/// </summary>
		void BbsControl_Disposed(object sender, EventArgs e)
		{
			if (this.imageTip != null && !this.imageTip.IsDisposed)
				this.imageTip.Dispose();
			if (this.tooltip != null && !this.tooltip.IsDisposed)
				this.tooltip.Dispose();

			DownloadManager.CancelAsync(this);

			// Takes the queued paths as a string array (cast in the thread body), so the thread
			// works on its own snapshot.
			var files = this.temporaryImageFiles.FlushLocked();
			var thread = new Thread(list =>
			{
				Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;
				Thread.CurrentThread.IsBackground = false;

				foreach (string filePath in (string[])list)
				{
					try
					{
						File.Delete(filePath);
					}
					catch (IOException)
					{
					}
				}
			});
			thread.Start(files);
		}

		#endregion

		#region event

		/// <summary>
		/// Hides the base event; raised from Window_Scroll with null arguments for scroll events
		/// not caused by SetScrollTop.
		/// </summary>
		public new event MouseEventHandler MouseWheel;

		/// <summary>
		/// Cancels any navigation whose scheme starts with "http" (http or https) and opens the URL
		/// with Process.Start; other schemes pass through unless the base handler cancelled.
		/// </summary>
		protected override void OnNavigating(WebBrowserNavigatingEventArgs e)
		{
			base.OnNavigating(e);
			if (!e.Cancel && e.Url.Scheme.StartsWith("http"))
			{
				e.Cancel = true;
				Process.Start(e.Url.OriginalString);
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			this.Document.Focus();
		}

		/// <summary>
		/// The value is recorded before it is assigned, because assigning it raises the scroll
		/// event that Window_Scroll checks.
		/// </summary>
		void SetScrollTop(int value)
		{
			this.programmedScrollTop = value;
			this.Document.Body.ScrollTop = value;
		}

		/// <summary>
		/// If the position matches the recorded value, the event came from SetScrollTop and is
		/// swallowed. Any other position counts as a user scroll and raises MouseWheel. Example:
		/// SetScrollTop(500) followed by an event at 500 is ignored, but an event at 480 is
		/// forwarded. Both paths clear the record.
		/// </summary>
		void Window_Scroll(object sender, HtmlElementEventArgs e)
		{
			if (programmedScrollTop.HasValue && this.Document.Body.ScrollTop == programmedScrollTop.Value)
			{
				this.programmedScrollTop = null;
				return;
			}

			this.programmedScrollTop = null;
			if (MouseWheel != null)
				MouseWheel(sender, null);
		}

		void Document_Click(object sender, HtmlElementEventArgs e)
		{
			this.imageTip.Hide();
		}

		/// <summary>
		/// Any mouse move over the page closes the reply popup; anchor_MouseOver opens a new one.
		/// </summary>
		void Document_MouseMove(object sender, HtmlElementEventArgs e)
		{
			if (this.tooltip != null)
			{
				this.tooltip.Close();
				this.tooltip = null;
			}
		}

		public Board ContextBoard
		{
			get;
			set;
		}


		/// <summary>
		/// Maps to the scroll timer; turning it on resets velocity, so scrolling starts again from
		/// rest.
		/// </summary>
		public bool AutoScroll
		{
			get
			{
				return this.scroller.Enabled;
			}
			set
			{
				if (value)
					this.velocity = 0;
				this.scroller.Enabled = value;
			}
		}

		/// <summary>
		/// The setter appends to the body's inline style instead of replacing it; when the same
		/// property is declared twice, the later declaration wins, so repeated sets still take
		/// effect.
		/// </summary>
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font = value;
				this.Document.Body.Style += String.Format("; font-family:'{0}'; font-size:{1}pt", this.Font.FontFamily.Name, this.Font.SizeInPoints);
			}
		}

		/// <summary>
		/// Write-only; also removes the body padding set in the initial markup.
		/// </summary>
		public Color BackgroundColor
		{
			set
			{
				this.Document.Body.Style += String.Format("; padding:0; background-color:#{0}", value.ToRgbHex());
			}
		}

		int queueLength;
		/// <summary>
		/// Downloads handed to DownloadManager whose pre-processing has not run yet:
		/// integrateHtmlElements increments it and PreprocessImageUrl decrements it.
		/// </summary>
		public int QueueLength
		{
			get
			{
				return this.queueLength;
			}
		}

		int downloadCount;
		/// <summary>
		/// Downloads actually in progress: incremented when PreprocessImageUrl returns true and
		/// decremented in PostprocessImageUrl.
		/// </summary>
		public int DownloadCount
		{
			get
			{
				return this.downloadCount;
			}
		}

		public event EventHandler DownloadCountChanged;

		/// <summary>
		/// Subscriber exceptions are swallowed, so a throwing listener cannot abort the download
		/// callbacks that call this.
		/// </summary>
		void FireDownloadStatusChanged()
		{
			var handler = this.DownloadCountChanged;
			if (handler != null)
			{
				try
				{
					handler(this, null);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// These settings only affect messages appended after they change.
		/// </summary>
		public bool SimpleMode
		{
			get
			{
				return this.settings.SimpleMode;
			}
			set
			{
				this.settings.SimpleMode = value;
			}
		}

		public bool ShowImage
		{
			get
			{
				return this.settings.ShowImage;
			}
			set
			{
				this.settings.ShowImage = value;
			}
		}

		public int ImageHeightInPixel
		{
			get
			{
				return this.settings.ImageHeightInPixel;
			}
			set
			{
				this.settings.ImageHeightInPixel = value;
			}
		}

		/// <summary>
		/// Target speed is 48 times the remaining distance (at least 1). When the target is above
		/// the current speed, speed closes that gap by the tick length in seconds (0.02 at 20 ms);
		/// when it is below, speed drops to it at once. Example: 100 px left from rest gives target
		/// 4800 and speed 96, so the step is 1.92, truncated to 1 px. The next tick gives speed
		/// 189.12 and a 3 px step.
		/// </summary>
		void scroller_Tick(object sender, EventArgs e)
		{
			if (this.tooltip != null)
				return;

			var seconds = this.scroller.Interval / 1000.0;
			
			var wnd = this.Document.Window;
			var body = this.Document.Body;

			var scrollTop = body.ScrollTop;
			var scrollRect = body.ScrollRectangle;
			var scrollMax = scrollRect.Height - body.ClientRectangle.Height;
			var scrollRemainder = scrollMax - scrollTop;

			if (scrollRemainder > 0)
			{
				var vec = Math.Max(1, scrollRemainder * 48);
				if (vec > this.velocity)
					this.velocity += (vec - this.velocity) * seconds;
				else
					this.velocity = vec;
				// Each step moves at least 1 px and never past the bottom; the int cast truncates.
				var newTop = (int)Math.Min(scrollMax, scrollTop + Math.Max(1, this.velocity * seconds));
				this.SetScrollTop(newTop);

				// 最初の空白を削除してスクロールの下限を消す
				if (newTop == scrollMax)
				{
					// The height is shrunk and restored by one pixel, then the control is
					// repainted at once, so its size is unchanged.
					this.Height -= 1;
					this.Height += 1;
					this.Invalidate(true);
					this.Update();
				}
			}
		}

		/// <summary>
		/// Imports into the private copy, then builds the font with defaultFont as fallback; the
		/// Font setter writes it into the body CSS.
		/// </summary>
		public void Configure(BrowserSettings settings, Font defaultFont)
		{
			this.settings.Import(settings);
			this.Font = this.settings.Font.CreateFont(defaultFont);
		}
		#endregion

		#region control method
		/// <summary>
		/// Only direct children of the body's section divs are checked, so elements with the same
		/// class inside a message body are not counted.
		/// </summary>
		IEnumerable<HtmlElement> EnumMessageElements()
		{
			return from div in this.Document.Body.Children.Cast<HtmlElement>()
				   from e in div.Children.Cast<HtmlElement>()
				   where e.TagName == "DIV" && e.GetAttribute("class") == "reply"
				   select e;
		}

		/// <summary>
		/// Removes the messages but keeps the section divs.
		/// </summary>
		public void ClearAllMessages()
		{
			foreach (var message in this.EnumMessageElements())
				message.OuterHtml = "";

			this.count = 0;
		}

		HtmlElement CurrentSection
		{
			get
			{
				return this.Document.Body.Children[this.Document.Body.Children.Count - 1];
			}
		}
		/// <summary>
		/// prev is the section that was current; next is a new empty div that becomes
		/// CurrentSection.
		/// </summary>
		public void AppendSection(out HtmlElement next, out HtmlElement prev)
		{
			prev = this.CurrentSection;
			next = this.Document.CreateElement("DIV");
			this.Document.Body.AppendChild(next);
		}

		/// <summary>
		/// Colourful mode keeps DarkBlue's other HSI parts and swaps in a hue advanced by 60–239
		/// degrees modulo 360. Example: hue 300 plus 60 plus a roll of 100 gives 460, which wraps
		/// to 100.
		/// </summary>
		public HtmlElement AppendMessage(BbsCommentInfo msg, bool colorful)
		{
			Color foreground;
			if (!colorful)
			{
				foreground = SystemColors.WindowText;
			}
			else
			{
				var col = HsiColorConverter.ToHsiColor(Color.DarkBlue);
				this.hue += 60 + this.rnd.Next(0, 180);
				this.hue %= 360;
				col.H = this.hue;
				foreground = col.ToRgbColor();
			}
			return this.AppendMessage(msg, foreground);
		}

		/// <summary>
		/// Builds a header element and a body element, wraps both in a "reply" div, adds it to the
		/// current section, then trims old messages if needed.
		/// </summary>
		public HtmlElement AppendMessage(BbsCommentInfo msg, Color foreground)
		{
			var article = Service.SearchArticle(msg.ArticleKey);

			// Span tags keep header and body on one line in simple mode.
			var tagName = this.settings.SimpleMode ? "span" : "div";
			var elem = this.Document.CreateElement(tagName);
			elem.SetAttribute("class", "attr");

			var html = new StringBuilder();

			if (!SimpleMode)
			{
				elem.Style = "color:gray; font-size:10pt; margin:3px 0px; clear:both;";

				html.AppendFormat("<span class='num' style='margin-right:4px'>{0}</span>", msg.Number);
				html.Append(" ");
				html.AppendFormat("<span class='auth'>{0}</span>", HttpUtility.HtmlEncode(msg.Author));
				if (!String.IsNullOrEmpty(msg.Repl))
					html.AppendFormat(" <span class='repl'>{0}</span>", HttpUtility.HtmlEncode(msg.Repl));
				if (!String.IsNullOrEmpty(msg.Trip))
					html.AppendFormat(" <span class='trip'>{0}</span>", HttpUtility.HtmlEncode(msg.Trip));
				html.Append(" ");
				html.AppendFormat("<span class='mail'>[{0}]</span>", HttpUtility.HtmlEncode(msg.Mail));
				if (msg.Time.HasValue)
				{
					// Shows the full date, or only the time of day when the post is within 6 hours
					// of Chronos.Now either way.
					var time = msg.Time.Value.ToLocalTime();
					var date = time.ToString("yyyy/MM/dd HH:mm:ss.ff");
					if (Math.Abs((time - Chronos.Now).TotalHours) < 6)
						date = time.ToString("H:mm.ss.ff");
					html.AppendFormat(" <span class='date'>{0}</span>", date);
				}
				if (!String.IsNullOrEmpty(msg.Hash))
					html.AppendFormat(" <span class='hash'>{0}</span>", HttpUtility.HtmlEncode(msg.Hash));
				if (msg.Type.FromPeerNetwork())
					html.AppendFormat(" <span class='attr'>({0})</span>", HttpUtility.HtmlEncode("P2P"));
			}
			else
			{
				elem.Style = "margin-right:0.7em; clear:both;";
				// Left-pads the number to width 3 with non-breaking spaces so numbers line up in
				// monospace: 7 becomes two &nbsp; followed by 7. Longer numbers are not padded.
				html.AppendFormat("<span class='num' style='font-family:monospace; font-weight:normal;'>{0}</span>", msg.Number.ToString().PadLeft(3).Replace(" ", "&nbsp;"));
			}

			elem.InnerHtml = html.ToString();

			var bodyElem = this.Document.CreateElement(tagName);
			bodyElem.SetAttribute("class", "msg");
			bodyElem.Style = "line-height:1.125em; color:#" + foreground.ToRgbHex();

			// ASCII art keeps its lines joined by real newlines inside a pre block.
			bool asciiArt = BbsUtility.IsAsciiArt(msg.Body);
			if (asciiArt)
			{
				bodyElem.Name = "div";
				var prefix = "<pre style='font-family:\"ＭＳ Ｐゴシック\"; font-size:12pt; line-height:18px; margin:0; padding:0;'>";
				bodyElem.InnerHtml = this.getBodyHtml(msg.Body, article, msg.ArticleKey, Environment.NewLine, !SimpleMode, prefix, "</pre>");
			}
			else
			{
				// Simple mode joins lines with a space and does not expand citations; normal mode
				// uses <br>.
				bodyElem.InnerHtml = this.getBodyHtml(msg.Body, article, msg.ArticleKey, SimpleMode ? " " : "<br>", !SimpleMode, null, null);
			}

			// Runs after InnerHtml is set, so the kind-tagged anchors and images already exist as
			// elements.
			this.integrateHtmlElements(this.ContextBoard, article, bodyElem, msg.Number);

			// メッセージ内の reply クラスの div を検索できるので安易に CSS を適用できない
			var message = this.Document.CreateElement("div");
			message.SetAttribute("class", "reply");
			if (SimpleMode)
			{
				message.Style = "margin:1px 0px; padding-top:2px; border-top: 1px lightgray solid;";
				if (!asciiArt)
					message.Style += "; padding-left:2.55em; text-indent:-2.55em";
			}
			// Mine takes precedence over Cite.
			if (msg.Mine)
				message.Style += "; border: solid red 3px;";
			else if (msg.Cite)
				message.Style += "; border: double red 3px;";
			message.AppendChild(elem);
			message.AppendChild(bodyElem);

			this.count++;
			this.CurrentSection.AppendChild(message);

			// メモリ削減策としてメッセージを古い順に削除する
			if (count >= 1200)
			{
				// Collects messages in document order until the rest would be at most 1000.
				// Example: count 1200 collects 200. The last one collected is kept below, so 199
				// are removed and count ends at 1001.
				var oldest = new List<HtmlElement>();
				foreach (var e in this.EnumMessageElements())
				{
					oldest.Add(e);
					if (count - oldest.Count <= 1000)
						break;
				}

				// offset is the vertical span between the first and last collected messages, which
				// is the height that is about to disappear above the view.
				var firstHeight = oldest[oldest.Count - 1].OffsetRectangle.Top;
				var lastHeight = oldest[0].OffsetRectangle.Top;
				var offset = firstHeight - lastHeight;

				// すべての elem を対象にすると innerHtml で
				// メッセージをすべて失う可能性があるので最後尾以外を対象とする
				oldest.RemoveAt(oldest.Count - 1);
				// 放置して開くと表示されなくなるような現象が発生するので安易に削除できない
				// 親要素ごと削除するか高度な判定でも加えるかしないと無意味
				foreach (var e in oldest)
				{
					// A message that is the only child of its section removes the whole section
					// div.
					if(e.Parent.Children.Count == 1)
						e.Parent.OuterHtml = String.Empty;
					else
						e.OuterHtml = String.Empty;
					count--;
				}

				// 自然消滅した上の空白の分スクロール位置がずれる
				if (!this.AutoScroll)
					SetScrollTop(this.Document.Body.ScrollTop - offset);
			}

			// Returns the reply wrapper div.
			return message;
		}

		#endregion

		#region Methods for HTML Generation

		/// <summary>
		/// Emits each line with newLineText after it. When expandCitation is set and the trimmed
		/// first line is exactly one anchor that resolves to exactly one comment with a Time, that
		/// comment's non-blank lines are shown as a grey citation block with its number, replacing
		/// the first line. A range such as 3-5 gives three comments and is rendered as normal text.
		/// </summary>
		private string getBodyHtml(string[] lines, Article article, ArticleKey key, string newLineText, bool expandCitation, string prefix, string suffix)
		{
			var html = new StringBuilder();
			bool brFlag = false;

			for (int index = 0; index < lines.Length; index++)
			{
				if (index == 0 && expandCitation)
				{
					// 先頭行が推定引用の場合はそれを先に抜き出す
					var firstLine = lines[index].Trim();
					var anchors = NichannelUtil.MatchAnchors(firstLine);
					if (anchors.Count == 1 && anchors[0].Length == firstLine.Length)
					{
						var comments = GetBbsCommentsInRange(article, anchors[0].Value);
						if (comments.Count() == 1)
						{
							var comment = comments.First();
							if (comment.Time.HasValue)
							{
								var isAsciiArt = BbsUtility.IsAsciiArt(comment.Body);
								var display = comment.Body.Where(l => l.IsNotBlank()).Select(l => HttpUtility.HtmlEncode(l)).ToArray();

								if (isAsciiArt)
									html.Append("<pre");
								else
									html.Append("<div");
								html.Append(" class='citation' style='");
								html.Append("color:#898989; ");
								html.Append("margin-top:0.2em; ");
								html.Append("margin-bottom:0.4em; ");
								html.Append("line-height:1.125em; ");
								html.Append("border-left:2px solid lightgray; margin-left:2px; padding-left:0.4em; ");

								if (isAsciiArt)
								{
									html.Append("font-family:\"ＭＳ Ｐゴシック\"; ");
									html.Append("font-size:12pt; ");
								}
								else
									html.AppendFormat("font-family:\"{0}\"; font-size:90%; ", this.Font.FontFamily.Name);

								html.Append("'>");
								html.Append(String.Join(Environment.NewLine, display));
								html.AppendFormat(" <span style='font-size:75%'>(#{0})</span>", comment.Number);
								if (isAsciiArt)
									html.Append("</pre>");
								else
									html.Append("</div>");
								brFlag = false;
								continue;
							}
						}
					}
				}

				// prefix is written once, before the first line rendered normally, so a citation
				// block comes before the pre block rather than inside it.
				if (prefix != null)
				{
					html.Append(prefix);
					prefix = null;
				}

				bool imageOnlyLine;
				var lineText = this.getLineHtml(lines[index], key, out imageOnlyLine);
				html.Append(lineText);

				// Image-only lines get a space instead of a line break, so consecutive images sit
				// side by side.
				if (imageOnlyLine)
				{
					html.Append(" ");
					brFlag = false;
					continue;
				}
				
				html.Append(newLineText);
				// Records that the output ends with newLineText, so the last separator can be cut.
				// Example: lines a and b with <br> give a<br>b<br>, cut to a<br>b.
				brFlag = true;
			}

			// 最後の要素が改行だった場合は削除する
			if (brFlag)
				html.Length -= newLineText.Length;

			// A null suffix appends nothing.
			html.Append(suffix);

			return html.ToString();
		}

		/// <summary>
		/// The line is HTML-encoded first, so URL matches and their indexes refer to encoded text
		/// and the URL is decoded only for Uri.TryCreate. revise is how far buf has shifted from
		/// the line's indexes. Example: a 20-character URL at index 10 replaced by 50 characters
		/// gives revise 30, so a later match at 40 is edited at 70.
		/// </summary>
		private string getLineHtml(string line, ArticleKey key, out bool imageOnly)
		{
			line = HttpUtility.HtmlEncode(line);
			StringBuilder buf = null;
			int revise = 0;
			if (line.IndexOf("://") >= 0)
			{
				foreach (Match urlMatch in NetUtility.MatchUrl(line))
				{
					if (buf == null)
						buf = new StringBuilder(line);
					string url = NetUtility.SupplyUrlScheme(urlMatch.Value);
					Uri uri;
					if (Uri.TryCreate(HttpUtility.HtmlDecode(url), UriKind.Absolute, out uri))
					{
						string newHtml;
						// With only saving on, imgHeight is 0: a zero-height img is inserted
						// before the URL text, which stays, so the download still runs. With
						// ShowImage on, the URL is replaced by a linked thumbnail.
						if (Program.Preferences.SaveImage || ShowImage)
						{
							if (ImageFileManager.IsImageFileExtension(Path.GetExtension(uri.AbsolutePath))
								|| ImageFileManager.IsImageFileExtension(Path.GetExtension(uri.PathAndQuery)))
							{
								var imgHeight = 0;
								if (ShowImage)
									imgHeight = this.ImageHeightInPixel;
								var elem = new StringBuilder();
								if (imgHeight > 0)
									elem.AppendFormat("<a href='{0}'>", url);
								elem.Append("<img kind='extImgRef'");
								elem.AppendFormat(" height='{0}'", imgHeight);
								elem.AppendFormat(" alt='{0}'", url);
								elem.Append(" style='background-color:lightgray; cursor:hand;'");
								elem.Append(" />");
								if (imgHeight > 0)
									elem.Append("</a>");


								if (imgHeight > 0)
								{
									buf.Remove(urlMatch.Index + revise, urlMatch.Length);
									buf.Insert(urlMatch.Index + revise, elem);
									revise += elem.Length - urlMatch.Length;

									// A line made only of the image URL returns at once with
									// imageOnly true; later URL and anchor matches on it are not
									// processed.
									if (line.Trim().Length == urlMatch.Length)
									{
										imageOnly = true;
										return buf.ToString();
									}
								}
								else
								{
									buf.Insert(urlMatch.Index + revise, elem);
									revise += elem.Length;
								}

								continue;
							}
							else if (ShowImage && String.Equals(uri.Host, "twitpic.com", StringComparison.InvariantCultureIgnoreCase))
							{
								var elem = new StringBuilder();
								elem.AppendFormat("<a href='{0}'>", url);
								elem.Append("<img kind='extImgRef'");
								elem.AppendFormat(" height='{0}'", this.ImageHeightInPixel);
								elem.AppendFormat(" alt='http://twitpic.com/show/thumb/{0}'", uri.AbsolutePath);
								elem.Append(" style='background-color:lightgray; cursor:hand;'");
								elem.Append(" />");
								elem.Append("</a>");

								buf.Remove(urlMatch.Index + revise, urlMatch.Length);
								buf.Insert(urlMatch.Index + revise, elem);
								revise += elem.Length - urlMatch.Length;

								continue;
							}
						}
									
						string text;

						// Shortener hosts get shorter link text, for example a bit.ly path abc is
						// shown as bit.ly:abc; other hosts show the full original string.
						switch (uri.Host)
						{
							case "t.co":
								text = "t.co:" + uri.AbsolutePath.TrimStart('/');
								break;
							case "bit.ly":
								text = "bit.ly:" + uri.AbsolutePath.TrimStart('/');
								break;
							case "nico.ms":
								text = uri.AbsolutePath.TrimStart('/');
								break;
							default:
								text = uri.OriginalString;
								break;
						}

						newHtml = String.Format("<a href='{1}'>{0}</a>", HttpUtility.HtmlEncode(text), url);

						buf.Remove(urlMatch.Index + revise, urlMatch.Length);
						buf.Insert(urlMatch.Index + revise, newHtml);
						revise += newHtml.Length - urlMatch.Length;
					}
				}
			}

			// Reply anchors get kind intMsgRef and the article key as href, which anchor_MouseOver
			// parses back.
			revise = 0;
			foreach (Match anchorMatch in NichannelUtil.MatchAnchors(line))
			{
				if (buf == null)
					buf = new StringBuilder(line);

				var newHtml = String.Format("<a class='point' kind='intMsgRef' href='{1}'>{0}</a>", anchorMatch.Value, key);

				buf.Remove(anchorMatch.Index + revise, anchorMatch.Length);
				buf.Insert(anchorMatch.Index + revise, newHtml);
				revise += newHtml.Length - anchorMatch.Length;
			}

			imageOnly = false;
			if (buf != null)
				return buf.ToString();
			return line;
		}

		#endregion

		#region Methods for click event

		#region Common

		/// <summary>
		/// Walks the subtree recursively. Anchors get the owner's number and a hover handler. Image
		/// placeholders either get src set directly, skipping their children, or are queued with
		/// DownloadManager. A failed queue call marks the image as cancelled. Each recursion level
		/// that queued something fires DownloadCountChanged once.
		/// </summary>
		void integrateHtmlElements(Board board, Article article, HtmlElement root, int ownerCommentNum)
		{
			bool addCount = false;
			foreach (HtmlElement e in root.Children)
			{
				var kind = e.GetAttribute("kind");
				switch (kind)
				{
					case "intMsgRef":
						e.SetAttribute("num", ownerCommentNum.ToString());
						e.MouseOver += new HtmlElementEventHandler(this.anchor_MouseOver);
						break;

					case "extImgRef":
						var uri = new Uri(e.GetAttribute("alt"));
						if (String.Equals(uri.Host, "twitpic.com", StringComparison.InvariantCultureIgnoreCase) && uri.AbsolutePath.Contains("/show/"))
						{
							e.SetAttribute("src", uri.ToString());
							e.Style += "; background-color:lightgray; border-color:black";
							continue;
						}

						e.MouseOver += new HtmlElementEventHandler(this.onHtmlImgMouseOver);

						var arg = new ImageDownloadArg
						{
							Url = uri,
							Board = board,
							Article = article,
							Element = e
						};
						var success = DownloadManager.DownloadDataAsync(uri, this, this.PreprocessImageUrl,
							this.PostprocessImageUrl, arg);
						if (success)
						{
							addCount = true;
							Interlocked.Increment(ref this.queueLength);
							break;
						}

						e.Style += "; border-color:black";
						e.SetAttribute("alt", "CANCEL: " + uri.Host + " は接続できません。");
						break;
				}
				this.integrateHtmlElements(board, article, e, ownerCommentNum);
			}

			if (addCount)
				this.FireDownloadStatusChanged();
		}

		/// <summary>
		/// Called before a download; returning false skips it. Server down gives a grey border. An
		/// already-saved file gets a thumbnail and is shown from disk; if that throws, the code
		/// falls through and downloads. Otherwise downloadCount rises and the border turns tomato.
		/// Element changes are made through Invoke on the control's thread.
		/// </summary>
		bool PreprocessImageUrl(Uri url, object userInfo, bool serverDown)
		{
			Interlocked.Decrement(ref this.queueLength);
			var arg = (ImageDownloadArg)userInfo;

			if (serverDown)
			{
				ImageDownloadHandler action = p =>
					{
						p.Element.Style += "; border-color:gray";
						p.Element.SetAttribute("alt", "SERVER DOWN: " + url.Host);
						this.FireDownloadStatusChanged();
					};
				this.Invoke(action, arg);
				return false;
			}
			else
			{
				var entryName = ImageFileManager.ExtractFileNameFromUrl(arg.Url);
				var filePath = ImageFileManager.GetStoreFilePath(arg.Board, arg.Article, entryName);
				if (File.Exists(filePath))
				{
					// すでに同名ファイルが保存されているのなら、ただちに Invoke で読み込みイベントを発記する。
					try
					{
						var thumb = this.GenerateThumbnailImageFile(filePath);
						arg.CachedFilePath = "file:///" + filePath.Replace(Path.DirectorySeparatorChar, '/');
						arg.ThumbnailFilePath = "file:///" + thumb.Replace(Path.DirectorySeparatorChar, '/');
						ImageDownloadHandler action = p =>
						{
							p.Element.SetAttribute("alt", p.CachedFilePath);
							p.Element.SetAttribute("src", p.ThumbnailFilePath);
							p.Element.Style += "; background-color:#F0FFF0; border-color:forestgreen";
							this.FireDownloadStatusChanged();

						};
						this.Invoke(action, arg);
						return false;
					}
					catch { }
				}
			}
			Interlocked.Increment(ref this.downloadCount);
			{
				ImageDownloadHandler action = p =>
					{
						p.Element.Style += "; border-color:tomato";
						this.FireDownloadStatusChanged();
					};
				this.Invoke(action, arg);
			}
			return true;
		}

		/// <summary>
		/// Stores the result in the shared argument and skips the UI update once the control is
		/// being disposed.
		/// </summary>
		private void PostprocessImageUrl(Uri url, object userInfo, HttpWebResponse response, byte[] data, Exception exception)
		{
			Interlocked.Decrement(ref this.downloadCount);
			var arg = (ImageDownloadArg)userInfo;
			arg.Data = data;
			arg.Exception = exception;

			if (this.Disposing || this.IsDisposed)
				return;
			this.Invoke(new ImageDownloadHandler(ProcessImageData), arg);
		}

		/// <summary>
		/// Checks in order: exception, empty data, NG database match, then image decoding. A
		/// successful decode yields a thumbnail and, when saving is on, the raw bytes are written
		/// with an extension chosen from the decoded format. The finally block fires
		/// DownloadCountChanged on every path, including the early returns.
		/// </summary>
		private void ProcessImageData(ImageDownloadArg arg)
		{
			var exception = arg.Exception;
			var buf = arg.Data;
			var board = arg.Board;
			var article = arg.Article;
			var elem = arg.Element;
			var url = arg.Url;

			try
			{
				elem.Style += "; border-color:black";
				if (exception != null)
				{
					elem.SetAttribute("alt", "ERROR: " + exception.Message);
					return;
				}

				if (buf == null || buf.Length == 0)
				{
					elem.SetAttribute("alt", "NoData");
					return;
				}

				var matchedRawNg = NgFilesDatabase.IsMatch(buf);
				if (matchedRawNg != null)
				{
					elem.SetAttribute("alt", "NG: " + matchedRawNg);
					return;
				}

				string imagePath;
				try
				{
					Guid guid;
					using (var img = Image.FromStream(new MemoryStream(buf, false)))
					{
						guid = img.RawFormat.Guid;
						imagePath = this.GenerateThumbnailImageFile(img);
					}

					if (imagePath != null)
					{
						imagePath = "file:///" + imagePath.Replace(Path.DirectorySeparatorChar, '/');

						if (Program.Preferences.SaveImage)
						{
							var entryName = ImageFileManager.ExtractFileNameFromUrl(url);
							entryName = ImageFileManager.SupplyProperExtention(entryName, guid);
							var filePath = ImageFileManager.GetStoreFilePath(board, article, entryName);
							try
							{
								File.WriteAllBytes(filePath, buf);
								elem.SetAttribute("alt", "file:///" + filePath.Replace(Path.DirectorySeparatorChar, '/'));
							}
							catch
							{
								elem.SetAttribute("alt", "保存失敗: " + url.ToString());
							}
						}
					}
				}
				catch (Exception e)
				{
					elem.SetAttribute("alt", "非画像データ: " + e.Message);
					// An empty path means no src is assigned below.
					imagePath = String.Empty;
				}

				if (!String.IsNullOrEmpty(imagePath))
				{
					elem.SetAttribute("src", imagePath);
					elem.Style += "; background-color:white; border-color:limegreen";
				}
			}
			catch (AccessViolationException e)
			{
				Program.Preferences.Write();
				MessageBox.Show(this.FindForm(), e.Message + Environment.NewLine + Environment.NewLine + "エラーの影響を最小限にするため、Ixrodor は直ちに強制終了します。",
					"致命的エラー", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				Environment.FailFast(e.Message);
			}
			catch { }
			finally
			{
				this.FireDownloadStatusChanged();
			}
		}

		/// <summary>
		/// Image.FromFile keeps the file locked until the image is disposed; the using releases it
		/// once the thumbnail exists.
		/// </summary>
		string GenerateThumbnailImageFile(string filePath)
		{
			using (var src = Image.FromFile(filePath))
				return this.GenerateThumbnailImageFile(src);
		}

		/// <summary>
		/// Scales to ImageHeightInPixel keeping the aspect ratio, rounding the width up. Example:
		/// 800×600 at height 120 gives a rate of 0.2 and a width of 160. The image is drawn over
		/// white and saved as PNG. GetTempFileName already creates the file, so it is queued for
		/// deletion before Save.
		/// </summary>
		string GenerateThumbnailImageFile(Image image)
		{
			// 0 で割れば CLR でこけて finally が呼ばれないのでチェック
			if (image.Width == 0 || image.Height == 0)
				return null;

			int imageHeight = this.ImageHeightInPixel;
			float magRate = (float)imageHeight / image.Height;
			int imageWidth = (int)Math.Ceiling(magRate * image.Width);
			using (var dst = new Bitmap(image, imageWidth, imageHeight))
			{
				using (var gcDst = Graphics.FromImage(dst))
				{
					gcDst.Clear(Color.White);
					gcDst.DrawImage(image, 0, 0, imageWidth, imageHeight);
				}

				var tempFilePath = Path.GetTempFileName();
				this.temporaryImageFiles.EnqueueLocked(tempFilePath);
				dst.Save(tempFilePath, System.Drawing.Imaging.ImageFormat.Png);

				return tempFilePath;
			}
		}

		#endregion

		#region Image Click

		/// <summary>
		/// Carries one image's state from integrateHtmlElements through the pre-process and
		/// post-process callbacks to ProcessImageData.
		/// </summary>
		class ImageDownloadArg
		{
			public Uri Url;
			public Board Board;
			public Article Article;
			public HtmlElement Element;
			public string CachedFilePath;
			public string ThumbnailFilePath;
			public byte[] Data;
			public Exception Exception;
		}

		delegate void ImageDownloadHandler(ImageDownloadArg arg);

		void onHtmlImgMouseOver(object sender, HtmlElementEventArgs e)
		{
			var href = e.ToElement.GetAttribute("alt");

			if (Uri.IsWellFormedUriString(href, UriKind.Absolute) || href.StartsWith("file:///"))
			{
				imageTip.Owner = FindForm();
				imageTip.LoadImage(href);
			}
		}

		#endregion

		/// <summary>
		/// Each match yields n0, or n0 through n1 inclusive when n1 is present and not smaller: 3-5
		/// gives 3, 4, 5, while 5-3 gives only 5. The sequence is lazy.
		/// </summary>
		static IEnumerable<int> ParseRangeExpression(string text)
		{
			var matches = NichannelUtil.MatchPointings(text);
			foreach (Match m in matches)
			{
				int first = Int32.Parse(m.Groups["n0"].Value);
				var indexes = Enumerable.Range(first, 1);
				if (m.Groups["n1"].Success)
				{
					int last = Int32.Parse(m.Groups["n1"].Value);
					if (last >= first)
						indexes = Enumerable.Range(first, last - first + 1);
				}
				foreach (var n in indexes)
					yield return n;
			}

		}

		/// <summary>
		/// Yields one entry per parsed number, using a placeholder entry for comments that are not
		/// found.
		/// </summary>
		static IEnumerable<BbsCommentInfo> GetBbsCommentsInRange(Article article, string rangeExpression)
		{
			var indexes = ParseRangeExpression(rangeExpression);
			foreach (var n in indexes)
			{
				var comment = article.FindComment(n);
				if (comment != null)
				{
					var contents = article.Service.ExtractCommectContents(article.Key, comment);
					yield return new BbsCommentInfo(article.Key, contents);
				}
				else
				{
					yield return new BbsCommentInfo(n, new[] { "【レスを受信していないか、無効です。】" });
				}
			}
		}


		#region Tooltip

		/// <summary>
		/// Ignores hovers over the element the popup already belongs to. Otherwise it parses the
		/// anchor's href back into an article key, gathers the comments named by the anchor text
		/// and replaces any open popup with a new one tagged with that element.
		/// </summary>
		void anchor_MouseOver(object sender, HtmlElementEventArgs e)
		{
			if (this.tooltip != null && Object.ReferenceEquals(this.tooltip.Tag, e.ToElement))
				return;

			var href = e.ToElement.GetAttribute("href");
			var article = Service.SearchArticle(ArticleKey.Parse(href));
			if (article == null)
				return;

			var intervals = new List<BbsCommentInfo>();
			intervals.AddRange(GetBbsCommentsInRange(article, e.ToElement.InnerText));

			// 開いている最中に不要になった場合はただちに消去する
			if (tooltip != null)
				tooltip.Close();
			tooltip = new BbsTip(this.ContextBoard, article.Key, intervals.ToArray());
			tooltip.Tag = e.ToElement;
			tooltip.Font = Font;
			tooltip.Show(this);
		}

		#endregion

		#endregion

		/// <summary>
		/// components owns the scroller timer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The 20 ms interval is what scroller_Tick turns into 0.02 seconds per step.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.scroller = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			//
			// scroller
			//
			this.scroller.Interval = 20;
			this.scroller.Tick += new System.EventHandler(this.scroller_Tick);
			this.AllowNavigation = false;
			this.AllowWebBrowserDrop = false;
			this.ScriptErrorsSuppressed = true;
			this.WebBrowserShortcutsEnabled = false;
			this.ResumeLayout(false);
		}

		System.ComponentModel.IContainer components;
		System.Windows.Forms.Timer scroller;

	}
}

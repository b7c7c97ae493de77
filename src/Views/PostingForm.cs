/*
 * Lets the user write a reply to a monitored thread and sends it on a background worker. The
 * article dropdown is rebuilt from the manager's monitoring-status event, using the candidates
 * when there are any and the manager's monitoring articles otherwise; each listed article's
 * comment-number event is hooked so its label redraws. A click builds a posting session and hands
 * it to the worker. The completion handler sorts the server's response text into a PostingResult,
 * shows a message, may start the anti-burst countdown and raises OnPostingFinished. With
 * AutoCollapse checked, the window shrinks to its title bar on deactivation and is restored on
 * activation; bounds are saved to preferences only while it is expanded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ixrodor.Providers;
using Timer = System.Windows.Forms.Timer;

namespace Ixrodor.Frontend.Views
{
    public partial class PostingForm : Form
    {
        /// <summary>
        /// Matches a number followed by "sec" or "秒" and a phrase saying writing is not allowed
        /// until that time has passed. ExplicitCapture keeps only the named interval group.
        /// </summary>
        private static readonly Regex reTooShort = new Regex(@"(?<interval>\d+)\s*(sec|秒)\s*(た|経)たないと書", RegexOptions.ExplicitCapture);
        /// <summary>
        /// Matches a parenthesised wait such as "(30 sec)" or "(30秒)". It is only used when the
        /// response reports too low a level.
        /// </summary>
        private static readonly Regex reWaitTime = new Regex(@"\((?<interval>\d+)\s*(sec|秒)\)", RegexOptions.ExplicitCapture);
        /// <summary>
        /// One context is shared by every post. Its MinimumInterval sets the countdown after a
        /// success, and several failure branches reset it.
        /// </summary>
        private readonly HttpPostingContext context = HttpPostingContext.Default;
        private readonly Service service;
        private readonly ThreadManager manager;
        private readonly DataScheduler scheduler;
        /// <summary>
        /// Set only by the monitoring-status event. While it is null or empty, updateArticleList
        /// falls back to GetMonitoringArticles.
        /// </summary>
        private MonitoringArticle[] candidates;

        /// <summary>
        /// The combo box shows each item through ToString, so writing an item back into the list
        /// redraws it with the current comment number.
        /// </summary>
        private class ArticleListItem
        {
            public Article article;
            public ArticleListItem(Article article)
            {
                this.article = article;
            }
            public ArticleKey Key { get { return article.Key; } }
            public ArticleDesc Desc { get { return article.Desc; } }
            public override string ToString()
            {
                // For title "Foo", last comment 120 and key name "123" this gives "Foo (120)
                // [123]"; a null title shows "---".
                return string.Format("{1} ({2}) [{0}]", article.Key.Name, article.Title ?? "---", article.LastCommentNumber);
            }
        }
        /// <summary>
        /// smallestNumber is the article's last comment number recorded just before sending, plus
        /// one.
        /// </summary>
        public delegate void PostingHandler(
            PostingResult result, ArticleKey articleKey, int smallestNumber,
            string name, string trip, string mail, string[] body);
        public event PostingHandler OnPostingFinished;

        /// <summary>
        /// A non-empty savedCurSize marks the window as collapsed. Deactivate fills both sizes and
        /// Activated empties them.
        /// </summary>
        private Size savedCurSize = Size.Empty;
        private Size savedMinSize = Size.Empty;

        public PostingForm(ThreadManager manager, DataScheduler scheduler)
        {
            this.service = manager.Service;
            this.manager = manager;
            this.scheduler = scheduler;

            InitializeComponent();

            // The designer sets both tab pages to Transparent, so they are switched to the system
            // control color here.
            this.tabBody.BackColor = SystemColors.Control;
            this.tabAttr.BackColor = SystemColors.Control;
            this.AutoCollapse.Checked = Program.Preferences.OverlayWindow.PostingWindow.AutoCollapse;
        }

        /// <summary>
        /// KeyPreview is on, so the form sees keys before the focused control does. WM_SYSKEYDOWN
        /// arrives for keys pressed with Alt, giving Alt+N, Alt+M, Alt+B and Alt+W. Returning true
        /// consumes the key.
        /// </summary>
        protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m)
        {
            const int WM_SYSKEYDOWN = 0x104;
            switch (m.Msg)
            {
                case WM_SYSKEYDOWN:
                    // For a key message, WParam holds the virtual-key code, and for letters that
                    // code equals the Keys value.
                    Keys keyData = (Keys)(int)m.WParam;
                    switch (keyData)
                    {
                        case Keys.N:
                            this.author.Focus();
                            return true;
                        case Keys.M:
                            this.mail.Focus();
                            return true;
                        case Keys.B:
                            this.body.Focus();
                            return true;
                        case Keys.W:
                            this.postComment.PerformClick();
                            return true;
                        default:
                            return base.ProcessKeyPreview(ref m);
                    }
                default:
                    return base.ProcessKeyPreview(ref m);
            }
        }

        private void PostingForm_Load(object sender, EventArgs e)
        {
            DesktopBounds = Program.Preferences.OverlayWindow.PostingWindow.Position.GetProperBounds(DesktopBounds);
            // Removed again in FormClosing, so the manager stops calling into the form once it
            // closes.
            manager.OnUpdateMonitoringStatus += manager_OnUpdateMonitoringStatus;
            // candidates is still null at this point, so the first list comes from the manager's
            // monitoring articles.
            updateArticleList();
        }

        private void PostingForm_Shown(object sender, EventArgs e)
        {
            Activate();
        }

        private void PostingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            manager.OnUpdateMonitoringStatus -= manager_OnUpdateMonitoringStatus;
        }

        private void PostingForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Detaches the article handlers, so article updates no longer reach the closed form.
            this.clearList();
        }

        private void PostingForm_Activated(object sender, EventArgs e)
        {
            // Does nothing unless the window is collapsed. The minimum size is put back before the
            // size itself. Clearing both markers lets Move and Resize save bounds again.
            if (savedCurSize == Size.Empty)
                return;
            MinimumSize = savedMinSize;
            ClientSize = savedCurSize;
            savedMinSize = Size.Empty;
            savedCurSize = Size.Empty;
            Opacity = 1.0;
        }

        private void PostingForm_Deactivate(object sender, EventArgs e)
        {
            // Stops a second deactivation from overwriting the saved sizes with the collapsed
            // ones.
            if (savedCurSize != Size.Empty)
                return;
            if (!(AutoCollapse.Checked))
                return;
            savedMinSize = MinimumSize;
            savedCurSize = ClientSize;
            // The minimum must be cleared first, or a height of 0 would be clamped to it. For
            // example, a 504x83 client area becomes 504x0 and is shown at half opacity.
            MinimumSize = Size.Empty;
            var newSize = savedCurSize;
            newSize.Height = 0;
            ClientSize = newSize;
            Opacity = 0.5;
        }

        private void PostingForm_Move(object sender, EventArgs e)
        {
            // Skipped while hidden or collapsed, so the saved bounds are always those of the
            // expanded window. Resize reuses this handler.
            if (!Visible)
                return;
            if (savedCurSize != Size.Empty)
                return;
            var windowBounds = DesktopBounds;
            Program.Preferences.OverlayWindow.PostingWindow.Position.Bounds = windowBounds;
        }

        private void PostingForm_Resize(object sender, EventArgs e)
        {
            PostingForm_Move(sender, e);
        }

        private void manager_OnUpdateMonitoringStatus(MonitoringArticle[] candidates, Article[] monitorings)
        {
            FormUtility.InvokeAsync(this, () =>
            {
                // The queued work may run after the form has started disposing, so the update is
                // then skipped.
                if (Disposing || IsDisposed)
                    return;
                this.candidates = candidates;
                updateArticleList();
            });
        }

        private void article_OnUpdatedLastCommentNumber(Article article)
        {
            FormUtility.InvokeAsync(this, () =>
            {
                // Every entry that refers to this same Article object is written back at its own
                // index. That makes the combo box read ToString again.
                for (var iItem = 0; iItem < articlelist.Items.Count; iItem++)
                {
                    var item = (ArticleListItem) articlelist.Items[iItem];
                    if (item.article != article)
                        continue;
                    // redraw
                    articlelist.Items[iItem] = item;
                }
            });
        }

        private void updateArticleList()
        {
            // Remembers the selected key so it survives the rebuild. With autoselect on and
            // candidates present, the key is dropped and the first item is chosen. Without
            // candidates, the old selection is kept even when autoselect is on.
            var oldKey = new ArticleKey?();
            if (articlelist.SelectedIndex >= 0)
                oldKey = ((ArticleListItem) articlelist.SelectedItem).Key;
            // Detaches the handlers from the old items. setupList at the end attaches them to the
            // new items, keeping subscriptions paired with what is listed.
            clearList();
            if (candidates != null && candidates.Length > 0)
            {
                if (autoselect.Checked)
                    oldKey = null;
                articlelist.Items.AddRange(candidates.Select(item =>
                {
                    var info = item.Info;
                    return new ArticleListItem(info.GetArticle());
                }).Cast<object>().ToArray());
            }
            else
            {
                var items = manager.GetMonitoringArticles();
                articlelist.Items.AddRange(items.Select(item => new ArticleListItem(item)).Cast<object>().ToArray());
            }
            // selectArticleIfFree acts only when nothing is selected, which is always the case
            // right after clearList.
            if (oldKey != null)
                selectArticleIfFree(oldKey.Value);
            // Falls back to the first item. An empty list leaves no selection, and
            // postComment_Click then returns without posting.
            if (articlelist.SelectedIndex < 0 && articlelist.Items.Count > 0)
                articlelist.SelectedIndex = 0;
            setupList();
        }

        private void setupList()
        {
            foreach (ArticleListItem item in articlelist.Items)
            {
                item.article.OnUpdatedLastCommentNumber += article_OnUpdatedLastCommentNumber;
            }
        }

        private void clearList()
        {
            foreach (ArticleListItem item in articlelist.Items)
            {
                item.article.OnUpdatedLastCommentNumber -= article_OnUpdatedLastCommentNumber;
            }
            articlelist.Items.Clear();
        }

        private void selectArticleIfFree(ArticleKey key)
        {
            if (articlelist.SelectedIndex >= 0)
                return;
            for (var i = 0; i < articlelist.Items.Count; i++)
            {
                if (key == ((ArticleListItem)articlelist.Items[i]).Key)
                {
                    articlelist.SelectedIndex = i;
                    return;
                }
            }
        }

        /// <summary>
        /// A time of zero or less does nothing. Tag holds the seconds left. With time 3 the ticks
        /// show 3, 2 and 1, and the fourth tick, about four seconds in, re-enables the button.
        /// </summary>
        private void startToCountDown(int time)
        {
            if (time <= 0)
                return;
            antiburstTimer.Tag = time;
            antiburstTimer.Start();
            postComment.Enabled = false;
            postComment.Text = "連投" + Environment.NewLine + "防止中";
        }

        private void postComment_Click(object sender, EventArgs e)
        {
            // Posting is refused while the scheduler's delay is above 20 seconds.
            if (scheduler.CurrentDelay.TotalSeconds > 20)
            {
                MessageBox.Show(this, "20秒を超える遅延時間のときは書き込みできません。", "確認");
                return;
            }

            // RunWorkerAsync throws while the worker is busy, so a second post in flight is
            // refused here.
            if (this.backgroundPoster.IsBusy)
            {
                MessageBox.Show(this, "まだ書き込み通信中です。", "エラー");
                return;
            }

            // Trims each line's end and drops trailing blank lines; leading blank lines stay.
            // {"abc  ", "", " "} becomes {"abc"}. A body of only blanks yields nothing and no post
            // is made.
            var blines = body.Lines
                .Select(line => line.TrimEnd())
                .Reverse().SkipWhile(line => line.Length == 0).Reverse()
                .ToArray();
            if (blines.Length == 0)
                return;

            var articleItem = (ArticleListItem)articlelist.SelectedItem;
            if (articleItem == null)
                return;
            var session = service.CreatePostingSession(articleItem.Desc, author.Text, mail.Text, blines);
            // The whole form stays disabled with a wait cursor until RunWorkerCompleted re-enables
            // it.
            this.Enabled = false;
            this.Cursor = Cursors.WaitCursor;
            this.backgroundPoster.RunWorkerAsync(session);
        }

        /// <summary>
        /// Carries the session and the raw response from the worker thread to the completion
        /// handler.
        /// </summary>
        private class PostResult
        {
            public PostingSession Session;
            public string Response;
        }

        private int lastCommentNumberOnPost = 0;
        /// <summary>
        /// Written on the worker thread. It lets the completion handler still report the post when
        /// DoWork threw and no result exists.
        /// </summary>
        private PostingSession currentSession;

        private void backgroundPoster_DoWork(object sender, DoWorkEventArgs e)
        {
            var session = (PostingSession)e.Argument;
            currentSession = session;
            var oldArticle = service.FindArticle(session.ArticleDesc.Key);
            // Records the comment count before sending. An unknown article counts as 0, so the
            // reported smallest number is 1.
            lastCommentNumberOnPost = oldArticle != null ? oldArticle.LastCommentNumber : 0;
            var response = session.PostMessage(context, Program.Preferences.Provider.Nichannel.WriteTimeoutAsTimeSpan, Program.Preferences.Provider.Nichannel.WriteProxy);
            e.Result = new PostResult
                           {
                               Session = session,
                               Response = response,
                           };
        }

        private void backgroundPoster_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Cursor = Cursors.Default;
            this.Enabled = true;
            this.Refresh();

            // Reading e.Result after the worker threw raises an exception, so it is only read when
            // e.Error is null.
            var postResult = e.Error == null ? (PostResult)e.Result : null;
            var session = postResult != null ? postResult.Session : currentSession;
            var response = postResult != null ? postResult.Response : null;
            // Saved for every outcome, before any branch runs.
            HttpPostingContext.Save();
            PostingResult postingResult;
            // Each branch is a substring test on the response, taken in order, and the first match
            // wins. The success markers are tested before any rejection text.
            if (e.Error != null)
            {
                // システムエラー (HTTPエラー、レスポンスがnull、レスポンスがおかしい等)
                MessageBox.Show(this, "書き込み処理に失敗しました。", "エラー");
                updateArticleList();
                this.context.Reset();    // 念の為リセット
                postingResult = PostingResult.ProgramError;
            }
            else if (response == null)
            {
                // サーバーからの応答無し
                MessageBox.Show(this, "応答の受信に失敗しました。", "エラー");
                updateArticleList();
                this.context.Reset();
                postingResult = PostingResult.NoResponse;
            }
            else if (response.Contains("<!-- 2ch_X:true -->") || response.Contains("書きこみが終わりました"))
            {
                // 書き込みが完了した！
                startToCountDown(context.MinimumInterval);
                body.Text = string.Empty;
                updateArticleList();
                postingResult = PostingResult.Success;
            }
            else if (response.Contains("修行が足りません"))
            {
                // 忍法帖の件で連投規制
                var messageBuilder = new StringBuilder();
                messageBuilder.Append("投稿間隔が短すぎます。しばらく経ってから投稿してください。");
                // For a response containing "(30 sec)", the message gains "（30秒早すぎ）" and a
                // 30-second countdown starts. Without a match there is no countdown.
                var m = reWaitTime.Match(response);
                if (m.Success)
                {
                    int waitTime = int.Parse(m.Groups["interval"].Value);
                    messageBuilder.AppendFormat("（{0}秒早すぎ）", waitTime);
                    startToCountDown(waitTime);
                }
                MessageBox.Show(this, messageBuilder.ToString(), "忍法帖の修行不足");
                updateArticleList();
                postingResult = PostingResult.RejectOfLessLevel;
            }
            else if (response.Contains("<!-- 2ch_X:cookie -->") || response.Contains("クッキー確認"))
            {
                string message;
                // Takes the text from the first "・" up to the next "</b>" and turns "<br>" into
                // line breaks. If either marker is missing, a fixed prompt is shown instead.
                int firstLine = response.IndexOf("・");
                int lastLine = response.IndexOf("</b>", Math.Max(0, firstLine));
                if (firstLine >= 0 && lastLine >= 0)
                {
                    message = response.Substring(firstLine, lastLine - firstLine)
                        .Replace("<br>", Environment.NewLine);
                }
                else
                {
                    message = "クッキーに関係する理由で書き込みが拒否されました。" + Environment.NewLine +
                        "投稿してよろしいですか？ （投稿規約に同意したものとみなされます。）";
                }
                DialogResult r = MessageBox.Show(this, message.TrimEnd(),
                    "投稿確認", MessageBoxButtons.YesNo);
                // Declining resets the context. Accepting resends the same session unchanged, and
                // that second run reports its own result again.
                if (r != DialogResult.Yes)
                {
                    context.Reset();
                }
                else
                {
                    backgroundPoster.RunWorkerAsync(session);
                    this.Cursor = Cursors.WaitCursor;
                    this.Enabled = false;
                }
                postingResult = PostingResult.RejectToConfirm;
            }
            else
            {
                // With no match, the interval group is empty, TryParse fails and the proxy,
                // access-block and overflow checks follow.
                Match m = reTooShort.Match(response);
                int interval;
                if (int.TryParse(m.Groups["interval"].Value, out interval))
                {
                    // 連続投稿規制
                    context.MinimumInterval = interval;
                    startToCountDown(interval);
                    MessageBox.Show(this, context.MinimumInterval + "秒規制です。", "書き込み失敗");
                    postingResult = PostingResult.RejectByContinuesPost;
                }
                else if ((response.Contains("Proxy") || response.Contains("プロクシ") || response.Contains("プロキシ")) &&
                    response.Contains("ポートが開いて"))
                {
                    // プロキシ規制
                    MessageBox.Show(this, "プロクシと認識されたため、書き込みが拒否されました。", "書き込み失敗");
                    updateArticleList();
                    postingResult = PostingResult.RejectByProxyAccess;
                }
                else if (response.Contains("アクセス規制中です"))
                {
                    MessageBox.Show(this, "アクセス規制を受けています。", "書き込み失敗");
                    updateArticleList();
                    postingResult = PostingResult.RejectByBlackList;
                }
                else if (response.Contains("超えて"))
                {
                    MessageBox.Show(this, "レス数またはデータサイズが制限を越えています。", "書き込み失敗");
                    updateArticleList();
                    postingResult = PostingResult.RejectByOverflow;
                }
                else
                {
                    MessageBox.Show(this, "書き込みに失敗しました。", "書き込み失敗");
                    updateArticleList();
                    // Unrecognised responses reset the context.
                    context.Reset();
                    postingResult = PostingResult.MaybeFailed;
                }
            }

            // Skipped when nothing is subscribed or no session is known.
            if (OnPostingFinished != null && session != null)
            {
                OnPostingFinished(
                    postingResult, session.ArticleDesc.Key, lastCommentNumberOnPost + 1,
                    session.Author, session.Trip, session.Mail, session.Body);
            }
        }

        private void body_KeyDown(object sender, KeyEventArgs e)
        {
            // 本文欄でshift-enterを打ったとき、postCommentをクリックしたようにする
            if (e.KeyCode == Keys.Enter && e.Shift)
            {
                e.Handled = true;
                // SuppressKeyPress keeps the Enter from putting a line break into the body.
                e.SuppressKeyPress = true;
                postComment.PerformClick();
            }
        }

        private void antiburstTimer_Tick(object sender, EventArgs e)
        {
            // Unboxes the int that startToCountDown stored.
            int duration = (int)antiburstTimer.Tag;
            if (duration > 0)
            {
                // 時間を減らす
                antiburstTimer.Tag = duration - 1;
                postComment.Text = string.Format(
                    "待機" + Environment.NewLine +
                    "{0} 秒", duration);
            }
            else
            {
                antiburstTimer.Stop();
                postComment.Text = "投稿";
                postComment.Enabled = true;
            }
        }

        private void autoselect_CheckedChanged(object sender, EventArgs e)
        {
            // The dropdown can be changed by hand only while autoselect is off.
            this.articlelist.Enabled = !autoselect.Checked;
        }

        private void AutoCollapse_CheckedChanged(object sender, EventArgs e)
        {
            // Stores the choice in preferences; the constructor reads it back when the next form
            // is created.
            Program.Preferences.OverlayWindow.PostingWindow.AutoCollapse = AutoCollapse.Checked;
        }
    }
}

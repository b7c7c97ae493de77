/*
 * Shows the live comment stream of one board and sends each comment on to a display, a speech
 * client and an SSTP client. The constructor builds a DataScheduler over the DataManager and a
 * PostingManager over both, then subscribes to the scheduler. scheduler_OnEnqueue can record each
 * message, mark it as the user's own, filter it, or drop it. scheduler_OnSchedule passes the
 * message to the UI thread, where ScheduleMessage appends it to the browser and forwards it. A
 * timer scrolls a marquee of monitored article titles, and closing saves the window bounds before
 * FormClosed disposes the manager, the scheduler and the speaker.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.Remoting;
using System.Windows.Forms;
using MISAZO.Utility;
using Ixrodor.Frontend.Views.Affiliate;
using Ixrodor.Services;
using System.Windows.Interop;

namespace Ixrodor.Frontend.Views.BulletinBoard
{
    public partial class BbsForm2 : Form, ILiveWindow
    {
        static readonly TimeSpan FRAME_INTERVAL = TimeSpan.FromMilliseconds(50);

        readonly DataManager manager;
        readonly DataScheduler scheduler;

        readonly PostingManager postManager;

        /// <summary>
        /// Copied from the recording button's check state; when true, scheduler_OnEnqueue records
        /// each enqueued message whose article can be found.
        /// </summary>
        bool recordingEnabled;
        /// <summary>
        /// Stays Invalid until the first first-retrieve message arrives, then holds that message's
        /// article; later timed-over first-retrieve messages from other articles are dropped.
        /// </summary>
        ArticleKey initialArticle = ArticleKey.Invalid;

        /// <summary>
        /// Created on the first message spoken while the speech toggle is checked, so it can still
        /// be null at close.
        /// </summary>
        BouyomiChanClient speaker;

        public BbsForm2(DataManager manager)
        {
            this.manager = manager;
            // The scheduler needs the manager and the posting manager needs the scheduler, so this
            // order is required.
            scheduler = new DataScheduler(this.manager);
            postManager = new PostingManager(manager.ChannelManager, scheduler);

            // Must run before the designer controls (browser, labels, buttons) are used below.
            InitializeComponent();

            Text = manager.Board.Title + " - Ixrodor";

            browser.MouseWheel += (sender, e) =>
            {
                // The view is at the bottom when ScrollTop reaches the scrollable height minus the
                // visible height. For example, with height 1000 and client 400, any ScrollTop of
                // 600 or more turns auto-scroll back on.
                if (browser.Document.Body.ScrollTop >= browser.Document.Body.ScrollRectangle.Height - browser.ClientSize.Height)
                {
                    // 最後までスクロールした場合はオートスクロールを有効にする
                    browser.AutoScroll = true;
                    AutoScrollButton.Checked = true;
                }
                else
                {
                    browser.AutoScroll = false;
                    AutoScrollButton.Checked = false;
                }
            };

            browser.DownloadCountChanged += (sender, e) =>
            {
                int value = browser.DownloadCount;
                int count = browser.QueueLength;

                // Hidden when nothing is downloading or queued. With value 2 and count 3 the text
                // reads "／ 2 項目ダウンロード中 ／ 3 項目待機中".
                if(value <= 0 && count <= 0)
                {
                    labelDownload.Visible = false;
                }
                else
                {
                    if(count != 0)
                    {
                        labelDownload.Text = "／ " + value + " 項目ダウンロード中" + " ／ " + count + " 項目待機中";
                    }
                    else
                    {
                        labelDownload.Text = "／ " + value + " 項目ダウンロード中";
                    }

                    labelDownload.Visible = true;
                }
            };

            // The designer default is checked, so a saved false raises
            // TopMostButton_CheckedChanged, which clears TopMost and writes the same value back.
            TopMostButton.Checked = Program.Preferences.BrowseWindow.AlwaysInFront;
            // One line of the small caption font plus the top and bottom padding.
            MarqueePanel.Height = SystemFonts.SmallCaptionFont.Height + MarqueePanel.Padding.Vertical;
            manager.ChannelManager.OnJoinArticle += ChannelManager_OnJoinArticle;

            manager.RegisterQueryHandler(
                "UI/LIVEMODE",
                (m, objectType, templateName, parameters) => "mode=" + LiveChatMode.Bbs
            );

            // Both handlers are attached before Start so the first scheduled messages already
            // reach them.
            scheduler.OnEnqueue += scheduler_OnEnqueue;
            scheduler.OnSchedule += scheduler_OnSchedule;
            scheduler.Start();
        }

        public System.Windows.Forms.IWin32Window LiveForm
        {
            get { return this; }
        }

        public DataManager DataManager
        {
            get { return manager; }
        }

        public DataScheduler DataScheduler
        {
            get { return scheduler; }
        }

        private void ChannelManager_OnJoinArticle(Article article)
        {
            // UpdateMarqueeText touches controls, so a call from another thread is run
            // synchronously on the UI thread.
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)delegate()
                {
                    UpdateMarqueeText();
                });
            }
            else
            {
                UpdateMarqueeText();
            }
        }

        private void BbsForm_Load(object sender, EventArgs e)
        {
            browser.ContextBoard = manager.Board;

            browser.Configure(Program.Preferences.BrowseWindow.Browser, fontMain.Font);
            // Copies the font back so the font dialog opens on the font the browser actually uses.
            fontMain.Font = browser.Font;
            ColorfulMenuItem.Checked = Program.Preferences.BrowseWindow.Colorful;
            showImageButton.Checked = browser.ShowImage;
            simpleModeSwitch.Checked = browser.SimpleMode;

            DesktopBounds = Program.Preferences.BrowseWindow.Position.GetProperBounds(DesktopBounds);

            // Matches AutoScrollButton, which starts checked in the designer.
            browser.AutoScroll = true;
        }

        private void BbsForm_Shown(object sender, EventArgs e)
        {
            Activate();
        }

        private void BbsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            postManager.Hide();
            Hide();
            // Bounds are saved only in the Normal state, because the DesktopBounds of a minimized
            // or maximized window are not the normal window size.
            if(WindowState == FormWindowState.Normal)
            {
                Program.Preferences.BrowseWindow.Position.Bounds = DesktopBounds;
            }
            // Only starts the shutdown; the manager and the scheduler are disposed later, in
            // FormClosed.
            manager.ShutdownAsync();
        }

        private void BbsForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            manager.Dispose();
            scheduler.Dispose();
            // The speaker exists only if speech was used.
            Utility.DisposeIfNotNull(speaker);
        }

        public override bool PreProcessMessage(ref System.Windows.Forms.Message msg)
        {
            // 0x0100 is WM_KEYDOWN. Browser shortcuts are disabled in the designer, so Ctrl+C is
            // handled here: it copies the browser selection and returns true to consume the key.
            // Ctrl+Shift+C does not match.
            if(msg.Msg == 0x0100)
            {
                if(msg.WParam.ToInt32() == (int)Keys.C && ModifierKeys == Keys.Control)
                {
                    browser.Document.ExecCommand("Copy", false, null);
                    return true;
                }
            }
            return base.PreProcessMessage(ref msg);
        }

        /// <summary>
        /// The message is passed by ref, so setting it to null drops it. Recording happens before
        /// any filtering, so filtered messages are still recorded.
        /// </summary>
        private void scheduler_OnEnqueue(ref Message message, bool timeover)
        {
            if(recordingEnabled)
            {
                var article = manager.Service.FindArticle(message.ArticleKey);
                if(article != null)
                {
                    Recorder.Record(manager.Service, manager.Board.Key, article, message.Source);
                }
            }

            // Removes the match from the posting manager. A message found to be the user's own
            // returns early and skips both the NG filter and the initial-article gate.
            message.MyComment = postManager.CheckAndRemove(message.ArticleKey, message);
            if(message.MyComment)
            {
                // リアルタイムで自分のコメントとわかった場合はフィルター適用の必要はない
                return;
            }


            // The NG filter may set the message to null, which ends processing here.
            Program.Preferences.NgSettings.ProcessMessage(LiveChatMode.Bbs, ref message);
            if(message == null)
            {
                return;
            }

            // Only first-retrieve messages go through the initial-article gate; all others pass
            // through unchanged.
            if(!message.Type.IsFirstRetrieve())
            {
                return;
            }

            // Suppose initialArticle is A. A timed-over message from B is set to null, while
            // messages from A are kept.
            if(initialArticle == ArticleKey.Invalid)
            {
                lock(this)
                {
                    initialArticle = message.ArticleKey;
                }
            }
            else
            {
                if(timeover && message.ArticleKey != initialArticle)
                {
                    message = null;
                }
            }
        }

        private void scheduler_OnSchedule(Message msg)
        {
            // Checked again in ScheduleMessage, because the form can be disposed between this call
            // and the queued invoke.
            if(Disposing || IsDisposed)
            {
                return;
            }
            
            FormUtility.InvokeAsync(this, new MessageHandler(ScheduleMessage), msg);
        }

        private void ScheduleMessage(Message msg)
        {
            if(Disposing || IsDisposed)
            {
                return;
            }

            // Set before BbsCommentInfo is built so the display can mark replies to the user's
            // posts. Colorful is read from preferences for every message, so a menu change applies
            // to the next comment.
            msg.ReplyForMe = postManager.PointsToPostedComment(msg.ArticleKey, msg.Body);
            browser.AppendMessage(new BbsCommentInfo(msg), Program.Preferences.BrowseWindow.Browser.Colorful);

            if(bouyomiChan.Checked)
            {
                if(speaker == null)
                {
                    speaker = new BouyomiChanClient();
                }

                // Keeps trimmed, non-empty lines, and only bodies of one to three such lines are
                // spoken. For example, ["hi ", "", " there"] becomes "hi there。…。。。"; a four-line
                // body is not spoken.
                string[] sentences = (from line in msg.Body select line.Trim())
                                        .Where(line => line.Length > 0)
                                        .ToArray();

                if(sentences.Length > 0 && sentences.Length <= 3)
                {
                    try
                    {
                        speaker.AddTalkTask(string.Join(" ", sentences) + "。…。。。");
                    }
                    catch(RemotingException)
                    {
                        // Unchecking the toggle stops later messages from retrying, so the error
                        // box appears once per failure.
                        bouyomiChan.Checked = false;
                        MessageBox.Show(
                            this,
                            "棒読みちゃんと通信できません。",
                            "発声エラー",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error
                        );
                    }
                }
            }

            // Opens a new connection for each message and joins the body lines with \n escapes
            // after a \_q prefix. Any exception is ignored, so display continues.
            if(enableSstp.Checked)
            {
                try
                {
                    using(var client = new SstpClient())
                    {
                        client.Connect();
                        client.Send(@"\_q" + string.Join(@"\n", msg.Body));
                    }
                }
                catch
                {
                }
            }
        }
        #region ILiveWindow

        /// <summary>
        /// ILiveWindow's close events map to the form's own events, so subscribers see the same
        /// FormClosing and FormClosed calls.
        /// </summary>
        event FormClosingEventHandler ILiveWindow.FormClosing
        {
            add { this.FormClosing += value; }
            remove { this.FormClosing -= value; }
        }

        event FormClosedEventHandler ILiveWindow.FormClosed
        {
            add { this.FormClosed += value; }
            remove { this.FormClosed -= value; }
        }

        void ILiveWindow.Show()
        {
            base.Show();
        }

        void ILiveWindow.Hide()
        {
            Hide();
        }

        void ILiveWindow.Close()
        {
            this.Close();
        }
        #endregion

        #region メニュー コールバック


        private void TopMostButton_CheckedChanged(object sender, EventArgs e)
        {
            // Sets the form's TopMost and the saved preference in one assignment.
            Program.Preferences.BrowseWindow.AlwaysInFront = this.TopMost = TopMostButton.Checked;
        }

        private void AutoScrollButton_CheckedChanged(object sender, EventArgs e)
        {
            browser.AutoScroll = AutoScrollButton.Checked;
        }

        private void MainFontMenuItem_Click(object sender, EventArgs e)
        {
            if(fontMain.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                browser.Font = fontMain.Font;
                Program.Preferences.BrowseWindow.Browser.Font.Import(browser.Font);
            }
        }

        /// <summary>
        /// Grows the panel when a child reaches its inner bottom. With padding bottom 1 and height
        /// 17 the limit is 16, so a label with bottom 18 makes the height 19.
        /// </summary>
        private void StackPanel_ControlAdded(object sender, ControlEventArgs e)
        {
            int bottom = MarqueePanel.Controls
                            .OfType<Control>()
                            .Max(sel => sel.Bottom);

            if(bottom >= MarqueePanel.ClientRectangle.Bottom - MarqueePanel.Padding.Bottom)
            {
                MarqueePanel.Height = bottom + MarqueePanel.Padding.Bottom;
            }
        }

        private void UpdateMarqueeText()
        {
            // Clearing Tag marks existing labels as old, and labels not yet scrolled into view are
            // removed. The cleaning flag and the 20 ms interval then push the rest out quickly.
            foreach(Control ctrl in MarqueePanel.Controls.OfType<Control>().ToArray())
            {
                ctrl.ForeColor = Color.DarkGray;
                ctrl.Tag = null;

                if(ctrl.Left >= MarqueePanel.ClientRectangle.Right)
                {
                    MarqueePanel.Controls.Remove(ctrl);
                }
            }

            cleaningupmarquee = true;

            // スピードアップ
            MarqueeTimer.Interval = 20;
        }

        private bool cleaningupmarquee;
        /// <summary>
        /// Each tick removes labels that are fully off the left edge and moves the others 1 px, or
        /// 16 px while cleaning: about 10 px/s at 100 ms versus 800 px/s at 20 ms. When cleaning
        /// finds no old label left, the interval returns to 100 ms. When the rightmost edge is
        /// inside the panel, one title label and one separator per monitored article are appended
        /// from that edge.
        /// </summary>
        private void MarqueeTimer_Tick(object sender, EventArgs e)
        {
            MarqueePanel.SuspendLayout();
            int width = 0;
            bool hasOldLabel = false;

            foreach(Control ctrl in MarqueePanel.Controls.OfType<Control>().ToArray())
            {
                if(ctrl.Right <= 0)
                {
                    MarqueePanel.Controls.Remove(ctrl);
                    continue;
                }

                if(ctrl.Tag == null)
                {
                    hasOldLabel = true;
                }

                ctrl.Left -= cleaningupmarquee ? 16 : 1;
                width = Math.Max(width, ctrl.Right);
            }

            if(cleaningupmarquee && !hasOldLabel)
            {
                MarqueeTimer.Interval = 100;
                cleaningupmarquee = false;
            }

            if(width < MarqueePanel.ClientRectangle.Right)
            {
                foreach(var article in manager.ChannelManager.GetMonitoringArticles())
                {
                    var label = new Label();
                    label.Name = "label_" + article.Key.Name;
                    label.Font = SystemFonts.SmallCaptionFont;
                    label.AutoSize = true;
                    label.Tag = article;
                    label.Text = article.Title;
                    label.Left = width;

                    MarqueePanel.Controls.Add(label);
                    label.PerformLayout();
                    width += label.Width;

                    var separator = new Label();
                    separator.Font = SystemFonts.SmallCaptionFont;
                    separator.AutoSize = true;
                    separator.ForeColor = Color.Gray;
                    // The separator is tagged too, so it is not counted as an old label.
                    separator.Tag = article;
                    separator.Text = "◇";
                    separator.Left = width;
                    MarqueePanel.Controls.Add(separator);
                    separator.PerformLayout();
                    width += separator.Width;
                }
            }

            MarqueePanel.ResumeLayout(true);

            // Shown with one decimal, e.g. 12.34 s becomes "12.3".
            DelayTimeLabel.Text = scheduler.CurrentDelay.TotalSeconds.ToString("0.0");
        }

        private void ColorfulMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            Program.Preferences.BrowseWindow.Colorful = ColorfulMenuItem.Checked;
        }

        private void showImageButton_CheckedChanged(object sender, EventArgs e)
        {
            bool show = showImageButton.Checked;
            browser.ShowImage = show;
            Program.Preferences.BrowseWindow.Browser.ShowImage = show;
        }

        private void simpleModeSwitch_CheckedChanged(object sender, EventArgs e)
        {
            // Only simpleModeSwitch is wired to this handler, so the sender is always that button.
            bool simple = (sender as ToolStripButton).Checked;
            browser.SimpleMode = simple;
            Program.Preferences.BrowseWindow.Browser.SimpleMode = simple;
        }

        private void openPostingForm_Click(object sender, EventArgs e)
        {
            postManager.Show(this);
        }

        private void recording_CheckStateChanged(object sender, EventArgs e)
        {
            // Red text shows that recording is on.
            recordingEnabled = recording.Checked;
            if(recordingEnabled)
            {
                recording.ForeColor = Color.Red;
            }
            else
            {
                recording.ForeColor = SystemColors.ControlText;
            }
        }

        private void menuChangeDelay_Click(object sender, EventArgs e)
        {
            using(var form = new DelayModeForm(scheduler))
                form.ShowDialog();

            // Runs after the delay dialog closes, so the posting manager sees the scheduler's new
            // delay setting.
            postManager.CheckCondition(this, false);
        }

        private void menuMakeWindowTransparent_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already toggled Checked. White becomes see-through when checked,
            // and Color.Empty turns transparency off.
            if(menuMakeWindowTransparent.Checked)
            {
                TransparencyKey = Color.White;
            }
            else
            {
                TransparencyKey = Color.Empty;
            }
        }

        private void menuAdvertise_Click(object sender, EventArgs e)
        {
            var window = new SearchWindow(manager);
            // Makes the WPF window owned by this form, so it stays above the form and minimizes
            // with it.
            new WindowInteropHelper(window).Owner = Handle;
            window.Show();
        }

        #endregion
    }
}

/*
 * Shows incoming board comments in a borderless speech-balloon window pinned to a corner of a
 * chosen screen. The scheduler hands each message to scheduler_OnEnqueue, which filters it, and
 * then to scheduler_OnSchedule, which runs on another thread, queues the comment and starts
 * timerQueue through InvokeAsync. timerQueue_Tick flushes the queue into the browser control and
 * calls ShowBalloon. ShowBalloon starts the countdown in timerWait. When it runs out, timerFade
 * lowers the opacity until the window hides, while timerKeep polls the cursor so that hovering
 * holds the balloon open. UpdatePosition, updateRegion and getShapePath share the position field
 * to place the window, clip it and draw its outline, and most user changes are written straight
 * back to the preferences.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Microsoft.Win32.SafeHandles;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Interop;
using Ixrodor.Frontend.Configuration.Settings;
using Ixrodor.Frontend.Views.Affiliate;
using Ixrodor.Win32;
using Settings = Ixrodor.Frontend.Configuration.Settings;


namespace Ixrodor.Frontend.Views.BulletinBoard
{
    public partial class BalloonForm : Form, ILiveWindow
    {
        /// <summary>
        /// Radius of the rounded corners; each corner arc is drawn in a 24x24 box.
        /// </summary>
        private const int RADIUS = 12;
        /// <summary>
        /// Height of the triangular fang, and also the gap UpdatePosition leaves between the window
        /// and the screen edge.
        /// </summary>
        private const int LENGTH = 24;
        /// <summary>
        /// Padding kept on the fang side, and also the largest Manhattan distance from the free
        /// corner that WndProc treats as a diagonal resize grip.
        /// </summary>
        private const int MARGIN = 24;

        /// <summary>
        /// scheduler and postManager are built on top of manager in the constructor, so all three
        /// share the same data source.
        /// </summary>
        private readonly DataManager manager;
        private readonly DataScheduler scheduler;
        private readonly PostingManager postManager;

        /// <summary>キュー、ここに溜まっているコメントは、順次表示される</summary>
        private readonly Queue<BbsCommentInfo> queue = new Queue<BbsCommentInfo>();
        /// <summary>ウィンドウの位置</summary>
        private Settings.BalloonPosition position = Program.Preferences.BalloonWindow.Position;
        /// <summary>このフォームが選択中のスクリーン</summary>
        private Screen attachedScreen;
        /// <summary>マウスが乗っているか</summary>
        private bool mouseEntered = false;
        /// <summary>サイレントモードのとき</summary>
        private bool silentMode = false;

        /// <summary>
        /// Holds the article of the first first-retrieve message. scheduler_OnEnqueue compares
        /// later first-retrieve messages against it.
        /// </summary>
        private ArticleKey initialArticle = ArticleKey.Invalid;

        /// <summary>コンストラクタ</summary>
        public BalloonForm(DataManager manager)
        {
            // scheduler has to exist before postManager, because postManager takes it as a
            // constructor argument.
            this.manager = manager;
            scheduler = new DataScheduler(this.manager);
            postManager = new PostingManager(this.manager.ChannelManager, scheduler);
            // Set before the Width and Height assignments below, which raise Resize and so call
            // UpdatePosition, and that method reads attachedScreen.
            attachedScreen = Screen.PrimaryScreen;

            // browser only exists after this call, so the handlers wired to it further down must
            // come after it.
            InitializeComponent();

            // クエリハンドラを登録
            this.manager.RegisterQueryHandler("UI/LIVEMODE", (source, key, value, args) => "mode=" + LiveChatMode.Balloon);

            // スケジューラのハンドラを設定する
            scheduler.OnEnqueue += scheduler_OnEnqueue;
            // OnEnqueue filters each message first, and OnSchedule then receives the messages that
            // are left for display.
            scheduler.OnSchedule += scheduler_OnSchedule;

            // ブラウザコントロールの設定
            browser.MouseWheel += browser_MouseWheel;
            // MouseOver on the HTML document counts as the pointer entering the balloon, because
            // the browser covers most of the window.
            browser.Document.MouseOver += Document_MouseOver;

            // Overrides the designer's 284x120 client size with the saved size, and this also
            // places the window through Resize.
            Width = Program.Preferences.BalloonWindow.WindowWidth;
            Height = Program.Preferences.BalloonWindow.WindowHeight;
        }

        private void BalloonForm_Load(object sender, EventArgs e)
        {
            // The board context is set before Configure, so the browser has it when it applies its
            // settings.
            browser.ContextBoard = manager.Board;
            // The dialog's font is passed as the base, and the line after this one copies the
            // resulting browser font back so the font dialog opens on the font actually in use.
            browser.Configure(Program.Preferences.BalloonWindow.Browser, fontMain.Font);
            browser.Document.Body.Style += "; overflow-x:hidden;";
            fontMain.Font = browser.Font;

            // Forces an alpha of 255 whatever the high byte of the stored integer is. Each color
            // setter also writes the value back to the preferences.
            BorderColor = Color.FromArgb(255, Color.FromArgb(Program.Preferences.BalloonWindow.BorderColor));
            BackgroundColor = Color.FromArgb(255, Color.FromArgb(Program.Preferences.BalloonWindow.BackgroundColor));
            NewArrivalColor = Color.FromArgb(255, Color.FromArgb(Program.Preferences.BalloonWindow.NewArrivalColor));

            menuColorful.Checked = Program.Preferences.BalloonWindow.Browser.Colorful;
            menuShowImage.Checked = browser.ShowImage;
            menuSimpleMode.Checked = browser.SimpleMode;

            // A first section is created before the scheduler starts, so the first comments have
            // somewhere to go.
            RenewalSection();
            scheduler.Start();

            // The designer starts the form as TopMost. If the saved preference differs, the pin
            // handler flips TopMost, the preference and the pin image together, and it ignores its
            // arguments, so passing null is fine.
            if (TopMost != Program.Preferences.BalloonWindow.AlwaysInFront) {
                imagePin_Click(null, null);
            }
        }
        /// <summary>
        /// The window is hidden and the tray icon removed before the data manager shuts down.
        /// FormClosed then disposes the manager and the scheduler after this handler has run.
        /// </summary>
        private void BalloonForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Hide();
            trayIcon.Visible = false;
            manager.ShutdownAsync();
        }
        private void BalloonForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            manager.Dispose();
            scheduler.Dispose();
        }

        #region ILiveWindow の実装
        /// <summary>
        /// Members used through ILiveWindow, which give the window, the data manager and the
        /// scheduler to callers.
        /// </summary>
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
        /// <summary>
        /// The form has no border, so resizing is offered by answering WM_NCHITTEST. Only the two
        /// edges away from the fang side can be dragged, and these edges meet at the corner
        /// (rangeX, rangeY).
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg) {
            case User32.WM_NCHITTEST:
                // The base result is taken first and is replaced only when the cursor is near a
                // resizable edge.
                base.WndProc(ref m);

                Point loc = DesktopLocation;
                // The message holds screen coordinates, so the window's desktop location is
                // subtracted to get window-relative ones.
                int x = Windowsx.GET_X_LPARAM(m) - loc.X;
                int y = Windowsx.GET_Y_LPARAM(m) - loc.Y;
                int rangeX, rangeY, dirX, dirY, corner;

                switch (position) {
                // An unknown position leaves the default hit-test result and skips the hover
                // handling below.
                default: return;
                case Settings.BalloonPosition.TopLeft:
                    rangeX = Width;
                    rangeY = Height;
                    dirX = User32.HTRIGHT;
                    dirY = User32.HTBOTTOM;
                    corner = User32.HTBOTTOMRIGHT;
                    break;
                case Settings.BalloonPosition.TopRight:
                    rangeX = 0;
                    rangeY = Height;
                    dirX = User32.HTLEFT;
                    dirY = User32.HTBOTTOM;
                    corner = User32.HTBOTTOMLEFT;
                    break;
                case Settings.BalloonPosition.BottomLeft:
                    rangeX = Width;
                    rangeY = 0;
                    dirX = User32.HTRIGHT;
                    dirY = User32.HTTOP;
                    corner = User32.HTTOPRIGHT;
                    break;
                case Settings.BalloonPosition.BottomRight:
                    rangeX = 0;
                    rangeY = 0;
                    dirX = User32.HTLEFT;
                    dirY = User32.HTTOP;
                    corner = User32.HTTOPLEFT;
                    break;
                }

                // For example, TopLeft at 284x120 with the cursor at (270,110) gives 14+10=24,
                // which is within the margin, so the answer is HTBOTTOMRIGHT. At (282,50) the sum
                // is 72, but x is 2 px from the edge, so the answer is HTRIGHT.
                if (Math.Abs(x - rangeX) + Math.Abs(y - rangeY) <= MARGIN) {
                    m.Result = (IntPtr)corner;
                } else if (Math.Abs(x - rangeX) < 5) {
                    m.Result = (IntPtr)dirX;
                } else if (Math.Abs(y - rangeY) < 5) {
                    m.Result = (IntPtr)dirY;
                }

                // Any hit test over the window also counts as the mouse entering, which covers the
                // border area outside the browser.
                Document_MouseOver(null, null);
                return;
            }

            base.WndProc(ref m);
        }
        #endregion

        /// <summary>
        /// Only the first entry reacts. Setting MouseEntered starts timerKeep, and ShowBalloon then
        /// stops the countdown so the balloon stays up while hovered.
        /// </summary>
        private void Document_MouseOver(object sender, EventArgs e)
        {
            if (!MouseEntered) {
                MouseEntered = true;
                ShowBalloon();
            }
        }
        private void timerKeep_Tick(object sender, EventArgs e)
        {
            // Converts the cursor to form coordinates and tests it against the balloon-shaped
            // Region, so the space beside the fang or outside the rounded corners counts as
            // outside.
            Point mp = Cursor.Position;
            mp.X -= Location.X;
            mp.Y -= Location.Y;
            // When the cursor has left, the hover flag is cleared, which stops this timer, and
            // ShowBalloon restarts the popup countdown.
            if (!Region.IsVisible(mp)) {
                MouseEntered = false;
                ShowBalloon();
            } else if (!mouseEntered) {
                // The field is set directly because timerKeep is already running, so the setter's
                // Start call isn't needed.
                mouseEntered = true;
            }
        }

        private void BalloonForm_Paint(object sender, PaintEventArgs e)
        {
            // endOffset -1 pulls the right and bottom edges in by one pixel, so the 3 px stroke
            // along those edges stays inside the clipping region.
            using (GraphicsPath border = getShapePath(0f, -1))
            using (Pen pen = new Pen(colorBorder.Color, 3.0f)) {
                e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                e.Graphics.DrawPath(pen, border);
            }
        }
        private void BalloonForm_Resize(object sender, EventArgs e)
        {
            // Every resize snaps the window back to its corner and rebuilds the region and the
            // outline to the new size.
            UpdatePosition();
        }
        private void BalloonForm_ResizeBegin(object sender, EventArgs e)
        {
        }
        private void BalloonForm_ResizeEnd(object sender, EventArgs e)
        {
            // The size is saved only when an interactive resize ends, and not on resizes made in
            // code.
            Program.Preferences.BalloonWindow.WindowWidth = Width;
            Program.Preferences.BalloonWindow.WindowHeight = Height;
        }
        private void browser_MouseWheel(object sender, MouseEventArgs e)
        {
            // This is a bottom check. For example, with a scroll height of 500 and a client height
            // of 59, the view is at the bottom once ScrollTop is 441 or more.
            if (browser.Document.Body.ScrollTop >= browser.Document.Body.ScrollRectangle.Height - browser.ClientSize.Height) {
                // 一番下までスクロールしていると、新しいコメントが追加されたとき一番下にスクロールする。
                // １番下までスクロールしていないときは、ScrollTop が増えてしまうのでスクロールしない。
                browser.AutoScroll = true;
            } else {
                browser.AutoScroll = false;
            }
        }
        private void BalloonForm_VisibleChanged(object sender, EventArgs e)
        {
            // On hide, the hover flag is cleared, which also stops timerKeep, and the fade and
            // wait timers stop. ShowBalloon sets the opacity again the next time the window is
            // shown.
            if (!Visible) {
                MouseEntered = false;
                timerFade.Stop();
                timerWait.Stop();
            }
        }

        private void menuExit_Click(object sender, EventArgs e)
        {
            Close();
        }
        private void imageClose_MouseClick(object sender, MouseEventArgs e)
        {
            // A left click hides the window and enters silent mode. From then on timerQueue_Tick
            // only reports how many comments are waiting, until the tray icon or its balloon tip
            // is clicked.
            if (e.Button == MouseButtons.Left) {
                Hide();
                silentMode = true;

                trayIcon.BalloonTipText = "サイレントモードです。";
                trayIcon.ShowBalloonTip(1000);
            }
        }
        private void imageClose_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Closing takes a right double-click, so a single left click can't close the window by
            // accident.
            if (e.Button == MouseButtons.Right) {
                Close();
            }
        }
        private void imageSettings_MouseDown(object sender, MouseEventArgs e)
        {
            // A right click already opens the attached ContextMenuStrip, so this handler shows it
            // for a left click as well, at the click point.
            if (e.Button == MouseButtons.Left) {
                ((Control)sender).ContextMenuStrip.Show((Control)sender, e.Location);
            }
        }

        private void imagePencil_Click(object sender, EventArgs e)
        {
            postManager.Show(this);
        }

        /// <summary>
        /// message is passed by reference, and each check drops it by setting it to null and
        /// returning.
        /// </summary>
        private void scheduler_OnEnqueue(ref Message message, bool timeover)
        {
            // 自分のコメントは捨てる
            message.MyComment = postManager.CheckAndRemove(message.ArticleKey, message);
            // Comments that postManager matches as the user's own posts are dropped here.
            if (message.MyComment) {
                message = null;
                return;
            }

            // シャローコピーしているので、message.Type を弄ると
            // 前に立ち寄ったメッセージも書き換えてしまう……
            Program.Preferences.NgSettings.ProcessMessage(LiveChatMode.Balloon, ref message);
            // The NG settings may replace the message or set it to null. A null result ends
            // processing.
            if (message == null) {
                return;
            }

            // 初回取得分のメッセージは、バルーン立ち上げ時点の記事と一致するかチェック
            if (message.Type.IsFirstRetrieve()) {
                // The first first-retrieve message fixes initialArticle. After that, a
                // first-retrieve message for another article is dropped only when timeover is set.
                if (initialArticle == ArticleKey.Invalid) {
                    // The write takes a lock on the form instance.
                    lock (this) {
                        initialArticle = message.ArticleKey;
                    }

                } else if (timeover && message.ArticleKey != initialArticle) {
                    message = null;
                }
            }

        }
        /// <summary>
        /// Marks comments that point at one of the user's posts, then queues the comment under the
        /// queue's lock.
        /// </summary>
        private void scheduler_OnSchedule(Message message)
        {
            // 自分の書き込みへの返信をチェック
            message.ReplyForMe = postManager.PointsToPostedComment(message.ArticleKey, message.Body);

            // ここでは別スレッド上でコールされるため、必ず Invoke で同期する。
            queue.EnqueueLocked(new BbsCommentInfo(message));
            // The timer start is marshalled to the UI thread. If timerQueue is already running,
            // nothing changes, so comments that arrive within one tick interval (100 ms by default
            // for a Windows Forms timer) are shown together.
            this.InvokeAsync(new MethodInvoker(() => {
                if (!timerQueue.Enabled) {
                    // timerWait stops so the balloon doesn't begin to fade while new comments wait
                    // to be shown.
                    timerWait.Stop();
                    timerQueue.Start();
                }
            }));
        }
        private void timerQueue_Tick(object sender, EventArgs e)
        {
            // サイレントモード時は単に件数だけ表示
            if (silentMode) {
                // In silent mode the queue isn't flushed, so comments pile up, and each new
                // arrival restarts the timer and updates the count in the tray.
                trayIcon.BalloonTipText = queue.Count + " 個のレスが表示待ちです。";
                trayIcon.ShowBalloonTip(1000);
                timerQueue.Stop();
                return;
            }

            // バルーンが消えている（消えかけている）ときは新規
            if (!Visible || timerFade.Enabled) {
                // A hidden or fading balloon starts a new section, so comments from the new burst
                // are grouped under the new-arrival background.
                RenewalSection();
            }

            // キューの中身を取得し、削除する
            BbsCommentInfo[] comments = queue.FlushLocked().OrderBy(cinfo => cinfo.Number).ToArray();

            // 全部足して1つのページに表示
            foreach (BbsCommentInfo content in comments) {
                // The Colorful preference is read for each comment, so toggling it affects only
                // comments added afterwards.
                browser.AppendMessage(content, Program.Preferences.BalloonWindow.Browser.Colorful);

                // timerQueue.Tag caches the article key of the last title. It starts as null, so
                // the first comment always triggers a lookup, and later lookups run only when the
                // article changes.
                if (!content.ArticleKey.Equals(timerQueue.Tag)) {
                    Article article = Service.SearchArticle(content.ArticleKey);
                    timerQueue.Tag = content.ArticleKey;
                    Title = article.Title;
                }

            }
            // スクロール
            if (!Visible || timerFade.Enabled) {
                // After a hidden or fading state, the view jumps to the newest comments and
                // auto-scroll is turned back on.
                browser.Document.Body.ScrollTop = browser.Document.Body.ScrollRectangle.Height;
                browser.AutoScroll = true;
            }
            // ShowBalloon also stops timerQueue, so this tick runs once per burst.
            ShowBalloon();
        }

    #region プロパティ

        /// <summary>
        /// Both labels show the same article title.
        /// </summary>
        private string Title
        {
            get { return title1.Text; }
            set
            {
                title1.Text = value;
                title2.Text = value;
            }
        }
        /// <summary>
        /// Ties the hover flag to the timerKeep polling: the timer runs exactly while the flag is
        /// true.
        /// </summary>
        private bool MouseEntered
        {
            get { return mouseEntered; }
            set
            {
                if (value) {
                    timerKeep.Start();
                } else {
                    timerKeep.Stop();
                }
                mouseEntered = value;
            }
        }
        /// <summary>境界色</summary>
        public Color BorderColor
        {
            // The border color lives in the color dialog, so the dialog opens on the current
            // color. Setting it also saves it.
            get { return colorBorder.Color; }
            set
            {
                colorBorder.Color = value;
                Program.Preferences.BalloonWindow.BorderColor = value.ToRgb();
            }
        }
        /// <summary>背景色</summary>
        public Color BackgroundColor {
            get { return BackColor; }
            set {
                // The form's back color is forced to full alpha, while the browser gets the value
                // exactly as passed in.
                BackColor = Color.FromArgb(255, value);
                browser.BackgroundColor = value;
                Program.Preferences.BalloonWindow.BackgroundColor = value.ToRgb();
            }
        }
        /// <summary>新着コメントの背景色</summary>
        public Color NewArrivalColor
        {
            // The new-arrival color is read only in RenewalSection, so a change shows up in the
            // next section and not in the current one.
            get { return colorNewArrival.Color; }
            set
            {
                colorNewArrival.Color = value;
                Program.Preferences.BalloonWindow.NewArrivalColor = value.ToRgb();
            }
        }
    #endregion

        /// <summary>
        /// Shows the balloon, or keeps it showing, without taking focus. It resets the fade and,
        /// unless the mouse is over the window, the countdown to hiding.
        /// </summary>
        private void ShowBalloon()
        {
            timerFade.Stop();
            timerQueue.Stop();

            // For example, a PopupTime of 5 gives a 5000 ms wait before the fade starts.
            if (MouseEntered) {
                // マウスがフォームの上に乗っていたら、見えなくなるまで表示し続ける
                timerWait.Stop();
            } else {
                // マウスがない場合は、時間が来たら消えるように設定
                timerWait.Interval = Program.Preferences.BalloonWindow.PopupTime * 1000;
                timerWait.Start();
            }

            // Setting the opacity again undoes any partial fade.
            Opacity = Program.Preferences.BalloonWindow.Opacity;

            UpdatePosition();

            if (!Visible) {
                // SW_SHOWNOACTIVATE shows the window without activating it, which Form.Show would
                // do, so focus stays with the user's current application.
                User32.ShowWindow(Handle, User32.SW_SHOWNOACTIVATE);
            }
            // Raises the window in the z-order, and keeps it topmost if it is pinned, without
            // activating it or changing its size.
            User32.SetWindowPos(Handle, TopMost ? User32.HWND_TOPMOST : User32.HWND_TOP, Left, Top, Width, Height, User32.SWP_NOACTIVATE);
        }
        /// <summary>
        /// Starts a new block in the browser. The returned next element gets the new-arrival
        /// background as a hex color, and the div gets only padding.
        /// </summary>
        private void RenewalSection()
        {
            HtmlElement next, div;
            browser.AppendSection(out next, out div);
            div.Style = "padding-left:9px;";
            next.Style = "padding-left:9px; padding-bottom:4px; background-color:#" + colorNewArrival.Color.ToRgbHex() + ";";
        }
        private void timerWait_Tick(object sender, EventArgs e)
        {
            // The wait ends here and the fade takes over. timerFade runs every 20 ms.
            timerWait.Stop();
            timerFade.Start();
        }
        private void timerFade_Tick(object sender, EventArgs e)
        {
            // From a full opacity of 1.0 this takes about 44 ticks, roughly 0.9 s, to fall below
            // 0.01. Hide then raises VisibleChanged, which stops this timer.
            Opacity *= 0.9;
            if (Opacity < 0.01) {
                Hide();
            }
        }
        /// <summary>
        /// NotifyIcon.Text is limited to 63 characters. 52 title characters plus " - Ixrodor" gives
        /// at most 61.
        /// </summary>
        private void BalloonForm_TextChanged(object sender, EventArgs e)
        {
            // For example, an 80-character title keeps its first 52 characters, while the
            // balloon-tip title gets the full text.
            trayIcon.Text = Text.Substring(0, Math.Min(52, Text.Length)) + " - Ixrodor";
            trayIcon.BalloonTipTitle = Text;
        }
        private void trayIcon_MouseClick(object sender, MouseEventArgs e)
        {
            // A left click on the tray icon does the same as clicking its balloon tip.
            if (e.Button == MouseButtons.Left) {
                trayIcon_BalloonTipClicked(sender, e);
            }
        }
        private void trayIcon_BalloonTipClicked(object sender, EventArgs e)
        {
            // Leaves silent mode, shows the queued comments at once and brings the window to the
            // foreground.
            silentMode = false;

            timerQueue_Tick(sender, e);
            User32.SetForegroundWindow(Handle);
        }


        private void UpdatePosition()
        {
            // Uses the working area, so the window stays clear of the taskbar.
            Rectangle rect = attachedScreen.WorkingArea;

            int w = Width;
            int h = Height;
            w = Math.Min(w, rect.Width);
            h = Math.Min(h, rect.Height);
            // The minimum size wins over the working-area clamp when the screen is smaller than
            // the minimum.
            w = Math.Max(w, MinimumSize.Width);
            h = Math.Max(h, MinimumSize.Height);

            switch (position) {
            case Settings.BalloonPosition.TopLeft:
                // The window is inset horizontally by LENGTH and sits flush vertically. For
                // example, in a 1920x1040 working area a 284x120 window at BottomRight goes to
                // (1612, 920).
                SetBounds(rect.Left + LENGTH, rect.Top, w, h);
                break;
            case Settings.BalloonPosition.TopRight:
                SetBounds(rect.Right - w - LENGTH, rect.Top, w, h);
                break;
            case Settings.BalloonPosition.BottomLeft:
                SetBounds(rect.Left + LENGTH, rect.Bottom - h, w, h);
                break;
            case Settings.BalloonPosition.BottomRight:
                SetBounds(rect.Right - w - LENGTH, rect.Bottom - h, w, h);
                break;
            }
            // SetBounds changes the size, so the region and the painted outline are rebuilt to
            // match.
            updateRegion();
            Refresh();
        }


        private void updateRegion()
        {
            Padding margin = System.Windows.Forms.Padding.Empty;
            switch (position) {
            case Settings.BalloonPosition.TopLeft:
            case Settings.BalloonPosition.TopRight:
                margin.Top = MARGIN;
                break;
            case Settings.BalloonPosition.BottomLeft:
            case Settings.BalloonPosition.BottomRight:
                margin.Bottom = MARGIN;
                break;
            }
            // Padding is kept only on the fang side, the top or the bottom, depending on the
            // position.
            Padding = margin;
            // Anything outside the balloon shape is clipped, and clicks outside it don't reach the
            // form. The path is disposed once the Region has been built from it.
            using (GraphicsPath path = getShapePath(0, 0))
                Region = new Region(path);
        }

        /// <summary>
        /// Builds the balloon outline clockwise. expand grows it outward on all sides, and
        /// endOffset moves the right and bottom edges. The caller must dispose the returned path.
        /// </summary>
        private GraphicsPath getShapePath(float expand, int endOffset)
        {
            GraphicsPath path = new GraphicsPath();
            float left = -expand;
            float top = -expand;
            float right = expand + endOffset + Width;
            float bottom = expand + endOffset + Height;
            float fangX1, fangX2, fangX3;
            float fangY1, fangY2, fangY3;

            switch (position) {
            case BalloonPosition.TopLeft:
            case BalloonPosition.TopRight:
                // The body rectangle gives up LENGTH on the fang side, and the fang fills that
                // strip.
                top += LENGTH;
                break;
            case BalloonPosition.BottomLeft:
            case BalloonPosition.BottomRight:
                bottom -= LENGTH;
                break;
            }

            switch (position) {
            case BalloonPosition.TopLeft:
                // The fang's base runs from x=32 to x=64 on the body edge, with the tip at x=24,
                // leaning toward the screen corner. For example, TopLeft at 284x120 gives a base
                // from (32,24) to (64,24) and a tip at (24,0).
                fangX1 = left + 32;
                fangX2 = left + LENGTH;
                fangX3 = left + 64;
                break;
            case BalloonPosition.BottomLeft:
                // The bottom edge is walked from right to left, so for the bottom positions the 64
                // end comes before the 32 end.
                fangX1 = left + 64;
                fangX2 = left + LENGTH;
                fangX3 = left + 32;
                break;
            case BalloonPosition.TopRight:
                fangX1 = right - 64;
                fangX2 = right - LENGTH;
                fangX3 = right - 32;
                break;
            case BalloonPosition.BottomRight:
                fangX1 = right - 32;
                fangX2 = right - LENGTH;
                fangX3 = right - 64;
                break;
            default:
                // Only the four known positions can be drawn. Any other value throws.
                throw new ArgumentException();
            }

            switch (position) {
            case BalloonPosition.TopLeft:
            case BalloonPosition.TopRight:
                fangY1 = top;
                fangY2 = top - LENGTH;
                fangY3 = top;
                break;
            case BalloonPosition.BottomLeft:
            case BalloonPosition.BottomRight:
                fangY1 = bottom;
                fangY2 = bottom + LENGTH;
                fangY3 = bottom;
                break;
            default:
                throw new ArgumentException();
            }

            //右下（時計回り）
            path.AddArc(right - RADIUS * 2, bottom - RADIUS * 2, RADIUS * 2, RADIUS * 2, 0f, 90f);

            switch (position) {
            case BalloonPosition.BottomLeft:
            case BalloonPosition.BottomRight:
                // The fang sits between the bottom-right and bottom-left arcs. GraphicsPath joins
                // consecutive segments with straight lines.
                path.AddLine(fangX1, fangY1, fangX2, fangY2);
                path.AddLine(fangX2, fangY2, fangX3, fangY3);
                break;
            }
            path.AddArc(left, bottom - RADIUS * 2, RADIUS * 2, RADIUS * 2, 90f, 90f);
            path.AddArc(left, top, RADIUS * 2, RADIUS * 2, 180f, 90f);

            switch (position) {
            case BalloonPosition.TopLeft:
            case BalloonPosition.TopRight:
                // For the top positions, the fang sits between the top-left and top-right arcs.
                path.AddLine(fangX1, fangY1, fangX2, fangY2);
                path.AddLine(fangX2, fangY2, fangX3, fangY3);
                break;
            }

            path.AddArc(right - RADIUS * 2, top, RADIUS * 2, RADIUS * 2, 270f, 90f);
            path.CloseFigure();
            return path;
        }
        #region メニューを選択したとき

        private void menuSetPosition_Click(object sender, EventArgs e)
        {
            // Each position menu item's Tag holds the enum member's name, which is parsed back
            // into the value here.
            position = (Settings.BalloonPosition)Enum.Parse(
                typeof(Settings.BalloonPosition), 
                ((ToolStripItem)sender).Tag.ToString()
            );

            // WndProc, updateRegion and getShapePath all read the new position, so the resize
            // edges and the shape follow it.
            Program.Preferences.BalloonWindow.Position = position;
            UpdatePosition();
        }
        private void menuSetDelayTime_Click(object sender, EventArgs e)
        {
            // The dialog is modal and works on the scheduler directly. postManager is told to
            // check its condition only after the dialog closes.
            using (DelayModeForm form = new DelayModeForm(scheduler))
                form.ShowDialog(this);
            postManager.CheckCondition(this, false);
        }
        private void menuSelectMonitor_DropDownOpening(object sender, EventArgs e)
        {
            var parent = sender as ToolStripMenuItem;

            // Only the screen items added earlier have a Tag. The label and the separator have
            // none and stay. The list is copied before removing items from it.
            foreach (var item in parent.DropDownItems.Cast<ToolStripItem>().ToArray()) {
                if (item.Tag != null) {
                    parent.DropDownItems.Remove(item);
                }
            }

            menuCurrentMonitor.Text = GetReadableDeviceName(attachedScreen.DeviceName) + " に表示中";

            // Screens are listed from left to right, and each one keeps its device name in Tag so
            // the click handler can find it again.
            foreach (var sc in Screen.AllScreens.OrderBy(s=>s.Bounds.X)) {
                string name = GetReadableDeviceName(sc.DeviceName);
                string desc = string.Format("{0} {1}x{2}", name, sc.Bounds.Width, sc.Bounds.Height);
                if (sc.Primary) {
                    desc += " （プライマリ）";
                }
                var item = new ToolStripMenuItem(desc);
                item.Tag = sc.DeviceName;
                parent.DropDownItems.Add(item);
            }
        }
        private void menuSelectMonitor_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // If the chosen screen is no longer present, the selection is ignored.
            Screen sc = Screen.AllScreens.Where(s => s.DeviceName == e.ClickedItem.Tag.ToString()).FirstOrDefault();
            if (sc != null) {
                attachedScreen = sc;
                UpdatePosition();
            }
        }
        private static string GetReadableDeviceName(string deviceName)
        {
            // Strips the leading backslashes and dots of a Windows device name, for example
            // "\\.\DISPLAY1" becomes "DISPLAY1".
            return deviceName.TrimStart('\\', '.');
        }

        private void imagePin_Click(object sender, EventArgs e)
        {
            // Flips the preference first and then copies it to TopMost, so the two stay equal.
            Program.Preferences.BalloonWindow.AlwaysInFront = !TopMost;
            TopMost = Program.Preferences.BalloonWindow.AlwaysInFront;

            if (TopMost) {
                // The designer's InitialImage and ErrorImage slots hold the pinned and unpinned
                // icons.
                imagePin.Image = imagePin.InitialImage;
            } else {
                imagePin.Image = imagePin.ErrorImage;
            }
        }
        private void ApplyFontSettings()
        {
            // The browser font is built from the stored font settings, with the dialog's font as
            // the base.
            browser.Font = Program.Preferences.BalloonWindow.Browser.Font.CreateFont(fontMain.Font);
        }
        private void menuConfigFont_Click(object sender, EventArgs e)
        {
            if (fontMain.ShowDialog(this) == DialogResult.OK) {
                Program.Preferences.BalloonWindow.Browser.Font.Import(fontMain.Font);
                ApplyFontSettings();
            }
        }
        private void menuSetFontSize_Click(object sender, EventArgs e)
        {
            var item = sender as ToolStripMenuItem;
            // Takes the number before the space in the item text, for example "14 pt" gives 14.
            float size = float.Parse(item.Text.Split(' ')[0]);
            fontMain.Font = new Font(fontMain.Font.FontFamily, size);
            Program.Preferences.BalloonWindow.Browser.Font.Size = size;
            ApplyFontSettings();
        }
        private void menuShowImage_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already toggled Checked before Click fires, so this reads the new
            // state. The same holds for the two handlers below.
            browser.ShowImage = menuShowImage.Checked;
            Program.Preferences.BalloonWindow.Browser.ShowImage = menuShowImage.Checked;
        }
        private void menuSimpleMode_Click(object sender, EventArgs e)
        {
            browser.SimpleMode = menuSimpleMode.Checked;
            Program.Preferences.BalloonWindow.Browser.SimpleMode = menuSimpleMode.Checked;
        }
        private void menuColorful_Click(object sender, EventArgs e)
        {
            // Only saved here. timerQueue_Tick reads it for each comment it adds.
            Program.Preferences.BalloonWindow.Browser.Colorful = menuColorful.Checked;
        }
        private void menuChangeBorderColor_Click(object sender, EventArgs e)
        {
            if (colorBorder.ShowDialog(this) == DialogResult.OK) {
                BorderColor = colorBorder.Color;
                // Refresh redraws the border in the new color.
                Refresh();
            }
        }
        private void menuChangeBackgroundColor_Click(object sender, EventArgs e)
        {
            // Uses a new dialog each time, seeded with the current background color.
            ColorDialog dlg = new ColorDialog();
            dlg.Color = BackgroundColor;

            if (dlg.ShowDialog(this) == DialogResult.OK) {
                BackgroundColor = dlg.Color;
                Refresh();
            }
        }
        private void menuChangeNewArrivalColor_Click(object sender, EventArgs e)
        {
            if (colorNewArrival.ShowDialog(this) == DialogResult.OK) {
                // There is no repaint here, because the color is used only by the next section.
                NewArrivalColor = colorNewArrival.Color;
            }
        }

        private void menuAdvertise_Click(object sender, EventArgs e)
        {
            SearchWindow win = new SearchWindow(manager);

            // SearchWindow takes this form as its Win32 owner, so Windows keeps it in front of the
            // balloon.
            var helper = new WindowInteropHelper(win);
            helper.Owner = Handle;

            win.Show();
        }

    #endregion

    #region ILiveWindow Member

        /// <summary>
        /// These forward the interface's events to the form's own FormClosing and FormClosed
        /// events.
        /// </summary>
        event FormClosingEventHandler ILiveWindow.FormClosing {
            add { FormClosing += value; }
            remove { FormClosing -= value; }
        }
        event FormClosedEventHandler ILiveWindow.FormClosed {
            add { FormClosed += value; }
            remove { FormClosed -= value; }
        }

        void ILiveWindow.Show()
        {
            // Unlike ShowBalloon, this goes through Form.Show, which activates the window.
            base.Show();
        }
        void ILiveWindow.Hide()
        {
            this.Hide();
        }
        void ILiveWindow.Close()
        {
            this.Close();
        }

    #endregion
    }
}

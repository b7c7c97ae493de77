#pragma warning disable 1591

namespace Ixrodor.Frontend.Views.OverlayGdi {
    public partial class OverlayForm {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージな
        /// リソースを破棄する場合は true を指定します。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.NicoStyleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.BubbleStyleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ChangeFontSizeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.AlwaysTopMostMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ShowImageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ShowAsciiArtMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ShowDelayTimeMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.ShowMonitoringArticlesMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.ShowAllCommentMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHideControlBoxWhenCursorFarAway = new System.Windows.Forms.ToolStripMenuItem();
            this.menuKeepConstantDelay = new System.Windows.Forms.ToolStripMenuItem();
            this.描画品質を調整ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFramerateVsync = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDoubleBuffering = new System.Windows.Forms.ToolStripMenuItem();
            this.menuRecycleBuffer = new System.Windows.Forms.ToolStripMenuItem();
            this.overlaySettings = new System.Windows.Forms.BindingSource(this.components);
            System.Windows.Forms.ToolStripMenuItem menuClose = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripSeparator toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripMenuItem ステータスToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem DumpP2pStatusMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem DumpDataManagerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem Dump2chStatusMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem コメント間の空白を加減ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem SpinPlusMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem SpinMinusMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem ConstraintMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem Constraint2MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem Constraint1MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem Constraint0MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem PassingTimeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem SpeedDownMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem SpeedUpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripSeparator toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem9 = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem10 = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem11 = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem12 = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem13 = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem14 = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem15 = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem CurrentFontSizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripSeparator toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripMenuItem ViewStyleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem OpenPostingFormMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripSeparator toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripMenuItem menuAdvertise = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem SpinWaitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem Spin0MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripSeparator toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripMenuItem Spin3MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem Spin5MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem Spin10MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem Spin20MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripSeparator toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripMenuItem FrameRateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem fPS1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem fPS5ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem fPS10ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem fPS20ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem fPS20ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem fPS30ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem fPS60ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripSeparator toolStripMenuItem16 = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.overlaySettings)).BeginInit();
            this.SuspendLayout();
            // 
            // menuClose
            // 
            menuClose.Name = "menuClose";
            menuClose.Size = new System.Drawing.Size(256, 22);
            menuClose.Text = "閉じる";
            menuClose.Click += new System.EventHandler(this.menuClose_Click);
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new System.Drawing.Size(253, 6);
            // 
            // ステータスToolStripMenuItem
            // 
            ステータスToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            DumpP2pStatusMenuItem,
            DumpDataManagerMenuItem,
            Dump2chStatusMenuItem});
            ステータスToolStripMenuItem.Name = "ステータスToolStripMenuItem";
            ステータスToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            ステータスToolStripMenuItem.Text = "ステータス";
            // 
            // DumpP2pStatusMenuItem
            // 
            DumpP2pStatusMenuItem.Name = "DumpP2pStatusMenuItem";
            DumpP2pStatusMenuItem.Size = new System.Drawing.Size(172, 22);
            DumpP2pStatusMenuItem.Tag = "PeerToPeerNetwork";
            DumpP2pStatusMenuItem.Text = "P2Pネットワーク";
            DumpP2pStatusMenuItem.Click += new System.EventHandler(this.DumpStatusMenuItem_Click);
            // 
            // DumpDataManagerMenuItem
            // 
            DumpDataManagerMenuItem.Name = "DumpDataManagerMenuItem";
            DumpDataManagerMenuItem.Size = new System.Drawing.Size(172, 22);
            DumpDataManagerMenuItem.Tag = "DataManager";
            DumpDataManagerMenuItem.Text = "データマネージャ";
            DumpDataManagerMenuItem.Click += new System.EventHandler(this.DumpStatusMenuItem_Click);
            // 
            // Dump2chStatusMenuItem
            // 
            Dump2chStatusMenuItem.Name = "Dump2chStatusMenuItem";
            Dump2chStatusMenuItem.Size = new System.Drawing.Size(172, 22);
            Dump2chStatusMenuItem.Tag = "Channel2";
            Dump2chStatusMenuItem.Text = "２ちゃんねる";
            Dump2chStatusMenuItem.Click += new System.EventHandler(this.DumpStatusMenuItem_Click);
            // 
            // コメント間の空白を加減ToolStripMenuItem
            // 
            コメント間の空白を加減ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            SpinPlusMenuItem,
            SpinMinusMenuItem});
            コメント間の空白を加減ToolStripMenuItem.Name = "コメント間の空白を加減ToolStripMenuItem";
            コメント間の空白を加減ToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            コメント間の空白を加減ToolStripMenuItem.Text = "コメントの間隔を加減";
            // 
            // SpinPlusMenuItem
            // 
            SpinPlusMenuItem.Name = "密度を低くToolStripMenuItem";
            SpinPlusMenuItem.Size = new System.Drawing.Size(136, 22);
            SpinPlusMenuItem.Tag = "+8";
            SpinPlusMenuItem.Text = "間隔を広く";
            SpinPlusMenuItem.Click += new System.EventHandler(this.ChangeDensityMenuItem_Click);
            // 
            // SpinMinusMenuItem
            // 
            SpinMinusMenuItem.Name = "密度を高くToolStripMenuItem";
            SpinMinusMenuItem.Size = new System.Drawing.Size(136, 22);
            SpinMinusMenuItem.Tag = "-8";
            SpinMinusMenuItem.Text = "間隔を狭く";
            SpinMinusMenuItem.Click += new System.EventHandler(this.ChangeDensityMenuItem_Click);
            // 
            // ConstraintMenuItem
            // 
            ConstraintMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            Constraint2MenuItem,
            Constraint1MenuItem,
            Constraint0MenuItem});
            ConstraintMenuItem.Name = "ConstraintMenuItem";
            ConstraintMenuItem.Size = new System.Drawing.Size(256, 22);
            ConstraintMenuItem.Text = "レスの表示数を制御";
            ConstraintMenuItem.DropDownOpening += new System.EventHandler(this.ConstraintMenuItem_DropDownOpening);
            // 
            // Constraint2MenuItem
            // 
            Constraint2MenuItem.Name = "Constraint2MenuItem";
            Constraint2MenuItem.Size = new System.Drawing.Size(208, 22);
            Constraint2MenuItem.Tag = "Liminary";
            Constraint2MenuItem.Text = "溢れたレスは全て破棄";
            Constraint2MenuItem.Click += new System.EventHandler(this.ConstraintMenuItem_Click);
            // 
            // Constraint1MenuItem
            // 
            Constraint1MenuItem.Checked = true;
            Constraint1MenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            Constraint1MenuItem.Name = "Constraint1MenuItem";
            Constraint1MenuItem.Size = new System.Drawing.Size(208, 22);
            Constraint1MenuItem.Tag = "Readable";
            Constraint1MenuItem.Text = "読めるくらいまでは許容";
            Constraint1MenuItem.Click += new System.EventHandler(this.ConstraintMenuItem_Click);
            // 
            // Constraint0MenuItem
            // 
            Constraint0MenuItem.Name = "Constraint0MenuItem";
            Constraint0MenuItem.Size = new System.Drawing.Size(208, 22);
            Constraint0MenuItem.Tag = "Permissive";
            Constraint0MenuItem.Text = "無制限";
            Constraint0MenuItem.Click += new System.EventHandler(this.ConstraintMenuItem_Click);
            // 
            // PassingTimeMenuItem
            // 
            PassingTimeMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            SpeedDownMenuItem,
            SpeedUpMenuItem,
            toolStripMenuItem7,
            toolStripMenuItem9,
            toolStripMenuItem10,
            toolStripMenuItem11,
            toolStripMenuItem12,
            toolStripMenuItem13,
            toolStripMenuItem14,
            toolStripMenuItem15});
            PassingTimeMenuItem.Name = "PassingTimeMenuItem";
            PassingTimeMenuItem.Size = new System.Drawing.Size(256, 22);
            PassingTimeMenuItem.Text = "レスの表示時間を調整";
            PassingTimeMenuItem.DropDownOpening += new System.EventHandler(this.PassingTimeMenuItem_DropDownOpening);
            // 
            // SpeedDownMenuItem
            // 
            SpeedDownMenuItem.Name = "SpeedDownMenuItem";
            SpeedDownMenuItem.Size = new System.Drawing.Size(134, 22);
            SpeedDownMenuItem.Tag = "+0.5";
            SpeedDownMenuItem.Text = "0.5 秒長く";
            SpeedDownMenuItem.Click += new System.EventHandler(this.SpeedMenuItem_Click);
            // 
            // SpeedUpMenuItem
            // 
            SpeedUpMenuItem.Name = "SpeedUpMenuItem";
            SpeedUpMenuItem.Size = new System.Drawing.Size(134, 22);
            SpeedUpMenuItem.Tag = "-0.5";
            SpeedUpMenuItem.Text = "0.5 秒短く";
            SpeedUpMenuItem.Click += new System.EventHandler(this.SpeedMenuItem_Click);
            // 
            // toolStripMenuItem7
            // 
            toolStripMenuItem7.Name = "toolStripMenuItem7";
            toolStripMenuItem7.Size = new System.Drawing.Size(131, 6);
            // 
            // toolStripMenuItem9
            // 
            toolStripMenuItem9.Name = "toolStripMenuItem9";
            toolStripMenuItem9.Size = new System.Drawing.Size(134, 22);
            toolStripMenuItem9.Tag = "3";
            toolStripMenuItem9.Text = "3 秒";
            toolStripMenuItem9.Click += new System.EventHandler(this.SpeedMenuItem_Click);
            // 
            // toolStripMenuItem10
            // 
            toolStripMenuItem10.Name = "toolStripMenuItem10";
            toolStripMenuItem10.Size = new System.Drawing.Size(134, 22);
            toolStripMenuItem10.Tag = "4";
            toolStripMenuItem10.Text = "4 秒";
            toolStripMenuItem10.Click += new System.EventHandler(this.SpeedMenuItem_Click);
            // 
            // toolStripMenuItem11
            // 
            toolStripMenuItem11.Name = "toolStripMenuItem11";
            toolStripMenuItem11.Size = new System.Drawing.Size(134, 22);
            toolStripMenuItem11.Tag = "5";
            toolStripMenuItem11.Text = "5 秒";
            toolStripMenuItem11.Click += new System.EventHandler(this.SpeedMenuItem_Click);
            // 
            // toolStripMenuItem12
            // 
            toolStripMenuItem12.Name = "toolStripMenuItem12";
            toolStripMenuItem12.Size = new System.Drawing.Size(134, 22);
            toolStripMenuItem12.Tag = "6";
            toolStripMenuItem12.Text = "6 秒";
            toolStripMenuItem12.Click += new System.EventHandler(this.SpeedMenuItem_Click);
            // 
            // toolStripMenuItem13
            // 
            toolStripMenuItem13.Name = "toolStripMenuItem13";
            toolStripMenuItem13.Size = new System.Drawing.Size(134, 22);
            toolStripMenuItem13.Tag = "7";
            toolStripMenuItem13.Text = "7 秒";
            toolStripMenuItem13.Click += new System.EventHandler(this.SpeedMenuItem_Click);
            // 
            // toolStripMenuItem14
            // 
            toolStripMenuItem14.Name = "toolStripMenuItem14";
            toolStripMenuItem14.Size = new System.Drawing.Size(134, 22);
            toolStripMenuItem14.Tag = "8";
            toolStripMenuItem14.Text = "8 秒";
            toolStripMenuItem14.Click += new System.EventHandler(this.SpeedMenuItem_Click);
            // 
            // toolStripMenuItem15
            // 
            toolStripMenuItem15.Name = "toolStripMenuItem15";
            toolStripMenuItem15.Size = new System.Drawing.Size(134, 22);
            toolStripMenuItem15.Tag = "10";
            toolStripMenuItem15.Text = "10 秒";
            toolStripMenuItem15.Click += new System.EventHandler(this.SpeedMenuItem_Click);
            // 
            // CurrentFontSizeToolStripMenuItem
            // 
            CurrentFontSizeToolStripMenuItem.Name = "CurrentFontSizeToolStripMenuItem";
            CurrentFontSizeToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            CurrentFontSizeToolStripMenuItem.Text = "(current font size)";
            // 
            // toolStripMenuItem6
            // 
            toolStripMenuItem6.Name = "toolStripMenuItem6";
            toolStripMenuItem6.Size = new System.Drawing.Size(178, 6);
            // 
            // toolStripMenuItem4
            // 
            toolStripMenuItem4.Name = "toolStripMenuItem4";
            toolStripMenuItem4.Size = new System.Drawing.Size(253, 6);
            // 
            // ViewStyleMenuItem
            // 
            ViewStyleMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.NicoStyleMenuItem,
            this.BubbleStyleMenuItem});
            ViewStyleMenuItem.Name = "ViewStyleMenuItem";
            ViewStyleMenuItem.Size = new System.Drawing.Size(256, 22);
            ViewStyleMenuItem.Text = "スタイル";
            ViewStyleMenuItem.DropDownOpening += new System.EventHandler(this.ViewStyleMenuItem_DropDownOpening);
            // 
            // NicoStyleMenuItem
            // 
            this.NicoStyleMenuItem.Name = "NicoStyleMenuItem";
            this.NicoStyleMenuItem.Size = new System.Drawing.Size(124, 22);
            this.NicoStyleMenuItem.Tag = "Nico";
            this.NicoStyleMenuItem.Text = "ニコニコ";
            this.NicoStyleMenuItem.Click += new System.EventHandler(this.ViewStyleMenuItem_Click);
            // 
            // BubbleStyleMenuItem
            // 
            this.BubbleStyleMenuItem.Name = "BubbleStyleMenuItem";
            this.BubbleStyleMenuItem.Size = new System.Drawing.Size(124, 22);
            this.BubbleStyleMenuItem.Tag = "Bubble";
            this.BubbleStyleMenuItem.Text = "バブル";
            this.BubbleStyleMenuItem.Click += new System.EventHandler(this.ViewStyleMenuItem_Click);
            // 
            // OpenPostingFormMenuItem
            // 
            OpenPostingFormMenuItem.Name = "OpenPostingFormMenuItem";
            OpenPostingFormMenuItem.Size = new System.Drawing.Size(256, 22);
            OpenPostingFormMenuItem.Text = "書き込みウインドウを開く";
            OpenPostingFormMenuItem.Click += new System.EventHandler(this.OpenPostingFormMenuItem_Click);
            // 
            // toolStripMenuItem8
            // 
            toolStripMenuItem8.Name = "toolStripMenuItem8";
            toolStripMenuItem8.Size = new System.Drawing.Size(253, 6);
            // 
            // toolStripMenuItem3
            // 
            toolStripMenuItem3.Name = "toolStripMenuItem3";
            toolStripMenuItem3.Size = new System.Drawing.Size(253, 6);
            // 
            // menuAdvertise
            // 
            menuAdvertise.Name = "menuAdvertise";
            menuAdvertise.Size = new System.Drawing.Size(256, 22);
            menuAdvertise.Text = "関連商品を紹介";
            menuAdvertise.Click += new System.EventHandler(this.menuAdvertise_Click);
            // 
            // ChangeFontSizeMenuItem
            // 
            this.ChangeFontSizeMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            CurrentFontSizeToolStripMenuItem,
            toolStripMenuItem6});
            this.ChangeFontSizeMenuItem.Name = "ChangeFontSizeMenuItem";
            this.ChangeFontSizeMenuItem.Size = new System.Drawing.Size(256, 22);
            this.ChangeFontSizeMenuItem.Text = "フォントサイズを変更";
            this.ChangeFontSizeMenuItem.DropDownOpening += new System.EventHandler(this.ChangeFontSizeMenuItem_DropDownOpening);
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            menuClose,
            OpenPostingFormMenuItem,
            this.AlwaysTopMostMenuItem,
            toolStripMenuItem4,
            this.ShowImageMenuItem,
            this.ShowAsciiArtMenuItem,
            this.ShowDelayTimeMenu,
            this.ShowMonitoringArticlesMenu,
            this.ShowAllCommentMenu,
            this.menuHideControlBoxWhenCursorFarAway,
            toolStripMenuItem3,
            this.menuKeepConstantDelay,
            menuAdvertise,
            toolStripMenuItem1,
            this.ChangeFontSizeMenuItem,
            PassingTimeMenuItem,
            ConstraintMenuItem,
            コメント間の空白を加減ToolStripMenuItem,
            toolStripMenuItem16,
            this.描画品質を調整ToolStripMenuItem,
            toolStripMenuItem8,
            ViewStyleMenuItem,
            ステータスToolStripMenuItem});
            this.contextMenu.Name = "contextMenuStrip1";
            this.contextMenu.Size = new System.Drawing.Size(257, 430);
            // 
            // AlwaysTopMostMenuItem
            // 
            this.AlwaysTopMostMenuItem.CheckOnClick = true;
            this.AlwaysTopMostMenuItem.Name = "AlwaysTopMostMenuItem";
            this.AlwaysTopMostMenuItem.Size = new System.Drawing.Size(256, 22);
            this.AlwaysTopMostMenuItem.Text = "常に最前面に割り込む";
            this.AlwaysTopMostMenuItem.Click += new System.EventHandler(this.AlwaysTopMostMenuItem_Click);
            // 
            // ShowImageMenuItem
            // 
            this.ShowImageMenuItem.CheckOnClick = true;
            this.ShowImageMenuItem.Name = "ShowImageMenuItem";
            this.ShowImageMenuItem.Size = new System.Drawing.Size(256, 22);
            this.ShowImageMenuItem.Text = "URL画像を表示";
            this.ShowImageMenuItem.Click += new System.EventHandler(this.ShowImageMenuItem_Click);
            // 
            // ShowAsciiArtMenuItem
            // 
            this.ShowAsciiArtMenuItem.CheckOnClick = true;
            this.ShowAsciiArtMenuItem.Name = "ShowAsciiArtMenuItem";
            this.ShowAsciiArtMenuItem.Size = new System.Drawing.Size(256, 22);
            this.ShowAsciiArtMenuItem.Text = "AAを背景に表示";
            this.ShowAsciiArtMenuItem.Click += new System.EventHandler(this.ShowAsciiArtMenuItem_Click);
            // 
            // ShowDelayTimeMenu
            // 
            this.ShowDelayTimeMenu.CheckOnClick = true;
            this.ShowDelayTimeMenu.Name = "ShowDelayTimeMenu";
            this.ShowDelayTimeMenu.Size = new System.Drawing.Size(256, 22);
            this.ShowDelayTimeMenu.Text = "遅延時間を表示";
            this.ShowDelayTimeMenu.Click += new System.EventHandler(this.ShowDelayTimeMenu_Click);
            // 
            // ShowMonitoringArticlesMenu
            // 
            this.ShowMonitoringArticlesMenu.CheckOnClick = true;
            this.ShowMonitoringArticlesMenu.Name = "ShowMonitoringArticlesMenu";
            this.ShowMonitoringArticlesMenu.Size = new System.Drawing.Size(256, 22);
            this.ShowMonitoringArticlesMenu.Text = "取得中のスレを表示";
            this.ShowMonitoringArticlesMenu.Click += new System.EventHandler(this.ShowMonitoringArticlesMenu_Click);
            // 
            // ShowAllCommentMenu
            // 
            this.ShowAllCommentMenu.CheckOnClick = true;
            this.ShowAllCommentMenu.Name = "ShowAllCommentMenu";
            this.ShowAllCommentMenu.Size = new System.Drawing.Size(256, 22);
            this.ShowAllCommentMenu.Text = "P2P受信レスを強制表示";
            this.ShowAllCommentMenu.Click += new System.EventHandler(this.ShowAllCommentMenu_Click);
            // 
            // menuHideControlBoxWhenCursorFarAway
            // 
            this.menuHideControlBoxWhenCursorFarAway.CheckOnClick = true;
            this.menuHideControlBoxWhenCursorFarAway.Name = "menuHideControlBoxWhenCursorFarAway";
            this.menuHideControlBoxWhenCursorFarAway.Size = new System.Drawing.Size(256, 22);
            this.menuHideControlBoxWhenCursorFarAway.Text = "マウスが離れたときアイコン消去";
            this.menuHideControlBoxWhenCursorFarAway.Click += new System.EventHandler(this.menuHideControlBoxWhenCursorFarAway_Click);
            // 
            // menuKeepConstantDelay
            // 
            this.menuKeepConstantDelay.Name = "menuKeepConstantDelay";
            this.menuKeepConstantDelay.Size = new System.Drawing.Size(256, 22);
            this.menuKeepConstantDelay.Text = "遅延時間を変更";
            this.menuKeepConstantDelay.Click += new System.EventHandler(this.menuKeepConstantDelay_Click);
            // 
            // 描画品質を調整ToolStripMenuItem
            // 
            this.描画品質を調整ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFramerateVsync,
            this.menuDoubleBuffering,
            this.menuRecycleBuffer,
            toolStripMenuItem2,
            FrameRateMenuItem,
            SpinWaitMenuItem});
            this.描画品質を調整ToolStripMenuItem.Name = "描画品質を調整ToolStripMenuItem";
            this.描画品質を調整ToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.描画品質を調整ToolStripMenuItem.Text = "描画品質を調整";
            // 
            // menuFramerateVsync
            // 
            this.menuFramerateVsync.Checked = true;
            this.menuFramerateVsync.CheckOnClick = true;
            this.menuFramerateVsync.CheckState = System.Windows.Forms.CheckState.Checked;
            this.menuFramerateVsync.Name = "menuFramerateVsync";
            this.menuFramerateVsync.Size = new System.Drawing.Size(232, 22);
            this.menuFramerateVsync.Text = "モニターリフレッシュと同期";
            this.menuFramerateVsync.Click += new System.EventHandler(this.menuFramerateVsync_Click);
            // 
            // menuDoubleBuffering
            // 
            this.menuDoubleBuffering.CheckOnClick = true;
            this.menuDoubleBuffering.Name = "menuDoubleBuffering";
            this.menuDoubleBuffering.Size = new System.Drawing.Size(232, 22);
            this.menuDoubleBuffering.Text = "ダブルバッファリング";
            this.menuDoubleBuffering.Click += new System.EventHandler(this.menuDoubleBuffering_Click);
            // 
            // menuRecycleBuffer
            // 
            this.menuRecycleBuffer.CheckOnClick = true;
            this.menuRecycleBuffer.Name = "menuRecycleBuffer";
            this.menuRecycleBuffer.Size = new System.Drawing.Size(232, 22);
            this.menuRecycleBuffer.Text = "バッファをリサイクル";
            this.menuRecycleBuffer.Visible = false;
            this.menuRecycleBuffer.Click += new System.EventHandler(this.menuRecycleBuffer_Click);
            // 
            // toolStripMenuItem2
            // 
            toolStripMenuItem2.Name = "toolStripMenuItem2";
            toolStripMenuItem2.Size = new System.Drawing.Size(229, 6);
            // 
            // FrameRateMenuItem
            // 
            FrameRateMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            fPS1ToolStripMenuItem,
            fPS5ToolStripMenuItem,
            fPS10ToolStripMenuItem,
            fPS20ToolStripMenuItem,
            fPS20ToolStripMenuItem1,
            fPS30ToolStripMenuItem,
            fPS60ToolStripMenuItem});
            FrameRateMenuItem.Name = "FrameRateMenuItem";
            FrameRateMenuItem.Size = new System.Drawing.Size(232, 22);
            FrameRateMenuItem.Text = "フレームレートを調整";
            FrameRateMenuItem.DropDownOpening += new System.EventHandler(this.FrameRateMenuItem_DropDownOpening);
            // 
            // fPS1ToolStripMenuItem
            // 
            fPS1ToolStripMenuItem.Name = "fPS1ToolStripMenuItem";
            fPS1ToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            fPS1ToolStripMenuItem.Tag = "1";
            fPS1ToolStripMenuItem.Text = "FPS = 1";
            fPS1ToolStripMenuItem.Click += new System.EventHandler(this.FrameRateMenuItem_Click);
            // 
            // fPS5ToolStripMenuItem
            // 
            fPS5ToolStripMenuItem.Name = "fPS5ToolStripMenuItem";
            fPS5ToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            fPS5ToolStripMenuItem.Tag = "5";
            fPS5ToolStripMenuItem.Text = "FPS = 5";
            fPS5ToolStripMenuItem.Click += new System.EventHandler(this.FrameRateMenuItem_Click);
            // 
            // fPS10ToolStripMenuItem
            // 
            fPS10ToolStripMenuItem.Name = "fPS10ToolStripMenuItem";
            fPS10ToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            fPS10ToolStripMenuItem.Tag = "10";
            fPS10ToolStripMenuItem.Text = "FPS = 10";
            fPS10ToolStripMenuItem.Click += new System.EventHandler(this.FrameRateMenuItem_Click);
            // 
            // fPS20ToolStripMenuItem
            // 
            fPS20ToolStripMenuItem.Name = "fPS20ToolStripMenuItem";
            fPS20ToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            fPS20ToolStripMenuItem.Tag = "15";
            fPS20ToolStripMenuItem.Text = "FPS = 15";
            fPS20ToolStripMenuItem.Click += new System.EventHandler(this.FrameRateMenuItem_Click);
            // 
            // fPS20ToolStripMenuItem1
            // 
            fPS20ToolStripMenuItem1.Name = "fPS20ToolStripMenuItem1";
            fPS20ToolStripMenuItem1.Size = new System.Drawing.Size(130, 22);
            fPS20ToolStripMenuItem1.Tag = "20";
            fPS20ToolStripMenuItem1.Text = "FPS = 20";
            fPS20ToolStripMenuItem1.Click += new System.EventHandler(this.FrameRateMenuItem_Click);
            // 
            // fPS30ToolStripMenuItem
            // 
            fPS30ToolStripMenuItem.Name = "fPS30ToolStripMenuItem";
            fPS30ToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            fPS30ToolStripMenuItem.Tag = "30";
            fPS30ToolStripMenuItem.Text = "FPS = 30";
            fPS30ToolStripMenuItem.Click += new System.EventHandler(this.FrameRateMenuItem_Click);
            // 
            // fPS60ToolStripMenuItem
            // 
            fPS60ToolStripMenuItem.Name = "fPS60ToolStripMenuItem";
            fPS60ToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            fPS60ToolStripMenuItem.Tag = "60";
            fPS60ToolStripMenuItem.Text = "FPS = 60";
            fPS60ToolStripMenuItem.Click += new System.EventHandler(this.FrameRateMenuItem_Click);
            // 
            // SpinWaitMenuItem
            // 
            SpinWaitMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            Spin0MenuItem,
            toolStripMenuItem5,
            Spin3MenuItem,
            Spin5MenuItem,
            Spin10MenuItem,
            Spin20MenuItem});
            SpinWaitMenuItem.Name = "SpinWaitMenuItem";
            SpinWaitMenuItem.Size = new System.Drawing.Size(232, 22);
            SpinWaitMenuItem.Text = "コマ落ち対策";
            SpinWaitMenuItem.DropDownOpening += new System.EventHandler(this.SpinWaitMenuItem_DropDownOpening);
            // 
            // Spin0MenuItem
            // 
            Spin0MenuItem.Name = "Spin0MenuItem";
            Spin0MenuItem.Size = new System.Drawing.Size(176, 22);
            Spin0MenuItem.Tag = "0";
            Spin0MenuItem.Text = "無効";
            Spin0MenuItem.Click += new System.EventHandler(this.SpinWaitMenuItem_Click);
            // 
            // toolStripMenuItem5
            // 
            toolStripMenuItem5.Name = "toolStripMenuItem5";
            toolStripMenuItem5.Size = new System.Drawing.Size(173, 6);
            // 
            // Spin3MenuItem
            // 
            Spin3MenuItem.Name = "Spin3MenuItem";
            Spin3MenuItem.Size = new System.Drawing.Size(176, 22);
            Spin3MenuItem.Tag = "3";
            Spin3MenuItem.Text = "3 ms （中負荷）";
            Spin3MenuItem.Click += new System.EventHandler(this.SpinWaitMenuItem_Click);
            // 
            // Spin5MenuItem
            // 
            Spin5MenuItem.Name = "Spin5MenuItem";
            Spin5MenuItem.Size = new System.Drawing.Size(176, 22);
            Spin5MenuItem.Tag = "5";
            Spin5MenuItem.Text = "5 ms （高負荷）";
            Spin5MenuItem.Click += new System.EventHandler(this.SpinWaitMenuItem_Click);
            // 
            // Spin10MenuItem
            // 
            Spin10MenuItem.Name = "Spin10MenuItem";
            Spin10MenuItem.Size = new System.Drawing.Size(176, 22);
            Spin10MenuItem.Tag = "10";
            Spin10MenuItem.Text = "10 ms （超負荷）";
            Spin10MenuItem.Click += new System.EventHandler(this.SpinWaitMenuItem_Click);
            // 
            // Spin20MenuItem
            // 
            Spin20MenuItem.Name = "Spin20MenuItem";
            Spin20MenuItem.Size = new System.Drawing.Size(176, 22);
            Spin20MenuItem.Tag = "20";
            Spin20MenuItem.Text = "20 ms （劇負荷）";
            Spin20MenuItem.Click += new System.EventHandler(this.SpinWaitMenuItem_Click);
            // 
            // toolStripMenuItem16
            // 
            toolStripMenuItem16.Name = "toolStripMenuItem16";
            toolStripMenuItem16.Size = new System.Drawing.Size(253, 6);
            // 
            // OverlayForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ContextMenuStrip = this.contextMenu;
            this.Name = "OverlayForm";
            this.Load += new System.EventHandler(this.OverlayForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OverlayForm_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OverlayForm_FormClosing);
            this.contextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.overlaySettings)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem NicoStyleMenuItem;
        private System.Windows.Forms.ToolStripMenuItem BubbleStyleMenuItem;
        private System.Windows.Forms.ToolStripMenuItem AlwaysTopMostMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ShowImageMenuItem;
        private System.Windows.Forms.BindingSource overlaySettings;
        private System.Windows.Forms.ToolStripMenuItem ChangeFontSizeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ShowAsciiArtMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ShowAllCommentMenu;
        private System.Windows.Forms.ToolStripMenuItem ShowDelayTimeMenu;
        private System.Windows.Forms.ToolStripMenuItem ShowMonitoringArticlesMenu;
        private System.Windows.Forms.ToolStripMenuItem menuKeepConstantDelay;
        private System.Windows.Forms.ToolStripMenuItem menuHideControlBoxWhenCursorFarAway;
        private System.Windows.Forms.ToolStripMenuItem 描画品質を調整ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuFramerateVsync;
        private System.Windows.Forms.ToolStripMenuItem menuDoubleBuffering;
        private System.Windows.Forms.ToolStripMenuItem menuRecycleBuffer;
    }
}

#pragma warning restore 1591

namespace Ixrodor.Frontend.Views.BulletinBoard
{
    partial class BbsForm2
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
            System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
            System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
            System.Windows.Forms.StatusStrip statusStrip1;
            System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
            System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
            System.Windows.Forms.ToolStripButton openPostingForm;
            System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
            System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
            System.Windows.Forms.ToolStripMenuItem menuAdvertise;
            System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BbsForm2));
            this.DelayTimeLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.labelDownload = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuMakeWindowTransparent = new System.Windows.Forms.ToolStripMenuItem();
            this.simpleModeSwitch = new System.Windows.Forms.ToolStripButton();
            this.MarqueeTimer = new System.Windows.Forms.Timer(this.components);
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.browser = new Ixrodor.Frontend.Views.BulletinBoard.BbsControl();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.TopMostButton = new System.Windows.Forms.ToolStripButton();
            this.AutoScrollButton = new System.Windows.Forms.ToolStripButton();
            this.recording = new System.Windows.Forms.ToolStripButton();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.MainFontMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuChangeDelay = new System.Windows.Forms.ToolStripMenuItem();
            this.ColorfulMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showImageButton = new System.Windows.Forms.ToolStripMenuItem();
            this.bouyomiChan = new System.Windows.Forms.ToolStripButton();
            this.enableSstp = new System.Windows.Forms.ToolStripMenuItem();
            this.fontMain = new System.Windows.Forms.FontDialog();
            this.MarqueePanel = new System.Windows.Forms.Panel();
            toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            statusStrip1 = new System.Windows.Forms.StatusStrip();
            toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            openPostingForm = new System.Windows.Forms.ToolStripButton();
            toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            menuAdvertise = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            statusStrip1.SuspendLayout();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripStatusLabel1
            // 
            toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            toolStripStatusLabel1.Size = new System.Drawing.Size(56, 18);
            toolStripStatusLabel1.Text = "遅延時間";
            // 
            // toolStripStatusLabel3
            // 
            toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            toolStripStatusLabel3.Size = new System.Drawing.Size(20, 18);
            toolStripStatusLabel3.Text = "秒";
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // statusStrip1
            // 
            statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            toolStripStatusLabel1,
            this.DelayTimeLabel,
            toolStripStatusLabel3,
            this.labelDownload});
            statusStrip1.Location = new System.Drawing.Point(0, 440);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new System.Drawing.Size(567, 23);
            statusStrip1.TabIndex = 2;
            statusStrip1.Text = "statusStrip1";
            // 
            // DelayTimeLabel
            // 
            this.DelayTimeLabel.Name = "DelayTimeLabel";
            this.DelayTimeLabel.Size = new System.Drawing.Size(22, 18);
            this.DelayTimeLabel.Text = "20";
            // 
            // labelDownload
            // 
            this.labelDownload.Name = "labelDownload";
            this.labelDownload.Size = new System.Drawing.Size(112, 18);
            this.labelDownload.Text = " ／ ダウンロード中";
            this.labelDownload.Visible = false;
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // openPostingForm
            // 
            openPostingForm.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            openPostingForm.Image = ((System.Drawing.Image)(resources.GetObject("openPostingForm.Image")));
            openPostingForm.ImageTransparentColor = System.Drawing.Color.Magenta;
            openPostingForm.Name = "openPostingForm";
            openPostingForm.Size = new System.Drawing.Size(60, 22);
            openPostingForm.Text = "書き込み";
            openPostingForm.ToolTipText = "書き込みウインドウを開きます。";
            openPostingForm.Click += new System.EventHandler(this.openPostingForm_Click);
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new System.Drawing.Size(237, 6);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // menuAdvertise
            // 
            menuAdvertise.Name = "menuAdvertise";
            menuAdvertise.Size = new System.Drawing.Size(240, 22);
            menuAdvertise.Text = "関連商品を紹介する";
            menuAdvertise.Click += new System.EventHandler(this.menuAdvertise_Click);
            // 
            // toolStripMenuItem2
            // 
            toolStripMenuItem2.Name = "toolStripMenuItem2";
            toolStripMenuItem2.Size = new System.Drawing.Size(237, 6);
            // 
            // menuMakeWindowTransparent
            // 
            this.menuMakeWindowTransparent.CheckOnClick = true;
            this.menuMakeWindowTransparent.Name = "menuMakeWindowTransparent";
            this.menuMakeWindowTransparent.Size = new System.Drawing.Size(240, 22);
            this.menuMakeWindowTransparent.Text = "背景を透過する（実験的）";
            this.menuMakeWindowTransparent.Click += new System.EventHandler(this.menuMakeWindowTransparent_Click);
            // 
            // simpleModeSwitch
            // 
            this.simpleModeSwitch.CheckOnClick = true;
            this.simpleModeSwitch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.simpleModeSwitch.Image = ((System.Drawing.Image)(resources.GetObject("simpleModeSwitch.Image")));
            this.simpleModeSwitch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.simpleModeSwitch.Name = "simpleModeSwitch";
            this.simpleModeSwitch.Size = new System.Drawing.Size(60, 22);
            this.simpleModeSwitch.Text = "シンプル";
            this.simpleModeSwitch.CheckedChanged += new System.EventHandler(this.simpleModeSwitch_CheckedChanged);
            // 
            // MarqueeTimer
            // 
            this.MarqueeTimer.Enabled = true;
            this.MarqueeTimer.Tick += new System.EventHandler(this.MarqueeTimer_Tick);
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.browser);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(567, 398);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.RightToolStripPanelVisible = false;
            this.toolStripContainer1.Size = new System.Drawing.Size(567, 423);
            this.toolStripContainer1.TabIndex = 6;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
            // 
            // browser
            // 
            this.browser.AllowNavigation = false;
            this.browser.AllowWebBrowserDrop = false;
            this.browser.AutoScroll = false;
            this.browser.ContextBoard = null;
            this.browser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browser.ImageHeightInPixel = 96;
            this.browser.Location = new System.Drawing.Point(0, 0);
            this.browser.MinimumSize = new System.Drawing.Size(20, 20);
            this.browser.Name = "browser";
            this.browser.ScriptErrorsSuppressed = true;
            this.browser.ShowImage = true;
            this.browser.SimpleMode = false;
            this.browser.Size = new System.Drawing.Size(567, 398);
            this.browser.TabIndex = 0;
            this.browser.WebBrowserShortcutsEnabled = false;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TopMostButton,
            this.simpleModeSwitch,
            toolStripSeparator2,
            this.AutoScrollButton,
            toolStripSeparator4,
            openPostingForm,
            toolStripSeparator3,
            this.recording,
            toolStripSeparator1,
            this.toolStripDropDownButton1});
            this.toolStrip1.Location = new System.Drawing.Point(3, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(428, 25);
            this.toolStrip1.TabIndex = 0;
            // 
            // TopMostButton
            // 
            this.TopMostButton.Checked = true;
            this.TopMostButton.CheckOnClick = true;
            this.TopMostButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.TopMostButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.TopMostButton.Image = ((System.Drawing.Image)(resources.GetObject("TopMostButton.Image")));
            this.TopMostButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TopMostButton.Name = "TopMostButton";
            this.TopMostButton.Size = new System.Drawing.Size(60, 22);
            this.TopMostButton.Text = "前面表示";
            this.TopMostButton.CheckedChanged += new System.EventHandler(this.TopMostButton_CheckedChanged);
            // 
            // AutoScrollButton
            // 
            this.AutoScrollButton.Checked = true;
            this.AutoScrollButton.CheckOnClick = true;
            this.AutoScrollButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.AutoScrollButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.AutoScrollButton.Image = ((System.Drawing.Image)(resources.GetObject("AutoScrollButton.Image")));
            this.AutoScrollButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AutoScrollButton.Name = "AutoScrollButton";
            this.AutoScrollButton.Size = new System.Drawing.Size(108, 22);
            this.AutoScrollButton.Text = "オートスクロール";
            this.AutoScrollButton.CheckedChanged += new System.EventHandler(this.AutoScrollButton_CheckedChanged);
            // 
            // recording
            // 
            this.recording.CheckOnClick = true;
            this.recording.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.recording.Image = ((System.Drawing.Image)(resources.GetObject("recording.Image")));
            this.recording.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.recording.Name = "recording";
            this.recording.Size = new System.Drawing.Size(47, 22);
            this.recording.Text = "●REC";
            this.recording.CheckStateChanged += new System.EventHandler(this.recording_CheckStateChanged);
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MainFontMenuItem,
            this.menuChangeDelay,
            this.ColorfulMenuItem,
            this.showImageButton,
            this.menuMakeWindowTransparent,
            toolStripMenuItem2,
            menuAdvertise,
            toolStripMenuItem1,
            this.bouyomiChan,
            this.enableSstp});
            this.toolStripDropDownButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton1.Image")));
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(57, 22);
            this.toolStripDropDownButton1.Text = "その他";
            // 
            // MainFontMenuItem
            // 
            this.MainFontMenuItem.Name = "MainFontMenuItem";
            this.MainFontMenuItem.Size = new System.Drawing.Size(240, 22);
            this.MainFontMenuItem.Text = "フォントを変更する";
            this.MainFontMenuItem.Click += new System.EventHandler(this.MainFontMenuItem_Click);
            // 
            // menuChangeDelay
            // 
            this.menuChangeDelay.Name = "menuChangeDelay";
            this.menuChangeDelay.Size = new System.Drawing.Size(240, 22);
            this.menuChangeDelay.Text = "遅延時間を変更する";
            this.menuChangeDelay.Click += new System.EventHandler(this.menuChangeDelay_Click);
            // 
            // ColorfulMenuItem
            // 
            this.ColorfulMenuItem.CheckOnClick = true;
            this.ColorfulMenuItem.Name = "ColorfulMenuItem";
            this.ColorfulMenuItem.Size = new System.Drawing.Size(240, 22);
            this.ColorfulMenuItem.Text = "文字をカラフルにする";
            this.ColorfulMenuItem.CheckedChanged += new System.EventHandler(this.ColorfulMenuItem_CheckedChanged);
            // 
            // showImageButton
            // 
            this.showImageButton.Checked = true;
            this.showImageButton.CheckOnClick = true;
            this.showImageButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showImageButton.Name = "showImageButton";
            this.showImageButton.Size = new System.Drawing.Size(240, 22);
            this.showImageButton.Text = "URL画像を表示する";
            this.showImageButton.CheckedChanged += new System.EventHandler(this.showImageButton_CheckedChanged);
            // 
            // bouyomiChan
            // 
            this.bouyomiChan.CheckOnClick = true;
            this.bouyomiChan.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.bouyomiChan.Image = ((System.Drawing.Image)(resources.GetObject("bouyomiChan.Image")));
            this.bouyomiChan.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bouyomiChan.Name = "bouyomiChan";
            this.bouyomiChan.Size = new System.Drawing.Size(180, 22);
            this.bouyomiChan.Text = "棒読みちゃんにコメントを送信";
            this.bouyomiChan.ToolTipText = "（※ベータ機能）「棒読みちゃん」に発声をお願いします。インストールが必要です。";
            // 
            // enableSstp
            // 
            this.enableSstp.CheckOnClick = true;
            this.enableSstp.Name = "enableSstp";
            this.enableSstp.Size = new System.Drawing.Size(240, 22);
            this.enableSstp.Text = "SSTPでコメントを送信";
            // 
            // fontMain
            // 
            this.fontMain.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            // 
            // MarqueePanel
            // 
            this.MarqueePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.MarqueePanel.Location = new System.Drawing.Point(0, 423);
            this.MarqueePanel.Name = "MarqueePanel";
            this.MarqueePanel.Padding = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.MarqueePanel.Size = new System.Drawing.Size(567, 17);
            this.MarqueePanel.TabIndex = 9;
            this.MarqueePanel.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.StackPanel_ControlAdded);
            // 
            // BbsForm2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(567, 463);
            this.Controls.Add(this.toolStripContainer1);
            this.Controls.Add(this.MarqueePanel);
            this.Controls.Add(statusStrip1);
            this.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "BbsForm2";
            this.Text = "BbsWindow";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BbsForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BbsForm_FormClosed);
            this.Load += new System.EventHandler(this.BbsForm_Load);
            this.Shown += new System.EventHandler(this.BbsForm_Shown);
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStripStatusLabel DelayTimeLabel;
        private System.Windows.Forms.ToolStripButton AutoScrollButton;
        private System.Windows.Forms.FontDialog fontMain;
        private System.Windows.Forms.Panel MarqueePanel;
        private System.Windows.Forms.Timer MarqueeTimer;
        private System.Windows.Forms.ToolStripButton TopMostButton;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
        private System.Windows.Forms.ToolStripMenuItem MainFontMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ColorfulMenuItem;
        private BbsControl browser;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton simpleModeSwitch;
        private System.Windows.Forms.ToolStripButton bouyomiChan;
        private System.Windows.Forms.ToolStripMenuItem enableSstp;
        private System.Windows.Forms.ToolStripMenuItem showImageButton;
        private System.Windows.Forms.ToolStripButton recording;
        private System.Windows.Forms.ToolStripMenuItem menuChangeDelay;
        private System.Windows.Forms.ToolStripMenuItem menuMakeWindowTransparent;
        private System.Windows.Forms.ToolStripStatusLabel labelDownload;
    }
}

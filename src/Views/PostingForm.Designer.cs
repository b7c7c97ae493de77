namespace Ixrodor.Frontend.Views {
    partial class PostingForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.Windows.Forms.Label label1;
            System.Windows.Forms.Label label2;
            System.Windows.Forms.TabControl tabControl1;
            this.components = new System.ComponentModel.Container();
            this.tabBody = new System.Windows.Forms.TabPage();
            this.AutoCollapse = new System.Windows.Forms.CheckBox();
            this.body = new System.Windows.Forms.TextBox();
            this.postComment = new System.Windows.Forms.Button();
            this.articlelist = new System.Windows.Forms.ComboBox();
            this.autoselect = new System.Windows.Forms.CheckBox();
            this.tabAttr = new System.Windows.Forms.TabPage();
            this.author = new System.Windows.Forms.TextBox();
            this.mail = new System.Windows.Forms.TextBox();
            this.antiburstTimer = new System.Windows.Forms.Timer(this.components);
            this.backgroundPoster = new System.ComponentModel.BackgroundWorker();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            tabControl1 = new System.Windows.Forms.TabControl();
            tabControl1.SuspendLayout();
            this.tabBody.SuspendLayout();
            this.tabAttr.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(0, 5);
            label1.Margin = new System.Windows.Forms.Padding(0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(45, 12);
            label1.TabIndex = 2;
            label1.Text = "名前(&N)";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(0, 24);
            label2.Margin = new System.Windows.Forms.Padding(12, 0, 0, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(50, 12);
            label2.TabIndex = 4;
            label2.Text = "メール(&M)";
            // 
            // tabControl1
            // 
            tabControl1.Alignment = System.Windows.Forms.TabAlignment.Left;
            tabControl1.Controls.Add(this.tabBody);
            tabControl1.Controls.Add(this.tabAttr);
            tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControl1.Location = new System.Drawing.Point(2, 2);
            tabControl1.Margin = new System.Windows.Forms.Padding(0);
            tabControl1.Multiline = true;
            tabControl1.Name = "tabControl1";
            tabControl1.Padding = new System.Drawing.Point(1, 0);
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(502, 79);
            tabControl1.TabIndex = 9;
            // 
            // tabBody
            // 
            this.tabBody.BackColor = System.Drawing.Color.Transparent;
            this.tabBody.Controls.Add(this.AutoCollapse);
            this.tabBody.Controls.Add(this.body);
            this.tabBody.Controls.Add(this.postComment);
            this.tabBody.Controls.Add(this.articlelist);
            this.tabBody.Controls.Add(this.autoselect);
            this.tabBody.Location = new System.Drawing.Point(20, 4);
            this.tabBody.Margin = new System.Windows.Forms.Padding(0);
            this.tabBody.Name = "tabBody";
            this.tabBody.Size = new System.Drawing.Size(478, 71);
            this.tabBody.TabIndex = 0;
            this.tabBody.Text = "本文";
            this.tabBody.UseVisualStyleBackColor = true;
            // 
            // AutoCollapse
            // 
            this.AutoCollapse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.AutoCollapse.AutoSize = true;
            this.AutoCollapse.Location = new System.Drawing.Point(434, 53);
            this.AutoCollapse.Name = "AutoCollapse";
            this.AutoCollapse.Size = new System.Drawing.Size(46, 16);
            this.AutoCollapse.TabIndex = 9;
            this.AutoCollapse.Text = "縮む";
            this.AutoCollapse.UseVisualStyleBackColor = true;
            this.AutoCollapse.CheckedChanged += new System.EventHandler(this.AutoCollapse_CheckedChanged);
            // 
            // body
            // 
            this.body.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.body.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.body.HideSelection = false;
            this.body.Location = new System.Drawing.Point(0, 0);
            this.body.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.body.Multiline = true;
            this.body.Name = "body";
            this.body.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.body.Size = new System.Drawing.Size(420, 49);
            this.body.TabIndex = 1;
            this.body.WordWrap = false;
            this.body.KeyDown += new System.Windows.Forms.KeyEventHandler(this.body_KeyDown);
            // 
            // postComment
            // 
            this.postComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.postComment.Location = new System.Drawing.Point(423, 0);
            this.postComment.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.postComment.Name = "postComment";
            this.postComment.Size = new System.Drawing.Size(55, 49);
            this.postComment.TabIndex = 6;
            this.postComment.Text = "投稿(&W)";
            this.postComment.UseVisualStyleBackColor = true;
            this.postComment.Click += new System.EventHandler(this.postComment_Click);
            // 
            // articlelist
            // 
            this.articlelist.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.articlelist.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.articlelist.Enabled = false;
            this.articlelist.FormattingEnabled = true;
            this.articlelist.Location = new System.Drawing.Point(51, 51);
            this.articlelist.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.articlelist.Name = "articlelist";
            this.articlelist.Size = new System.Drawing.Size(369, 20);
            this.articlelist.TabIndex = 7;
            // 
            // autoselect
            // 
            this.autoselect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.autoselect.AutoSize = true;
            this.autoselect.Checked = true;
            this.autoselect.CheckState = System.Windows.Forms.CheckState.Checked;
            this.autoselect.Location = new System.Drawing.Point(0, 53);
            this.autoselect.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.autoselect.Name = "autoselect";
            this.autoselect.Size = new System.Drawing.Size(48, 16);
            this.autoselect.TabIndex = 8;
            this.autoselect.Text = "自動";
            this.autoselect.UseVisualStyleBackColor = true;
            this.autoselect.CheckedChanged += new System.EventHandler(this.autoselect_CheckedChanged);
            // 
            // tabAttr
            // 
            this.tabAttr.BackColor = System.Drawing.Color.Transparent;
            this.tabAttr.Controls.Add(label1);
            this.tabAttr.Controls.Add(this.author);
            this.tabAttr.Controls.Add(label2);
            this.tabAttr.Controls.Add(this.mail);
            this.tabAttr.Location = new System.Drawing.Point(20, 4);
            this.tabAttr.Margin = new System.Windows.Forms.Padding(0);
            this.tabAttr.Name = "tabAttr";
            this.tabAttr.Size = new System.Drawing.Size(478, 71);
            this.tabAttr.TabIndex = 1;
            this.tabAttr.Text = "属性";
            this.tabAttr.UseVisualStyleBackColor = true;
            // 
            // author
            // 
            this.author.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.author.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.author.HideSelection = false;
            this.author.Location = new System.Drawing.Point(48, 0);
            this.author.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.author.Name = "author";
            this.author.Size = new System.Drawing.Size(376, 19);
            this.author.TabIndex = 3;
            this.author.TabStop = false;
            this.author.WordWrap = false;
            // 
            // mail
            // 
            this.mail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mail.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.mail.HideSelection = false;
            this.mail.Location = new System.Drawing.Point(48, 21);
            this.mail.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.mail.Name = "mail";
            this.mail.Size = new System.Drawing.Size(376, 19);
            this.mail.TabIndex = 5;
            this.mail.TabStop = false;
            this.mail.Text = "sage";
            this.mail.WordWrap = false;
            // 
            // antiburstTimer
            // 
            this.antiburstTimer.Interval = 1000;
            this.antiburstTimer.Tick += new System.EventHandler(this.antiburstTimer_Tick);
            // 
            // backgroundPoster
            // 
            this.backgroundPoster.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundPoster_DoWork);
            this.backgroundPoster.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundPoster_RunWorkerCompleted);
            // 
            // PostingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(504, 83);
            this.Controls.Add(tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(240, 110);
            this.Name = "PostingForm";
            this.Padding = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "レス書き込み";
            this.TopMost = true;
            this.Deactivate += new System.EventHandler(this.PostingForm_Deactivate);
            this.Load += new System.EventHandler(this.PostingForm_Load);
            this.Shown += new System.EventHandler(this.PostingForm_Shown);
            this.Activated += new System.EventHandler(this.PostingForm_Activated);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PostingForm_FormClosed);
            this.Move += new System.EventHandler(this.PostingForm_Move);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PostingForm_FormClosing);
            this.Resize += new System.EventHandler(this.PostingForm_Resize);
            tabControl1.ResumeLayout(false);
            this.tabBody.ResumeLayout(false);
            this.tabBody.PerformLayout();
            this.tabAttr.ResumeLayout(false);
            this.tabAttr.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox author;
        private System.Windows.Forms.TextBox mail;
        private System.Windows.Forms.TextBox body;
        private System.Windows.Forms.Button postComment;
        private System.Windows.Forms.ComboBox articlelist;
        private System.Windows.Forms.Timer antiburstTimer;
        private System.Windows.Forms.CheckBox autoselect;
        private System.Windows.Forms.TabPage tabBody;
        private System.Windows.Forms.TabPage tabAttr;
        private System.Windows.Forms.CheckBox AutoCollapse;
        private System.ComponentModel.BackgroundWorker backgroundPoster;
    }
}

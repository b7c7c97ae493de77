namespace Ixrodor.Frontend.Views
{
	partial class DelayModeForm
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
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
			this.radioAutomatic = new System.Windows.Forms.RadioButton();
			this.radioFixed = new System.Windows.Forms.RadioButton();
			this.numericSeconds = new System.Windows.Forms.NumericUpDown();
			this.labelSeconds = new System.Windows.Forms.Label();
			this.labelCurrent = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numericSeconds)).BeginInit();
			this.SuspendLayout();
			// 
			// radioAutomatic
			// 
			this.radioAutomatic.AutoSize = true;
			this.radioAutomatic.Location = new System.Drawing.Point(12, 12);
			this.radioAutomatic.Name = "radioAutomatic";
			this.radioAutomatic.Size = new System.Drawing.Size(200, 16);
			this.radioAutomatic.TabIndex = 0;
			this.radioAutomatic.TabStop = true;
			this.radioAutomatic.Text = "自動 (板からレスが届く遅れに合わせる)";
			this.radioAutomatic.UseVisualStyleBackColor = true;
			this.radioAutomatic.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
			// 
			// radioFixed
			// 
			this.radioFixed.AutoSize = true;
			this.radioFixed.Location = new System.Drawing.Point(12, 38);
			this.radioFixed.Name = "radioFixed";
			this.radioFixed.Size = new System.Drawing.Size(47, 16);
			this.radioFixed.TabIndex = 1;
			this.radioFixed.TabStop = true;
			this.radioFixed.Text = "固定";
			this.radioFixed.UseVisualStyleBackColor = true;
			this.radioFixed.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
			// 
			// numericSeconds
			// 
			this.numericSeconds.DecimalPlaces = 1;
			this.numericSeconds.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
			this.numericSeconds.Location = new System.Drawing.Point(72, 36);
			this.numericSeconds.Maximum = new decimal(new int[] {
            600,
            0,
            0,
            0});
			this.numericSeconds.Name = "numericSeconds";
			this.numericSeconds.Size = new System.Drawing.Size(64, 19);
			this.numericSeconds.TabIndex = 2;
			this.numericSeconds.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// labelSeconds
			// 
			this.labelSeconds.AutoSize = true;
			this.labelSeconds.Location = new System.Drawing.Point(142, 40);
			this.labelSeconds.Name = "labelSeconds";
			this.labelSeconds.Size = new System.Drawing.Size(17, 12);
			this.labelSeconds.TabIndex = 3;
			this.labelSeconds.Text = "秒";
			// 
			// labelCurrent
			// 
			this.labelCurrent.AutoSize = true;
			this.labelCurrent.Location = new System.Drawing.Point(12, 68);
			this.labelCurrent.Name = "labelCurrent";
			this.labelCurrent.Size = new System.Drawing.Size(0, 12);
			this.labelCurrent.TabIndex = 4;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(116, 92);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(197, 92);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "キャンセル";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// DelayModeForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(284, 127);
			this.Controls.Add(this.radioAutomatic);
			this.Controls.Add(this.radioFixed);
			this.Controls.Add(this.numericSeconds);
			this.Controls.Add(this.labelSeconds);
			this.Controls.Add(this.labelCurrent);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DelayModeForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "遅延時間の設定";
			this.Load += new System.EventHandler(this.DelayModeForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.numericSeconds)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.RadioButton radioAutomatic;
		private System.Windows.Forms.RadioButton radioFixed;
		private System.Windows.Forms.NumericUpDown numericSeconds;
		private System.Windows.Forms.Label labelSeconds;
		private System.Windows.Forms.Label labelCurrent;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
	}
}

using System;
using System.Drawing;
using System.Windows.Forms;
using Ixrodor.Frontend.Properties;
using Ixrodor.Win32;

namespace Ixrodor.Frontend.Views
{
	partial class ImageTip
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
			this.components = new System.ComponentModel.Container();
			this.picture = new System.Windows.Forms.PictureBox();
			this.timerTrackMouse = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.picture)).BeginInit();
			this.SuspendLayout();
			// 
			// picture
			// 
			this.picture.Dock = System.Windows.Forms.DockStyle.Fill;
			this.picture.Location = new System.Drawing.Point(0, 0);
			this.picture.Name = "picture";
			this.picture.Size = new System.Drawing.Size(464, 344);
			this.picture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.picture.TabIndex = 0;
			this.picture.TabStop = false;
			this.picture.LoadCompleted += new System.ComponentModel.AsyncCompletedEventHandler(this.picture_LoadCompleted);
			this.picture.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picture_MouseClick);
			// 
			// timerTrackMouse
			// 
			this.timerTrackMouse.Tick += new System.EventHandler(this.timerTrackMouse_Tick);
			// 
			// ImageTip
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(464, 344);
			this.ControlBox = false;
			this.Controls.Add(this.picture);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "ImageTip";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.TopMost = true;
			this.Deactivate += new System.EventHandler(this.ImageTip_Deactivate);
			this.Load += new System.EventHandler(this.ImageTip_Load);
			this.ResizeEnd += new System.EventHandler(this.ImageTip_ResizeEnd);
			((System.ComponentModel.ISupportInitialize)(this.picture)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private PictureBox picture;
		private Timer timerTrackMouse;




	}
}

using System.ComponentModel;

namespace Ixrodor.Frontend.Views
{
	partial class ImageView
	{
		private IContainer components;
		private System.Windows.Forms.Timer timerNext;
		private System.Windows.Forms.Timer timerFade;
		private System.Windows.Forms.Timer timerHide;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.timerNext = new System.Windows.Forms.Timer(this.components);
			this.timerFade = new System.Windows.Forms.Timer(this.components);
			this.timerHide = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			//
			// timerNext
			//
			this.timerNext.Interval = 6000;
			this.timerNext.Tick += this.timerNext_Tick;
			//
			// timerFade
			//
			this.timerFade.Interval = 20;
			this.timerFade.Tick += this.timerFade_Tick;
			//
			// timerHide
			//
			this.timerHide.Interval = 20;
			this.timerHide.Tick += this.timerHide_Tick;
			//
			// ImageView
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 12);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.DeepPink;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.ClientSize = new System.Drawing.Size(304, 203);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MinimumSize = new System.Drawing.Size(80, 60);
			this.Name = "ImageView";
			this.Opacity = 0.5;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.TransparencyKey = System.Drawing.Color.DeepPink;
			this.Load += this.ImageView_Load;
			this.ResizeBegin += this.ImageView_ResizeBegin;
			this.Move += this.ImageView_Move;
			this.FormClosing += this.ImageView_FormClosing;
			this.Resize += this.ImageView_Move;
			this.ResizeEnd += this.ImageView_ResizeEnd;
			this.ResumeLayout(false);
		}
	}
}

/*
 * Shows images one at a time in a topmost overlay window that can be dragged by its body. Images
 * come from other threads through a locked queue. When the queue goes from empty to one image, the
 * window fades in, and the display timer swaps images at a pace set by the queue length. Once the
 * queue is empty, a fade-out hides the window and disposes the last image. A user close only hides
 * the window and drops the queued images, and a resize pauses the timers until it ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixrodor.Win32;

namespace Ixrodor.Frontend.Views
{
	public partial class ImageView : Form
	{
		/// <summary>
		/// Maps progress from 0 to 1 to an alpha. It eases up to the stable level by 0.2, holds
		/// until 0.6, rises quadratically to the peak at 0.95, then falls along a cosine to zero at
		/// 1. At 0.1, (1 - 0.5)² = 0.25 gives 0.75 of the stable alpha.
		/// </summary>
		public static float GetImageAlpha(float progress)
		{
			var peakAlpha = (100 - Program.Preferences.OverlayWindow.ImageTransparencyPeak) / 100.0f;
			var stableAlpha = (100 - Program.Preferences.OverlayWindow.ImageTransparencyStable) / 100.0f;
			if (progress >= 0.95) {
				var delta = (progress - 0.95f) / (1.0f - 0.95f);
				delta = (float)(Math.Cos(delta * Math.PI) + 1) / 2;
				return delta * peakAlpha;
			}
			else if (progress >= 0.60) {
				var delta = (progress - 0.60f) / (0.95f - 0.60f);
				delta *= delta;
				return delta * (peakAlpha - stableAlpha) + stableAlpha;
			}
			else if (progress >= 0.20) {
				return stableAlpha;
			}
			else {
				var delta = (progress - 0.00f) / (0.20f - 0.00f);
				delta = 1.0f - delta;
				delta *= delta;
				return (1.0f - delta) * stableAlpha;
			}
		}

		/// <summary>
		/// With a maximum of 10 and a minimum of 2, four queued images give 10 / 5 = 2 seconds,
		/// while nine give 1, which is raised to 2.
		/// </summary>
		public static double CalculateImageViewTime(int queueLength)
		{
			var period = (double)Program.Preferences.OverlayWindow.MaxImageViewTime / (queueLength + 1);
			return Math.Max(period, Program.Preferences.OverlayWindow.MinImageViewTime);
		}

		private readonly Queue<Bitmap> queue = new Queue<Bitmap>();
		private readonly IWin32Window owner;
		/// <summary>
		/// Volatile because Available is read off the UI thread; it is true from Load until closing
		/// starts.
		/// </summary>
		private volatile bool available;
		private bool fadeEnabled;
		private bool hideEnabled;
		private bool nextEnabled;
		private double savedOpacity;

		public ImageView(IWin32Window owner)
		{
			this.owner = owner;
			this.InitializeComponent();
			// ViewImage is called from download threads: with the handle made here, on the UI thread,
			// InvokeRequired sends those calls to it.
			this.CreateHandle();
		}

		public bool Available
		{
			get { return this.available; }
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			switch (m.Msg) {
			case User32.WM_NCHITTEST:
				base.WndProc(ref m);
				// Reporting the client area as HTCAPTION (2) lets a drag anywhere on the image
				// move the window.
				if (m.Result.ToInt32() == User32.HTCLIENT) {
					m.Result = new IntPtr(2);
				}
				break;
			default:
				base.WndProc(ref m);
				break;
			}
		}

		private void ImageView_Load(object sender, EventArgs e)
		{
			this.DesktopBounds = Program.Preferences.OverlayWindow.ImageView.Position.GetProperBounds(this.DesktopBounds);
			this.Opacity = 0;
			this.available = true;
		}

		private void ImageView_Move(object sender, EventArgs e)
		{
			// Resize events also arrive here; while the window is hidden they leave the saved
			// position untouched.
			if (!this.Visible) {
				return;
			}
			Program.Preferences.OverlayWindow.ImageView.Position.Bounds = this.DesktopBounds;
		}

		private void ImageView_FormClosing(object sender, FormClosingEventArgs e)
		{
			this.available = false;
			// Only a user close is cancelled; other close reasons let the form close.
			switch (e.CloseReason) {
			case CloseReason.UserClosing:
				foreach (var image in this.queue.FlushLocked()) {
					image.Dispose();
				}
				e.Cancel = true;
				this.Hide();
				break;
			}
		}

		public void ViewImage(Bitmap image)
		{
			// Only the image that makes the queue non-empty schedules a start; later images are
			// picked up by the running display timer.
			var count = this.queue.EnqueueLocked(image);
			if (count > 1) {
				return;
			}
			FormUtility.InvokeAsync(this, new MethodInvoker(() =>
				{
					if (!this.timerFade.Enabled && !this.timerNext.Enabled) {
						if (!this.Visible) {
							this.Show(this.owner);
						}

						this.Opacity = 0;
						this.timerHide.Stop();
						this.timerNext.Stop();
						this.timerFade.Start();
						// Shows the first image at once instead of after a full interval.
						this.timerNext_Tick(null, null);
					}
				}), new object[0]);
		}

		private void timerFade_Tick(object sender, EventArgs e)
		{
			if (DwmApi.IsCompositionEnabled() && !Program.Preferences.DisableAeroComposition) {
				var targetOpacity = (100 - Program.Preferences.OverlayWindow.ImageView.Transparency) / 100.0;
				// Each 20 ms tick closes a fifth of the gap to the target and finishes once within
				// 0.01; without composition the fade is skipped.
				this.Opacity += (targetOpacity - this.Opacity) * 0.2;
				if (this.Opacity <= targetOpacity - 0.01) {
					return;
				}
			}

			this.Opacity = 1;
			this.timerFade.Stop();
			this.timerNext.Start();
		}

		private void timerNext_Tick(object sender, EventArgs e)
		{
			var image = this.queue.DequeueLocked();
			if (image != null) {
				this.BackgroundImage.DisposeIfNotNull();
				this.BackgroundImage = image;
				// The interval counts the images still waiting after this dequeue, so a longer
				// backlog shortens each view.
				this.timerNext.Interval = (int)(1000 * CalculateImageViewTime(this.queue.Count));
			}
			else {
				this.timerFade.Stop();
				this.timerNext.Stop();
				this.timerHide.Start();
			}
		}

		private void timerHide_Tick(object sender, EventArgs e)
		{
			if (DwmApi.IsCompositionEnabled() && !Program.Preferences.DisableAeroComposition) {
				this.Opacity += (0.0 - this.Opacity) * 0.2;
				if (this.Opacity > 0.01) {
					return;
				}
			}

			this.BackgroundImage.DisposeIfNotNull();
			this.BackgroundImage = null;
			this.timerHide.Stop();
			this.Hide();
		}

		private void ImageView_ResizeBegin(object sender, EventArgs e)
		{
			this.fadeEnabled = this.timerFade.Enabled;
			this.hideEnabled = this.timerHide.Enabled;
			this.nextEnabled = this.timerNext.Enabled;
			this.savedOpacity = this.Opacity;

			this.Opacity = 1;
			this.timerFade.Stop();
			this.timerHide.Stop();
			this.timerNext.Stop();
		}

		private void ImageView_ResizeEnd(object sender, EventArgs e)
		{
			this.Opacity = this.savedOpacity;
			this.timerFade.Enabled = this.fadeEnabled;
			this.timerHide.Enabled = this.hideEnabled;
			this.timerNext.Enabled = this.nextEnabled;
		}
	}
}

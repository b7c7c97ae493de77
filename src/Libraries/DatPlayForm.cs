/*
 * Builds a small control window for a DatArticlePlayer: a play/pause button, a label with position
 * and length, and a track bar in whole seconds. UpdateView copies the player's state into all
 * three controls. It runs after each user action and on a 500 ms timer, so the view also follows
 * playback changes the form did not cause.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixrodor.Providers;

namespace Ixrodor.Frontend.Libraries
{
	/// <summary>
	/// DAT 再生の操作窓。実況窓の上に出し、再生・一時停止と再生位置を操作する。
	/// </summary>
	public class DatPlayForm : Form
	{
		readonly DatArticlePlayer player;
		readonly Button playButton = new Button();
		readonly Label positionLabel = new Label();
		readonly TrackBar positionBar = new TrackBar();
		readonly Timer timer = new Timer();

		public DatPlayForm(DatArticlePlayer player)
		{
			this.player = player;

			this.Text = "DAT 再生";
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.ShowInTaskbar = false;
			this.ClientSize = new Size(360, 88);

			this.playButton.SetBounds(8, 8, 80, 24);
			this.playButton.Click += this.playButton_Click;
			this.positionLabel.SetBounds(96, 12, 256, 20);
			this.positionBar.SetBounds(8, 40, 344, 45);
			this.positionBar.TickStyle = TickStyle.None;
			// The range runs from 0 to the length rounded up to whole seconds, e.g. 90.4 s gives a
			// maximum of 91. It is at least 1 when the length is zero.
			this.positionBar.Minimum = 0;
			// 位置は秒単位
			this.positionBar.Maximum = Math.Max(1, (int)Math.Ceiling(player.Duration.TotalSeconds));
			this.positionBar.SmallChange = 10;
			this.positionBar.LargeChange = 60;
			this.positionBar.Scroll += this.positionBar_Scroll;
			this.Controls.Add(this.playButton);
			this.Controls.Add(this.positionLabel);
			this.Controls.Add(this.positionBar);

			this.timer.Interval = 500;
			this.timer.Tick += this.timer_Tick;
			this.timer.Start();
			this.UpdateView();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.timer.Dispose();
			}
			base.Dispose(disposing);
		}

		private void playButton_Click(object sender, EventArgs e)
		{
			if (this.player.Playing)
				this.player.Pause();
			else
				this.player.Play();
			this.UpdateView();
		}

		private void positionBar_Scroll(object sender, EventArgs e)
		{
			// The bar value is whole seconds, so seeking always lands on a second boundary.
			this.player.Position = TimeSpan.FromSeconds(this.positionBar.Value);
			this.UpdateView();
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			this.UpdateView();
		}

		private void UpdateView()
		{
			var position = this.player.Position;
			var duration = this.player.Duration;
			// Clamping keeps the label from showing a position past the end.
			if (position > duration)
				position = duration;

			// つまみを動かしている間は、つまみの位置を上書きしない
			if (!this.positionBar.Capture)
				this.positionBar.Value = Math.Min(this.positionBar.Maximum, Math.Max(0, (int)position.TotalSeconds));
			this.playButton.Text = this.player.Playing ? "一時停止" : "再生";
			this.positionLabel.Text = FormatTime(position) + " / " + FormatTime(duration);
		}

		private static string FormatTime(TimeSpan time)
		{
			// TotalHours keeps hours beyond 24, e.g. 25 h 3 min 7 s shows as 25:03:07.
			return string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
		}
	}
}

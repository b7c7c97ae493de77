/*
 * A tool window that shows an image near the mouse cursor without taking focus. LoadImage reads a
 * local file, or reads the bytes from the WinInet cache and shows an alert image instead when
 * NgFilesDatabase matches them, or else loads the URL asynchronously. It then sizes and places the
 * window through UpdateLocation and shows it topmost without activating it. UpdateLocation runs
 * again on load, when an asynchronous load completes and when the timer sees the mouse move.
 * Deactivation or a right click hides the window and stops the timer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixrodor.Frontend.Properties;
using Ixrodor.Win32;

namespace Ixrodor.Frontend.Views
{
	public partial class ImageTip : Form
	{
		public ImageTip()
		{
			InitializeComponent();
		}

		void UpdateLocation()
		{
			// Fits the image within the saved maximum and the screen minus 24 pixels while keeping
			// its aspect ratio; for example, a 2000 by 1000 image with an 800 by 600 limit becomes
			// 800 by 400.
			var screen = Screen.FromPoint(Cursor.Position);

			var imageMax = Program.Preferences.ImageTipSettings.MaximumSize;
			var desktopMax = screen.Bounds.Size;
			desktopMax.Width -= 24;
			desktopMax.Height -= 24;

			imageMax.Width = Math.Min(imageMax.Width, desktopMax.Width);
			imageMax.Height = Math.Min(imageMax.Height, desktopMax.Height);

			// Adjust image size, aspect ratio.
			if (picture.Image != null)
			{
				float w = picture.Image.Width;
				float h = picture.Image.Height;
				if (w > imageMax.Width)
				{
					h = h * (imageMax.Width / w);
					w = imageMax.Width;
				}
				if (h > imageMax.Height)
				{
					w = w * (imageMax.Height / h);
					h = imageMax.Height;
				}
				imageMax.Width = (int)Math.Ceiling(w);
				imageMax.Height = (int)Math.Ceiling(h);
			}

			// The difference between the outer size and the client size is the border and caption,
			// which are added around the image area.
			Size wndsize = this.Size - this.ClientSize;
			wndsize.Width += imageMax.Width;
			wndsize.Height += imageMax.Height;

			// Adjust best position
			var pos = Cursor.Position;

			// Opens toward the larger side of the screen: 128 pixels to the right of the cursor on
			// the left half, otherwise the window's full width plus 128 pixels to the left, and
			// likewise 32 pixels vertically.
			if (pos.X - screen.Bounds.X < screen.Bounds.Width / 2)
				pos.X += 128;
			else
				pos.X -= 128 + wndsize.Width;
			if (pos.Y - screen.Bounds.Y < screen.Bounds.Height / 2)
				pos.Y += 32;
			else
				pos.Y -= 32 + wndsize.Height;

			// Clamps the window to stay 12 pixels inside the screen bounds.
			if (pos.X < screen.Bounds.X + 12)
				pos.X = screen.Bounds.X + 12;
			if (pos.Y < screen.Bounds.Y + 12)
				pos.Y = screen.Bounds.Y + 12;
			if (pos.X + wndsize.Width > screen.Bounds.Right - 12)
				pos.X = screen.Bounds.Right - 12 - wndsize.Width;
			if (pos.Y + wndsize.Height > screen.Bounds.Bottom - 12)
				pos.Y = screen.Bounds.Bottom - 12 - wndsize.Height;

			this.Bounds = new Rectangle(pos, wndsize);
		}

		private void ImageTip_Load(object sender, EventArgs e)
		{
			UpdateLocation();
		}

		public void LoadImage(string url)
		{
			// If the URL is the same ignoring case, loading is skipped; a visible tip stays as it
			// is, and a hidden one is placed and shown again.
			if (String.Equals(Url, url, StringComparison.InvariantCultureIgnoreCase))
			{
				if (Visible)
					return;
			}
			else
			{
				// Stops any pending asynchronous load before switching; failures while cancelling
				// are ignored.
				try { picture.CancelAsync(); }
				catch { }
				Url = url;
				picture.Invalidate();
				if (Url.StartsWith("file:///"))
				{
					// A local file ending in .gif returns here, before loading, placing or showing
					// the window.
					if (Url.ToString().ToLower().EndsWith(".gif"))
						return;
					try { picture.Load(Url.ToString()); }
					catch { picture.Image = picture.InitialImage; }
				}
				else
				{
					try
					{
						// Any failure, such as a missing cache entry or bytes that cannot be
						// decoded, falls through to the placeholder and an asynchronous download.
						byte[] data = WinInet.ReadUrlCacheData(url.ToString());
						if (NgFilesDatabase.IsMatch(data) != null)
							picture.Image = Ixrodor.Frontend.Properties.Resources.NgAlert;
						else
							picture.Image = Image.FromStream(new System.IO.MemoryStream(data, false));

					}
					catch
					{
						picture.Image = picture.InitialImage;
						picture.LoadAsync(url);
					}
				}
			}

			UpdateLocation();
			// Alt+F4が効かなくなるので注意
			User32.ShowWindow(this.Handle, User32.SW_SHOWNOACTIVATE);
			// HWND_TOPMOST with SWP_NOACTIVATE keeps the tip above other windows without taking
			// focus.
			User32.SetWindowPos(this.Handle, User32.HWND_TOPMOST, this.Left, this.Top, this.Width, this.Height, User32.SWP_NOACTIVATE);
		}

		private void picture_LoadCompleted(object sender, AsyncCompletedEventArgs e)
		{
			// A cancelled load skips placement, because a newer URL has already taken over.
			if (!e.Cancelled)
				UpdateLocation();
		}

		public string Url { get; private set; }

		private void ImageTip_ResizeEnd(object sender, EventArgs e)
		{
			// The size the user drags to becomes the maximum image size for later tips.
			Program.Preferences.ImageTipSettings.MaximumSize = ClientSize;
		}

		private void ImageTip_Deactivate(object sender, EventArgs e)
		{
			// Activates the owner before hiding, so focus goes back to it.
			if (Owner != null)
				Owner.Activate();
			Hide();
			timerTrackMouse.Stop();
		}

		Point lastMousePosition = Point.Empty;
		private void timerTrackMouse_Tick(object sender, EventArgs e)
		{
			// Moves the window only when the cursor has moved since the last tick.
			if (lastMousePosition != Cursor.Position)
			{
				lastMousePosition = Cursor.Position;
				UpdateLocation();
			}
		}

		private void picture_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
				ImageTip_Deactivate(sender, e);
		}
	}
}

/*
 * Base visual element of the overlay that turns incoming chat text into placed, rendered messages.
 * Receive chooses the normal or shrink font, measures the text, asks the subclass for a frame
 * while holding a lock on this, builds the message and adds it to the queue. LayoutSelf later
 * drains that queue into the subclass through AppendMessage, so writers and the layout pass share
 * only the locked queue. Message bitmaps come from a BitmapCache when CacheMessageCanvas is set;
 * otherwise they are created and then disposed. Both fonts stay null until RefreshFont runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixrodor.Frontend.Configuration.Settings.LiveStyles;
using Ixrodor.Frontend.Views.OverlayGdi.LiveDesigners;
using Ixrodor.Gfx;
using Ixrodor.Visualite;

namespace Ixrodor.Frontend
{
	abstract class LiveDesigner : Visualet
	{
		/// <summary>
		/// Owned by this designer and disposed in DisposeSelf.
		/// </summary>
		readonly BitmapCache surfacecache;

		public LiveDesigner(Device device)
		{
			surfacecache = new BitmapCache(device);
		}

		protected override void DisposeSelf()
		{
			surfacecache.Dispose();
			base.DisposeSelf();
		}

		/// <summary>
		/// Filled by Receive and emptied by LayoutSelf, both under lock(queue).
		/// </summary>
		readonly List<LiveMessage> queue = new List<LiveMessage>();
		readonly Random rnd = new Random();

		public TextFormat NormalFont { get { return normalFont; } }
		public TextFormat ShrinkFont { get { return shrinkFont; } }
		public abstract LiveStyleSettings Settings { get; }
	
		protected abstract DynamicFrame LocateMessage(string msg, ref Rectangle rect, bool keepAttention);
		protected abstract LiveMessage CreateMessage(Message message, string text, TextFormat font, DynamicFrame frame);
		protected abstract void AppendMessage(LiveMessage msg);
		
		/// <summary>
		/// Leasing and returning must see the same value: a leased bitmap returned with the flag
		/// off is disposed instead of going back to the cache, and a created bitmap returned with
		/// the flag on enters the cache.
		/// </summary>
		public bool CacheMessageCanvas { get; set; }
		protected readonly DynamicCanvas canvas = new DynamicCanvas();

		protected Canvas LeaseBitmap(int minWidth, int minHeight)
		{
			if (CacheMessageCanvas)
				return surfacecache.LeaseBitmap(minWidth, minHeight);
			else
				return surfacecache.CreateCompatibleBitmap(minWidth, minHeight);
		}

		public void ReturnBitmap(Canvas canvas)
		{
			if (CacheMessageCanvas)
				surfacecache.ReturnBitmap(canvas);
			else
				canvas.Dispose();
		}

		/// <summary>
		/// Reports the whole overlay as client area, so mouse input reaches ProcessMouseMessage.
		/// </summary>
		protected override int GetInteractionTypeAt(int x, int y)
		{
			return Ixrodor.Win32.User32.HTCLIENT;
		}

		public override bool ProcessMouseMessage(Form form, int x, int y, ref System.Windows.Forms.Message msg)
		{
			// TheWorld CTP Update.2010.1121
			// ドラッグ無効化問題への対応
			if (base.ProcessMouseMessage(form, x, y, ref msg))
				return true;

			// underlying window at mouse position.
			Point mouse = Cursor.Position;
			bool skipped = false;
			IntPtr pointed = Ixrodor.Win32.User32.WindowFromPoint(mouse.X, mouse.Y, hwnd =>
			{
				if (!Ixrodor.Win32.User32.IsWindowVisible(hwnd))
					return false;
				if (skipped == false)
				{
					skipped = true;
					return false;
				}
				return true;
			});
			if (pointed != IntPtr.Zero)
				return false;

			// TheWorld CTP Update.2010.1121
			// ドラッグ無効化問題への対応
			return false;
		}

		TextFormat normalFont;
		TextFormat shrinkFont;
		/// <summary>
		/// Old formats are disposed once the new ones are built, unless one is kept; if the
		/// preferred font fails, the default is used, and the shrink font is half the normal point
		/// size.
		/// </summary>
		public void RefreshFont(Device device, TextFormat defaultFont)
		{
			var oldNormal = normalFont;
			var oldShrink = shrinkFont;
			try
			{
				normalFont = Program.Preferences.OverlayWindow.Font.CreateFont(device, defaultFont);
			}
			catch
			{
				normalFont = defaultFont;
			}
			try
			{
				// Built from normalFont, which may already be defaultFont; for example, a 24-point
				// normal font gives a 12-point shrink font with the same family and weight.
				shrinkFont = device.CreateTextFormat(normalFont.FamilyName, normalFont.Weight, normalFont.SizeInPoints / 2);
			}
			catch
			{
				shrinkFont = defaultFont;
			}
			if (oldNormal != normalFont && oldNormal != shrinkFont)
				Utility.DisposeIfNotNull(oldNormal);
			// The check against oldNormal stops a second Dispose when both old fields held the
			// same object.
			if (oldShrink != normalFont && oldShrink != shrinkFont && oldShrink != oldNormal)
				Utility.DisposeIfNotNull(oldShrink);
		}

		public virtual void Receive(Message message, string s)
		{
			var font = LiveMessage.Condense(s, canvas) ? ShrinkFont : NormalFont;

			var rect = Rectangle.Empty;
			try
			{
				// A null font makes measuring fail, and the message is then dropped without
				// notice.
				rect.Size = LiveMessage.MeasureSize(s, font);
			}
			catch (NullReferenceException)
			{
				return;
			}

			DynamicFrame frame;
			// Serializes LocateMessage, which searches the shared canvas and adds the new frame to
			// it, so two messages cannot claim the same free space.
			lock (this)
			{
				// Own comments and replies to the user are passed as keepAttention, which
				// FlowDesigner uses to relax its overflow limit.
				frame = LocateMessage(s, ref rect, message.MyComment || message.ReplyForMe);
				if (frame == null)
					return;
			}

			LiveMessage msg = CreateMessage(message, s, font, frame);

			// Rendering in CreateMessage happens outside both locks; only adding the finished
			// message is guarded.
			lock (queue)
				queue.Add(msg);
		}

		/// <summary>
		/// 指定された時刻における子要素の並び順及び大きさを決めます。
		/// </summary>
		protected override bool LayoutSelf(Visualet mother, long time)
		{
			MoveTo(3, 3);
			// Insets by 3 pixels on the left and top; for example, an 800 by 600 parent gives 794
			// by 588 at (3, 3).
			SizeTo(mother.Width - 6, mother.Height - 12);
			lock (queue)
			{
				if (queue.Count > 0)
				{
					for (var i = 0; i < queue.Count; i++)
					{
						var msg = queue[i];
						AppendMessage(msg);
					}
					queue.Clear();
				}
			}
			return true;
		}

		protected Color GetMessageColor(Message message)
		{
			var color = HsiColorConverter.ToHsiColor(Program.Preferences.OverlayWindow.FontColor);
			if (Program.Preferences.OverlayWindow.Colorful)
				color.H = rnd.Next(0, 360);
			return color.ToRgbColor();
		}

		protected Color GetEdgeColor(Message message)
		{
			return Program.Preferences.OverlayWindow.FontEdgeColor;
		}

		/// <summary>
		/// Moves rect down by the height of each rectangle the canvas reports as overlapping at the
		/// current counter time, until nothing overlaps. It never moves up and has no lower limit,
		/// so rect can end below the visible area; for example, Y 0 with an overlap of height 20
		/// becomes Y 20, and the check runs again.
		/// </summary>
		protected static void LocateMessage(ref Rectangle rect, DynamicCanvas canvas)
		{
			// Searching empty rectangle.
			Rectangle? intersect;
			while (true)
			{
				intersect = canvas.IntersectsWith(rect, Win32.Kernel32.QueryPerformanceCounter());
				if (intersect == null)
					break;
				rect.Y = rect.Y + intersect.Value.Height;
			}
		}

	}
}

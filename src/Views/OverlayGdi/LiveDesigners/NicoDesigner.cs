/*
 * Flow-style designer for scrolling comments. Its frames are NicoFrame objects, the virtual window
 * always matches the designer's size, and a message that finds no free slot is given a random row.
 * Unless multi-line is enabled in the nico style, line breaks are removed before the base class
 * handles the text.
 */
using System;
using Ixrodor.Frontend.Configuration.Settings.LiveStyles;
using Ixrodor.Gfx;
using Ixrodor.Visualite;

namespace Ixrodor.Frontend.Views.OverlayGdi.LiveDesigners
{
	sealed class NicoDesigner : FlowDesigner
	{
		readonly Random rnd = new Random();
		public NicoDesigner(Device refsurface)
			: base(refsurface)
		{
		}

		public override LiveStyleSettings Settings
		{
			get { return Program.Preferences.OverlayWindow.NicoStyle; }
		}

		public override void Receive(Message message, string s)
		{
			if (!Program.Preferences.OverlayWindow.NicoStyle.MultiLine)
				s = s.Replace(Environment.NewLine, "");
			base.Receive(message, s);
		}

		protected override bool LocateOverflowingMessage(ConstraintLevel level, ref System.Drawing.Rectangle rect)
		{
			// Chooses a random row from 0 up to Height minus the message height, exclusive; for
			// example, Height 500 and a 40-pixel message give 0 to 459. Max keeps the range valid
			// for a message taller than the designer, which then gets row 0.
			rect.Y = rnd.Next(0, Math.Max(0, Height - rect.Height));
			int overlaps;
			switch (level)
			{
				case ConstraintLevel.Permissive:
					return true;
				case ConstraintLevel.Readable:
					overlaps = canvas.GetIntersectCount(rect, Win32.Kernel32.QueryPerformanceCounter());
					// Accepts the random row when at most two frames overlap it at the current
					// counter time.
					return overlaps <= 2;
				case ConstraintLevel.Liminary:
					return false;
				default:
					throw new InvalidOperationException();
			}
		}
		protected override DynamicFrame CreateFrame(string msg, System.Drawing.Rectangle rect)
		{
			var nico = new NicoFrame(canvas, rect, msg);
			canvas.Add(nico);
			return nico;
		}

		protected override LiveMessage CreateMessageImpl(string msg, bool myComment, bool replyForMe, DynamicFrame frame)
		{
			var maxSize = frame.MaxSize;
			Canvas surface = LeaseBitmap(maxSize.Width, maxSize.Height);
			var live = new NicoMessage(this, msg, myComment, replyForMe, surface, frame);
			return live;
		}

		protected override bool LayoutVirtualWindow(DrawContext context)
		{
			virtwnd.SizeTo(Width, Height);
			return base.LayoutVirtualWindow(context);
		}

	}
}

/*
 * Flow-style designer that stacks messages as bubble frames on the shared canvas and lets a
 * virtual window grow or shrink step by step to follow them. It reads the flow style settings,
 * leases each message's bitmap at its frame's maximum size, and decides by constraint level
 * whether a message below the bottom edge is still accepted.
 */
using System;
using Ixrodor.Frontend.Configuration.Settings.LiveStyles;
using Ixrodor.Gfx;
using Ixrodor.Visualite;

namespace Ixrodor.Frontend.Views.OverlayGdi.LiveDesigners
{
	class BubbleDesigner : FlowDesigner
	{
		public BubbleDesigner(Device refsurface)
			: base(refsurface)
		{
		}

		public override LiveStyleSettings Settings
		{
			get { return Program.Preferences.OverlayWindow.FlowStyle; }
		}

		protected override bool LocateOverflowingMessage(ConstraintLevel level, ref System.Drawing.Rectangle rect)
		{
			switch (level)
			{
				case ConstraintLevel.Permissive:
					return true;
				case ConstraintLevel.Readable:
					// Accepts overflow only while the bottom edge is above twice the designer's
					// height; for example, with Height 500 a bottom of 900 passes and 1000 fails.
					return rect.Bottom < Height * 2;
				case ConstraintLevel.Liminary:
					return false;
				default:
					throw new InvalidOperationException();
			}
		}

		protected override DynamicFrame CreateFrame(string msg, System.Drawing.Rectangle rect)
		{
			var bubble = new BubbleFrame(canvas, rect, msg);
			canvas.Add(bubble);
			return bubble;
		}

		protected override LiveMessage CreateMessageImpl(string msg, bool myComment, bool replyForMe, DynamicFrame frame)
		{
			var maxSize = frame.MaxSize;
			Canvas surface = LeaseBitmap(maxSize.Width, maxSize.Height);
			var live = new BubbleMessage(this, (BubbleFrame)frame, msg, myComment, replyForMe, surface);
			return live;
		}

		/// <summary>
		/// Closes 1/8 of the gap between the lowest child and the virtual window's height each pass
		/// when it is growing, and 1/24 when it is shrinking. For example, a gap of 50 gives (50 +
		/// 7) / 8 = 7, a gap of 0 gives -23 / 24 = 0, and a gap of -24 gives -47 / 24 = -1, because
		/// integer division truncates toward zero.
		/// </summary>
		protected override bool LayoutVirtualWindow(DrawContext context)
		{
			int maxy = 0;
			for (int i = 0; i < virtwnd.ChildCount; i++)
			{
				Visualet vse = virtwnd.GetChildAt(i);
				maxy = Math.Max(maxy, vse.Y1);
			}

			maxy = Math.Max(maxy, Height);
			maxy -= virtwnd.Height;

			// 溜まっている時は処理を間引く
			if (maxy > 0)
			{
				maxy += 7;
				maxy /= 8;
			}
			// 処理がすくない時はゆっくり
			else
			{
				maxy -= 23;
				maxy /= 24;
			}
			virtwnd.SizeTo(Width, virtwnd.Height + maxy);
			return base.LayoutVirtualWindow(context);
		}

	}
}

/*
 * Shared base for designers that place each message in a frame on the canvas and keep the rendered
 * messages as children of a virtual window. LocateMessage finds a free vertical slot with a
 * margin, lets the subclass decide when the slot falls below the bottom edge, and has the subclass
 * create the frame. CreateMessage renders the message with its colours, and AppendMessage hands it
 * to the virtual window, whose children LayoutSelf lays out, removing those that are no longer
 * visible. Draw compresses the content vertically when the virtual window is taller than the
 * designer.
 */
using System;
using System.Drawing;
using Ixrodor.Frontend.Configuration.Settings.LiveStyles;
using Ixrodor.Gfx;
using Ixrodor.Visualite;

namespace Ixrodor.Frontend.Views.OverlayGdi.LiveDesigners
{
	abstract class FlowDesigner : LiveDesigner
	{
		protected readonly Visualet virtwnd = new Visualet();

		public FlowDesigner(Device refsurface)
			: base(refsurface)
		{
		}

		protected override void DisposeSelf()
		{
			virtwnd.Dispose();
			base.DisposeSelf();
		}

		protected override DynamicFrame LocateMessage(string msg, ref Rectangle rect, bool keepAttention)
		{
			// margin above and below the message
			var distance = (int)(NormalFont.Height * Settings.Distance / 100f);

			// Searches with a rectangle widened by the margin on both sides, then moves back by
			// the margin so the message itself sits between the gaps.
			var scanrect = rect;
			scanrect.Y -= distance;
			scanrect.Height += distance * 2;

			LocateMessage(ref scanrect, canvas);
			rect.Y = scanrect.Y + distance;

			// Searching overflowing position.
			if (rect.Bottom > Height)
			{
				var constraint = Program.Preferences.OverlayWindow.ConstraintLevel;
				// Own comments and replies are never dropped for lack of space.
				if (keepAttention)
					constraint = ConstraintLevel.Permissive;
				// The subclass may move rect; false returns null, and Receive then drops the
				// message.
				if (!LocateOverflowingMessage(constraint, ref rect))
					return null;
			}

			DynamicFrame frame = CreateFrame(msg, rect);
			return frame;
		}

		protected abstract DynamicFrame CreateFrame(string msg, Rectangle rect);
		protected abstract bool LocateOverflowingMessage(ConstraintLevel level, ref Rectangle rect);

		protected sealed override LiveMessage CreateMessage(Message message, string msg, TextFormat font, DynamicFrame frame)
		{
			LiveMessage live = CreateMessageImpl(msg, message.MyComment, message.ReplyForMe, frame);
			Color fontColor = GetMessageColor(message);
			Color edgeColor = GetEdgeColor(message);
			live.Render(font, fontColor, edgeColor);
			return live;
		}

		protected abstract LiveMessage CreateMessageImpl(string msg, bool myComment, bool replyForMe, DynamicFrame frame);

		protected override void BindSurface(Device device, Canvas canvas, Surface surface)
		{
			base.BindSurface(device, canvas, surface);
			virtwnd.Bind(device, canvas, surface);
		}

		protected override void AppendMessage(LiveMessage msg)
		{
			virtwnd.EnqueueChild(0, msg);
		}

		public sealed override bool LayoutSelf(DrawContext context)
		{
			base.LayoutSelf(context);
			virtwnd.AcceptNewChildren(context.Device, context.Canvas, context.Surface);

			return LayoutVirtualWindow(context);
		}

		protected virtual bool LayoutVirtualWindow(DrawContext context)
		{
			for (int i = 0; i < virtwnd.ChildCount; i++)
			{
				LiveMessage msg = (LiveMessage)virtwnd.GetChildAt(i);
				if (msg == null)
					break; // child removed.
				bool visible = msg.LayoutSelf(context);
				if (!visible)
				{
					virtwnd.RemoveChild(msg);
					msg.Dispose();
					// Without stepping back, the child that moved into index i would be skipped in
					// this pass.
					i--; // the next child now stands at i
				}
			}
			return true;
		}

		protected override void Draw(DrawContext context)
		{
			// For example, Height 500 over a virtual height of 1000 gives 0.5; Min keeps the scale
			// at or below 1, so content is never enlarged.
			float scale = (float)Height / virtwnd.Height;
			scale = Math.Min(1, scale);

			for (int i = 0; i < virtwnd.ChildCount; i++)
			{
				LiveMessage msg = (LiveMessage)virtwnd.GetChildAt(i);
				if (msg == null)
					break; // child removed.
				context.Context.ResetTransform();
				// The scale is set before the translation, so each message's offset is scaled
				// together with its content; the transform is reset for each child so offsets do
				// not add up.
				context.Context.ScaleTransform(1, scale);
				context.Context.TranslateTransform(msg.X, msg.Y);
				msg.DrawInContext(context);
			}
		}

	}
}

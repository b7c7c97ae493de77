/*
 * Draws one comment of the bubble view style. Position and size come from its BubbleFrame at each
 * layout time, and the comment fades out over the frame's progress, scaled again by the overlay's
 * transparency setting. Disposing it removes the frame from its canvas.
 */
namespace Ixrodor.Frontend.Views.OverlayGdi.LiveDesigners
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using Ixrodor.Gfx;
	using Ixrodor.Visualite;

	sealed class BubbleMessage: LiveMessage
	{
		private static readonly ImageAttributes ia;
		private static readonly ColorMatrix cm;

		private readonly BubbleFrame frame;

		static BubbleMessage()
		{
			ia = new ImageAttributes();
			cm = new ColorMatrix();
			cm.Matrix00 = 1.0f;
			cm.Matrix11 = 1.0f;
			cm.Matrix22 = 1.0f;
			cm.Matrix33 = 1.0f;
			cm.Matrix44 = 1.0f;
		}

		public BubbleMessage( BubbleDesigner designer, BubbleFrame frame, string msg, bool myComment, bool replyForMe, Canvas surface )
			: base( designer, msg, myComment, replyForMe, surface )
		{
			this.frame = frame;
		}

		/// <summary>
		/// The frame is taken off its canvas before base disposal.
		/// </summary>
		protected override void DisposeSelf()
		{
			this.frame.canvas.Remove( this.frame );

			base.DisposeSelf();
		}

		/// <summary>
		/// The width is clamped to the parent visualet. Returns false when the frame reports a zero
		/// width or height at this time.
		/// </summary>
		protected override bool LayoutSelf( Visualet mother, long time )
		{
			Rectangle src = this.frame.GetLocation( time );
			this.MoveTo( src.X, src.Y );
			this.SizeTo( Math.Min( mother.Width, src.Width ), src.Height );
			return src.Width > 0 && src.Height > 0;
		}

		protected override void Draw( DrawContext context )
		{
			Context drawContext = context.Context;
			long time = context.Time;

			if ( base.Texture == null )
				return;

			Rectangle srcRect = new Rectangle( Point.Empty, base.ImageSize );
			Rectangle dstRect = new Rectangle( Point.Empty, base.Size );

			// The width is clamped to the texture's width so the image is never stretched wider.
			if ( dstRect.Width > srcRect.Width )
				dstRect.Width = srcRect.Width;

			// With alpha off, the texture is drawn without fading.
			if ( !context.Alpha ) {
				drawContext.DrawImage(
					base.Texture, dstRect,
					srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height,
					GraphicsUnit.Pixel
				);
				return;
			}

			float progress = (float) this.frame.GetProgress( time );
			// At progress 0.5, alpha is 1 - 0.125 = 0.875. With Transparency 20 the next line
			// scales it by 0.8, giving 0.7.
			float alpha = 1.0f - progress * progress * progress;		// 1.0f - t^3
			alpha *= 1.0f - ( Program.Preferences.OverlayWindow.Transparency ) / 100.0f;

			drawContext.DrawImage(
				base.Texture, dstRect,
				srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height,
				GraphicsUnit.Pixel,
				alpha
			);
		}
	}
}

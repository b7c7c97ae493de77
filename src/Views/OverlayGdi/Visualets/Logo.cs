/*
 * Visualet that fills its parent and draws a logo string centred on a white background for 30
 * frames. It drops into place during the first quarter, rests, then sinks in the last quarter.
 * tick counts Draw calls, and layout keeps the visualet alive until tick passes TICK_MAX.
 */
using Ixrodor.Gfx;
using System.Drawing;
using Ixrodor.Visualite;

namespace Ixrodor.Frontend.Views.OverlayGdi.Visualets
{
	sealed class Logo : Visualet
	{
		const int TICK_MAX = 30;
		int tick = 0;
		static readonly Font logofont = new Font( "Impact", 42 );
		protected override bool LayoutSelf( Visualet mother, long time )
		{
			this.MoveTo( 0, 0 );
			this.SizeTo( mother.Width, mother.Height );
			// Layout stays true through tick 30, while Draw already stops drawing at 30.
			return this.tick <= Logo.TICK_MAX;
		}
		protected override void Draw( DrawContext context )
		{
			if ( this.tick >= TICK_MAX )
				return;

			var d = context.Context;

			var text = "Ixrodor（・∀・）";
			var format = context.Device.CreateTextFormat( "Impact", Ixrodor.Gfx.FontWeight.BOLD, 42 );
			var size = format.MeasureText( text );

			float prg = (float) this.tick / TICK_MAX;

			using ( var background = context.Surface.CreateBrush( 1, 1, 1, 1 ) )
				d.FillRectangle( background, new Rectangle( Point.Empty, this.Size ) );

			int h = 0;
			int s = 0;
			float offsetX = 0;
			float offsetY = 0;

			// Example: tick 3 gives prg 0.1, then 0.4, then 0.6, so offsetY = -8 × 0.36 = -2.88.
			if ( prg < 0.25f )
			{
				prg /= 0.25f;
				prg = 1 - prg;
				offsetY = -8.0f * prg * prg;
			}
			else if ( prg < 0.75f )
			{
				offsetY = 0;
			}
			else
			{
				// Example: tick 27 gives 0.9, then 0.6, then 0.36; offsetY is 2.88 truncated to 2.
				prg -= 0.75f;
				prg /= 0.25f;
				prg = prg * prg;
				offsetY = (int) (8.0f * prg);
			}

			Color textColor = HsiColor.FromAhsi( h, s, 32 ).ToRgbColor();
			using ( var fg = context.Surface.CreateBrush( textColor ) )
				d.DrawString( text, format, fg,
					(this.Width - size.Width) / 2 + offsetX,
					(this.Height - size.Height) / 2 + offsetY );
			// The text format is created and disposed again on every frame.
			format.Dispose();

			this.tick++;
		}
	}
}

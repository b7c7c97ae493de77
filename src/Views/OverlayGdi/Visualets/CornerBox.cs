/*
 * Draws a 64-pixel corner grip centred on a corner point and lets the user drag the window by it.
 * The sign of each constructor coordinate picks the corner. LayoutSelf places the box at 0 for a
 * negative value, otherwise at the mother's X1 or Y1, and offsets it by half its size. BindSurface
 * rebuilds the texture for each new surface. Draw shows the image only while the cursor is near,
 * and GetInteractionTypeAt makes a diamond around the centre act as a caption.
 */
using System;
using System.Drawing;

namespace Ixrodor.Frontend.Views.OverlayGdi.Visualets
{
	using Ixrodor.Gfx;
	using Ixrodor.Visualite;

	internal sealed class CornerBox : Visualet
	{
		private static readonly Bitmap CORNER_IMAGE = Ixrodor.Frontend.Properties.Resources.OverlayCorner;
		private const int CORNER_SIZE = 32;

		private readonly int posx, posy;
		private Texture texCorner;

		public CornerBox(int posx, int posy)
		{
			// Only the sign of each coordinate is used later, so zero is rejected because it names
			// no corner.
			if (posx == 0 || posy == 0)
				throw new ArgumentException();

			this.posx = posx;
			this.posy = posy;
		}

		#region Visualet 実装

		protected override void DisposeSelf()
		{
			// Binding null surfaces disposes the corner texture before the base cleanup runs.
			this.BindSurface(null, null, null);
			base.DisposeSelf();
		}

		protected override int GetInteractionTypeAt(int x, int y)
		{
			int dx = Math.Abs(x - Width/2);
			int dy = Math.Abs(y - Height/2);

			// The diamond is where dx + dy ≤ 32. For example, (40,40) gives 8 + 8 = 16, so it
			// drags the window.
			if (dx + dy <= CORNER_SIZE) {
				return HTCAPTION;
			}

			return base.GetInteractionTypeAt(x, y);
		}

		protected override void BindSurface(Device device, Canvas canvas, Surface surface)
		{
			Utility.DisposeIfNotNull(this.texCorner);
			this.texCorner = null;

			base.BindSurface(device, canvas, surface);

			if (surface != null) {
				this.texCorner = surface.CreateTexture(CORNER_IMAGE);
			}
		}

		protected override bool LayoutSelf(Ixrodor.Visualite.Visualet mother, long time)
		{
			this.SizeTo(64, 64);

			int posx = (this.posx < 0) ? (0) : (mother.X1);
			int posy = (this.posy < 0) ? (0) : (mother.Y1);
			// Subtracting 32 centres the 64-pixel box on the chosen point; a negative posx puts
			// the box at x = -32.
			posx -= CORNER_SIZE;
			posy -= CORNER_SIZE;

			this.MoveTo(posx, posy);
			return true;
		}

		private bool IsCursorAround(Point pos)
		{
			int dx = pos.X - this.Width / 2;
			int dy = pos.Y - this.Height / 2;
			// The image is drawn within 64 pixels of the centre (64² = 4096). For example, a
			// cursor at (80,32) gives 48² = 2304, so it is drawn.
			return dx * dx + dy * dy < 4096;
		}

		protected override void Draw(Context g, Point cursorpos, long time)
		{
			if (!this.IsCursorAround(cursorpos)) {
				return;
			}

			Rectangle rect = new Rectangle(0, 0, 64, 64);
			Rectangle srcRect = new Rectangle(0, 0, 64, 64);
			g.DrawTexture(this.texCorner, rect, srcRect, 1.0f);
		}

		#endregion
	}
}

using System.Drawing;
using Ixrodor.Gfx;
using Ixrodor.Visualite;
using Ixrodor.Win32;

namespace Ixrodor.Frontend.Views.OverlayGdi.Visualets
{
	/// <summary>
	/// Draws the overlay window's frame while the cursor is over the window. The frame is the
	/// only opaque part of an otherwise empty window, so its edges also take the resize hits.
	/// Its visibility turns on the delay graph and the thread status too.
	/// </summary>
	internal sealed class Borders : Visualet
	{
		// 枠の太さ (画素)
		private const int EDGE = 6;

		private readonly Motherlet mother;
		private bool visible;
		private Gfx.Brush brushEdge;

		public event VisibleChangedHandler VisibleChanged;

		public Borders(Motherlet mother)
		{
			this.mother = mother;
		}

		/// <summary>
		/// True while the cursor is inside the overlay window.
		/// </summary>
		public bool Visible
		{
			get { return this.visible; }
		}

		protected override void DisposeSelf()
		{
			this.BindSurface(null, null, null);
		}

		protected override void BindSurface(Device device, Canvas canvas, Surface surface)
		{
			Utility.DisposeIfNotNull(this.brushEdge);
			this.brushEdge = null;

			if (surface != null) {
				this.brushEdge = surface.CreateBrush(Color.FromArgb(160, Color.DimGray));
			}
		}

		/// <summary>
		/// Covers the whole mother and follows the cursor, which the layout pass gives in the
		/// mother's coordinates; VisibleChanged is raised on the animator thread.
		/// </summary>
		public override bool LayoutSelf(DrawContext context)
		{
			this.MoveTo(0, 0);
			this.SizeTo(this.mother.Width, this.mother.Height);

			bool inside = this.ContentBox.Contains(context.CursorPos);
			if (inside != this.visible) {
				this.visible = inside;
				var handler = this.VisibleChanged;
				if (handler != null) {
					handler(this, inside);
				}
			}
			return true;
		}

		protected override void Draw(Context g, Point cursorpos, long time)
		{
			if (!this.visible || this.brushEdge == null) {
				return;
			}

			g.FillRectangle(this.brushEdge, new Rectangle(0, 0, this.Width, EDGE));
			g.FillRectangle(this.brushEdge, new Rectangle(0, this.Height - EDGE, this.Width, EDGE));
			g.FillRectangle(this.brushEdge, new Rectangle(0, EDGE, EDGE, this.Height - EDGE * 2));
			g.FillRectangle(this.brushEdge, new Rectangle(this.Width - EDGE, EDGE, EDGE, this.Height - EDGE * 2));
		}

		/// <summary>
		/// The edges size the window (corners both ways); elsewhere the children below decide.
		/// </summary>
		protected override int GetInteractionTypeAt(int x, int y)
		{
			if (!this.visible) {
				return 0;
			}

			bool left = x < EDGE, right = x >= this.Width - EDGE;
			bool top = y < EDGE, bottom = y >= this.Height - EDGE;
			if (top) {
				return left ? User32.HTTOPLEFT : right ? User32.HTTOPRIGHT : User32.HTTOP;
			}
			if (bottom) {
				return left ? User32.HTBOTTOMLEFT : right ? User32.HTBOTTOMRIGHT : User32.HTBOTTOM;
			}
			if (left) {
				return User32.HTLEFT;
			}
			if (right) {
				return User32.HTRIGHT;
			}
			return 0;
		}
	}
}

/*
 * Root visualet of the overlay that creates its child visualets and clears the drawing context on
 * each Draw.
 */
namespace Ixrodor.Frontend.Views.OverlayGdi.Visualets
{
	using Ixrodor.Gfx;
	using System.Windows.Forms;
	using Ixrodor.Visualite;

	/// <summary>
	/// オーバーレイウィンドウの描画を統括します
	/// </summary>
	sealed class Motherlet : Visualet
	{
		public bool HasFocus;
		public bool AlwaysOnTop;

		public event VisibleChangedHandler BorderVisibleChanged;

		/// <summary>
		/// Adds all children; Borders is created ahead of DelayGraph and Status because both
		/// constructors take it.
		/// </summary>
		public void Initialize(DataManager manager, DataScheduler scheduler, IWin32Window owner)
		{
			this.AddChild(-15, new UrlImage(manager, owner));
			this.AddChild(-10, new AsciiArt(manager));

			this.AddChild(10, new ControlBox(this));

			// 四隅の感嘆符
			this.AddChild(20, new CornerBox(-1, -1));
			this.AddChild(20, new CornerBox(-1, +1));
			this.AddChild(20, new CornerBox(+1, -1));
			this.AddChild(20, new CornerBox(+1, +1));

			this.AddChild(29, new Warnings(manager));
			this.AddChild(40, new Logo());
			var borders = new Borders(this);
			this.AddChild(30, borders);
			this.AddChild(5, new DelayGraph(scheduler, borders));
			this.AddChild(25, new Status(manager.ChannelManager, borders));

			// Re-raises the Borders visibility change as BorderVisibleChanged, with the Motherlet
			// as the sender; the null check skips this when nobody has subscribed.
			borders.VisibleChanged += (sender, visible) =>
				{
					if (this.BorderVisibleChanged != null)
						this.BorderVisibleChanged(this, visible);
				};
		}

		protected override void Draw(DrawContext context)
		{
			context.Context.Clear();
		}
	}

}

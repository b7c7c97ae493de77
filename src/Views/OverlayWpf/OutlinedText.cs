using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ixrodor.Frontend.Views.OverlayWpf
{
	/// <summary>
	/// Shows a text already rasterised with its outline (OverlayWnd renders it off the UI
	/// thread); the bitmap is drawn at the element's top left in its own size.
	/// </summary>
	public class OutlinedText : FrameworkElement
	{
		public RenderTargetBitmap renderedImage;

		protected override void OnRender( DrawingContext drawingContext )
		{
			if ( this.renderedImage == null )
				return;

			drawingContext.DrawImage( this.renderedImage,
				new Rect( 0, 0, this.renderedImage.Width, this.renderedImage.Height ) );
		}
	}
}

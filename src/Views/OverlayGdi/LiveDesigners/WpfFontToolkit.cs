/*
 * Renders overlay text with WPF and hands the pixels to GDI+. CreateFont returns a Typeface,
 * CreateCanvas returns a RenderTargetBitmap, DrawText renders outlined text onto that canvas, and
 * BitBlt copies the canvas into a System.Drawing bitmap. The canvas and font objects passed back
 * in must come from this class, because they are cast straight to the WPF types.
 */
using System.Drawing;
using System.Windows.Media;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Media.Imaging;
using System.Globalization;
using System.Windows.Media.Effects;
using System.Windows;
using Ixrodor.Frontend.Configuration;
using Color = System.Windows.Media.Color;
using FontStyle = System.Windows.FontStyle;
using FontFamily = System.Windows.Media.FontFamily;
using Point = System.Windows.Point;
using Pen = System.Windows.Media.Pen;
using Brushes = System.Windows.Media.Brushes;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace Ixrodor.Frontend.Views.OverlayGdi.LiveDesigners
{
	public class WpfFontToolkit : FontToolkit
	{
		/// <summary>
		/// Ignores fontdesc: every call returns the same fixed family with normal style and
		/// extra-bold weight.
		/// </summary>
		public override object CreateFont(FontSettings fontdesc)
		{
			FontStyle fontstyle = FontStyles.Normal;
			FontWeight weight = FontWeights.ExtraBold;
			FontFamily family = new FontFamily("ＭＳ Ｐゴシック");
			
			return new Typeface(family, fontstyle, weight, FontStretches.Normal);
		}

		public override object CreateCanvas(int width, int height)
		{
			// At 96 DPI one WPF unit equals one pixel. Premultiplied Pbgra32 matches the
			// Format32bppPArgb layout that BitBlt locks.
			return new RenderTargetBitmap(
				width, height,
				96, 96,
				PixelFormats.Pbgra32);
		}

		/// <summary>
		/// Colour comes from OverlayWindow.FontColor and size from OverlayWindow.Font.Size. The
		/// text is filled first and its outline geometry is then stroked with a 1-pixel black pen,
		/// both at the origin, and Render adds the result onto whatever the canvas already holds.
		/// </summary>
		public override void DrawText(object canvas, object font, string text)
		{
			var pref = Program.Preferences;
			var fontTone = pref.OverlayWindow.FontColor;
			var brush = new SolidColorBrush(Color.FromArgb(fontTone.A, fontTone.R, fontTone.G, fontTone.B));
			var formatext = new FormattedText(text, CultureInfo.CurrentUICulture,
				FlowDirection.LeftToRight, (Typeface) font,
				Program.Preferences.OverlayWindow.Font.Size, brush);
			var geometry = formatext.BuildGeometry(new Point(0, 0));
			var visual = new DrawingVisual();
			using (var context = visual.RenderOpen()) {
				var pen = new Pen(Brushes.Black, 1.0);
				context.DrawText(formatext, new Point(0, 0));
				context.DrawGeometry(null, pen, geometry);
			}

			var renderTargetBitmap = (RenderTargetBitmap) canvas;
			renderTargetBitmap.Render(visual);
		}

		public override void BitBlt(object canvas, Bitmap surface)
		{
			var renderTargetBitmap = (RenderTargetBitmap) canvas;
			var bitmapFrame = BitmapFrame.Create(renderTargetBitmap);

			var region = new System.Drawing.Rectangle(System.Drawing.Point.Empty, surface.Size);
			var bmplock = surface.LockBits(region, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
			// Int32Rect.Empty copies the whole frame into the locked surface buffer, whose size is
			// stride times height.
			bitmapFrame.CopyPixels(Int32Rect.Empty, bmplock.Scan0, bmplock.Stride * bmplock.Height, bmplock.Stride);
			surface.UnlockBits(bmplock);
		}
	}
}

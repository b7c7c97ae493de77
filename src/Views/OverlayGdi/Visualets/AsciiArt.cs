/*
 * Shows comments recognized as ASCII art on the overlay, one at a time, fading in and out. Comment
 * events enqueue line arrays under a lock. LayoutSelf dequeues one whenever no texture is cached,
 * renders it into an offscreen 640x640 canvas, and sizes and aligns the result within the parent.
 * Draw paints it with an alpha based on elapsed time and disposes the texture when its time runs
 * out, which lets the next queued art be picked up. BindSurface releases and recreates the device
 * resources, and DisposeSelf calls it with nulls to release them.
 */
using System;
using System.Collections.Generic;
using Ixrodor.Frontend.Properties;
using Ixrodor.Gfx;
using Ixrodor.Visualite;
using Ixrodor.Win32;
using Rectangle = System.Drawing.Rectangle;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace Ixrodor.Frontend.Views.OverlayGdi.Visualets
{
	sealed class AsciiArt : Visualet
	{
		const int CACHE_WIDTH = 640;
		const int CACHE_HEIGHT = 640;

		public AsciiArt(DataManager manager)
		{
			this.manager = manager;
			this.manager.OnReceiveComment += manager_OnReceiveComment;
		}

		readonly DataManager manager;
		readonly Queue<string[]> asciiarts = new Queue<string[]>();
		readonly System.Drawing.Bitmap backgroundImage = Resources.AsciiArtBackground;

		Ixrodor.Gfx.TextFormat aatf;
		Texture cachedbg;
		Canvas cachedimg;
		Texture cachedtex;
		Size imagesize;
		long imagetime;

		protected override void DisposeSelf()
		{
			this.manager.OnReceiveComment -= manager_OnReceiveComment;
			this.BindSurface(null, null, null);
			this.backgroundImage.Dispose();
		}

		private void manager_OnReceiveComment(ArticleKey articleKey, Comment comment)
		{
			if (!Program.Preferences.OverlayWindow.ShowAsciiArt)
				return;

			if (!comment.Type.IsWritten())
				return;

			this.ProcessComment(comment);
		}

		private void ProcessComment(Comment comment)
		{
			// Body holds the comment's lines; comments with no more lines than MaxNumberOfLines
			// are ignored whatever their content.
			if (comment.Body.Length <= Program.Preferences.OverlayWindow.MaxNumberOfLines)
				return;

			if (BbsUtility.IsAsciiArt(comment.Body))
				this.ReceiveAsciiArt(comment);
		}

		private void ReceiveAsciiArt(Comment comment)
		{
			lock (this.asciiarts)
			{
				// Art is refused only once Count exceeds the limit, so with a limit of 3 up to 4
				// items can wait; further art is dropped.
				if (this.asciiarts.Count > Program.Preferences.OverlayWindow.LimitOfQueuedAsciiArt)
					return;

				this.asciiarts.Enqueue(comment.Body);
			}
		}

		/// <summary>
		/// Frees the text format, background texture, shown texture and canvas, then recreates all
		/// but the shown texture when a surface is given; the next LayoutSelf rebuilds that texture
		/// from the queue.
		/// </summary>
		protected override void BindSurface(Device device, Canvas canvas, Surface surface)
		{
			Utility.DisposeIfNotNull(this.aatf);
			Utility.DisposeIfNotNull(this.cachedbg);
			Utility.DisposeIfNotNull(this.cachedtex);
			Utility.DisposeIfNotNull(this.cachedimg);

			this.aatf = null;
			this.cachedbg = null;
			this.cachedtex = null;
			this.cachedimg = null;

			base.BindSurface(device, canvas, surface);

			if (surface != null)
			{
				this.aatf = device.CreateTextFormat("ＭＳ Ｐゴシック", FontWeight.Normal, 12f);
				this.cachedbg = surface.CreateTexture(this.backgroundImage);
				this.cachedimg = device.CreateCanvas(AsciiArt.CACHE_WIDTH, AsciiArt.CACHE_HEIGHT);
			}
		}

		public override bool LayoutSelf(DrawContext context)
		{
			if (this.cachedtex == null)
			{
				string[] msg = this.asciiarts.DequeueLocked();
				// A null result means nothing is queued, so there is nothing to lay out.
				if (msg == null) return true;

				this.UpdateAsciiArtTexture(context, msg, Program.Preferences.OverlayWindow.AsciiArtBackgroundEnabled);
			}

			float w = Math.Min(this.imagesize.Width, this.Parent.Width);
			float h = Math.Min(this.imagesize.Height, this.Parent.Height);
			if (w <= 0 || h <= 0) return true;

			// Scales down to fit the parent, keeping the aspect ratio and never enlarging: a
			// 400x300 image in a 200x600 parent gives ratio 0.5 and a size of 200x150.
			float ratio = Math.Min(w / this.imagesize.Width, h / this.imagesize.Height);
			this.SizeTo(
				(int)(this.imagesize.Width * ratio),
				(int)(this.imagesize.Height * ratio));

			var newloc = Program.Preferences.OverlayWindow.AsciiArtAlignment.GetLocation(
                this.Parent.Size, this.Size);

			this.MoveTo(newloc.X, newloc.Y);

			return true;
		}

		private void UpdateAsciiArtTexture(DrawContext context, string[] msg, bool useDropShadow)
		{
			Device device = context.Device;
			Surface surface = context.Surface;

			//-- 描画領域計算

			int maxw = AsciiArt.CACHE_WIDTH;
			int maxh = AsciiArt.CACHE_HEIGHT;
			// The background frame takes 32 pixels on each side, leaving 576x576 for the text.
			if (useDropShadow)
			{
				maxw -= 64;
				maxh -= 64;
			}

			//-- 描画

			string text = string.Join(Environment.NewLine, msg);
			Size size = Ixrodor.Frontend.Views.OverlayGdi.LiveDesigners.LiveMessage.MeasureSize(text, this.aatf, 1.0f);
			int w = size.Width;
			int h = size.Height;

			if (w > maxw)
			{
				// Shrinks proportionally in integer math: text measuring 800x300 against a 576
				// limit becomes 576x216.
				h = h * maxw / w;
				w = maxw;
			}

			if (h > maxh)
			{
				w = w * maxh / h;
				h = maxh;
			}

			int wi = w;
			int hi = h;

			using (Surface canvsurface = this.cachedimg.CreateSurface())
			using (Context canvasContext = canvsurface.BeginDraw())
			{
				canvasContext.AsciiArtCompatible = true;
				canvasContext.Clear();
				if (useDropShadow)
				{
					wi += 64;
					hi += 64;
					Rectangle rs = new Rectangle(0, 0, this.cachedbg.Width, this.cachedbg.Height);
					Rectangle rt = new Rectangle(0, 0, wi, hi);
					// The background is stretched over the text area plus its frame; its opacity
					// preference is a percentage.
					float alpha = Program.Preferences.OverlayWindow.AsciiArtBackgroundAlpha / 100.0f;
					canvasContext.DrawTexture(this.cachedbg, rs, rt, alpha);
					canvasContext.TranslateTransform(32, 32);
				}

				// Scales the drawing so that text measured at full size fits into the w by h
				// computed above.
				canvasContext.ScaleTransform((float)w / size.Width, (float)h / size.Height);

				Brush fore;
				Brush back;
				if (Program.Preferences.OverlayWindow.AsciiArtBlackGlyph)
				{
					fore = surface.Toolkit.BlackBrush;
					back = surface.Toolkit.WhiteBrush;
				}
				else
				{
					fore = surface.Toolkit.WhiteBrush;
					back = surface.Toolkit.DGrayBrush;
				}
				canvasContext.DrawEdgedText(text, this.aatf, fore, back, 1.0f, 1.0f, 1.0f);
			}

			this.cachedtex = surface.CreateTexture(this.cachedimg);
			// Only the drawn part of the canvas is shown, because Draw takes its source rectangle
			// from imagesize; imagetime starts the display period.
			this.imagesize = new Size(wi, hi);
			this.imagetime = context.Time;
		}

		protected override void Draw(DrawContext context)
		{
			if (this.cachedtex == null) return;

			// Once progress reaches zero the texture is dropped, so the next LayoutSelf dequeues
			// the next art.
			double progress = this.GetProgress(context.Time);
			if (progress <= 0)
			{
				Utility.DisposeIfNotNull(this.cachedtex);
				this.cachedtex = null;
				return;
			}

			float alpha = AsciiArt.GetImageAlpha(context, progress);

			int w = this.imagesize.Width;
			int h = this.imagesize.Height;

            context.Context.DrawImage(this.cachedtex,
					this.ContentBox/* Target */,
					0, 0, w, h, System.Drawing.GraphicsUnit.Pixel, alpha);
		}

		private double GetProgress(long time)
		{
			// Duration in performance-counter ticks; progress falls from 1 at imagetime to 0 at
			// the end and stays at 0 after that.
			long duration = Kernel32.PerformanceFrequency
				* Program.Preferences.OverlayWindow.TimeToShowAsciiArt;
			long endTime = this.imagetime + duration;
			return Math.Max(0.0, (double)(endTime - time) / duration);
		}

		private static float GetImageAlpha(
			DrawContext context,
			double progress)
		{
			// Without an alpha-capable context and with the background off, the art stays fully
			// opaque for its whole time.
			if (!context.Alpha && !Program.Preferences.OverlayWindow.AsciiArtBackgroundEnabled)
				return 1.0f;

			// The first 5% of the period fades in along a half cosine: progress 1.0 gives alpha 0,
			// and 0.95 gives 1.
			if (progress >= 0.95)
			{
				double ramp = (progress - 0.95) / 0.05;
				ramp = (Math.Cos(ramp * Math.PI) + 1) / 2;
				return (float)ramp * 1.0f;
			}

			if (progress >= 0.1)
				return 1.0f;

			// The last 10% fades out quadratically: progress 0.05 gives p = 0.25 and alpha 0.75,
			// and progress 0 gives alpha 0.
			double p = (progress - 0.0) / 0.1;
			p = 1.0 - p;
			p *= p;
			return (float)((1.0 - p) * 1.0);
		}
	}
}

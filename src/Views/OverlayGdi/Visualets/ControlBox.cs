/*
 * A small icon drawn beside its Motherlet. The icon shows whether the mother is always on top,
 * focused or neither, and it grows or fades as the cursor nears. A left double-click hides and
 * closes the form. BindSurface owns the GPU textures and brushes: it releases the old ones and,
 * for a non-null surface, creates new ones, which is why DisposeSelf calls it with nulls.
 */
using System;
using System.Linq;
using Ixrodor.Visualite;
using System.Drawing.Imaging;
using Ixrodor.Gfx;
using Ixrodor.Frontend.Configuration;
using Ixrodor.Frontend.Properties;
using System.Drawing;
using System.Windows.Forms;

namespace Ixrodor.Frontend.Views.OverlayGdi.Visualets
{
	sealed class ControlBox : Visualet
	{
		private readonly Motherlet mother;
		
		/// <summary>
		/// Source bitmaps; device-specific textures are made from them in BindSurface.
		/// </summary>
		readonly Bitmap ICON_FRONT = Resources.Bubble_green_1;
		readonly Bitmap ICON_FOCUS = Resources.Bubble_red_2;
		readonly Bitmap ICON_NORMAL = Resources.Bubble_blue_1;

		Texture iconNormal;
		Texture iconFront;
		Texture iconFocus;

		Gfx.Brush boxforebrush;
		Gfx.Brush boxbackbrush;
		Gfx.Brush boxlockbrush;

		public ControlBox(Motherlet mother)
		{
			this.mother = mother;
		}

		protected override void DisposeSelf()
		{
			this.BindSurface(null, null, null);
		}

		/// <summary>
		/// Every point reports HTCLIENT, so the whole box is treated as client area in hit testing.
		/// </summary>
		protected override int GetInteractionTypeAt(int x, int y)
		{
			return Win32.User32.HTCLIENT;
		}

		/// <summary>
		/// Returns true only when a left double-click actually closed a form; other buttons or a
		/// null form leave the event unhandled.
		/// </summary>
		public override bool OnMouseDoubleClick(Form form, int x, int y, MouseButtons button)
		{
			if (button != MouseButtons.Left)
				return false;

			if (form == null)
				return false;

			form.Hide();
			form.Close();
			return true;
		}

		protected override void BindSurface(Device device, Canvas canvas, Surface surface)
		{
			Utility.DisposeIfNotNull(iconFocus);
			Utility.DisposeIfNotNull(iconFront);
			Utility.DisposeIfNotNull(iconNormal);

			Utility.DisposeIfNotNull(boxforebrush);
			Utility.DisposeIfNotNull(boxbackbrush);
			Utility.DisposeIfNotNull(boxlockbrush);

			iconFocus = null;
			iconFront = null;
			iconNormal = null;

			boxforebrush = null;
			boxbackbrush = null;
			boxlockbrush = null;

			if (surface != null)
			{
				iconNormal = surface.CreateTexture(ICON_NORMAL);
				iconFront = surface.CreateTexture(ICON_FRONT);
				iconFocus = surface.CreateTexture(ICON_FOCUS);

				boxforebrush = surface.CreateBrush(Color.FromArgb(192, Color.Blue));
				boxbackbrush = surface.CreateBrush(Color.FromArgb(192, Color.Red));
				boxlockbrush = surface.CreateBrush(Color.FromArgb(192, Color.Green));
			}
		}

		/// <summary>
		/// AlwaysOnTop takes priority over focus when both are true.
		/// </summary>
		private Texture getIconImage()
		{
			if (mother.AlwaysOnTop)
				return iconFront;
			if (mother.HasFocus)
				return iconFocus;
			return iconNormal;
		}
		
		/// <summary>
		/// Uses the layout parameter rather than the field. The box is one third of the texture
		/// size, so a 96×96 icon gives 32×32, and it sits 16 pixels above and left of the parent's
		/// X1/Y1 corner.
		/// </summary>
		protected override bool LayoutSelf(Visualet mother, long time)
		{
			Texture img = getIconImage();
			base.SizeTo(img.Width / 3, img.Height / 3);
			base.MoveTo(mother.X1 - 16 - base.Width, mother.Y1 - 16 - base.Height);
			return true;
		}

		protected override void Draw(DrawContext context)
		{
			Gfx.Context gfx = context.Context;
			Point cursorPos = context.CursorPos;

			Texture img = getIconImage();

			// Distance from CursorPos to the point (Width/2, Height/2).
			int dx = cursorPos.X - this.Width / 2;
			int dy = cursorPos.Y - this.Height / 2;
			double dist = Math.Sqrt(dx * dx + dy * dy);

			// Beyond 640 units nothing is drawn when the hide option is on.
			if (Program.Preferences.OverlayWindow.HideControlBoxWhenCursorFarAway && dist > 640.0)
				return;

			// Without alpha, the icon scales between 0.5 and 1, centred in the box. Example: dist
			// 112 becomes 80 after the 32 dead zone, 80²/160² = 0.25, and scale = 0.5 × 0.75 + 0.5
			// = 0.875.
			if (!context.Alpha)
			{
				dist = Math.Max(0, dist - 32.0);

				float scale;
				if (dist == 0)
					scale = 1.0f;
				else if (dist > 160)
					scale = 1.0f / 2.0f;
				else
				{
					dist = dist * dist / 160.0 / 160.0;
					scale = (float)(1.0 / 2.0 * (1 - dist)) + 1.0f / 2.0f;
				}

				float w = this.Width * scale;
				float h = this.Height * scale;
				gfx.DrawImage(img, (this.Width - w) / 2, (this.Height - h) / 2, w, h);
			}
			else
			{
				// With alpha, opacity runs from 1 down toward 0.2. Within 34 units, dist/10 clamps
				// to 1 and alpha is 1.0. At 124, (124 − 24)/10 = 10 and alpha = 0.2 + 0.08 = 0.28.
				dist = Math.Max(0, dist - 0.75 * 32.0);
				dist = Math.Max(dist / 10.0, 1.0);

				float alpha = 0.2f + 0.8f / (float)dist;
				gfx.DrawImage(img, new Rectangle(Point.Empty, this.Size), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, alpha);
			}
		}
	}
}

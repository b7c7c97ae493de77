/*
 * Shows board comments in a borderless popup form near the mouse cursor that does not appear in
 * the taskbar. The constructor builds the controls and places the form. On Load the comments are
 * appended to the embedded BbsControl, the form is resized to fit the rendered content, and its
 * bounds are moved inside the working area of the screen it is on.
 */
namespace Ixrodor.Frontend.Views.BulletinBoard
{
	using System;
	using System.Linq;
	using Ixrodor.Frontend.Views.OverlayGdi.Visualets;
	using System.Windows.Forms;
	using System.Drawing;

	public class BbsTip : Form
	{
		private readonly ArticleKey articleKey;
		private readonly BbsCommentInfo[] comments;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		System.ComponentModel.IContainer components;
		Panel panel1;
		BbsControl browser;

		private void InitializeComponent()
		{
			this.panel1 = new Panel();
			this.browser = new BbsControl();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BorderStyle = BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.browser);
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(360, 64);
			this.panel1.TabIndex = 1;
			// 
			// browser
			// 
			this.browser.AllowNavigation = false;
			this.browser.AllowWebBrowserDrop = false;
			this.browser.AutoScroll = false;
			this.browser.Dock = DockStyle.Fill;
			this.browser.Location = new System.Drawing.Point(0, 0);
			this.browser.Name = "bbsControl1";
			this.browser.ScriptErrorsSuppressed = true;
			this.browser.Size = new System.Drawing.Size(358, 62);
			this.browser.TabIndex = 0;
			this.browser.WebBrowserShortcutsEnabled = false;
			// 
			// BbsTip
			// 
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(360, 64);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = FormBorderStyle.None;
			this.MaximumSize = new Size(800, 800);
			this.MinimumSize = new System.Drawing.Size(80, 40);
			this.Name = "BbsTip";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "BbsTip";
			this.Load += BbsTip_Load;
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		public BbsTip(Board board, ArticleKey articleKey, BbsCommentInfo[] comments)
		{
			this.articleKey = articleKey;
			this.comments = comments;

			InitializeComponent();

			// The top-left corner goes 12 pixels up and left of the cursor, so the cursor lands
			// inside the form.
			this.Location = Cursor.Position + new Size(-12, -12);
			this.browser.ContextBoard = board;
			this.browser.Document.BackColor = SystemColors.Info;
		}

		public override Font Font
		{
			get { return base.Font; }
			set
			{
				base.Font = value;
				this.browser.Font = this.Font;
			}
		}

		private void BbsTip_Load(object sender, EventArgs e)
		{
			foreach (var comment in this.comments)
				this.browser.AppendMessage(comment, SystemColors.WindowText);

			// Content size plus the form's overhead around the browser's client area, such as the
			// panel border.
			this.Size = this.browser.Document.Body.ScrollRectangle.Size
				+ (this.Size - this.browser.ClientRectangle.Size);

			// clipping
			Rectangle bounds = this.Bounds;
			{
				Screen desktop = Screen.FromRectangle(this.Bounds);
				bounds.Width = Math.Min(bounds.Width, desktop.WorkingArea.Width);
				bounds.Height = Math.Min(bounds.Height, desktop.WorkingArea.Height);
				bounds.X = Math.Max(bounds.X, desktop.WorkingArea.X);
				bounds.Y = Math.Max(bounds.Y, desktop.WorkingArea.Y);
				// Shifts left by however far the right edge passes the working area: with
				// working-area right 1920, X 1800 and width 360, X becomes 1560.
				bounds.X -= bounds.Right - Math.Min(bounds.Right, desktop.WorkingArea.Right);
				bounds.Y -= bounds.Bottom - Math.Min(bounds.Bottom, desktop.WorkingArea.Bottom);
				this.Bounds = bounds;
			}
		}
	}
}

using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Ixrodor.Frontend.HomeWindow
{
	partial class NotifyForm
	{	
		private IContainer components;
		
		internal ContextMenuStrip NotifyMenu;
		internal ToolStripMenuItem CloseMenuItem;
		internal NotifyIcon NotifyIcon;

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.NotifyMenu = new ContextMenuStrip(this.components);
			this.CloseMenuItem = new ToolStripMenuItem();
			var ExitMenuItem = new ToolStripMenuItem();
			var NoneToolStripMenuItem = new ToolStripMenuItem();
			var toolStripMenuItem2 = new ToolStripSeparator();
			this.NotifyIcon = new NotifyIcon(this.components);
			this.NotifyMenu.SuspendLayout();
			this.SuspendLayout();
			//
			// ExitMenuItem
			//
			ExitMenuItem.Name = "ExitMenuItem";
			ExitMenuItem.Size = new Size(152, 22);
			ExitMenuItem.Text = "Ixrodor を終了";
			ExitMenuItem.Click += this.ExitMenuItem_Click;
			//
			// NoneToolStripMenuItem
			//
			NoneToolStripMenuItem.Enabled = false;
			NoneToolStripMenuItem.Name = "NoneToolStripMenuItem";
			NoneToolStripMenuItem.Size = new Size(106, 22);
			NoneToolStripMenuItem.Text = "None";
			//
			// toolStripMenuItem2
			//
			toolStripMenuItem2.Name = "toolStripMenuItem2";
			toolStripMenuItem2.Size = new Size(149, 6);
			//
			// NotifyMenu
			//
			this.NotifyMenu.Items.AddRange(new ToolStripItem[] {
			this.CloseMenuItem,
			toolStripMenuItem2,
			ExitMenuItem});
			this.NotifyMenu.Name = "NotifyMenu";
			this.NotifyMenu.Size = new Size(153, 76);
			//
			// CloseMenuItem
			//
			this.CloseMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
			NoneToolStripMenuItem});
			this.CloseMenuItem.Name = "CloseMenuItem";
			this.CloseMenuItem.Size = new Size(152, 22);
			this.CloseMenuItem.Text = "実況を終了";
			//
			// NotifyIcon
			//
			this.NotifyIcon.ContextMenuStrip = this.NotifyMenu;
			this.NotifyIcon.Text = "Ixrodor";
			//
			// NotifyForm
			//
			this.AutoScaleDimensions = new SizeF(6, 12);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(143, 48);
			this.ControlBox = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NotifyForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "NotifyForm";
			this.NotifyMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}

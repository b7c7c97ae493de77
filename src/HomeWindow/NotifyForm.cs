/*
 * Hosts the tray icon and its menu on a tiny borderless form, and the exit item stops both the
 * Windows Forms loop and the WPF application.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Ixrodor.Frontend.Properties;

namespace Ixrodor.Frontend.HomeWindow
{
	public partial class NotifyForm : Form
	{
		public NotifyForm()
		{
			this.InitializeComponent();
			this.Size = new Size(5, 5);
			this.FormBorderStyle = FormBorderStyle.None;
			this.NotifyIcon.Icon = Resources.monar_mycomputer_tray;
		}

		private void ExitMenuItem_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.Application.Exit();
			System.Windows.Application.Current.Shutdown();
		}
	}
}

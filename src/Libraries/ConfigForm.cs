/*
 * Builds a settings dialog: a list on the left names parts of a working copy of the preferences,
 * and a PropertyGrid on the right edits the selected part. Editing touches only the copy taken
 * when the form is built. The OK handler installs that copy as Program.Preferences and runs the
 * reload command, while Cancel simply leaves the copy behind.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixrodor.Frontend.Configuration;

namespace Ixrodor.Frontend.Libraries
{
	/// <summary>
	/// 環境設定ダイアログ。設定の複製を項目ごとに編集し、OK で Program.Preferences と入れ替えて
	/// 設定を読み直させる。キャンセルなら何も変えない。
	/// </summary>
	public class ConfigForm : Form
	{
		/// <summary>
		/// Cloned at construction, so a cancelled edit never reaches the live preferences; the
		/// nested objects listed as sections all belong to this one copy.
		/// </summary>
		readonly Preferences preferences = Program.Preferences.Clone();
		readonly ListBox sections = new ListBox();
		readonly PropertyGrid grid = new PropertyGrid();

		/// <summary>
		/// 左の一覧の一項目: 見出しと、右で編集する設定
		/// </summary>
		class Section
		{
			public readonly string Text;
			public readonly object Settings;

			public Section(string text, object settings)
			{
				this.Text = text;
				this.Settings = settings;
			}

			/// <summary>
			/// ListBox shows each item through ToString, so this gives the visible heading.
			/// </summary>
			public override string ToString()
			{
				return this.Text;
			}
		}

		public ConfigForm()
		{
			this.Text = "設定";
			this.ClientSize = new Size(600, 440);
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ShowInTaskbar = false;
			this.MinimizeBox = false;

			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			ok.Click += this.okButton_Click;
			var cancel = new Button { Text = "キャンセル", DialogResult = DialogResult.Cancel };
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Padding = new Padding(4) };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			// These let Enter and Esc act as the two buttons; their DialogResult values close the
			// dialog once the click handler has run.
			this.AcceptButton = ok;
			this.CancelButton = cancel;

			this.grid.Dock = DockStyle.Fill;
			this.sections.Dock = DockStyle.Left;
			this.sections.Width = 150;
			this.sections.IntegralHeight = false;
			this.sections.SelectedIndexChanged += this.sections_SelectedIndexChanged;

			// Fill を先に加えると、後から加えた端の部品を除いた残りを埋める
			this.Controls.Add(this.grid);
			this.Controls.Add(this.sections);
			this.Controls.Add(buttons);

			var p = this.preferences;
			this.sections.Items.AddRange(new object[] {
				new Section("全般・画像", p),
				new Section("メインウィンドウ", p.MainWindow),
				new Section("2ch", p.Provider.Nichannel),
				new Section("掲示板の取得", p.BbsComm),
				new Section("P2P", p.P2pComm),
				new Section("オーバーレイ", p.OverlayWindow),
				new Section("オーバーレイ (ニコニコ)", p.OverlayWindow.NicoStyle),
				new Section("オーバーレイ (流れる)", p.OverlayWindow.FlowStyle),
				new Section("バルーン", p.BalloonWindow),
				new Section("バルーンの表示", p.BalloonWindow.Browser),
				new Section("掲示板ウィンドウ", p.BrowseWindow),
				new Section("掲示板ウィンドウの表示", p.BrowseWindow.Browser),
				new Section("画像チップ", p.ImageTipSettings),
				new Section("Twitter", p.Twitter),
				new Section("アフィリエイト", p.Affliate),
			});
			// Setting the index raises SelectedIndexChanged, so the grid already shows the first
			// section when the form opens.
			this.sections.SelectedIndex = 0;
		}

		private void sections_SelectedIndexChanged(object sender, EventArgs e)
		{
			var section = this.sections.SelectedItem as Section;
			this.grid.SelectedObject = section == null ? null : section.Settings;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// 代入で設定の中身が各所 (プロキシ、画像の保存先など) へ配られる
			Program.Preferences = this.preferences;
			// Runs after the assignment so the reload sees the new preferences; the main WPF
			// window is the command target.
			IxrodorCommands.ReloadSettings.Execute(null, System.Windows.Application.Current.MainWindow);
		}
	}
}

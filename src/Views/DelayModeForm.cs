/*
 * Copies the scheduler's mode and delays into the controls on Load and writes them back in the OK
 * handler; the seconds box is enabled only while Fixed is checked.
 */
using System;
using System.Windows.Forms;

namespace Ixrodor.Frontend.Views
{
	/// <summary>
	/// 遅延の決め方を選ぶダイアログ: 板の遅れに合わせる (自動) か、決めた秒数 (固定) か。
	/// OK で閉じたときだけスケジューラに反映する。
	/// </summary>
	public partial class DelayModeForm : Form
	{
		private readonly DataScheduler scheduler;

		public DelayModeForm(DataScheduler scheduler)
		{
			this.scheduler = scheduler;
			InitializeComponent();
		}

		private void DelayModeForm_Load(object sender, EventArgs e)
		{
			radioAutomatic.Checked = scheduler.DelayMode == DelayMode.Automatic;
			radioFixed.Checked = scheduler.DelayMode == DelayMode.Fixed;
			// The stored delay is clamped into the box's range, since assigning a value outside
			// Minimum..Maximum throws; e.g. 900 s shows as 600.
			numericSeconds.Value = Math.Max(numericSeconds.Minimum, Math.Min(numericSeconds.Maximum, (decimal)scheduler.FixedDelay.TotalSeconds));
			labelCurrent.Text = string.Format("現在の遅延: {0:0.0} 秒", scheduler.CurrentDelay.TotalSeconds);
			// Called directly so the box's enabled state matches the loaded mode even if no
			// CheckedChanged event fires.
			radio_CheckedChanged(null, null);
		}

		private void radio_CheckedChanged(object sender, EventArgs e)
		{
			numericSeconds.Enabled = radioFixed.Checked;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			scheduler.FixedDelay = TimeSpan.FromSeconds((double)numericSeconds.Value);
			scheduler.DelayMode = radioFixed.Checked ? DelayMode.Fixed : DelayMode.Automatic;
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}

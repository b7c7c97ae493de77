/*
 * Shows DWM status in a read-only text box. UpdateStatus rebuilds the text in full once at
 * construction and then every second from a WinForms timer, which is disposed when the form
 * closes. When DwmApi reports no DWM, only that line is shown and no other DWM call is made.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Ixrodor.Win32;

namespace Ixrodor.Frontend.Views
{
	/// <summary>
	/// Diagnostic window: shows once a second whether desktop composition is on and the DWM
	/// timing figures (refresh and composition rates, frames shown, dropped and missed) for the
	/// given window, or for the whole desktop when hwnd is IntPtr.Zero.
	/// </summary>
	public class DwmStatusForm : Form
	{
		private readonly IntPtr hwnd;
		private readonly TextBox status;
		private readonly Timer timer;

		public DwmStatusForm(IntPtr hwnd)
		{
			this.hwnd = hwnd;

			this.Text = "DWM の状態";
			this.ClientSize = new Size(320, 240);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.StartPosition = FormStartPosition.CenterParent;

			this.status = new TextBox();
			this.status.Multiline = true;
			this.status.ReadOnly = true;
			this.status.ScrollBars = ScrollBars.Vertical;
			this.status.Dock = DockStyle.Fill;
			this.status.Font = new Font(FontFamily.GenericMonospace, 9f);
			this.Controls.Add(this.status);

			this.timer = new Timer();
			this.timer.Interval = 1000;
			this.timer.Tick += (sender, e) => this.UpdateStatus();
			this.FormClosed += (sender, e) => this.timer.Dispose();

			this.UpdateStatus();
			this.timer.Start();
		}

		private void UpdateStatus()
		{
			var sb = new StringBuilder();
			sb.AppendLine("DWM: " + (DwmApi.Available ? "あり" : "なし"));
			if (!DwmApi.Available) {
				this.status.Text = sb.ToString();
				return;
			}
			sb.AppendLine("デスクトップ コンポジション: " + (DwmApi.IsCompositionEnabled() ? "有効" : "無効"));

			var info = new DwmApi.DWM_TIMING_INFO();
			// cbSize must hold the structure's size before the call, which checks it against the
			// structure it receives.
			info.cbSize = (uint) Marshal.SizeOf(typeof(DwmApi.DWM_TIMING_INFO));
			int hr = DwmApi.DwmGetCompositionTimingInfo(this.hwnd, ref info);
			// A nonzero HRESULT is shown in hex instead of the figures; X8 prints a negative int
			// as its two's-complement bits, e.g. -2147024809 gives 0x80070057.
			if (hr != 0) {
				sb.AppendFormat("タイミング情報: 取得できません (0x{0:X8})", hr);
				sb.AppendLine();
			} else {
				sb.AppendFormat("リフレッシュ レート: {0:0.00} Hz", Ratio(info.rateRefreshNumerator, info.rateRefreshDenominator));
				sb.AppendLine();
				sb.AppendFormat("合成レート: {0:0.00} Hz", Ratio(info.rateComposeNumerator, info.rateComposeDenominator));
				sb.AppendLine();
				sb.AppendLine("リフレッシュ回数: " + info.cRefresh);
				sb.AppendLine("表示したフレーム: " + info.cFramesDisplayed);
				sb.AppendLine("落としたフレーム: " + info.cFramesDropped);
				sb.AppendLine("逃したフレーム: " + info.cFramesMissed);
				sb.AppendLine("遅れたフレーム: " + info.cFramesLate);
			}
			this.status.Text = sb.ToString();
		}

		private static double Ratio(uint numerator, uint denominator)
		{
			// A zero denominator gives 0 rather than a division by zero; e.g. 60000/1001 gives
			// 59.94 Hz.
			return denominator == 0 ? 0 : (double) numerator / denominator;
		}
	}
}

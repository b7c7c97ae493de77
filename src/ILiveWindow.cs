/*
 * Describes a live window: its form handle, data manager and scheduler, title, close events, and
 * show, hide and close.
 */
namespace Ixrodor.Frontend
{
	using System.Windows.Forms;

	public interface ILiveWindow
	{
		IWin32Window LiveForm { get; }

		DataManager DataManager { get; }

		DataScheduler DataScheduler { get; }

		string Text { get; set; }

		event FormClosingEventHandler FormClosing;
		event FormClosedEventHandler FormClosed;

		void Show();
		void Hide();
		void Close();
	}
}

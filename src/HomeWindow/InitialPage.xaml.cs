/*
 * Loads the board list in the background as soon as the page loads, then navigates to a board list
 * page. The constructor wires up a BackgroundWorker, and Page_Loaded starts it. DoWork asks each
 * provider for its latest snapshot and reports progress once per provider. ProgressChanged moves
 * the progress bar and shows the provider name. RunWorkerCompleted shows an error box when no
 * boards came back and then navigates anyway.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ixrodor.Frontend.HomeWindow
{
	public partial class InitialPage : Page
	{
		private readonly Provider provider;
		private readonly System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();

		public InitialPage(Provider provider)
		{
			this.provider = provider;
			this.InitializeComponent();

			this.worker.WorkerReportsProgress = true;
			this.worker.DoWork += this.worker_DoWork;
			this.worker.ProgressChanged += this.worker_ProgressChanged;
			this.worker.RunWorkerCompleted += this.worker_RunWorkerCompleted;
		}

		private void Page_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			this.worker.RunWorkerAsync();
		}

		private void worker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
			this.progress.Value = e.ProgressPercentage;
			this.taskname.Text = e.UserState.ToString();
		}

		private void worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			var boardinfos = new System.Collections.Generic.List<BoardInfo>();

			var providers = new[] { this.provider };
			int count = 0;
			foreach (var prv in providers) {
				// With the single provider, the pre-increment makes the one report 100 * 1 / 1 =
				// 100 percent. The provider's text becomes the task label.
				this.worker.ReportProgress(100 * ++count / providers.Length, prv.ToString());
				try {
					var snapshot = prv.QueryLatestSnapshot();
					// Boards already collected are skipped so duplicates across providers appear
					// once; a failing provider contributes nothing, and an empty result is reported
					// as a failure when the worker completes.
					boardinfos.AddRange(snapshot.BoardCollection.Where(b => !boardinfos.Contains(b)));
				}
				catch { }
			}

			e.Result = boardinfos.ToArray();
		}

		private void worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			// The result is the array built at the end of DoWork; a failing provider only shrinks
			// it and never makes it null.
			var boardseries = (BoardInfo[])e.Result;
			if (boardseries.Length == 0) {
				MessageBox.Show("板一覧の取得に失敗しました。", "通信エラー");
			}

			if (this.NavigationService != null) {
				// Navigation goes ahead even after the error box, so the list page can receive an
				// empty array.
				this.NavigationService.Navigate(new BoardListPage(boardseries));
			}
		}
	}
}

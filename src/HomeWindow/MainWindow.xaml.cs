/*
 * Runs the main navigation window, which launches live chat windows and moves to the tray while
 * any are open. Each StartLiveChat overload builds a DataManager, optionally routes peer product
 * advertisements into one shared product window, and prepares fetching. It then calls
 * startCommenting, which picks the window type and may ask once about enabling DirectX and vsync.
 * startCommenting shows the window, records it and minimizes the main window. Closing a chat
 * window drops it from the list and restores the main window, and the tray menu lists the open
 * chat windows for closing. BoardViewItem wraps a board for list binding and raises change
 * notifications around snapshot refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using System.ComponentModel;

using Forms = System.Windows.Forms;

namespace Ixrodor.Frontend.HomeWindow
{
	using Ixrodor.Frontend.Properties;
	using Ixrodor.Frontend.Views.OverlayWpf;
	using Ixrodor.Frontend.Views.OverlayGdi;
	using Ixrodor.Frontend.Views.BulletinBoard;
	using Ixrodor.Providers.P2P;
	using Ixrodor.Gfx;
	using Ixrodor.Win32;

	public partial class MainWindow : NavigationWindow
	{
		/// <summary>
		/// Supplies the tray icon and its close menu, used while the main window is minimized with
		/// chats open.
		/// </summary>
		private readonly NotifyForm notifyForm = new NotifyForm();
		/// <summary>
		/// Open live windows. The main window goes to the tray only when this list is not empty,
		/// and the tray close menu is rebuilt from it.
		/// </summary>
		private readonly List<ILiveWindow> chattingForms = new List<ILiveWindow>();
		/// <summary>
		/// A single product window shared by every promotion handler. It is reset to null when it
		/// closes, so the next promotion creates a fresh one.
		/// </summary>
		private ProductWindow productWnd;
		private readonly System.Random rng = new Random();

		/// <summary>
		/// Ties peer product advertisements to the board they arrived for, so each promotion is
		/// added under that board's key.
		/// </summary>
		private class PromotionHandler
		{
			private MainWindow window;
			private BoardKey boardKey;

			public PromotionHandler(MainWindow wnd, BoardKey boardKey)
			{
				this.window = wnd;
				this.boardKey = boardKey;
			}

			public void HandlePromotion(
				object source,
				string idType,
				string productId,
				string userAssociateTag,
				string userScreenName,
				string userComment,
				string nodeAssociateTag,
				ArticleKey[] bindings,
				int destinationCount)
			{

				// Only ASIN product ids are shown; every other id type is dropped.
				if (idType != "ASIN") {
					return;
				}

				// BeginInvoke queues the window work on the main window's dispatcher and returns
				// without waiting for it.
				this.window.Dispatcher.BeginInvoke((Action)delegate {
					if (this.window.productWnd == null) {
						this.window.productWnd = new ProductWindow();
						this.window.productWnd.Closing += delegate { this.window.productWnd = null; };
						this.window.productWnd.Owner = this.window;

						// The product window is created and fed even when promotion is off or the
						// main window is minimized. It is just not shown here; Window_StateChanged
						// shows it on restore if promotion is enabled.
						if (Program.Preferences.MainWindow.EnableProductPromotion && this.window.WindowState != WindowState.Minimized) {
							this.window.productWnd.Show();
						}
					}
					this.window.productWnd.AddProductPromotion(this.boardKey, idType, productId, userAssociateTag, userScreenName, userComment, nodeAssociateTag);
				});

			}
		}

		public MainWindow()
		{
			this.InitializeComponent();
			this.Title = this.Title + ' ' + Forms.Application.ProductVersion;

			this.notifyForm.NotifyIcon.MouseDoubleClick += this.notifyIcon_MouseDoubleClick;
			this.notifyForm.NotifyIcon.BalloonTipClicked += this.notifyIcon_BalloonTipClicked;
			this.notifyForm.CloseMenuItem.DropDownOpening += this.CloseMenuItem_DropDownOpening;
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			Forms.Application.Exit();
		}

		#region StartLiveChat

		private ILiveWindow startCommenting(DataManager manager, LiveChatMode mode)
		{
			ILiveWindow wnd;

			switch (mode) {
				case LiveChatMode.Overlay:
					// Holding left Shift and left Ctrl together picks the WPF overlay and skips
					// the quality probe and prompt entirely.
					bool hitShift = Keyboard.IsKeyDown(Key.LeftShift);
					bool hitCtrl = Keyboard.IsKeyDown(Key.LeftCtrl);

					if (hitShift && hitCtrl) {
						wnd = new OverlayWnd(manager);
					}
					else {
						bool suggesUseDirectX = false;
						bool suggesUseVsync = false;

						// The Direct3D probe runs only while ConfirmedDxAcceleration is false, so
						// normally once. A Cancel in the prompt below clears the flag so it runs
						// again.
						if (!Program.Preferences.ConfirmedDxAcceleration) {
							// Direct3D が利用できるかどうか
							int passedChecks = 0;
							try {
								if ((System.Windows.Media.RenderCapability.Tier >> 16) >= 1) {
									passedChecks++;
								}
								using (var device = new Ixrodor.Gfx.DirectX.CodePack.DxDevice()) {
									using (var canvas = device.CreateCanvas(640, 480)) {
										using (var surface = canvas.CreateSurface()) {
											using (var texture = surface.CreateTexture(canvas)) { // ここ重いよ!
												passedChecks++;
											}
										}
									}
									using (var textform = device.CreateTextFormat("ＭＳ Ｐゴシック", Ixrodor.Gfx.FontWeight.Normal, 12)) {
										passedChecks++;
									}
								}
								// DirectX is suggested only when all four counted steps pass: the
								// render tier, the texture, the text format, and this final step
								// that is reached only if nothing threw. For example, a tier below
								// 1 leaves 3, and any exception resets the count to 0.
								passedChecks++;
							}
							catch {
								passedChecks = 0;
							}
							suggesUseDirectX = passedChecks == 4;

							// The flag is set whether or not the probe passed, so a failed probe
							// is not repeated on later launches.
							Program.Preferences.ConfirmedDxAcceleration = true;
						}

						if (!Program.Preferences.ConfirmedMonitorVsync) {
							// Vsync が利用できるかどうか
							if (DwmApi.Available && ProcessorInfo.MulticoreAvailable) {
								suggesUseVsync = true;
							}
							Program.Preferences.ConfirmedMonitorVsync = true;
						}

						if (suggesUseDirectX || suggesUseVsync) {
							var contextBuilder = new System.Text.StringBuilder();
							contextBuilder.AppendLine("このコンピュータでは次の高品質設定が有効化できそうです。");
							if (suggesUseDirectX) {
								contextBuilder.AppendLine("　・DirectX 使用： 描画を高速化します。");
							}
							if (suggesUseVsync) {
								contextBuilder.AppendLine("　・モニター同期： アニメーション品質を向上します。");
							}
							contextBuilder.AppendLine();
							contextBuilder.AppendLine("高品質設定を有効化してよろしいですか？");
							var result = MessageBox.Show(
								this,
								contextBuilder.ToString(),
								"設定変更のおすすめ",
								MessageBoxButton.YesNoCancel,
								MessageBoxImage.Question);
							// Yes applies only the suggested settings. No keeps both confirmed
							// flags, so the question is not asked again. Cancel, or closing the
							// box, clears both flags so the next launch probes and asks again, and
							// returns null so the caller disposes its manager.
							switch (result) {
								case MessageBoxResult.Yes:
									if (suggesUseDirectX) {
										Program.Preferences.EnableDirectX = true;
									}
									if (suggesUseVsync) {
										// Vsync is switched on for both the Nico and the Flow
										// overlay styles.
										Program.Preferences.OverlayWindow.NicoStyle.Vsync = true;
										Program.Preferences.OverlayWindow.FlowStyle.Vsync = true;
									}
									break;
								case MessageBoxResult.No:
									break;
								case MessageBoxResult.Cancel:
								default:
									Program.Preferences.ConfirmedDxAcceleration = false;
									Program.Preferences.ConfirmedMonitorVsync = false;
									return null;
							}
						}

						var motherlet = new Ixrodor.Frontend.Views.OverlayGdi.Visualets.Motherlet();
						var form = new OverlayForm(manager, motherlet);
						// The motherlet needs the form's scheduler and live form, so it can only
						// be initialized after OverlayForm is constructed.
						motherlet.Initialize(manager, form.DataScheduler, form.LiveForm);
						wnd = form;
					}
					break;
				case LiveChatMode.Balloon:
					wnd = new BalloonForm(manager);
					break;
				case LiveChatMode.Bbs:
					wnd = new BbsForm2(manager);
					break;
				default:
					throw new ArgumentException();
			}

			// Registered before Show, so closing always removes the window from chattingForms and
			// brings the main window back.
			wnd.FormClosing += (sender, e) => {
				System.Console.WriteLine("MainWindow received FormClosed");
				this.chattingForms.Remove((ILiveWindow)sender);
				this.RestoreState();
			};
			DownloadManager.ResetServerDownStatus();
			wnd.Show();
			// The window is added before minimizing. Window_StateChanged then sees a non-empty
			// list and moves the main window to the tray.
			this.chattingForms.Add(wnd);
			this.WindowState = WindowState.Minimized;
			return wnd;
		}

		/// <summary>
		/// Starts a chat pinned to one article. Peering and fetching start only after the window
		/// exists, so a cancelled prompt just disposes the manager.
		/// </summary>
		internal ILiveWindow StartLiveChat(Board board, Article article, LiveChatMode mode)
		{
			var manager = new DataManager(board);

			// P2P 開始
			PromotionHandler promotionHandler = null;
			if (Program.Preferences.P2pComm.Enabled) {
				manager.PreparePeer(Program.Preferences.PeerId);
				promotionHandler = new PromotionHandler(this, board.Key);
				manager.PeerManager.OnAdvertiseProduct += promotionHandler.HandlePromotion;
			}

			manager.PrepareFetchForArticle(article.Key);
			manager.ChannelManager.MonitoringThreadCount = 1;

			ILiveWindow wnd = this.startCommenting(manager, mode);
			if (wnd == null) {
				manager.Dispose();
				return null;
			}

			// Falls back to the article key's name when the article has no title.
			wnd.Text = (article.Title ?? article.Key.Name) + "（スレ固定） - Ixrodor";

			// P2P 開始
			if (Program.Preferences.P2pComm.Enabled) {
				manager.StartPeering();
				manager.StartToCollaborate();
			}
			// The article is registered with the window's scheduler before fetching starts for it.
			wnd.DataScheduler.AddWatchingArticle(article.Key);
			manager.StartFetch(article);

			return wnd;
		}

		/// <summary>
		/// Starts either a board-wide chat or an article-series chat. With forArticleSeries, a
		/// non-blank filter selects filtered articles; otherwise the series is followed by the
		/// article title.
		/// </summary>
		internal void StartLiveChat(Board board, ArticleInfo article, bool forArticleSeries, string filter, LiveChatMode mode)
		{
			var manager = new DataManager(board);

			// P2P 開始
			PromotionHandler promotionHandler = null;
			if (Program.Preferences.P2pComm.Enabled) {
				manager.PreparePeer(Program.Preferences.PeerId);
				promotionHandler = new PromotionHandler(this, board.Key);
				manager.PeerManager.OnAdvertiseProduct += promotionHandler.HandlePromotion;
			}

			if (forArticleSeries) {
				// A filter counts as blank when it is null, empty, or made only of ASCII and
				// ideographic spaces.
				if (string.IsNullOrEmpty(filter) || filter.Trim(' ', '　').Length == 0) {
					manager.PrepareFetchForArticleSeries(article.Title);
				}
				else {
					manager.PrepareFetchForFilteredArticles(filter);
				}
			}
			else {
				manager.PrepareFetchForBoard();
			}

			ILiveWindow wnd = this.startCommenting(manager, mode);
			if (wnd == null) {
				manager.Dispose();
				return;
			}

			// With automatic moving between threads, the title names only the board, because the
			// current article can change.
			if (manager.ChannelManager.AutoImmigrate) {
				wnd.Text = board.Title + "（スレ自動）- Ixrodor";
			}
			else {
				wnd.Text = article.Title + "（" + board.Title + "）- Ixrodor";
			}

			// P2P 開始
			if (Program.Preferences.P2pComm.Enabled) {
				manager.StartPeering();
				manager.StartToCollaborate();
			}
			manager.StartFetch(article.GetArticle());
		}

		#endregion

		/// <summary>
		/// Does nothing while the window is disabled. An InvalidOperationException from showing,
		/// activating or reloading is ignored, and WindowState stays Normal.
		/// </summary>
		public void RestoreState()
		{
			if (!this.IsEnabled) {
				return;
			}
			this.WindowState = WindowState.Normal;
			try {
				this.Show();
				this.Activate();
				IxrodorCommands.Reload.Execute(null, null);
			}
			catch (InvalidOperationException) {
			}
		}

		private void Window_StateChanged(object sender, EventArgs e)
		{
			switch (WindowState) {
				case WindowState.Minimized:
					// Minimizing with no chat windows open leaves the window on the taskbar as
					// usual.
					if (this.chattingForms.Count > 0) {
						base.ShowInTaskbar = false;
						notifyForm.NotifyIcon.Visible = true;

						// The balloon reappears on each such minimize until the user clicks it,
						// which sets the confirmed flag.
						if (!Program.Preferences.MainWindow.IxrodorIsHereConfirmed) {
							notifyForm.NotifyIcon.ShowBalloonTip(1000, "Ixrodor", "タスクトレイにいます。", Forms.ToolTipIcon.Info);
						}
					}
					break;
				case WindowState.Normal:
				case WindowState.Maximized:
					if (Program.Preferences.MainWindow.EnableProductPromotion && this.productWnd != null) {
						this.productWnd.Show();
					}
					notifyForm.NotifyIcon.Visible = false;
					base.ShowInTaskbar = true;
					this.Activate();
					break;
				default:
					throw new ArgumentException();
			}
		}

		private void notifyIcon_BalloonTipClicked(object sender, EventArgs e)
		{
			Program.Preferences.MainWindow.IxrodorIsHereConfirmed = true;
		}

		private void notifyIcon_MouseDoubleClick(object sender, Forms.MouseEventArgs e)
		{
			this.RestoreState();
		}

		private void CloseMenuItem_DropDownOpening(object sender, EventArgs e)
		{
			var root = (Forms.ToolStripMenuItem)sender;

			// The submenu is rebuilt each time it opens, so it always matches the open windows.
			// Each item's Tag carries its window for CloseMenuItem_Click.
			root.DropDownItems.Clear();
			foreach (var wnd in this.chattingForms) {
				var menu = new Forms.ToolStripMenuItem();
				menu.Text = wnd.Text;
				menu.Tag = wnd;
				menu.Click += this.CloseMenuItem_Click;
				root.DropDownItems.Add(menu);
			}
		}

		private void CloseMenuItem_Click(object sender, EventArgs e)
		{
			var item = (Forms.ToolStripMenuItem)sender;
			// Live windows are Windows Forms forms or the WPF overlay: both close through ILiveWindow.
			var wnd = (ILiveWindow)item.Tag;
			wnd.Close();
		}

		private void NavigationWindow_Initialized(object sender, EventArgs e)
		{
			// The current bounds are passed through the saved position's GetProperBounds, and the
			// result replaces all four values.
			var r = new Rect(this.Left, this.Top, this.Width, this.Height);
			r = Program.Preferences.MainWindow.Position.GetProperBounds(r);
			this.Left = r.Left;
			this.Top = r.Top;
			this.Width = r.Width;
			this.Height = r.Height;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			IxrodorCommands.ReloadSettings.Execute(null, null);

			// 画像クリアの設定
			if (Program.Preferences.DeleteExpiredImages) {
				// 有効期限切れの画像フォルダを取得
				var expired = ImageFileManager.GetExpiredDirectories(Program.Preferences.DaysToHoldSavedImages);

				// Expired folders are deleted without asking only when the preferences allow it.
				// Otherwise the user is asked, with Cancel as the default.
				if (expired.Length > 0 && Program.Preferences.AllowToDeleteImagesWithoutConfirm) {
					ImageFileManager.DeleteExpiredDirectories(expired, Program.Preferences.DeleteImagesCompletely);
				} else if (expired.Length > 0) {
					string msg;
					// {0} is the number of expired folders and {1} is the number of days images
					// are kept.
					msg = string.Format("保存から{1}日間経過した画像フォルダが{0}日分あります。" + Environment.NewLine, expired.Length, Program.Preferences.DaysToHoldSavedImages);
					msg += string.Format("これら画像フォルダを{0}よろしいですか？" + Environment.NewLine, Program.Preferences.DeleteImagesCompletely ? "完全に削除して" : "ごみ箱に移して");
					msg += "※設定を変更すると、この機能の動作をカスタマイズできます。";

					var res = MessageBox.Show(this, msg, "画像フォルダの削除確認", MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel);
					if (res == MessageBoxResult.OK) {
						ImageFileManager.DeleteExpiredDirectories(expired, Program.Preferences.DeleteImagesCompletely);
					}
				}
			}
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// RestoreBounds keeps the normal size and position even while the window is maximized
			// or minimized. The int casts drop any fractional part.
			var r = this.RestoreBounds;
			Program.Preferences.MainWindow.Position.X = (int)r.Left;
			Program.Preferences.MainWindow.Position.Y = (int)r.Top;
			Program.Preferences.MainWindow.Position.W = (int)r.Width;
			Program.Preferences.MainWindow.Position.H = (int)r.Height;
		}

		private void Command_NavigationCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// Marking navigation commands handled stops them here, so they are not processed
			// further.
			e.Handled = true;
		}

		private void Command_ReloadSettings_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// Rebinding DataContext makes bindings pick up the current main-window preferences.
			this.DataContext = Program.Preferences.MainWindow;
			Program.UpdateMoritapoSessionAsync();
			e.Handled = true;
		}
	}

	/// <summary>
	/// initial stays true until the board has a snapshot or a refresh finishes, and nowloading is
	/// true during a refresh.
	/// </summary>
	public class BoardViewItem : NotifyPropertyChangedImpl
	{
		private readonly Board board;
		/// <summary>
		/// volatile because UpdateArticleListAsync writes these fields from a thread-pool thread
		/// while bindings read them.
		/// </summary>
		private volatile bool initial = true;
		private volatile bool nowloading;

		public BoardViewItem(Board board)
		{
			this.board = board;

			if (this.board.HasSnapshot) {
				this.initial = false;
			}
		}

		public Board Board
		{
			get { return this.board; }
		}

		public bool IsNoData
		{
			// "No data" is shown only before the first load, and never while a load is running.
			get { return this.initial && !this.nowloading; }
		}

		public System.Windows.Media.Brush ForegroundBrush
		{
			get { return this.nowloading ? System.Windows.SystemColors.GrayTextBrush : System.Windows.SystemColors.ControlTextBrush; }
		}

		public string TopArticle
		{
			get {
				if (nowloading) {
					return "(NOW LOADING)";
				}
				if (initial || !board.HasSnapshot) {
					return "(NO DATA)";
				}
				var articles = board.LatestSnapshot.ArticleCollection;
				if (articles == null || articles.Length == 0) {
					return "(NOT FOUND)";
				}
				// A negative comment count means the count is omitted, so the text shows just
				// "Title" instead of "Title (42)".
				if (articles[0].CommentCount < 0) {
					return string.Format("{0}", articles[0].Title);
				}
				return string.Format("{0} ({1})", articles[0].Title, articles[0].CommentCount);
			}
		}

		public string ActivityLevel
		{
			get {
				var ainfos = board.GetCpmForEachArticles();
				if (ainfos == null) {
					return string.Empty;
				}
				if (ainfos.Count == 0) {
					return "-";
				}
				// Sums the per-article values, counting null as 0. For example, 3, null and 5 show
				// as "8". A null dictionary gives an empty string, and an empty one gives "-".
				return ainfos.Select(ainfo => ainfo.Value ?? 0).Sum().ToString("0");
			}
		}

		public void UpdateArticleList(bool force)
		{
			this.nowloading = true;
			this.FirePropertyChanged("TopArticle");
			this.FirePropertyChanged("ForegroundBrush");
			// A forced refresh creates a new snapshot and ignores any failure; otherwise the
			// latest snapshot is queried.
			if (force) {
				try {
					this.board.CreateSnapshot();
				}
				catch {
				}
			}
			else {
				this.board.QueryLatestSnapshot();
			}
			// Both flags are cleared before the final notifications, so bindings read the settled
			// state.
			this.nowloading = false;
			this.initial = false;
			this.FirePropertyChanged("TopArticle");
			this.FirePropertyChanged("ActivityLevel");
			this.FirePropertyChanged("ForegroundBrush");
		}

		public void UpdateArticleListAsync(bool force)
		{
			// Setting nowloading here means reads made right after this call already see the
			// loading state. Notifications are raised only once the pooled UpdateArticleList runs.
			this.nowloading = true;
			System.Threading.ThreadPool.QueueUserWorkItem(_ => this.UpdateArticleList(force));
		}
	}
}

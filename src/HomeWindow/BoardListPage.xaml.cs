/*
 * Lists boards from a fixed BoardInfo array, filtering by the text box and loading article data
 * only for rows in the viewport. Typing and scrolling each restart a one-second timer: the filter
 * tick rebuilds the rows and loads visible rows without data, and the scroll tick loads those
 * rows. Double-click opens the article list page or raises the Start command, which begins a live
 * chat on the selected board's first article.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using Ixrodor.Providers;

namespace Ixrodor.Frontend.HomeWindow {
    /// <summary>
    /// BoardListPage.xaml の相互作用ロジック
    /// </summary>
    public partial class BoardListPage: Page {
        private readonly MainWindow main = Application.Current.MainWindow as MainWindow;
        private readonly BoardInfo[] boards;
        /// <summary>
        /// Both timers run at background priority and act as one-shot debounces, because each tick
        /// handler stops its own timer first.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer timerFilter = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Background);
        private readonly System.Windows.Threading.DispatcherTimer timerScroll = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Background);

        /// <summary>
        /// Holds the last scroll event seen; ReloadBoardList uses its offset and viewport height to
        /// find visible rows, and does nothing while it is still null.
        /// </summary>
        private ScrollChangedEventArgs scrollargs;

        public BoardListPage(BoardInfo[] boards) {
            this.boards         = boards;

            this.InitializeComponent();

            this.timerFilter.Interval   = TimeSpan.FromMilliseconds(1000.0);
            this.timerFilter.Tick      += this.timerFilter_Tick;

            this.timerScroll.Interval   = TimeSpan.FromMilliseconds(1000.0);
            this.timerScroll.Tick      += this.timerScroll_Tick;
        }

        private void Page_Initialized(object sender, EventArgs e) {
            // This runs before Loaded, so the TextChanged raised by setting Text returns early on
            // the IsLoaded check, and the filter is applied once here instead of after a delay.
            this.boardfilter.Text = Program.Preferences.MainWindow.FilterText;
            this.applyFilter();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e) {
            this.ReloadBoardList(false);
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e) {
            this.timerFilter.Stop();
            this.timerScroll.Stop();
        }

        /// <summary>
        /// Offset and viewport height are used as row indices: offset 3.7 and height 10.2 give rows
        /// 3 to 13, one past the viewport, and out-of-range indices are skipped. With ifNoData
        /// false every visited row is updated with true; otherwise only rows with IsNoData are
        /// updated, with false.
        /// </summary>
        private void ReloadBoardList(bool ifNoData) {
            ScrollChangedEventArgs e = this.scrollargs;
            if (e != null) {
                var rows = this.boardlist.Items.Cast<BoardViewItem>().ToArray();
                int y0 = (int)e.VerticalOffset;
                int y1 = (int)e.ViewportHeight + y0;
                for (int n = y0; n < y1 + 1; n++) {
                    if (n >= 0 && n < rows.Length) {
                        if (!ifNoData || (rows[n].IsNoData)) {
                            rows[n].UpdateArticleListAsync(!ifNoData);
                        }
                    }
                }
            }
        }

        ///
        /// リストでスクロールが発生した
        ///
        private void boardlist_ScrollChanged(object sender, ScrollChangedEventArgs e) {
            this.timerScroll.Stop();
            this.scrollargs = e;
            // An empty list starts no timer, so scrolling it triggers no reload.
            if (this.boardlist.Items.Count > 0) {
                this.timerScroll.Start();
            }
        }

        ///
        /// 一定時間経過したので、最新の情報を取得する
        ///
        private void timerScroll_Tick(object sender, EventArgs e) {
            this.timerScroll.Stop();
            this.ReloadBoardList(true);
        }

        private void boardfilter_TextChanged(object sender, TextChangedEventArgs e) {
            if (!this.IsLoaded) {
                return;
            }
            // The list stays disabled until the filter tick re-enables it. The scroll timer is
            // stopped so that a pending reload does not run against rows that are about to be
            // replaced.
            this.boardlist.IsEnabled = false;
            this.timerScroll.Stop();
            this.timerFilter.Stop();
            this.timerFilter.Start();
            Program.Preferences.MainWindow.FilterText = boardfilter.Text;
        }

        private void timerFilter_Tick(object sender, EventArgs e) {
            this.boardlist.IsEnabled = true;
            this.timerFilter.Stop();
            this.applyFilter();
            this.ReloadBoardList(true);
        }

        private void applyFilter() {
            BoardInfo[] listed = FilterUtility.FilterCollection<BoardInfo>(this.boardfilter.Text, this.boards, binfo => new string[] { binfo.Title, binfo.Group, binfo.Desc.WebEntityUrl.AbsoluteUri }).ToArray();
            // When nothing matches, all boards are shown and the box turns pink; a match restores
            // the normal window brush.
            if (listed.Length == 0) {
                listed = this.boards;
                this.boardfilter.Background = Brushes.LightPink;
            } else {
                this.boardfilter.Background = System.Windows.SystemColors.WindowBrush;
            }
            this.boardlist.Items.Clear();
            foreach (var boardInfo in listed) {
                Board board = boardInfo.GetBoard();
                this.boardlist.Items.Add(new BoardViewItem(board));
            }
        }

        private void Command_Reload_Executed(object sender, ExecutedRoutedEventArgs e) {
            this.ReloadBoardList(false);
        }

        private void moveToArticleListButton_Click(object sender, RoutedEventArgs e) {
            FrameworkElement el = e.OriginalSource as FrameworkElement;
            BoardViewItem item = el == null ? null : el.DataContext as BoardViewItem;
            // A double-click on an empty area or the scrollbar has no board row under it.
            if (item == null) {
                return;
            }

            this.NavigationService.Navigate(new ArticleListPage(item.Board));
        }

        private void boardlist_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            if (Program.Preferences.MainWindow.OverrideToOpenArticleList) {
                moveToArticleListButton_Click(sender, e);
            } else {
                IxrodorCommands.Start.Execute(Program.Preferences.MainWindow.LiveChatMode, this.boardlist);
            }
        }

        private void Command_Start_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;

            // The parameter is parsed through its ToString name, so both an enum value and its
            // string form work; an unknown name makes Enum.Parse throw.
            LiveChatMode livemode = (LiveChatMode)Enum.Parse(typeof(LiveChatMode), e.Parameter.ToString());

            BoardViewItem item = this.boardlist.SelectedItem as BoardViewItem;
            if (item == null) {
                return;
            }
            Board board = item.Board;
            BoardSnapshot entry = board.QueryLatestSnapshot();
            // A missing snapshot, or one with no articles, is treated as a failed fetch and
            // reported in a dialog.
            if (entry == null || entry.ArticleCollection.Length == 0) {
                MessageBox.Show("スレ一覧の取得に失敗しました。", "通信エラー");
                return;
            }

            this.main.StartLiveChat(board, entry.ArticleCollection[0], false, null, livemode);
        }
    }
}

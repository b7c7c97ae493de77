/*
 * Home page of the main window. On load it goes either to the command-line page, when arguments
 * were given, or to the "2ch.net" service. It then checks in the background for a newer
 * application version and reveals an update link if one exists. The URL box can open a board's
 * thread list or start a live chat directly, using Service.ParseUrl to resolve the service, board
 * and article. Command handlers open the settings, NG filter and activity windows and switch to
 * the page of the chosen service.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Ixrodor.Frontend.Configuration;
using Ixrodor.Frontend.Configuration.NgFilter;
using Ixrodor.Frontend.Libraries;
using Ixrodor.Frontend.Views;
using Ixrodor.Frontend.Views.Affiliate;
using Control = System.Windows.Controls.Control;
using MessageBox = System.Windows.MessageBox;
using System.IO;

namespace Ixrodor.Frontend.HomeWindow
{
    /// <summary>
    /// メインページ
    /// </summary>
    public partial class MasterPage : Page
    {
        readonly MainWindow window = Application.Current.MainWindow as MainWindow;
        /// <summary>
        /// DoWork runs on a pool thread; RunWorkerCompleted is raised back on the UI thread that
        /// started it.
        /// </summary>
        readonly BackgroundWorker worker = new BackgroundWorker();

        public MasterPage()
        {
            this.InitializeComponent();

            this.worker.DoWork += new DoWorkEventHandler(this.worker_DoWork);
            this.worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The first element is the program path, so a length above 1 means arguments were
            // passed.
            if (Environment.GetCommandLineArgs().Length > 1)
            {
                this.main.Navigate(new CommandLinePage());
            }
            else
            {
                // The parameter is the same string that Command_SwitchService_Executed compares
                // with each provider's ToString.
                IxrodorCommands.SwitchService.Execute("2ch.net", this);
            }

            // Webから更新を調べる。
            worker.RunWorkerAsync();
        }

        #region ニュースチェック関係
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Null means no version could be obtained; the completion handler then does nothing.
            e.Result = NetUtility.GetLatestApplicationVersion();
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Result == null)
            {
                return;
            }

            // Both strings must be in version format or the constructor throws. Parts compare
            // numerically, so "1.2.3" is lower than "1.2.10" and the link is shown.
            Version onlineVersion = new Version(e.Result.ToString());
            Version presentVersion = new Version(System.Windows.Forms.Application.ProductVersion);
            
            // オンライン上の最新verと比較していない場合、
            // 右上にアップデートの告知を表示。
            if (presentVersion < onlineVersion)
            {
                UpdateVersion.Content = string.Format("{0} へ更新", onlineVersion);
                ((UIElement)UpdateVersion.Parent).Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// アップグレード用のランチャーを呼び出す。
        /// アプリケーションを終了すると、
        /// ランチャーが最新バージョンのダウンロードする。
        /// </summary>
        private void UpdateVersion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // update.exe is looked up in the application's base directory. The application
                // shuts down only after the updater started; any exception from either step shows
                // the error box instead.
                Process.Start(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update.exe"), "--kick-ixrodor");

                Application.Current.Shutdown();
            }
            catch
            {
                MessageBox.Show(Application.Current.MainWindow,
                    "アップデータの起動に失敗しました。",
                    "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion

        /// <summary>
        /// URLをもとにスレッド一覧へジャンプ
        /// </summary>
        private void ViewThreadListForUrl_Click(object sender, RoutedEventArgs e)
        {
            BoardDesc? boardDesc;
            ArticleDesc? articleDesc;
            // Only the board part of the URL is used; an unparsable URL or one without a board is
            // ignored silently.
            Service service = Service.ParseUrl(this.url.Text, out boardDesc, out articleDesc);
            if (service == null || boardDesc == null)
                return;
            
            Board board = service.GetBoard(boardDesc.Value);
            
            // ページ移動…。物理的に。
            this.main.Navigate(new ArticleListPage(board));
        }

        /// <summary>
        /// URLから直接生放送
        /// </summary>
        private void GoForUrlButton_Click(object sender, RoutedEventArgs e)
        {
            var mode = Program.Preferences.MainWindow.LiveChatMode;

            BoardDesc? boardDesc;
            ArticleDesc? articleDesc;
            Service service = Service.ParseUrl(this.url.Text, out boardDesc, out articleDesc);
            if (service == null)
            {
                MessageBox.Show("URLの書式が正しくないか、対応していません。", "エラー");
                return;
            }

            // Board plus article starts that article. A board alone starts the first entry of the
            // latest snapshot. No board shows an error.
            if (boardDesc != null)
            {
                Board board = service.GetBoard(boardDesc.Value);

                if (articleDesc != null)
                {
                    Article article = service.GetArticle(articleDesc.Value);
                    window.StartLiveChat(board, article, mode);
                }
                else
                {
                    // とりあえず最新スナップショットから、
                    // 最新のスレッドのキーを引っ張る。
                    var boardsnap = board.QueryLatestSnapshot();
                    if (boardsnap == null || boardsnap.ArticleCollection.Length == 0)
                    {
                        MessageBox.Show("URLから情報を取得できませんでした。", "エラー");
                        return;
                    }

                    // Uses the overload with extra arguments, since the article here comes from a
                    // snapshot rather than a descriptor.
                    window.StartLiveChat(board, boardsnap.ArticleCollection[0], false, null, mode);
                }
            }
            else
            {
                MessageBox.Show("URLの解析中に不明なエラーが発生しました。", "エラー");
            }
        }

        /// <summary>
        /// 環境設定ダイアログを開く
        /// </summary>
        private void Command_ConfigSettings_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            // Shown modally without an owner window, unlike the NG dialog below, whose owner is
            // the main window.
            ConfigForm configForm = new ConfigForm();
            configForm.ShowDialog();
        }

        /// <summary>
        /// NGIDダイアログを開く
        /// </summary>
        private void Command_ConfigNgFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            NgConfigDialog ngDialog = new NgConfigDialog();
            ngDialog.Owner = Application.Current.MainWindow;
            ngDialog.ShowDialog();
        }

        private void Command_ViewExternalActivityInfo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            // Modeless; each execution opens another window.
            VelocityWindow form = new VelocityWindow();
            form.Show();
        }

        private void Command_SwitchService_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Two parameters map to dedicated pages before the provider lookup.
            switch (e.Parameter.ToString())
            {
                case "playdat.ixrodor.jp":
                    this.main.Navigate(new DatPlayPage());
                    return;
                case "twitter.com":
                    this.main.Navigate(new TwitterAuthenticationPage());
                    return;
            }

            // 選択したサービスに遷移する。
            var provider = Provider.Providers.Where(prv => prv.ToString() == e.Parameter.ToString()).Single();
            this.main.Navigate(new InitialPage(provider));
        }
    }
}

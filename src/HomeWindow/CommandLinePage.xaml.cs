/*
 * Reads the process command line when the page loads, treating arguments that start with "/" or
 * "-" as lower-cased option names and the single remaining argument as a URL. The URL is parsed
 * into a service plus board and article descriptors. The first matching option then either opens
 * the board's article list or raises the Start command with a live-chat mode name.
 * Command_Start_Executed handles that command with the descriptors stored by Page_Loaded, so it
 * depends on Page_Loaded having run first.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;

namespace Ixrodor.Frontend.HomeWindow {
    public partial class CommandLinePage: Page {
        private Service service;
        private BoardDesc? bdesc;
        private ArticleDesc? adesc;
        private readonly MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
        public CommandLinePage() {
            this.InitializeComponent();
        }
        private void Page_Loaded(object sender, RoutedEventArgs e) {
            var rawargs = Environment.GetCommandLineArgs().Skip(1);
            // GetOptionName drops only the first character, so "/List" and "-list" both become
            // "list", but "--list" becomes "-list" and matches no option.
            var options = rawargs.Where(arg => IsOption(arg)).Select(arg => GetOptionName(arg)).ToArray();
            var nonopts = rawargs.Where(arg => !IsOption(arg)).ToArray();
            // Single requires exactly one non-option argument; zero or several make it throw.
            this.url.Text = nonopts.Single();
            this.service = Service.ParseUrl(this.url.Text, out this.bdesc, out this.adesc);
            if (this.service == null || this.bdesc == null) {
                MessageBox.Show(this.main, "対応していない URL です。", "エラー");
                Application.Current.Shutdown();
                return;
            }
            var o_list   = options.Contains("list");
            var o_overlay= options.Contains("overlay");
            var o_balloon= options.Contains("balloon");
            var o_bbs    = options.Contains("bbs");
            // Options are checked in the fixed order list, overlay, balloon, bbs, and only the
            // first one present is acted on; with none of them the page just shows the URL.
            if (o_list && this.bdesc != null) {
                var board = this.service.GetBoard(this.bdesc.Value);
                this.NavigationService.Navigate(new ArticleListPage(board));
            } else if (o_overlay) {
                // The string parameter has to be a member name of LiveChatMode, because the
                // handler passes it to Enum.Parse, which throws on any other name.
                IxrodorCommands.Start.Execute("Overlay", this);
            } else if (o_balloon) {
                IxrodorCommands.Start.Execute("Balloon", this);
            } else if (o_bbs) {
                IxrodorCommands.Start.Execute("Bbs", this);
            }
        }
        private static bool IsOption(string arg) {
            return arg.StartsWith("/") || arg.StartsWith("-");
        }
        private static string GetOptionName(string arg) {
            return arg.Substring(1).ToLower();
        }
        #region Commands {
        private void Command_Start_Executed(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = true;
            var livemode = (LiveChatMode) Enum.Parse(typeof(LiveChatMode), e.Parameter.ToString());
            var board = this.service.GetBoard(this.bdesc.Value);
            if (this.adesc != null) {
                var article = this.service.GetArticle(this.adesc.Value);
                // The title is rebuilt as domain, "://", board name, "/" and the article key name
                // before the live chat starts.
                article.Title = this.service.Domain + "://" + board.Name + "/" + article.Key.Name;
                this.main.StartLiveChat(board, article, livemode);
            } else {
                // Without an article in the URL, the first entry of the board's latest snapshot is
                // used, so that snapshot must hold at least one article.
                var summary = board.QueryLatestSnapshot().ArticleCollection[0];
                this.main.StartLiveChat(board, summary, false, null, livemode);
            }
        }
        #endregion
    }
}

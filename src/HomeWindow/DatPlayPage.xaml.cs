/*
 * Lets the user gather comment log files and replay them as a live chat stream. Files arrive
 * through the add dialog or drag-and-drop, and both paths go through AddFiles. AddFiles turns each
 * file into a DatInfo that holds its timestamped comments and time span: ".xml" files are read as
 * chat elements, anything else as Shift_JIS lines. Starting playback takes the configured comment
 * range from every listed file and merges them in time order with an end marker. The merged set is
 * registered with DatService, opened as a live chat, and a DatPlayForm is attached to the player
 * that DatService publishes. The `files` list is the list box's ItemsSource, and every change to
 * it is followed by Items.Refresh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Ixrodor.Providers;
using Ixrodor.Frontend.Libraries;
using Ixrodor.Frontend.Views;

namespace Ixrodor.Frontend.HomeWindow
{
    /// <summary>
    /// ローカルファイル再生ページに対応するコードビハインドです
    /// </summary>
    public partial class DatPlayPage : Page
    {
        private readonly MainWindow main = Application.Current.MainWindow as MainWindow;

        /// <summary>
        /// One loaded file. Comments stay in the order they were read, and the three timestamps are
        /// converted to local time.
        /// </summary>
        class DatInfo
        {
            public FileInfo FileInfo { get; set; }

            public string ArticleTitle { get; set; }

            public CommentContents[] Comments { get; set; }

            public DateTime MinTimestamp { get; set; }
            /// <summary>
            /// Time of the comment at position Count/2 in file order, not in time order; with 5
            /// comments it is the third one.
            /// </summary>
            public DateTime MidTimestamp { get; set; }
            public DateTime MaxTimestamp { get; set; }

            /// <summary>
            /// Anchor range text, set to "1-" on add. At start it gets "&gt;&gt;" prepended and is
            /// parsed by MatchAnchorRange; its numbers are 1-based positions in Comments.
            /// </summary>
            public string Range { get; set; }

            /// <summary>
            /// 一分あたりのコメント数
            /// </summary>
            public double Activity
            {
                // Integer-halves the count, then divides by the minutes from MidTimestamp to
                // MaxTimestamp, roughly the rate over the later half; 121 comments over 30 minutes
                // gives 60 / 30 = 2.0. If Mid equals Max the double division yields infinity or
                // NaN.
                get { return this.Comments.Length / 2 / (this.MaxTimestamp - this.MidTimestamp).TotalMinutes; }
            }
        }

        /// <summary>
        /// Plain List with no change notification, so the list box is refreshed by hand after each
        /// add or remove.
        /// </summary>
        private readonly List<DatInfo> files = new List<DatInfo>();

        public DatPlayPage()
        {
            this.InitializeComponent();
            this.fileList.ItemsSource = this.files;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.RestoreDirectory = true;
            ofd.CheckFileExists = true;
            ofd.DereferenceLinks = true;
            ofd.ValidateNames = true;
            ofd.Multiselect = true;
            ofd.DefaultExt = ".dat;.txt;.xml";
            ofd.Filter = "コメントファイル (.dat, .txt, .xml)|*.dat;*.txt;*.xml";
            // ShowDialog returns bool?; null is treated the same as cancel.
            if (ofd.ShowDialog(Window.GetWindow(this)) ?? false)
            {
                this.AddFiles(ofd.FileNames);
            }
        }

        private void AddFiles(string[] filenames)
        {
            foreach (var filename in filenames)
            {
                // Paths that are not existing files are skipped silently; this includes dropped
                // folders, for which File.Exists is false.
                if (!File.Exists(filename))
                    continue;

                var fi = new FileInfo(filename);
                // Duplicates are detected by exact, case-sensitive full-path string comparison.
                if (this.files.Any(f => f.FileInfo.FullName == fi.FullName))
                    continue;

                var title = String.Empty;
                var comments = new List<CommentContents>();
                try
                {
                    // Ordinal, case-sensitive match, so ".XML" files go to the dat parser.
                    if (String.Equals(fi.Extension, ".xml"))
                    {
                        ParseXmlFile(comments, fi, out title);
                    }
                    else
                    {
                        ParseDatFile(comments, fi, out title);
                    }
                }
                catch (Exception e)
                {
                    // The file's error is reported and the loop moves on. Comments parsed before
                    // the exception stay in the list and are still added below.
                    MessageBox.Show(main, e.Message + Environment.NewLine + fi.FullName, "エラー");
                }

                // Files that yield no timestamped comment are never listed.
                if (comments.Count > 0)
                {
                    this.files.Add(new DatInfo
                    {
                        FileInfo = fi,
                        ArticleTitle = title,
                        Comments = comments.ToArray(),
                        Range = "1-",
                        MinTimestamp = comments.Min(c => c.Time.Value).ToLocalTime(),
                        MaxTimestamp = comments.Max(c => c.Time.Value).ToLocalTime(),
                        MidTimestamp = comments.Skip(comments.Count / 2).First().Time.Value.ToLocalTime(),
                    });
                }
            }

            this.fileList.Items.Refresh();
            if (this.files.Count > 0)
            {
                // Resets the start box to the earliest local timestamp of all files on every add,
                // replacing any edited value. Command_Start_Executed parses it back.
                this.startTime.Text = this.files.Min(f => f.MinTimestamp).ToString("yyyy/M/dd H:mm:ss");
            }
        }

        /// <summary>
        /// Reads lines until end of file or the first empty line. Each line gets a 1-based index
        /// that increases even for skipped lines. The current UTC time is the base time, and only
        /// comments with a time are kept. The last non-empty ArticleTitle becomes the title.
        /// </summary>
        private void ParseDatFile(List<CommentContents> comments, FileInfo fi, out string title)
        {
            title = string.Empty;
            using (var sr = new StreamReader(fi.OpenRead(), Encoding.GetEncoding("shift_jis")))
            {
                // ガバ適当に。
                var offset = Chronos.UtcNow;
                int index = 1;
                string line;
                while (!string.IsNullOrEmpty(line = sr.ReadLine()))
                {
                    var comment = NichannelUtil.ParseCommentLine(offset, index++, line, CommentType.MessageDat, false, false);
                    if (comment == null)
                        continue;

                    var contents = NichannelUtil.ExtractCommectContents(comment);
                    if (contents == null)
                        continue;

                    if (contents.Time.HasValue)
                    {
                        comments.Add(contents);
                    }
                    if (!string.IsNullOrEmpty(contents.ArticleTitle))
                    {
                        title = contents.ArticleTitle;
                    }
                }
            }
        }

        // unix time of the origin of time
        private static readonly DateTime UnixEpoch = new DateTime(1970, 01, 01);

        private void ParseXmlFile(List<CommentContents> comments, FileInfo fi, out string title)
        {
            title = string.Empty;

            // ファイルロードした後、実時間に直す。
            var doc = new System.Xml.XmlDocument();
            // With no resolver, external resources referenced by the XML are not fetched.
            doc.XmlResolver = null;
            doc.Load(fi.FullName);

            // The root needs a child element "thread" carrying a numeric "thread" attribute;
            // otherwise an exception is thrown here and reported by AddFiles.
            var epoch = long.Parse(doc.DocumentElement["thread"].Attributes["thread"].InnerText);
            // The thread attribute is read as Unix seconds (UTC) and taken as the base time.
            var offset = DateTime.SpecifyKind(UnixEpoch.AddSeconds(epoch), DateTimeKind.Utc);

            foreach (System.Xml.XmlElement chatNode in doc.GetElementsByTagName("chat"))
            {
                // "no" and "vpos" are required; "mail" and "user_id" are optional and become null
                // when absent.
                var number = int.Parse(chatNode.Attributes["no"].InnerText);
                var vpos = long.Parse(chatNode.Attributes["vpos"].InnerText);
                var mail = chatNode.HasAttribute("mail") ? chatNode.Attributes["mail"].InnerText : null;
                var user = chatNode.HasAttribute("user_id") ? chatNode.Attributes["user_id"].InnerText : null;
                var value = chatNode.InnerText;
                
                // vpos counts hundredths of a second from the base, so vpos 12345 lands 123.45 s
                // after it.
                var timestamp = offset.AddSeconds(vpos / 100.0);

                // XML files never set a title; it stays empty.
                var comment = new Comment(number, timestamp, new[] { value }, null, CommentType.MessageDat);
                comments.Add(new CommentContents(comment, null, mail, user, comment.Time));
            }
        }

        /// <summary>
        /// Builds the playback stream from all listed files and opens it as a local live chat.
        /// </summary>
        private void Command_Start_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            if (this.files.Count == 0)
            {
                MessageBox.Show(Window.GetWindow(this), "DATファイルを追加してください。", "エラー");
                return;
            }

            // Parsed with the current culture; text that does not parse throws. The value is taken
            // as local time and converted to UTC as the stream epoch.
            var start = DateTime.SpecifyKind(DateTime.Parse(this.startTime.Text), DateTimeKind.Local);
            var epoch = start.ToUniversalTime();
            // The command parameter must name a LiveChatMode member, otherwise Enum.Parse throws.
            var mode = (LiveChatMode)Enum.Parse(typeof(LiveChatMode), e.Parameter.ToString());

            var last = this.files.Max(l => l.MaxTimestamp).ToUniversalTime();
            // End-of-stream marker placed 3 seconds after the latest comment of any file.
            var finalComment = new Comment(1, last.AddSeconds(3.0), new[] { "【ストリームの終端です】" }, null, CommentType.MessageDat);
            var finalContents = new CommentContents(finalComment, null, null, null, finalComment.Time);

            // 全てのコメントを集める。
            var comments = this.files.Select(f => new { source = f, ranges = NichannelUtil.MatchAnchorRange(">>" + f.Range) })
                .SelectMany((d) => d.ranges.SelectMany((r) => d.source.Comments.Skip(r.StartNumber - 1).Take(r.LastNumber - r.StartNumber + 1)))
                .Concat(new[] { finalContents })
                .OrderBy(c => c.Time.Value).ToArray();

            // The registered set is addressed by a URL, which is parsed back below to get the
            // DatService instance and its board and article descriptors.
            var url = DatService.RegisterDataSet(comments, epoch);

            BoardDesc? boardDesc;
            ArticleDesc? articleDesc;
            var service = Service.ParseUrl(url.ToString(), out boardDesc, out articleDesc) as DatService;
            if (service == null || boardDesc == null || articleDesc == null)
            {
                MessageBox.Show("ストリーム再生サービスの取得に失敗しました。", "エラー");
                return;
            }

            // 生放送窓を開く。
            var board = service.GetBoard(boardDesc.Value);
            var article = service.GetArticle(articleDesc.Value);
            article.Title = "記録ストリーム";

            // ローカルチャットを起動。
            var form = this.main.StartLiveChat(board, article, mode);
            // Release and player hookup are wired only when a live chat form is returned.
            if (form != null)
            {
                form.FormClosed += delegate
                {
                    // The registered data set lives until the live chat form closes.
                    DatService.ReleaseDataSet(url);
                };

                DatArticlePlayer player;
                // Spins on the UI thread, yielding with Sleep(0), until DatService.LastPlayer is
                // set; it keeps looping while it stays null.
                do
                {
                    Thread.Sleep(0);
                    player = DatService.LastPlayer;
                } while (player == null);

                // Cleared so that the next start waits for its own player rather than reusing this
                // one.
                DatService.LastPlayer = null;

                var playForm = new DatPlayForm(player);
                // Shown owned by the live chat form.
                playForm.Show(form.LiveForm);
            }
        }

        private void fileList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Delete)
                return;

            e.Handled = true;
            // Snapshots the selection first, because SelectedItems changes as items are removed.
            foreach (var file in this.fileList.SelectedItems.Cast<DatInfo>().ToArray())
            {
                this.files.Remove(file);
            }
            this.fileList.Items.Refresh();
        }

        private void fileList_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            var action = e.Action;
        }

        private void fileList_DragOver(object sender, DragEventArgs e)
        {
            // Only file drops are accepted, as a copy; every other payload shows no drop effect.
            // Both cases are marked handled.
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                e.Effects = DragDropEffects.Copy;
                e.Handled = true;
            }
            else
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private void fileList_Drop(object sender, DragEventArgs e)
        {
            // FileDrop data is an array of paths; an empty or missing one is ignored.
            var filenames = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (filenames == null || filenames.Length == 0)
                return;
            
            this.AddFiles(filenames);
        }
    }
}

// Stand-in for the 2ch-style servers the program reads and posts to: the board menu, subject.txt,
// DAT files (with Range), POST /test/bbs.cgi, and any other file of the data folder as it is
// (images, version.txt). data/BOARD/SETTING.TXT gives BBS_TITLE, BBS_GROUP, BBS_NONAME_NAME and
// BBS_SAMBATIME (the posting interval in seconds); data/BOARD/dat/KEY.dat are the threads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace Ixrodor.Stubs.BbsServer {
    public sealed class BbsServer : IDisposable {
        private static readonly Encoding sjis = Encoding.GetEncoding("shift_jis");
        private static readonly TimeSpan japanOffset = TimeSpan.FromHours(9);
        private static readonly Regex datePattern = new Regex(@"(\d{4})/(\d{2})/(\d{2})\([^)]*\) (\d{2}):(\d{2}):(\d{2})");
        private static readonly Regex datPathPattern = new Regex(@"^/([\w.-]+)/dat/(\d+)\.dat$");
        private static readonly Regex subjectPathPattern = new Regex(@"^/([\w.-]+)/subject\.txt$");

        private readonly string dataFolder;
        private readonly object dataLock = new object();
        // 連続投稿の規制: "クライアント/板" → 最後の書き込み時刻
        private readonly Dictionary<string, DateTime> lastPosts = new Dictionary<string, DateTime>();
        private HttpListener listener;

        public BbsServer(string dataFolder) {
            this.dataFolder = Path.GetFullPath(dataFolder);
        }

        // 127.0.0.1 の port で待ち受ける。0 なら空いているポートを選ぶ。使うポートを返す
        public int Start(int port) {
            if (port == 0) {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint) probe.LocalEndpoint).Port;
                probe.Stop();
            }
            this.listener = new HttpListener();
            this.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            this.listener.Start();
            new Thread(Listen) { IsBackground = true, Name = "BbsServer" }.Start(this.listener);
            return port;
        }

        public void Stop() {
            var current = this.listener;
            this.listener = null;
            if (current != null) {
                current.Close();
            }
        }

        public void Dispose() {
            Stop();
        }

        private void Listen(object state) {
            var current = (HttpListener) state;
            while (true) {
                HttpListenerContext context;
                try {
                    context = current.GetContext();
                } catch (Exception) {
                    return;     // 止められた
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context) {
            try {
                var path = context.Request.Url.AbsolutePath;
                Match m;
                if (path == "/bbsmenu.html") {
                    Reply(context, 200, "text/html; charset=Shift_JIS", sjis.GetBytes(MakeMenu(context.Request.Url.Authority)));
                } else if (path == "/test/bbs.cgi" && context.Request.HttpMethod == "POST") {
                    Reply(context, 200, "text/html; charset=Shift_JIS", sjis.GetBytes(Post(context)));
                } else if ((m = subjectPathPattern.Match(path)).Success && File.Exists(SettingPath(m.Groups[1].Value))) {
                    Reply(context, 200, "text/plain; charset=Shift_JIS", sjis.GetBytes(MakeSubject(m.Groups[1].Value)));
                } else if ((m = datPathPattern.Match(path)).Success) {
                    ServeDat(context, Path.Combine(this.dataFolder, m.Groups[1].Value, "dat", m.Groups[2].Value + ".dat"));
                } else {
                    ServeFile(context, path);
                }
            } catch (Exception e) {
                Console.Error.WriteLine(e);
                try {
                    Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
                } catch (Exception) {
                }
            } finally {
                context.Response.Close();
            }
        }

        private static void Reply(HttpListenerContext context, int status, string contentType, byte[] data) {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
        }

        private string SettingPath(string board) {
            return Path.Combine(this.dataFolder, board, "SETTING.TXT");
        }

        private Dictionary<string, string> ReadSetting(string board) {
            return File.ReadAllLines(SettingPath(board), sjis)
                .Where(line => line.Contains("="))
                .ToDictionary(line => line.Substring(0, line.IndexOf('=')), line => line.Substring(line.IndexOf('=') + 1));
        }

        // 板メニュー: グループごとに "<B>GROUP</B><BR>" と "<A HREF=http://HOST/BOARD/>TITLE</A><br>"
        private string MakeMenu(string host) {
            var boards = Directory.GetDirectories(this.dataFolder)
                .Select(Path.GetFileName)
                .Where(board => File.Exists(SettingPath(board)))
                .Select(board => new { Name = board, Setting = ReadSetting(board) })
                .OrderBy(board => board.Setting["BBS_GROUP"], StringComparer.Ordinal)
                .ThenBy(board => board.Name, StringComparer.Ordinal);
            var html = new StringBuilder("<HTML><HEAD><TITLE>BBS MENU</TITLE></HEAD><BODY>\n");
            string group = null;
            foreach (var board in boards) {
                if (board.Setting["BBS_GROUP"] != group) {
                    group = board.Setting["BBS_GROUP"];
                    html.AppendFormat("<BR><B>{0}</B><BR>\n", HttpUtility.HtmlEncode(group));
                }
                html.AppendFormat("<A HREF=http://{0}/{1}/>{2}</A><br>\n", host, board.Name, HttpUtility.HtmlEncode(board.Setting["BBS_TITLE"]));
            }
            return html.Append("</BODY></HTML>\n").ToString();
        }

        // subject.txt: "KEY.dat<>TITLE (COUNT)"、最後に書き込まれたスレッドが先
        private string MakeSubject(string board) {
            var folder = Path.Combine(this.dataFolder, board, "dat");
            var threads = new List<Tuple<DateTime, string>>();
            lock (this.dataLock) {
                foreach (var file in Directory.Exists(folder) ? Directory.GetFiles(folder, "*.dat") : new string[0]) {
                    var lines = File.ReadAllLines(file, sjis).Where(line => line.Length > 0).ToArray();
                    if (lines.Length == 0) {
                        continue;
                    }
                    var first = lines[0].Split(new[] { "<>" }, StringSplitOptions.None);
                    var title = first.Length > 4 ? first[4] : "";
                    var last = datePattern.Match(lines[lines.Length - 1]);
                    var time = last.Success ? DateTime.ParseExact(last.Value.Substring(0, 10) + last.Value.Substring(last.Value.Length - 9), "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) : DateTime.MinValue;
                    threads.Add(Tuple.Create(time, Path.GetFileName(file) + "<>" + title + " (" + lines.Length + ")\n"));
                }
            }
            return String.Concat(threads.OrderByDescending(t => t.Item1).Select(t => t.Item2));
        }

        // DAT を返す。"Range: bytes=N-" なら N バイト目から (206)、増えていなければ 416
        private void ServeDat(HttpListenerContext context, string path) {
            byte[] data;
            lock (this.dataLock) {
                if (!File.Exists(path)) {
                    Reply(context, 404, "text/plain", new byte[0]);
                    return;
                }
                data = File.ReadAllBytes(path);
            }
            // Only the open form "bytes=N-" is honoured here. Any other Range header gets the
            // whole file with 200, which HTTP allows a server to do.
            var range = Regex.Match(context.Request.Headers["Range"] ?? "", @"^bytes=(\d+)-$");
            if (!range.Success) {
                Reply(context, 200, "text/plain; charset=Shift_JIS", data);
                return;
            }
            var start = long.Parse(range.Groups[1].Value);
            if (start >= data.Length) {
                context.Response.AddHeader("Content-Range", "bytes */" + data.Length);
                Reply(context, 416, "text/plain", new byte[0]);
                return;
            }
            context.Response.AddHeader("Content-Range", "bytes " + start + "-" + (data.Length - 1) + "/" + data.Length);
            Reply(context, 206, "text/plain; charset=Shift_JIS", data.Skip((int) start).ToArray());
        }

        private void ServeFile(HttpListenerContext context, string path) {
            var file = Path.GetFullPath(Path.Combine(this.dataFolder, Uri.UnescapeDataString(path).TrimStart('/')));
            if (!file.StartsWith(this.dataFolder + Path.DirectorySeparatorChar) || !File.Exists(file)) {
                Reply(context, 404, "text/plain", Encoding.ASCII.GetBytes("Not Found"));
                return;
            }
            var types = new Dictionary<string, string> { { ".png", "image/png" }, { ".jpg", "image/jpeg" }, { ".gif", "image/gif" }, { ".txt", "text/plain" }, { ".html", "text/html" } };
            string type;
            if (!types.TryGetValue(Path.GetExtension(file).ToLowerInvariant(), out type)) {
                type = "application/octet-stream";
            }
            Reply(context, 200, type, File.ReadAllBytes(file));
        }

        // bbs.cgi: 確認クッキーが無ければ確認画面、間隔内の再投稿は拒否、それ以外は DAT に追記する
        private string Post(HttpListenerContext context) {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.ASCII)) {
                body = reader.ReadToEnd();
            }
            var form = HttpUtility.ParseQueryString(body, sjis);
            var board = form["bbs"] ?? "";
            var key = form["key"] ?? "";
            var dat = Path.Combine(this.dataFolder, board, "dat", key + ".dat");
            // Only replies are taken here. A post without key, which bbs.cgi on 2ch uses to start
            // a thread, gets this error.
            if (!Regex.IsMatch(board, @"^[\w.-]+$") || !Regex.IsMatch(key, @"^\d+$") || !File.Exists(SettingPath(board)) || !File.Exists(dat)) {
                return ErrorPage("ERROR: 該当するスレッドがありません。");
            }
            var cookie = context.Request.Cookies["yuki"];
            if (cookie == null || cookie.Value != "akari") {
                context.Response.AppendCookie(new Cookie("yuki", "akari", "/"));
                return "<html><!-- 2ch_X:cookie --><head><title>■ 書き込み確認 ■</title></head><body>" +
                    "<font size=+1 color=#FF0000><b>書きこみ＆クッキー確認</b></font><br><br>" +
                    "<b>・投稿者は、投稿に関して発生する責任が全て投稿者に帰すことを承諾します。<br>" +
                    "・投稿者は、話題と無関係な広告の投稿に関して、相応の費用を支払うことを承諾します。<br></b>" +
                    "<br>上記を承諾して書き込みますか？</body></html>";
            }
            var message = (form["MESSAGE"] ?? "").Replace("\r", "");
            if (message.Trim().Length == 0) {
                return ErrorPage("ERROR: 本文がありません！");
            }

            var setting = ReadSetting(board);
            var client = context.Request.RemoteEndPoint.Address.ToString();
            var interval = int.Parse(setting["BBS_SAMBATIME"]);
            var now = DateTime.UtcNow;
            lock (this.dataLock) {
                DateTime last;
                if (this.lastPosts.TryGetValue(client + "/" + board, out last) && now - last < TimeSpan.FromSeconds(interval)) {
                    return ErrorPage("ERROR: 連続投稿ですか？？ " + interval + " sec たたないと書けません。");
                }
                this.lastPosts[client + "/" + board] = now;

                var name = form["FROM"] ?? "";
                var trip = "";
                if (name.Contains("#")) {
                    // Trips and IDs here are cut from a SHA-1 in Base64, not made by the 2ch trip
                    // algorithm, so they never match trips from 2ch.
                    trip = " </b>◆" + Hash(name.Substring(name.IndexOf('#') + 1), 10) + " <b>";
                    name = name.Substring(0, name.IndexOf('#'));
                }
                if (name.Length == 0) {
                    name = setting["BBS_NONAME_NAME"];
                }
                var jst = now + japanOffset;
                var date = jst.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "(" + "日月火水木金土"[(int) jst.DayOfWeek] + ") " +
                    jst.ToString("HH:mm:ss.ff", CultureInfo.InvariantCulture);
                var id = Hash(client + board + jst.ToString("yyyyMMdd", CultureInfo.InvariantCulture), 8);
                var lines = message.Split('\n').Select(text => HttpUtility.HtmlEncode(text));
                var line = HttpUtility.HtmlEncode(name) + trip + "<>" + HttpUtility.HtmlEncode(form["mail"] ?? "") + "<>" + date + " ID:" + id +
                    "<> " + String.Join(" <br> ", lines) + " <>\n";
                File.AppendAllText(dat, line, sjis);
            }
            return "<html><!-- 2ch_X:true --><head><title>書きこみました。</title></head><body>書きこみが終わりました。<br><br>" +
                "画面を切り替えるまでしばらくお待ち下さい。</body></html>";
        }

        private static string ErrorPage(string message) {
            return "<html><!-- 2ch_X:error --><head><title>ＥＲＲＯＲ！</title></head><body><b>" + message + "</b></body></html>";
        }

        private static string Hash(string text, int length) {
            using (var sha1 = SHA1.Create()) {
                return Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(text))).Substring(0, length);
            }
        }
    }
}

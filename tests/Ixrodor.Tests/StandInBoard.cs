/*
 * Serves a board "live" from a fresh temporary folder through a BbsServer on a port the server
 * picks. Threads are made by appending Shift_JIS DAT lines directly, so posts appear to clients on
 * their next fetch. OpenBoard and OpenArticle build board and read.cgi URLs on that port and let
 * Service parse them. Dispose stops the server and then deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Ixrodor.Stubs.BbsServer;

namespace Ixrodor.Tests {
    // 一時フォルダの板 "live" を配る代役サーバ。スレッドは DAT ファイルを直に書いて作る
    sealed class StandInBoard : IDisposable {
        static readonly Encoding sjis = Encoding.GetEncoding("shift_jis");
        readonly BbsServer server;

        public StandInBoard() {
            this.Folder = Path.Combine(Path.GetTempPath(), "ixrodor-bbs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(this.Folder, "live", "dat"));
            File.WriteAllText(Path.Combine(this.Folder, "live", "SETTING.TXT"), "BBS_TITLE=実況板\nBBS_GROUP=テスト\n", sjis);
            this.server = new BbsServer(this.Folder);
            this.Port = this.server.Start(0);
        }

        public string Folder { get; private set; }
        public int Port { get; private set; }

        public Board OpenBoard() {
            BoardDesc? bd;
            ArticleDesc? ad;
            var service = Service.ParseUrl("http://127.0.0.1:" + this.Port + "/live/", out bd, out ad);
            return service.GetBoard(bd.Value);
        }

        public Article OpenArticle(string key) {
            BoardDesc? bd;
            ArticleDesc? ad;
            var service = Service.ParseUrl("http://127.0.0.1:" + this.Port + "/test/read.cgi/live/" + key + "/", out bd, out ad);
            return service.GetArticle(ad.Value);
        }

        // 立って minutesAgo 分のスレッド。レスは一時間前の書き込み
        public string WriteThread(int minutesAgo, string title, int count) {
            // The key is the thread's Unix creation time, so minutesAgo 60 gives a key 3600 below
            // the current seconds.
            var key = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - minutesAgo * 60).ToString();
            var past = DateTime.UtcNow.AddHours(-1);
            // Only post 1 carries the thread title in its last field.
            Append(key, Enumerable.Range(1, count).Select(n => Line(past, "履歴" + n, n == 1 ? title : "")).ToArray());
            return key;
        }

        // 一秒おきに書かれ、最後のレスが今の時刻になるよう書き込む (一度に取得されるまとまり)
        public void Write(string key, params string[] bodies) {
            var now = DateTime.UtcNow;
            // With three bodies, i = 0, 1, 2 gives now − 2 s, now − 1 s and now.
            Append(key, bodies.Select((b, i) => Line(now.AddSeconds(i - bodies.Length + 1), b, "")).ToArray());
        }

        public void Remove(string key) {
            File.Delete(Path.Combine(this.Folder, "live", "dat", key + ".dat"));
        }

        void Append(string key, string[] lines) {
            File.AppendAllText(Path.Combine(this.Folder, "live", "dat", key + ".dat"), string.Concat(lines.Select(l => l + "\n")), sjis);
        }

        // DAT の時刻は日本時間
        static string Line(DateTime utc, string body, string title) {
            var jst = utc.AddHours(9);
            // Fields are name, mail, date with ID, body and title, separated by "<>". DayOfWeek
            // counts from Sunday as 0, matching the order of the weekday characters.
            return "名無しさん<><>" + jst.ToString("yyyy/MM/dd") + "(" + "日月火水木金土"[(int) jst.DayOfWeek] + ") "
                + jst.ToString("HH:mm:ss.ff") + " ID:Test0000<> " + body + " <>" + title;
        }

        public void Dispose() {
            this.server.Dispose();
            // The server is disposed first, then the folder is removed recursively.
            Directory.Delete(this.Folder, true);
        }
    }
}

/*
 * Runs DownloadManager against a StandInBoard server. A normal download has its check and
 * completion callbacks run, a cancelled one never reaches its completion callback, and
 * NgFilesDatabase then matches the downloaded bytes through their MD5 listed in a temporary file.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using Xunit;

namespace Ixrodor.Tests {
    public class DownloadTests {
        [Fact]
        public void DownloadArrivesThroughCallbacksACancelledOneDoesNotAndAListedImageMatches() {
            using (var bbs = new StandInBoard()) {
                var image = new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3, 4 };
                File.WriteAllBytes(Path.Combine(bbs.Folder, "live", "ng.png"), image);
                var url = new Uri("http://127.0.0.1:" + bbs.Port + "/live/ng.png");

                byte[] data = null;
                HttpStatusCode status = 0;
                var done = new ManualResetEvent(false);
                // The first callback returns true only when down is false and the passed info is
                // "arg"; the second stores the bytes and the status and releases the wait.
                Assert.True(DownloadManager.DownloadDataAsync(url, this, (u, info, down) => !down && info as string == "arg",
                    (u, info, response, bytes, error) => { data = bytes; status = response.StatusCode; done.Set(); }, "arg"));
                Assert.True(done.WaitOne(10000));
                Assert.Equal(image, data);
                Assert.Equal(HttpStatusCode.OK, status);

                // 取り消した依頼は取りに行く直前で止まり、後処理は呼ばれない
                var owner = new object();
                var entered = new ManualResetEvent(false);
                var release = new ManualResetEvent(false);
                var postprocessed = false;
                // The check callback blocks until release is set, which holds the request so the
                // cancel can be issued while it waits.
                DownloadManager.DownloadDataAsync(url, owner, (u, info, down) => { entered.Set(); release.WaitOne(); return true; },
                    (u, info, response, bytes, error) => postprocessed = true, null);
                Assert.True(entered.WaitOne(10000));
                DownloadManager.CancelAsync(owner);
                release.Set();
                // The half-second pause gives the worker time to run the completion callback if
                // the cancel had not taken effect.
                Thread.Sleep(500);
                Assert.False(postprocessed);

                var list = Path.Combine(bbs.Folder, "ngfiles.txt");
                string hash;
                using (var md5 = MD5.Create()) {
                    // The list holds the MD5 as hex without dashes, followed by a tab and the
                    // label returned on a match.
                    hash = BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "");
                }
                File.WriteAllText(list, "# test\n" + hash + "\tグロ画像\n");
                // DataFilePath is static, so the original path is restored in finally even if an
                // assert fails.
                var shipped = NgFilesDatabase.DataFilePath;
                try {
                    NgFilesDatabase.DataFilePath = list;
                    // The line starting with # is not counted, which leaves one record.
                    Assert.Equal(1, NgFilesDatabase.RecordCount);
                    Assert.Equal("グロ画像", NgFilesDatabase.IsMatch(data));
                    Assert.Null(NgFilesDatabase.IsMatch(new byte[] { 1, 2, 3 }));
                } finally {
                    NgFilesDatabase.DataFilePath = shipped;
                }
            }
        }
    }
}

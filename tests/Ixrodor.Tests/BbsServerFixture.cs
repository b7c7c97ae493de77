/*
 * Gives test classes a running local 2ch-style server. The constructor copies the BbsData folder
 * found beside the test binaries into a new temporary folder, starts the server on that copy and
 * records the base URL it answers on. Dispose stops the server and then deletes the copy, so
 * writes the tests cause, such as posts, land only in the temporary folder.
 */
using System;
using System.IO;

namespace Ixrodor.Tests {
    // 2ch 形式のサーバの代わり (stubs/BbsServer) をデータの複製の上で空いているポートに立てる
    public sealed class BbsServerFixture : IDisposable {
        private readonly Ixrodor.Stubs.BbsServer.BbsServer server;

        public BbsServerFixture() {
            this.DataFolder = Path.Combine(Path.GetTempPath(), "ixrodor-bbs-" + Guid.NewGuid().ToString("N"));
            var source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BbsData");
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories)) {
                // Substring(source.Length + 1) drops the source folder and its separator and keeps
                // the relative path, so source/a/b.dat is copied to DataFolder/a/b.dat.
                var target = Path.Combine(this.DataFolder, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            this.server = new Ixrodor.Stubs.BbsServer.BbsServer(this.DataFolder);
            // Start(0) leaves the port choice to the server, and the port it returns goes into the
            // base URL.
            this.BaseUrl = "http://127.0.0.1:" + this.server.Start(0) + "/";
        }

        public string DataFolder { get; private set; }
        public string BaseUrl { get; private set; }

        public void Dispose() {
            this.server.Dispose();
            Directory.Delete(this.DataFolder, true);
        }
    }
}

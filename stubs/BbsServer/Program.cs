// Stand-in for the 2ch-style servers: runs BbsServer on a port over a data folder.
// Usage: BbsServer.exe PORT DATA_FOLDER
using System;
using System.Threading;

namespace Ixrodor.Stubs.BbsServer {
    internal static class Program {
        private static int Main(string[] args) {
            if (args.Length != 2) {
                Console.Error.WriteLine("usage: BbsServer.exe PORT DATA_FOLDER");
                return 1;
            }
            var stopped = new ManualResetEvent(false);
            using (var server = new BbsServer(args[1])) {
                var port = server.Start(int.Parse(args[0]));
                Console.WriteLine("BbsServer: http://127.0.0.1:{0}/bbsmenu.html (Ctrl+C to stop)", port);
                Console.CancelKeyPress += (sender, e) => {
                    e.Cancel = true;
                    stopped.Set();
                };
                stopped.WaitOne();
            }
            return 0;
        }
    }
}

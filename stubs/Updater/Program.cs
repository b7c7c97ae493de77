// Stand-in for the updater (update.exe), which the update button starts with --kick-ixrodor.
// It installs nothing: it waits for Ixrodor to exit, reads the latest version number from the
// program's own LatestVersionUrl setting (Ixrodor.exe.config), prints it and starts Ixrodor.exe again.
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;

namespace Ixrodor.Stubs.Updater {
    internal static class Program {
        private static void Main(string[] args) {
            foreach (var running in Process.GetProcessesByName("Ixrodor")) {
                running.WaitForExit();
            }
            var program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ixrodor.exe");
            var url = ConfigurationManager.OpenExeConfiguration(program).AppSettings.Settings["LatestVersionUrl"].Value;
            try {
                using (var client = new WebClient()) {
                    Console.WriteLine("latest version: {0}", client.DownloadString(url).Trim());
                }
            }
            catch (WebException ex) {
                Console.Error.WriteLine("{0}: {1}", url, ex.Message);
            }
            Process.Start(program);
        }
    }
}

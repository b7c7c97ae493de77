/*
 * Runs the application's startup and shutdown. Startup checks the installed .NET runtime, installs
 * a crash logger and loads preferences, offering to reset them if they cannot be read. It then
 * keeps a single instance by means of a named mutex, raises process priority when configured, and
 * registers global query handlers. The Preferences setter copies settings into static fields of
 * the proxy, image, Moritapo, data and P2P components, so those components see new values only
 * when the property is assigned. On a zero exit code, preferences and the posting context are
 * written back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Forms = System.Windows.Forms;

using Ixrodor.Frontend.Configuration;
using Ixrodor.Win32;

using Path = System.IO.Path;
using Process = System.Diagnostics.Process;
using Providers = Ixrodor.Providers;

namespace Ixrodor.Frontend {
    public partial class Program: System.Windows.Application {
        // ===== static Ixrodor Service API KEY =====
        public const string AWS_ACCESS_KEY = "YOUR_AWS_ACCESS_KEY";
        public const string AWS_SECRET_KEY = "YOUR_AWS_SECRET_KEY";
        public const string ASSOCIATE_TAG = "YOUR_ASSOCIATE_TAG";
        // =========================================
        private static Mutex mutex = new Mutex(false, "jp.ixrodor.singletonMutex.ixrodor");
        private static Preferences preferences;
        public static Preferences Preferences {
            get {
                return preferences;
            }
            // The setter dereferences value at once, so assigning null throws. Each component
            // receives its settings only here, on assignment, and not when properties of the
            // current object change.
            set {
                preferences = value;
                ProxyUtil.ReadProxy = value.Provider.Nichannel.ReadProxy;
                ProxyUtil.WriteProxy = value.Provider.Nichannel.WriteProxy;
                ImageFileManager.SaveImagePath = value.SaveImagePath;
                ImageFileManager.GroupImagesByDate = value.GroupImagesByDate;
                ImageFileManager.GroupImagesByBoard = value.GroupImagesByBoard;
                ImageFileManager.GroupImagesByArticle = value.GroupImagesByArticle;
                Providers.MoritapoUtil.UseToRead = value.Provider.Nichannel.UseMoritapoToRead;
                Providers.MoritapoUtil.UseToPost = value.Provider.Nichannel.UseMoritapoToWrite;
                DataManager.MinRetrieveInterval = value.BbsComm.MinRetrieveInterval;
                Providers.P2P.PeerManager.ReceivingPort = value.P2pComm.ReceivingPort;
                Providers.P2P.PeerManager.ConnectingPort = value.P2pComm.ConnectingPort;
            }
        }
        /// <summary>
        /// The credentials are read on the calling thread, and the session update then runs on a
        /// new thread so the caller does not wait; any exception it throws is swallowed.
        /// </summary>
        public static void UpdateMoritapoSessionAsync() {
            if (Preferences.Provider.Nichannel.UseMoritapo) {
                var user = Preferences.Provider.Nichannel.MoritapoId;
                var pass = Preferences.Provider.Nichannel.MoritapoPw;
                new Thread(() => {
                    try {
                        Providers.MoritapoUtil.UpdateSessionId(user, pass);
                    } catch {
                    }
                }).Start();
            }
        }

        /// <summary>
        /// Recorded when the Program type is initialized, and later subtracted from the current
        /// time by the APP/UPTIME handler.
        /// </summary>
        private static DateTime startupUtcTime = Chronos.UtcNow;

        /// <summary>
        /// When the framework version is 4.0, the full profile passes, a client-only install fails,
        /// and a 4.0 with neither flag set passes. Any other detected version must be at least
        /// 4.0.30319, so 4.5 passes on its minor number. If no version can be detected, the CLR
        /// version must be at least 4.0.30319.225.
        /// </summary>
        private static bool VerifyEnvironmentVersion() {
            var v = FrameworkVersion.SystemVersion;
            if (v != null) {
                if (v.Major == 4 && v.Minor == 0) {
                    if (FrameworkVersion.V40FAvailable) {
                        return true;
                    }
                    if (FrameworkVersion.V40CAvailable) {
                        return false;
                    }
                    return true;
                } else {
                    return v >= new Version(4, 0, 30319);
                }
            } else {
                return Environment.Version >= new Version(4, 0, 30319, 225);
            }
        }
        private void Application_Startup(object sender, StartupEventArgs e) {
            // Check CLR Version
            if (!VerifyEnvironmentVersion()) {
                var messagetext = "実行には .NET Framework 4.0 (Full) が必要です。" + Environment.NewLine + Environment.NewLine
                                + "「はい」でインストールガイドを表示します。" + Environment.NewLine
                                + "「いいえ」で強制的に動作を継続します。" + Environment.NewLine
                                + "「キャンセル」で起動を中止します。";
                // Yes tries to open the setup guide in a browser and then exits with code 1
                // whether or not that worked. No continues startup despite the failed check.
                // Cancel, or closing the box, exits with code 1.
                var result = MessageBox.Show(messagetext, "Ixrodor", MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Exclamation);
                switch (result) {
                    case MessageBoxResult.Yes:
                        try {
                            Process.Start("http://www.app-site.example/guide/setup-platform.html");
                        } catch {
                            MessageBox.Show("ブラウザの起動に失敗しました。終了します。", "Ixrodor");
                        }
                        Environment.Exit(1);
                        break;
                    case MessageBoxResult.No:
                        break;
                    case MessageBoxResult.Cancel:
                    default:
                        Environment.Exit(1);
                        break;
                }
            }
            // Hooked before preferences are read, so a crash in any later startup step is logged
            // as well.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Forms.Application.SetCompatibleTextRenderingDefault(false);
            Forms.Application.EnableVisualStyles();
            // Read preferences
            try {
                // Assigning through the property runs its setter, which pushes the loaded settings
                // out to the other components before obsolete NG filters are removed.
                Preferences = Preferences.Read();
                Preferences.NgSettings.RemoveObsoleteFilters();
            } catch (Exception ex) {
                var result = MessageBox.Show(
                    "設定ファイルが読み込めませんでした。" + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine + "設定をクリアして起動してよろしいですか？" + Environment.NewLine + "起動した場合、現在の内容は失われます。",
                    "読み込みエラー - Ixrodor",
                    System.Windows.MessageBoxButton.YesNo,
                    System.Windows.MessageBoxImage.Hand,
                    System.Windows.MessageBoxResult.No
                );
                // Declining exits with code 1 after a fresh Preferences with WriteForbidden set
                // has been assigned; No is the default button. Accepting falls through to the
                // plain defaults below, which Application_Exit writes on a zero exit code.
                if (result != System.Windows.MessageBoxResult.Yes) {
                    Preferences = new Preferences();
                    Preferences.WriteForbidden = true;
                    Environment.Exit(1);
                }
                Preferences = new Preferences();
            }
            // Singleton
            try {
                // WaitOne(0) does not block. True means this process now owns the mutex, and false
                // means another holder exists. An AbandonedMutexException, raised when the
                // previous owner ended without releasing it, is swallowed and startup goes on.
                if (!mutex.WaitOne(0)) {
                    var clones = GetCloneProcesses();
                    // The new process exits only when multiple instances are disallowed and the
                    // first clone already has a valid main window, which is restored and brought
                    // to the front. In every other case this process keeps starting without owning
                    // the mutex, and ReleaseMutex at exit then throws inside the swallowed try.
                    if (clones.Length > 0 && (!Program.Preferences.AllowMultipleInstance)) {
                        var target = clones[0];
                        var hwnd = target.MainWindowHandle;
                        if (hwnd != IntPtr.Zero && User32.IsWindow(hwnd)) {
                            User32.ShowWindowAsync(hwnd, (int) WindowShowStyle.Restore);
                            User32.SetForegroundWindow(hwnd);
                            Preferences.WriteForbidden = true;
                            Environment.Exit(1);
                        }
                        // ウィンドウハンドルが存在しない場合は起動が完全でないので、起動を継続
                    }
                }
            } catch (AbandonedMutexException) {}
            // Release mutex on exit
            AppDomain.CurrentDomain.ProcessExit += delegate {
                try {
                    mutex.ReleaseMutex();
                } catch {
                }
            };
            Kernel32.SetProcessPriorityBoost(Kernel32.GetCurrentProcess(), true);
            // AboveNormal priority is set only when both a multicore processor is reported and the
            // preference asks for it.
            if (ProcessorInfo.MulticoreAvailable && Preferences.BoostProcessPriority) {
                var currentProcess = Process.GetCurrentProcess();
                currentProcess.PriorityClass = ProcessPriorityClass.AboveNormal;
            }
            // 即時処理コマンド
            DataManager.RegisterGlobalQueryHandler("APP/UPTIME", (manager, domain, path, args) => (Chronos.UtcNow-startupUtcTime).ToString());
            DataManager.RegisterGlobalQueryHandler("SYS/VERSION", (manager, domain, path, args) => String.Format("os={0}; clr={1}", Environment.OSVersion, Environment.Version));
            DataManager.RegisterGlobalQueryHandler("SYS/PROCCOUNT", (manager, domain, path, args) => {
                var physical = ProcessorInfo.GetPhysicalProcessorCoreCount();
                return String.Format("p={0}; l={1}", physical, Environment.ProcessorCount);
            });
        }
        /// <summary>
        /// Any nonzero exit code, such as the 1 used by the startup exits, skips saving.
        /// </summary>
        private void Application_Exit(object sender, System.Windows.ExitEventArgs e) {
            if (e.ApplicationExitCode == 0) {
                Preferences.Write();
                HttpPostingContext.Save();
            }
        }
        /// <summary>
        /// The log records whether the CLR is terminating, the sender, and either the exception's
        /// type, message, stack trace and inner exception or the plain object text for an exception
        /// object that is not an Exception.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
            try {
                // Appended to ixrodor.log in the current directory. Logging errors are swallowed,
                // and Shutdown always runs.
                using (TextWriter tw = new StreamWriter("ixrodor.log", true)) {
                    tw.WriteLine("===== クラッシュログ ({0:yyyy/MM/dd HH:mm:ss.ff}) =====", DateTime.Now);
                    tw.WriteLine("プログラムが例外から回復しませんでした。(UnhandledException)");
                    if (e.IsTerminating) {
                        tw.WriteLine("CLR は終了状態です。");
                    } else {
                        tw.WriteLine("CLR は実行状態です。");
                    }
                    try { tw.WriteLine("sendar: {0}", sender); } catch { }
                    if (e.ExceptionObject == null) {
                        tw.WriteLine("ExceptionObject is null");
                    } else if (e.ExceptionObject is Exception) {
                        var ex = (Exception) e.ExceptionObject;
                        tw.WriteLine("Type: {0}", ex.GetType().FullName);
                        tw.WriteLine("Message: {0}", ex.Message);
                        tw.WriteLine("StaceTrace:");
                        tw.WriteLine(ex.StackTrace);
                        tw.WriteLine("InnerException: {0}", ex.InnerException);
                    } else {
                        tw.WriteLine("ExceptionObject: {0}", e.ExceptionObject);
                    }
                    tw.WriteLine();
                }
            } catch {
            } finally {
                Application.Current.Shutdown();
            }
        }
        #region Process clone detection
        /// <summary>
        /// Clones are processes with the same name whose main module path matches this one's,
        /// compared case-insensitively, and with a different process id.
        /// </summary>
        public static Process[] GetCloneProcesses() {
            var self = Process.GetCurrentProcess();
            var targets = Process.GetProcessesByName(self.ProcessName);
            return targets
                .Where(p => String.Equals(p.MainModule.FileName, self.MainModule.FileName, StringComparison.InvariantCultureIgnoreCase))
                .Where(p => p.Id != self.Id)
                .ToArray();
        }
        #endregion
    }
}

/*
 * Each property opens the v4 Full or Client subkey under HKEY_LOCAL_MACHINE afresh, reads one
 * value and closes the key. A missing key gives a null value.
 */
using System;
using Microsoft.Win32;

namespace Ixrodor {
    // レジストリの .NET Framework セットアップ情報から導入済みのバージョンを調べる。
    // キーが無い環境 (Mono など) では null / false になる
    public static class FrameworkVersion {
        private const string V4KeyName = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\";

        // 4.0 以降の導入済みバージョン (Full が無ければ Client)
        public static Version SystemVersion {
            get {
                var text = ReadValue("Full", "Version") as string ?? ReadValue("Client", "Version") as string;
                // An empty or missing value gives null; otherwise the string is parsed, so
                // "4.0.30319" becomes that Version.
                return String.IsNullOrEmpty(text) ? null : new Version(text);
            }
        }

        // 4.0 Full プロファイルが入っているか
        public static bool V40FAvailable {
            get { return IsInstalled("Full"); }
        }

        // 4.0 Client プロファイルが入っているか
        public static bool V40CAvailable {
            get { return IsInstalled("Client"); }
        }

        private static bool IsInstalled(string profile) {
            var install = ReadValue(profile, "Install");
            // Install counts only when it is read back as an int equal to 1.
            return install is int && (int) install == 1;
        }

        private static object ReadValue(string profile, string name) {
            using (var key = Registry.LocalMachine.OpenSubKey(V4KeyName + profile)) {
                return key == null ? null : key.GetValue(name);
            }
        }
    }
}

/*
 * Keeps one process-wide posting context, loaded lazily from posting.dat and written back by Save,
 * with access to the default instance guarded by syncRoot. Only the cookie container is
 * serialized, with BinaryFormatter, so MinimumInterval starts at 0 after each restart.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;

namespace Ixrodor {
    // 書き込みの共有状態: サーバから受け取ったクッキー (書き込み確認など) と書き込み間隔
    public class HttpPostingContext {
        private static readonly object syncRoot = new object();
        private static HttpPostingContext defaultContext;

        // 保存先: プログラムのフォルダ (preferences.xml の隣)
        private static readonly string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "posting.dat");

        public static HttpPostingContext Default {
            get {
                // The first read loads from disk under the lock, so concurrent first readers share
                // one instance.
                lock (syncRoot) {
                    if (defaultContext == null) {
                        defaultContext = Load();
                    }
                    return defaultContext;
                }
            }
        }

        // 既定の状態をファイルに保存し、次の起動で読み戻す。
        // 書き込めなくても呼び手 (書き込み窓の UI スレッド、終了時) を止めない: Preferences.Write と同じ
        public static void Save() {
            lock (syncRoot) {
                // If Default was never read there is nothing to save, and the file is left
                // untouched.
                if (defaultContext == null) {
                    return;
                }
                try {
                    // FileMode.Create truncates an existing file, so the saved cookies replace the
                    // previous ones entirely. Exceptions other than IOException and
                    // UnauthorizedAccessException are not caught here.
                    using (var stream = new FileStream(filePath, FileMode.Create)) {
                        new BinaryFormatter().Serialize(stream, defaultContext.Cookies);
                    }
                } catch (IOException) {
                } catch (UnauthorizedAccessException) {
                }
            }
        }

        private static HttpPostingContext Load() {
            var context = new HttpPostingContext();
            try {
                using (var stream = new FileStream(filePath, FileMode.Open)) {
                    // Any failure, including a missing file or data that is not a CookieContainer,
                    // leaves the empty container made by the constructor.
                    context.Cookies = (CookieContainer) new BinaryFormatter().Deserialize(stream);
                }
            } catch (Exception) {
                // 無い・壊れている保存は捨てて新しく始める
            }
            return context;
        }

        public HttpPostingContext() {
            this.Cookies = new CookieContainer();
        }

        public CookieContainer Cookies { get; private set; }

        // 次の書き込みまでに待つ秒数 (サーバに規制されたときに設定される)
        public int MinimumInterval { get; set; }

        // クッキーと規制を忘れる
        public void Reset() {
            lock (this) {
                // Replaces the container rather than clearing it, so code already holding the old
                // container keeps its cookies.
                this.Cookies = new CookieContainer();
                this.MinimumInterval = 0;
            }
        }
    }
}

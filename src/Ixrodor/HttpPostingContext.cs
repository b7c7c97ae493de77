using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;

namespace Ixrodor {
    // 書き込みの共有状態: サーバから受け取ったクッキー (書き込み確認など) と書き込み間隔
    public class HttpPostingContext {
        private static readonly object syncRoot = new object();
        private static HttpPostingContext defaultContext;

        // 保存先。既定はプログラムのフォルダ
        public static string FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "posting.dat");

        public static HttpPostingContext Default {
            get {
                lock (syncRoot) {
                    if (defaultContext == null) {
                        defaultContext = Load();
                    }
                    return defaultContext;
                }
            }
        }

        // 既定の状態をファイルに保存し、次の起動で読み戻す
        public static void Save() {
            lock (syncRoot) {
                if (defaultContext == null) {
                    return;
                }
                using (var stream = new FileStream(FilePath, FileMode.Create)) {
                    new BinaryFormatter().Serialize(stream, defaultContext.Cookies);
                }
            }
        }

        private static HttpPostingContext Load() {
            var context = new HttpPostingContext();
            try {
                using (var stream = new FileStream(FilePath, FileMode.Open)) {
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
                this.Cookies = new CookieContainer();
                this.MinimumInterval = 0;
            }
        }
    }
}

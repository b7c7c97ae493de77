/*
 * Static settings holding one web proxy for reads and another for writes.
 */
using System.Net;

namespace Ixrodor {
    // 読み込みと書き込みに使うプロキシ (null なら直接つなぐ)。Program.Preferences の設定時に入る
    public static class ProxyUtil {
        public static IWebProxy ReadProxy { get; set; }

        public static IWebProxy WriteProxy { get; set; }
    }
}

using System;
using System.Collections.Generic;

namespace Ixrodor {
    // 実況ウィンドウ一つ分のデータの中心
    public class DataManager {
        // 即時処理コマンド: パス → 応答を返す処理
        private static readonly Dictionary<string, Func<DataManager, string, string, string[], string>> globalQueryHandlers =
            new Dictionary<string, Func<DataManager, string, string, string[], string>>();

        public static void RegisterGlobalQueryHandler(string path, Func<DataManager, string, string, string[], string> handler) {
            lock (globalQueryHandlers) {
                globalQueryHandlers[path] = handler;
            }
        }
    }
}

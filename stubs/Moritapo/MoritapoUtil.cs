// Stand-in for Moritapo, the 2ch login service (Ixrodor.Providers.MoritapoUtil).
// It keeps the two switches the settings set, and logs nobody in: the service is not here.
using System;

namespace Ixrodor.Providers {
    public static class MoritapoUtil {
        // 読み込みにログインを使うか
        public static bool UseToRead { get; set; }

        // 書き込みにログインを使うか
        public static bool UseToPost { get; set; }

        // セッション ID を取り直す。ここにはログインサービスが無いので常に失敗する (呼び出し側が捕まえる)
        public static void UpdateSessionId(string user, string password) {
            throw new NotSupportedException("The Moritapo login service is not available here; nobody is logged in.");
        }
    }
}

namespace Ixrodor {
    // 状態ダンプの区分
    public enum SubsystemType {
        // 取得の数字
        Database,
        // 監視しているスレッドの数字
        LiveChat,
        // クエリハンドラの応答と P2P
        Core,
    }
}

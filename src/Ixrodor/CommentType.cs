namespace Ixrodor {
    // コメントの種類・由来
    public enum CommentType {
        // スレッドの初回取得 (履歴)
        FirstRetrieve,
        // 監視中に書き込まれた
        Written,
        // P2P ネットワークから受け取った
        PeerNetwork,
        // DAT ファイルの再生
        MessageDat,
    }
}

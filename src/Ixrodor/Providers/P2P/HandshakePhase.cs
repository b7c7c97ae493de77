namespace Ixrodor.Providers.P2P {
    // P2P の接続手順のどこで失敗したか
    public enum HandshakePhase {
        // TCP 接続
        Connect,
        // 挨拶 (HELLO / WELCOME) のやりとり
        Greeting,
        // 通信規約の版が合わない
        Version,
        // 相手が自分自身か、すでに繋がっている相手
        Identity,
    }
}

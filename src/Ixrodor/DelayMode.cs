namespace Ixrodor {
    // DataScheduler の遅延の決め方
    public enum DelayMode {
        // 板からコメントが届く遅れに合わせる
        Automatic,
        // 決めた秒数
        Fixed,
    }
}

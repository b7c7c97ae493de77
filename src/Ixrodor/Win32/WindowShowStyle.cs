namespace Ixrodor.Win32 {
    // ShowWindow / ShowWindowAsync の nCmdShow の値
    public enum WindowShowStyle {
        Restore = 9,
    }
}

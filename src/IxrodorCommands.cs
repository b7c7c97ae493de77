/*
 * Declares the application's routed commands as shared static instances that pages and windows
 * bind handlers to. Reload reuses the built-in NavigationCommands.Refresh instead of defining a
 * new command, and ReloadSettings is a plain RoutedCommand with no UI text.
 */
using System.Windows;
using System.Windows.Input;
using Ixrodor.Gfx;
using Ixrodor.Visualite;

namespace Ixrodor.Frontend {
    public static class IxrodorCommands {
        public static readonly RoutedCommand ReloadSettings = new RoutedCommand("再読込", typeof(IxrodorCommands));
        public static readonly RoutedUICommand Reload = NavigationCommands.Refresh;
        public static readonly RoutedUICommand Start = new RoutedUICommand("開始", "Start", typeof(IxrodorCommands));
        public static readonly RoutedUICommand SwitchService = new RoutedUICommand("Twitter開始", "SwitchService", typeof(IxrodorCommands));
        public static readonly RoutedUICommand ConfigSettings = new RoutedUICommand("設定", "Config", typeof(IxrodorCommands));
        public static readonly RoutedUICommand ConfigNgFilter = new RoutedUICommand("NG設定", "ConfigNg", typeof(IxrodorCommands));
        public static readonly RoutedUICommand ViewExternalActivityInfo = new RoutedUICommand("勢い参照", "ViewExtAct", typeof(IxrodorCommands));
    }
}

using System;
using System.Runtime.InteropServices;

namespace Ixrodor.Win32 {
    // dwmapi.dll (Windows Vista 以降) の宣言
    public static class DwmApi {
        private static readonly bool available = Probe();

        [DllImport("dwmapi.dll", EntryPoint = "DwmIsCompositionEnabled")]
        private static extern int NativeDwmIsCompositionEnabled([MarshalAs(UnmanagedType.Bool)] out bool enabled);

        [DllImport("dwmapi.dll")]
        public static extern int DwmFlush();

        private static bool Probe() {
            try {
                bool enabled;
                NativeDwmIsCompositionEnabled(out enabled);
                return true;
            } catch (DllNotFoundException) {
                return false;
            } catch (EntryPointNotFoundException) {
                return false;
            }
        }

        // デスクトップ ウィンドウ マネージャの API が使えるかどうか
        public static bool Available {
            get { return available; }
        }

        // デスクトップ コンポジションが有効かどうか。DWM の無い環境では false
        public static bool IsCompositionEnabled() {
            if (!available) {
                return false;
            }
            bool enabled;
            if (NativeDwmIsCompositionEnabled(out enabled) != 0) {
                return false;
            }
            return enabled;
        }
    }
}

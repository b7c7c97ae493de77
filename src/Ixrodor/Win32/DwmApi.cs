/*
 * Declares Desktop Window Manager functions and checks once, during type initialization, whether
 * dwmapi.dll and DwmIsCompositionEnabled can be called. Available and IsCompositionEnabled use
 * that result, so on systems without the library callers get false instead of an exception.
 * DwmFlush and DwmGetCompositionTimingInfo are not guarded and should be called only when
 * Available is true.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixrodor.Win32 {
    // dwmapi.dll (Windows Vista 以降) の宣言
    public static class DwmApi {
        /// <summary>
        /// The value is computed once. The native call's result is ignored because only whether the
        /// call can be made matters.
        /// </summary>
        private static readonly bool available = Probe();

        [DllImport("dwmapi.dll", EntryPoint = "DwmIsCompositionEnabled")]
        private static extern int NativeDwmIsCompositionEnabled([MarshalAs(UnmanagedType.Bool)] out bool enabled);

        [DllImport("dwmapi.dll")]
        public static extern int DwmFlush();

        // DWM_TIMING_INFO (dwmapi.h, 1 バイト境界)。cbSize に大きさを入れて渡す
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DWM_TIMING_INFO {
            /// <summary>
            /// Set this to (uint)Marshal.SizeOf(typeof(DWM_TIMING_INFO)) before the call. With Pack
            /// = 1, that size contains no padding between fields.
            /// </summary>
            public uint cbSize;
            /// <summary>
            /// Numerator over denominator gives the refresh rate in hertz, for example 60000 / 1000
            /// = 60.
            /// </summary>
            public uint rateRefreshNumerator;
            public uint rateRefreshDenominator;
            /// <summary>
            /// Fields whose names start with qpc are performance-counter values, in the units of
            /// QueryPerformanceFrequency.
            /// </summary>
            public ulong qpcRefreshPeriod;
            public uint rateComposeNumerator;
            public uint rateComposeDenominator;
            public ulong qpcVBlank;
            public ulong cRefresh;
            public uint cDXRefresh;
            public ulong qpcCompose;
            public ulong cFrame;
            public uint cDXPresent;
            public ulong cRefreshFrame;
            public ulong cFrameSubmitted;
            public uint cDXPresentSubmitted;
            public ulong cFrameConfirmed;
            public uint cDXPresentConfirmed;
            public ulong cRefreshConfirmed;
            public uint cDXRefreshConfirmed;
            public ulong cFramesLate;
            public uint cFramesOutstanding;
            public ulong cFrameDisplayed;
            public ulong qpcFrameDisplayed;
            public ulong cRefreshFrameDisplayed;
            public ulong cFrameComplete;
            public ulong qpcFrameComplete;
            public ulong cFramePending;
            public ulong qpcFramePending;
            public ulong cFramesDisplayed;
            public ulong cFramesComplete;
            public ulong cFramesPending;
            public ulong cFramesAvailable;
            public ulong cFramesDropped;
            public ulong cFramesMissed;
            public ulong cRefreshNextDisplayed;
            public ulong cRefreshNextPresented;
            public ulong cRefreshesDisplayed;
            public ulong cRefreshesPresented;
            public ulong cRefreshStarted;
            public ulong cPixelsReceived;
            public ulong cPixelsDrawn;
            public ulong cBuffersEmpty;
        }

        // hwnd が IntPtr.Zero ならデスクトップ全体の合成の値 (Windows 8.1 以降は IntPtr.Zero のみ)
        [DllImport("dwmapi.dll")]
        public static extern int DwmGetCompositionTimingInfo(IntPtr hwnd, ref DWM_TIMING_INFO timingInfo);

        private static bool Probe() {
            try {
                bool enabled;
                // On the first call, a missing library or export surfaces here as an exception,
                // which is what the probe catches.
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
            // A non-zero HRESULT is treated as composition being off.
            if (NativeDwmIsCompositionEnabled(out enabled) != 0) {
                return false;
            }
            return enabled;
        }
    }
}

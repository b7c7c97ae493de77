/*
 * Declares kernel32 functions and wraps the high-resolution counter so that it works without the
 * native library. The static constructor decides once between QueryPerformanceCounter and
 * Stopwatch. PerformanceFrequency always reports the frequency of whichever source
 * QueryPerformanceCounter uses, so the difference between two counter values can be divided by it.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Ixrodor.Win32 {
    // kernel32.dll の宣言。高分解能カウンタは kernel32 が無い環境では Stopwatch で代用する。
    public static class Kernel32 {
        private static readonly bool counterAvailable;
        private static readonly long frequency;

        static Kernel32() {
            try {
                long value;
                // A failed call or a frequency of zero also falls back to Stopwatch, which keeps
                // PerformanceFrequency positive for division.
                if (NativeQueryPerformanceFrequency(out value) && value > 0) {
                    frequency = value;
                    counterAvailable = true;
                    return;
                }
            } catch (DllNotFoundException) {
            } catch (EntryPointNotFoundException) {
            }
            frequency = Stopwatch.Frequency;
            counterAvailable = false;
        }

        [DllImport("kernel32.dll", EntryPoint = "QueryPerformanceCounter")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeQueryPerformanceCounter(out long count);

        [DllImport("kernel32.dll", EntryPoint = "QueryPerformanceFrequency")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeQueryPerformanceFrequency(out long frequency);

        // QueryPerformanceCounter() の 1 秒あたりのカウント数
        public static long PerformanceFrequency {
            get { return frequency; }
        }

        /// <summary>
        /// Seconds elapsed = (later - earlier) / PerformanceFrequency. With a frequency of
        /// 10,000,000, a difference of 2,500,000 is 0.25 s.
        /// </summary>
        public static long QueryPerformanceCounter() {
            if (counterAvailable) {
                long count;
                NativeQueryPerformanceCounter(out count);
                return count;
            }
            return Stopwatch.GetTimestamp();
        }

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetProcessPriorityBoost(IntPtr process, [MarshalAs(UnmanagedType.Bool)] bool disablePriorityBoost);

        /// <summary>
        /// SetLastError = true lets Marshal.GetLastWin32Error report why the call failed, which
        /// ProcessorInfo relies on for the size query.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetLogicalProcessorInformation(IntPtr buffer, ref int returnLength);
    }
}

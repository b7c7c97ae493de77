/*
 * Reports processor counts: the logical count from Environment.ProcessorCount and the physical
 * core count from GetLogicalProcessorInformation. The core count uses two calls: the first asks
 * for the buffer size, and the second fills an unmanaged buffer whose records are counted when
 * they describe a processor core. Every failure path returns the logical count instead.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixrodor.Win32 {
    // プロセッサの構成
    public static class ProcessorInfo {
        private const int RelationProcessorCore = 0;
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEM_LOGICAL_PROCESSOR_INFORMATION {
            /// <summary>
            /// The pointer-sized mask makes the record size read by Marshal.SizeOf change with the
            /// process bitness.
            /// </summary>
            public UIntPtr ProcessorMask;
            public int Relationship;
            public long Reserved0;
            public long Reserved1;
        }

        // 論理プロセッサが複数あるかどうか
        public static bool MulticoreAvailable {
            get { return Environment.ProcessorCount > 1; }
        }

        /// <summary>
        /// 物理コアの数を返します。GetLogicalProcessorInformation が使えない環境では論理プロセッサ数を返します。
        /// </summary>
        public static int GetPhysicalProcessorCoreCount() {
            try {
                int length = 0;
                // With a null buffer the call fails and writes the needed byte count to length.
                // Any other error code, or a length that is not positive, falls back to the
                // logical count.
                Kernel32.GetLogicalProcessorInformation(IntPtr.Zero, ref length);
                if (Marshal.GetLastWin32Error() != ERROR_INSUFFICIENT_BUFFER || length <= 0) {
                    return Environment.ProcessorCount;
                }
                IntPtr buffer = Marshal.AllocHGlobal(length);
                try {
                    if (!Kernel32.GetLogicalProcessorInformation(buffer, ref length)) {
                        return Environment.ProcessorCount;
                    }
                    int size = Marshal.SizeOf(typeof(SYSTEM_LOGICAL_PROCESSOR_INFORMATION));
                    int cores = 0;
                    // Only whole records are read: with a length of 96 and a record size of 32,
                    // offsets 0, 32 and 64 are visited.
                    for (int offset = 0; offset + size <= length; offset += size) {
                        var info = (SYSTEM_LOGICAL_PROCESSOR_INFORMATION) Marshal.PtrToStructure(
                            new IntPtr(buffer.ToInt64() + offset), typeof(SYSTEM_LOGICAL_PROCESSOR_INFORMATION));
                        if (info.Relationship == RelationProcessorCore) {
                            cores++;
                        }
                    }
                    // When no core records are counted, the result also falls back to the logical
                    // count.
                    return cores > 0 ? cores : Environment.ProcessorCount;
                } finally {
                    // The buffer is freed on every path out of the inner try, including the early
                    // return.
                    Marshal.FreeHGlobal(buffer);
                }
            } catch (DllNotFoundException) {
                return Environment.ProcessorCount;
            } catch (EntryPointNotFoundException) {
                return Environment.ProcessorCount;
            }
        }
    }
}

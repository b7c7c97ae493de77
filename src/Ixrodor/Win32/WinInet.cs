/*
 * Reads the stored bytes of a URL from the WinINet URL cache. It asks GetUrlCacheEntryInfoW for
 * the cache entry and then reads the local file the entry names. The call is made twice: first
 * with no buffer to learn the size, then with an unmanaged buffer of that size. Once allocated,
 * the buffer is freed in the finally block on every exit.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace Ixrodor.Win32 {
    // wininet.dll の宣言 (Internet Explorer のキャッシュ)
    public static class WinInet {
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true, EntryPoint = "GetUrlCacheEntryInfoW")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetUrlCacheEntryInfo(string url, IntPtr entryInfo, ref int entryInfoSize);

        /// <summary>
        /// URL のキャッシュされたデータを読み出します。キャッシュに無い場合は例外を投げます。
        /// </summary>
        public static byte[] ReadUrlCacheData(string url) {
            int size = 0;
            GetUrlCacheEntryInfo(url, IntPtr.Zero, ref size);
            int error = Marshal.GetLastWin32Error();
            // The sizing call is expected to fail with ERROR_INSUFFICIENT_BUFFER and fill in size;
            // any other error code becomes a Win32Exception carrying that code.
            if (error != ERROR_INSUFFICIENT_BUFFER || size <= 0) {
                throw new Win32Exception(error);
            }
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try {
                if (!GetUrlCacheEntryInfo(url, buffer, ref size)) {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                // INTERNET_CACHE_ENTRY_INFO: dwStructSize, lpszSourceUrlName, lpszLocalFileName, ...
                IntPtr localFileName = Marshal.ReadIntPtr(buffer, IntPtr.Size * 2);
                // The file name pointer was read at two pointer widths. On 32-bit the DWORD and
                // one pointer fill 8 bytes. On 64-bit the DWORD is padded to 8, so the offset is
                // 16.
                string path = Marshal.PtrToStringUni(localFileName);
                if (String.IsNullOrEmpty(path)) {
                    throw new FileNotFoundException("No cached file for the URL.", url);
                }
                return File.ReadAllBytes(path);
            } finally {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}

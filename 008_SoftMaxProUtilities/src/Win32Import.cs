/*
 * Exposes the kernel32 GetDiskFreeSpaceEx function to managed code under the name
 * GetDiskFreeSpace.
 */
using System.Runtime.InteropServices;

namespace SoftMaxPro.Utilities
{
    /// <summary>
    /// Windows functions called directly.
    /// </summary>
    internal static class Win32Import
    {
        /// <summary>
        /// SetLastError lets callers read the failure code through Marshal.GetLastWin32Error when
        /// the call returns false.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetDiskFreeSpaceEx", SetLastError = true, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GetDiskFreeSpace(string drive, out long freeBytesForUser, out long totalBytes, out long freeBytes);
    }
}

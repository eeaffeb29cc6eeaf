/*
 * Declares the user32 SetParent import and the message-only parent handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Pellalin.NX.WellViewer
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Win32 value that makes a window message-only when it is given as the new parent.
        /// </summary>
        internal const int HWND_MESSAGE = -3;

        [DllImport("user32.dll")]
        internal static extern IntPtr SetParent(
            IntPtr hwnd,
            IntPtr hwndNewParent);
    }
}

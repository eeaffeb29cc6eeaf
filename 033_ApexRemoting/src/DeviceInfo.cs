using System;
using System.Runtime.InteropServices;

namespace Apex.Remoting
{
    /// <summary>
    /// information about a device attached to the system
    /// </summary>
    [ComVisible(false)]
    public struct DeviceInfo
    {
        /// <summary>
        /// Field order and the fixed string sizes set the marshalled layout, so reordering or
        /// resizing fields changes it.
        /// </summary>
        public uint flags;
        public uint type;
        public uint id;
        public uint locId;
        /// <summary>
        /// ByValTStr marshals into a fixed 16-character buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string serial;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string desc;
        public IntPtr handle;
    }
}

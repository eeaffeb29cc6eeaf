/*
 * Declares kernel32 and user32 calls for platform invoke. GetMemoryStatus fills a MEMORYSTATUSEX
 * and hands back the memory load percentage and the installed physical memory. The raw input part
 * gives constants and structs in their native layouts. Its calls list devices, read device names,
 * register for input, read a WM_INPUT packet into RAWINPUT and peek at the message queue.
 */
using System;
using System.Runtime.InteropServices;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Win32 calls for the memory status and for raw keyboard and mouse input (user32 raw input API).
    /// </summary>
    internal static class NativeMethods
    {
        #region Memory status

        /// <summary>
        /// Sequential layout keeps the native field order, so the struct can be passed by ref to
        /// GlobalMemoryStatusEx.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MEMORYSTATUSEX
        {
            public uint dwLength;
            /// <summary>
            /// Share of physical memory in use, from 0 to 100.
            /// </summary>
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX buffer);

        /// <summary>
        /// Gives the share of physical memory in use, in percent, and the installed physical memory.
        /// </summary>
        internal static bool GetMemoryStatus(ref int percentTotalMemoryInUse, ref long totalPhysicalMemoryInBytes)
        {
            // dwLength is set in the initializer because GlobalMemoryStatusEx fails when it does
            // not hold the struct's size.
            var status = new MEMORYSTATUSEX { dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX)) };
            if (!GlobalMemoryStatusEx(ref status))
            {
                // On failure both ref arguments keep the caller's values; because SetLastError is
                // true, Marshal.GetLastWin32Error gives the reason.
                return false;
            }
            percentTotalMemoryInUse = (int)status.dwMemoryLoad;
            // The cast to long keeps the byte count exact as long as it stays below 2^63.
            totalPhysicalMemoryInBytes = (long)status.ullTotalPhys;
            return true;
        }

        #endregion

        #region Raw input

        /// <summary>
        /// WM_LBUTTONDOWN and WM_MBUTTONDBLCLK span the mouse button messages 0x0201 to 0x0209.
        /// </summary>
        internal enum WindowsMessageID : uint
        {
            WM_INPUT = 0x00FF,
            WM_KEYDOWN = 0x0100,
            WM_KEYUP = 0x0101,
            WM_LBUTTONDOWN = 0x0201,
            WM_MBUTTONDBLCLK = 0x0209,
            WM_MOUSEWHEEL = 0x020A
        }

        internal static class DeviceTypes
        {
            /// <summary>
            /// Values of RAWINPUTHEADER.dwType and RawInputDeviceList.deviceType; they tell which
            /// member of RawInputDeviceData applies.
            /// </summary>
            internal const int RimTypeMouse = 0;
            internal const int RimTypeKeyboard = 1;
            internal const int RimTypeHid = 2;
        }

        internal static class MouseButtonFlags
        {
            /// <summary>
            /// Bits of RAWMOUSE.usButtonFlags; one packet can carry several, e.g. 0x0041 is left
            /// down together with button 4 down.
            /// </summary>
            internal const ushort LeftButtonDown = 0x0001;
            internal const ushort LeftButtonUp = 0x0002;
            internal const ushort RightButtonDown = 0x0004;
            internal const ushort RightButtonUp = 0x0008;
            internal const ushort MiddleButtonDown = 0x0010;
            internal const ushort MiddleButtonUp = 0x0020;
            internal const ushort Button4Down = 0x0040;
            internal const ushort Button4Up = 0x0080;
            internal const ushort Button5Down = 0x0100;
            internal const ushort Button5Up = 0x0200;
            /// <summary>
            /// With this bit set, usButtonData holds the signed wheel delta, positive for a turn
            /// away from the user.
            /// </summary>
            internal const ushort MouseWheel = 0x0400;
        }

        /// <summary>
        /// Usage page 1 with usage 2 or 6 selects mice or keyboards when registering a
        /// RAWINPUTDEVICE.
        /// </summary>
        internal enum HidUsagePage : ushort
        {
            Generic = 0x01
        }

        internal enum HidUsage : ushort
        {
            Mouse = 0x02,
            Keyboard = 0x06
        }

        [Flags]
        internal enum RawInputDeviceRegistrationFlags : uint
        {
            None = 0,
            Remove = 0x00000001,
            /// <summary>
            /// InputSink lets the target window get input while it is not in the foreground and
            /// needs a non-zero target handle; Remove unregisters the usage.
            /// </summary>
            InputSink = 0x00000100
        }

        internal enum RawInputDeviceInformationFlags : uint
        {
            /// <summary>
            /// Asks GetRawInputDeviceInfo for the device name; with CharSet.Ansi the name comes
            /// back as single-byte text and pcbSize counts characters.
            /// </summary>
            RawInfoDevicename = 0x20000007
        }

        internal enum RawInputDataTypes : uint
        {
            /// <summary>
            /// Asks GetRawInputData for the whole packet, header and data; with a null pData only
            /// the needed size is written to pcbSize.
            /// </summary>
            RID_INPUT = 0x10000003
        }

        internal enum PeekMessageRemoveFlag : uint
        {
            PM_NOREMOVE = 0x0000,
            PM_REMOVE = 0x0001
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct RAWINPUTDEVICE
        {
            public HidUsagePage usagePage;
            public HidUsage usage;
            public RawInputDeviceRegistrationFlags flags;
            /// <summary>
            /// Window that gets WM_INPUT; zero sends it to the window with keyboard focus.
            /// </summary>
            public IntPtr target;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct RawInputDeviceList
        {
            public IntPtr deviceHandle;
            public int deviceType;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct RAWINPUTHEADER
        {
            public int dwType;
            /// <summary>
            /// Size in bytes of the whole packet, header and data.
            /// </summary>
            public int dwSize;
            /// <summary>
            /// Matches a deviceHandle from GetRawInputDeviceList, so input can be tied to one
            /// chosen device.
            /// </summary>
            public IntPtr hDevice;
            public IntPtr wParam;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct RawMouseButtonsFlagsData
        {
            public ushort usButtonFlags;
            public ushort usButtonData;
        }

        /// <summary>
        /// Explicit offsets reproduce the native layout: the 2-byte usFlags is padded to 4, and the
        /// union of ulButtons with the two button fields sits at offset 4.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        internal struct RAWMOUSE
        {
            [FieldOffset(0)]
            public ushort usFlags;
            [FieldOffset(4)]
            public uint ulButtons;
            /// <summary>
            /// Overlays ulButtons: usButtonFlags is its low half and usButtonData its high half on
            /// little-endian Windows.
            /// </summary>
            [FieldOffset(4)]
            public RawMouseButtonsFlagsData buttonsFlagsData;
            [FieldOffset(8)]
            public uint ulRawButtons;
            [FieldOffset(12)]
            public int lLastX;
            [FieldOffset(16)]
            public int lLastY;
            [FieldOffset(20)]
            public uint ulExtraInformation;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct RAWKEYBOARD
        {
            public ushort MakeCode;
            public ushort Flags;
            public ushort Reserved;
            public ushort VKey;
            public uint Message;
            public uint ExtraInformation;
        }

        [StructLayout(LayoutKind.Explicit)]
        internal struct RawInputDeviceData
        {
            /// <summary>
            /// Both device views start at offset 0, as in the native union; header.dwType decides
            /// which one is valid.
            /// </summary>
            [FieldOffset(0)]
            public RAWMOUSE mouse;
            [FieldOffset(0)]
            public RAWKEYBOARD keyboard;
        }

        /// <summary>
        /// The header is followed by the device data, which starts after the pointer-sized header
        /// fields on both 32 and 64 bit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct RAWINPUT
        {
            public RAWINPUTHEADER header;
            /// <summary>
            /// Sequential layout puts data right after the header, whose four fields take 16 bytes
            /// on 32 bit and 24 on 64 bit.
            /// </summary>
            public RawInputDeviceData data;

            /// <summary>
            /// Returns a copy of the struct, so changing the result leaves the packet as it was.
            /// </summary>
            public RAWMOUSE mouse
            {
                get { return data.mouse; }
            }

            public RAWKEYBOARD keyboard
            {
                get { return data.keyboard; }
            }
        }

        /// <summary>
        /// Same layout as the native MSG struct that PeekMessage fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct NativeMessage
        {
            public IntPtr handle;
            public uint msg;
            public IntPtr wParam;
            public IntPtr lParam;
            public uint time;
            public int pointX;
            public int pointY;
        }

        /// <summary>
        /// With a null pRawInputDeviceList the call only writes the device count to puiNumDevices;
        /// cbSize must be the size of RawInputDeviceList.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern int GetRawInputDeviceList(IntPtr pRawInputDeviceList, ref uint puiNumDevices, uint cbSize);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int GetRawInputDeviceInfo(IntPtr hDevice, RawInputDeviceInformationFlags uiCommand, IntPtr pData, ref uint pcbSize);

        /// <summary>
        /// cbSizeHeader must be the size of RAWINPUTHEADER; pcbSize goes in as the buffer size and
        /// can come back as the bytes needed.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern int GetRawInputData(IntPtr hRawInput, RawInputDataTypes uiCommand, IntPtr pData, ref uint pcbSize, uint cbSizeHeader);

        /// <summary>
        /// cbSize is the size of one RAWINPUTDEVICE, and uiNumDevices is the array length.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool RegisterRawInputDevices(RAWINPUTDEVICE[] pRawInputDevices, uint uiNumDevices, uint cbSize);

        /// <summary>
        /// Does not wait; it returns false when no message in the filter range is queued.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool PeekMessage(out NativeMessage lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax, PeekMessageRemoveFlag wRemoveMsg);

        #endregion
    }
}

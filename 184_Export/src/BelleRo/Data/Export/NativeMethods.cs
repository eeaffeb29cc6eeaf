/*
 * Declares the Win32 and COM entry points that ExcelLocator uses to walk Excel's windows by class
 * name and to get Excel's object model from a window handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BelleRo.Data.Export
{
  static internal class NativeMethods
  {
    [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

    [DllImport("ole32.dll", CharSet = CharSet.Unicode)]
    internal static extern int IIDFromString([MarshalAs(UnmanagedType.LPWStr)]string lpsz, out Guid lpiid);

    /// <summary>
    /// Returns zero on success; ExcelLocator passes the IDispatch IID and OBJID_NATIVEOM to get the
    /// window's native object.
    /// </summary>
    [DllImport("oleacc.dll")]
    internal static extern int AccessibleObjectFromWindow(IntPtr hwnd, uint id, ref Guid iid, [In, Out, MarshalAs(UnmanagedType.IUnknown)]ref object ppvObject);

    [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
  }
}

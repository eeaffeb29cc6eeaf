using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Office.Interop.Excel;

namespace BelleRo.Data.Export
{
  static internal class ExcelLocator
  {
    #region Constants
    const string IID_IDispatch = "{00020400-0000-0000-C000-000000000046}";
    const UInt32 OBJID_NATIVEOM = 0xFFFFFFF0;

    const string ExcelMainWindowClassName = "XLMAIN";
    const string ExcelDesktopWindowClassName = "XLDESK";
    const string ExcelApplicationWindowClassName = "EXCEL7";
    #endregion // Constants

    #region Locator Methods
    /// <summary>
    /// Returns the Excel application whose top-level XLMAIN window equals the given handle, or null
    /// if no such window is found.
    /// </summary>
    public static Application LocateByWindowHandle(IntPtr targetWindowHandle)
    {
      // Walks every top-level window of class XLMAIN in turn; passing the previous handle as the
      // child-after argument moves to the next one.
      for (IntPtr mainWindowHandle = NativeMethods.FindWindowEx(IntPtr.Zero, IntPtr.Zero, ExcelMainWindowClassName, null);
        mainWindowHandle != IntPtr.Zero; mainWindowHandle = NativeMethods.FindWindowEx(IntPtr.Zero, mainWindowHandle, ExcelMainWindowClassName, null))
      {
        // Make sure this is the process we want to communicate with
        if (targetWindowHandle != mainWindowHandle)
        {
          continue;
        }

        // See if this process has the window with the Excel App/Workbook Window.
        // If it doesn't, then we don't want to communicate with this process
        Application app = _SearchWorkbookWindows(mainWindowHandle);
        if (app != null)
        {
          return app;
        }
      }

      return null;
    }

    static private Application _SearchWorkbookWindows(IntPtr mainWindowHandle)
    {
      // Actually searching for XLDESK window
      IntPtr hWndXlDesk = NativeMethods.FindWindowEx(mainWindowHandle, IntPtr.Zero, ExcelDesktopWindowClassName, null);
      if (hWndXlDesk == IntPtr.Zero)
      {
        return null;
      }

      // Search for EXCEL7 window, loop through all children of XLDESK, since we could have more than one 
      // spreadsheet open in the same instance of Excel
      IntPtr hWndChild = NativeMethods.FindWindowEx(hWndXlDesk, IntPtr.Zero, null, null);
      while (hWndChild != IntPtr.Zero)
      {
        // GetClassName writes at most 100 characters including the terminator into this buffer.
        var lpClassName = new StringBuilder(100);
        int chars = NativeMethods.GetClassName(hWndChild, lpClassName, 100);
        // A failed class-name lookup ends the whole search rather than skipping the window.
        if (chars < 1)
        {
          return null;
        }

        if (lpClassName.ToString().StartsWith(ExcelApplicationWindowClassName, StringComparison.Ordinal))
        {
          return _GetExcelApplicationObjectFromWindowHandle(hWndChild);
        }

        hWndChild = NativeMethods.FindWindowEx(hWndXlDesk, hWndChild, null, null);
      }

      return null;
    }

    static private Application _GetExcelApplicationObjectFromWindowHandle(IntPtr windowHandle)
    {
      Guid guid;
      int rc = NativeMethods.IIDFromString(IID_IDispatch, out guid);
      if (rc != 0)
      {
        return null;
      }

      object excelApp = null;
      // OBJID_NATIVEOM on the EXCEL7 window returns the workbook window's object model; its
      // Application property gives the owning Excel instance.
      rc = NativeMethods.AccessibleObjectFromWindow(windowHandle, OBJID_NATIVEOM, ref guid, ref excelApp);

      return rc == 0 ? ((dynamic)excelApp).Application as Application : null;
    }
    #endregion // Locator Methods
  }
}

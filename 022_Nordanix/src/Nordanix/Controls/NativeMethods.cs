/*
 * Declares Win32 message codes, flag values and sequential-layout structures that mirror the
 * native headers, plus P/Invoke signatures into user32, gdi32, comctl32 and kernel32. The
 * structures are passed by ref or out, so the native side reads or fills them in place, and their
 * field order and types must match the native layout exactly. One managed helper tests whether a
 * screen point lies in a control of the active form.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Nordanix.Controls
{
	/// <summary>
	/// Win32 messages, structures and functions used by the controls and utilities of this assembly.
	/// </summary>
	internal static class NativeMethods
	{
		#region Constants

		public const int WM_ACTIVATE = 0x0006;
		public const int WM_SETCURSOR = 0x0020;
		public const int WM_MOUSEACTIVATE = 0x0021;
		public const int WM_GETMINMAXINFO = 0x0024;
		public const int WM_ACTIVATEAPP = 0x001C;
		public const int WM_NOTIFY = 0x004E;
		public const int WM_NCCALCSIZE = 0x0083;
		public const int WM_NCPAINT = 0x0085;
		public const int WM_NCACTIVATE = 0x0086;
		public const int WM_NCLBUTTONDOWN = 0x00A1;
		public const int WM_NCRBUTTONDOWN = 0x00A4;
		public const int WM_NCMBUTTONDOWN = 0x00A7;
		public const int WM_KEYDOWN = 0x0100;
		public const int WM_TIMER = 0x0113;
		public const int WM_HSCROLL = 0x0114;
		public const int WM_VSCROLL = 0x0115;
		public const int WM_LBUTTONDOWN = 0x0201;
		public const int WM_RBUTTONDOWN = 0x0204;
		public const int WM_MBUTTONDOWN = 0x0207;
		public const int WM_XBUTTONDOWN = 0x020B;
		public const int WM_ENTERMENULOOP = 0x0211;
		public const int WM_EXITMENULOOP = 0x0212;
		/// <summary>
		/// Private window messages are numbered as offsets above WM_USER.
		/// </summary>
		public const int WM_USER = 0x0400;

		/// <summary>
		/// List-view messages come in ANSI (A) and Unicode (W) pairs, and the W forms expect UTF-16
		/// text behind pszText, so the message chosen must match how the text pointer was built.
		/// </summary>
		public const int LVM_INSERTITEMA = 0x1007;
		public const int LVM_DELETEITEM = 0x1008;
		public const int LVM_DELETEALLITEMS = 0x1009;
		public const int LVM_INSERTCOLUMNA = 0x101B;
		public const int LVM_DELETECOLUMN = 0x101C;
		public const int LVM_SETCOLUMNWIDTH = 0x101E;
		public const int LVM_GETHEADER = 0x101F;
		public const int LVM_INSERTITEMW = 0x104D;
		public const int LVM_INSERTCOLUMNW = 0x1061;
		public const int LVM_EDITLABELW = 0x1076;

		/// <summary>
		/// HDI_ORDER is a bit for HDITEM.mask that makes iOrder the field read or written.
		/// </summary>
		public const int HDM_GETITEMA = 0x1203;
		public const int HDM_GETITEMRECT = 0x1207;
		public const int HDM_ORDERTOINDEX = 0x120F;
		public const int HDI_ORDER = 0x0080;

		/// <summary>
		/// Header notifications arrive as negative codes in NMHDR.code inside WM_NOTIFY. Each W
		/// code is 20 below its A partner, for example -300 and -320 for item changing, so a
		/// handler that checks only one set misses the other.
		/// </summary>
		public const int HDN_ITEMCHANGINGA = -300;
		public const int HDN_ITEMCHANGEDA = -301;
		public const int HDN_DIVIDERDBLCLICKA = -305;
		public const int HDN_BEGINTRACKA = -306;
		public const int HDN_ENDTRACKA = -307;
		public const int HDN_TRACKA = -308;
		public const int HDN_BEGINDRAG = -310;
		public const int HDN_ENDDRAG = -311;
		public const int HDN_ITEMCHANGINGW = -320;
		public const int HDN_ITEMCHANGEDW = -321;
		public const int HDN_DIVIDERDBLCLICKW = -325;
		public const int HDN_BEGINTRACKW = -326;
		public const int HDN_ENDTRACKW = -327;
		public const int HDN_TRACKW = -328;

		/// <summary>
		/// SB_LINEUP and SB_LINEDOWN are WM_VSCROLL wParam values, while SB_VERT selects the bar
		/// for GetScrollRange and GetScrollPos. SB_LINEDOWN and SB_VERT share the value 1 but
		/// belong to different parameters.
		/// </summary>
		public const int SB_LINEUP = 0;
		public const int SB_LINEDOWN = 1;
		public const int SB_VERT = 1;

		public const int GA_ROOT = 2;
		public const int SW_SHOWNOACTIVATE = 4;
		public const int MA_NOACTIVATE = 3;
		public const int CS_DROPSHADOW = 0x00020000;
		public const int WS_EX_NOACTIVATE = 0x08000000;
		/// <summary>
		/// SetWindowPos takes this as an IntPtr, so it is passed as new IntPtr(HWND_TOPMOST).
		/// </summary>
		public const int HWND_TOPMOST = -1;

		/// <summary>
		/// SWP flags combine with bitwise OR, and SWP_DRAWFRAME is the same bit as
		/// SWP_FRAMECHANGED, which makes Windows resend WM_NCCALCSIZE.
		/// </summary>
		public const uint SWP_NOSIZE = 0x0001;
		public const uint SWP_NOMOVE = 0x0002;
		public const uint SWP_NOZORDER = 0x0004;
		public const uint SWP_NOACTIVATE = 0x0010;
		public const uint SWP_FRAMECHANGED = 0x0020;
		public const uint SWP_DRAWFRAME = SWP_FRAMECHANGED;

		/// <summary>
		/// RDW_FRAME together with RDW_INVALIDATE repaints the non-client area, and RDW_UPDATENOW
		/// paints before RedrawWindow returns.
		/// </summary>
		public const uint RDW_INVALIDATE = 0x0001;
		public const uint RDW_FRAME = 0x0400;
		public const uint RDW_UPDATENOW = 0x0100;

		#endregion

		#region Structures

		[StructLayout(LayoutKind.Sequential)]
		public struct POINT
		{
			public int x;
			public int y;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;

			/// <summary>
			/// RECT stores edges, not size: left 10 and right 30 give X 10 and Width 20.
			/// </summary>
			public Rectangle ToRectangle()
			{
				return Rectangle.FromLTRB(left, top, right, bottom);
			}

			public static Rectangle ToRectangle(RECT r)
			{
				return r.ToRectangle();
			}

			public static RECT ToRect(Rectangle r)
			{
				RECT rect;
				rect.left = r.Left;
				rect.top = r.Top;
				rect.right = r.Right;
				rect.bottom = r.Bottom;
				return rect;
			}
		}

		/// <summary>
		/// Layout for WM_NCCALCSIZE when wParam is true: on entry rgrc0 holds the proposed window
		/// rectangle, and on return it holds the client rectangle.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct NCCalcSizeParams
		{
			public RECT rgrc0;
			public RECT rgrc1;
			public RECT rgrc2;
			public IntPtr lppos;
		}

		/// <summary>
		/// idFrom is an IntPtr because the native field is pointer sized, so the structure keeps
		/// its layout in both 32-bit and 64-bit processes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct NMHDR
		{
			public IntPtr hwndFrom;
			public IntPtr idFrom;
			public int code;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NMHEADER
		{
			public NMHDR hdr;
			public int iItem;
			public int iButton;
			public IntPtr pitem;
		}

		/// <summary>
		/// Only the fields named by mask are read or written by the header control.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct HDITEM
		{
			public int mask;
			public int cxy;
			public IntPtr pszText;
			public IntPtr hbm;
			public int cchTextMax;
			public int fmt;
			public IntPtr lParam;
			public int iImage;
			public int iOrder;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct LVCOLUMN
		{
			public int mask;
			public int fmt;
			public int cx;
			public IntPtr pszText;
			public int cchTextMax;
			public int iSubItem;
			public int iImage;
			public int iOrder;
		}

		/// <summary>
		/// Fields are in blue, green, red order to match the byte order of a bitmap pixel in
		/// memory.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct RGBQUAD
		{
			public byte blue;
			public byte green;
			public byte red;
			public byte alpha;
		}

		/// <summary>
		/// The volume serial number together with the file index (high and low halves) identifies a
		/// file on a volume; the size is nFileSizeHigh shifted left 32 bits, OR nFileSizeLow.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct BY_HANDLE_FILE_INFORMATION
		{
			public uint dwFileAttributes;
			public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
			public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
			public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
			public uint dwVolumeSerialNumber;
			public uint nFileSizeHigh;
			public uint nFileSizeLow;
			public uint nNumberOfLinks;
			public uint nFileIndexHigh;
			public uint nFileIndexLow;
		}

		#endregion

		#region user32

		/// <summary>
		/// These overloads differ only in lParam; the ref versions pass a pointer to the structure,
		/// so values the window writes come back to the caller.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, ref RECT lParam);

		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, ref HDITEM lParam);

		/// <summary>
		/// PostMessage queues the message and returns at once, so lParam must not point to data
		/// that may be gone when it is handled.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);

		[DllImport("user32.dll")]
		public static extern IntPtr GetAncestor(IntPtr hWnd, int flags);

		[DllImport("user32.dll")]
		public static extern bool IsWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern IntPtr GetActiveWindow();

		[DllImport("user32.dll")]
		public static extern IntPtr SetActiveWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool ShowWindow(IntPtr hWnd, int cmdShow);

		[DllImport("user32.dll")]
		public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

		[DllImport("user32.dll")]
		public static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, uint flags);

		/// <summary>
		/// The DC covers the whole window, including the non-client area, and must be released with
		/// ReleaseDC on the same hWnd.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		/// <summary>
		/// Returns 0 on failure, and Marshal.GetLastWin32Error gives the reason because
		/// SetLastError is set. With lpTimerFunc zero the window receives WM_TIMER, until KillTimer
		/// is called with the same hWnd and id.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		public static extern int SetTimer(IntPtr hWnd, int nIDEvent, uint uElapse, IntPtr lpTimerFunc);

		[DllImport("user32.dll")]
		public static extern bool KillTimer(IntPtr hWnd, int uIDEvent);

		[DllImport("user32.dll")]
		public static extern bool GetScrollRange(IntPtr hWnd, int nBar, ref int lpMinPos, ref int lpMaxPos);

		[DllImport("user32.dll")]
		public static extern int GetScrollPos(IntPtr hWnd, int nBar);

		#endregion

		#region gdi32, comctl32, kernel32

		[DllImport("gdi32.dll")]
		public static extern bool OffsetViewportOrgEx(IntPtr hdc, int x, int y, IntPtr lpPoint);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		/// <summary>
		/// Creates a new icon handle that the caller owns and must destroy.
		/// </summary>
		[DllImport("comctl32.dll")]
		public static extern IntPtr ImageList_GetIcon(IntPtr himl, int i, uint flags);

		/// <summary>
		/// On failure this returns INVALID_HANDLE_VALUE (-1), not zero; any handle it does open
		/// must be closed with CloseHandle.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern IntPtr CreateFile(string fileName, int desiredAccess, int shareMode, IntPtr securityAttributes, int creationDisposition, int flagsAndAttributes, IntPtr templateFile);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool GetFileInformationByHandle(IntPtr hFile, out BY_HANDLE_FILE_INFORMATION fileInformation);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool CloseHandle(IntPtr hObject);

		#endregion

		/// <summary>
		/// True when the control's form is the active form and the screen point lies inside the
		/// control.
		/// </summary>
		public static bool ControlActiveAndContainsPoint(Control control, Point screenPoint)
		{
			// FindForm gives null for a control that is not on a form, and the result is then
			// false. The client rectangle is mapped to screen coordinates, so screenPoint must be
			// in screen coordinates as well, such as Control.MousePosition. A control whose form
			// is not the active form also gives false.
			Form form = control.FindForm();
			return form != null && form == Form.ActiveForm && control.RectangleToScreen(control.ClientRectangle).Contains(screenPoint);
		}
	}
}

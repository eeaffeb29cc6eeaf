using System;
using System.Windows;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms.Integration;
using WF = System.Windows.Forms;

//Custom WindowsFormsHost making sure the ProEssentials control is embedded into the WPF window correctly during layout changes
namespace SoftMaxProApp {
	//custom WFHost making sure ProEssentials does not paint outside its region (to enable transparency effect for the protocol name etc.)
    public class ViewerWindowsFormsHost : WindowsFormsHost {
        public GraphPlotControl ParentControl { get; set; }

        [DllImport("GDI32.DLL")]
        private static extern IntPtr CreateRectRgn(int x1, int y1, int x2, int y2);

        [DllImport("User32.dll", SetLastError = true)]
        private static extern int SetWindowRgn(IntPtr hWnd, IntPtr hRgn, bool bRedraw);

        [DllImport("User32.dll", SetLastError = true)]
        private static extern int GetWindowRgn(IntPtr hWnd, IntPtr hRgn);

        [DllImport("GDI32.dll", SetLastError = true)]
        private static extern int EqualRgn(IntPtr rgn1, IntPtr rgn2);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("GDI32.DLL")]
        private static extern bool DeleteObject(IntPtr rgn);

        /// <summary>
        /// Each move or resize clips the hosted window to the plot's client region, so it does not
        /// paint over surrounding WPF content.
        /// </summary>
        protected override void OnWindowPositionChanged(Rect rcBoundingBox) {
            base.OnWindowPositionChanged(rcBoundingBox);

            var clientPlotRegion = ParentControl.GetClientRegion();

            if (clientPlotRegion == IntPtr.Zero) {
                //hide whole control in cases when clear client does not work correctly
                ShowWindow(Handle, 0);
                return;
            }

            // GetWindowRgn copies into an existing region, so an empty one is created as the
            // target.
            var currSetRegion = CreateRectRgn(0, 0, 0, 0);

            GetWindowRgn(Handle, currSetRegion);
            var equal = EqualRgn(clientPlotRegion, currSetRegion);

            DeleteObject(currSetRegion);

            if (equal != 0) {
                // An equal region is never handed to the system, so it is deleted here.
                DeleteObject(clientPlotRegion);
                return;
            }

            // After SetWindowRgn succeeds the system owns the region, and it must not be deleted.
            SetWindowRgn(Handle, clientPlotRegion, true);
        }

        //when the host is disposed, its internal host container must be disposed as well
        protected override void Dispose(bool disposing) {
            if (disposing) {
                // Reads the non-public HostContainerInternal property by reflection, so this
                // depends on that member name in WindowsFormsHost.
                var containerToDispose = typeof (WindowsFormsHost).GetProperty("HostContainerInternal", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty).GetValue(this, null) as IDisposable;

                if (containerToDispose != null) {
                    containerToDispose.Dispose();
                }
            }
            base.Dispose(disposing);
        }

	}
}

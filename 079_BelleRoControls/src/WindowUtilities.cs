using System.Windows;
using System.Windows.Media;
using System.Globalization;

namespace BelleRo.Controls
{
    /// <summary>
    /// Utilities for Windows
    /// </summary>
    public static class WindowUtilities
    {
        /// <summary>
        /// Forces the window to the front of the stack of windows.
        /// </summary>
        /// <param name="window">The window.</param>
        public static void ForceWindowToFront(Window window)
        {
            // A null window is ignored.
            if (window == null)
                return;
            //// Blink window
            bool tmpTopmost = window.Topmost;
            // Raising Topmost for a moment brings the window above others, and restoring the old
            // value afterwards keeps it from staying always on top.
            window.Topmost = true;
            window.Activate();
            window.Focus();
            window.Topmost = tmpTopmost;
        }

        /// <summary>
        /// Finds the window parent.
        /// </summary>
        /// <param name="startWindow">The start window.</param>
        /// <returns></returns>
        public static Window FindWindowParent(DependencyObject startWindow)
        {
            // Walks up the visual tree, returning startWindow itself if it is a Window, and null
            // when no Window is found or startWindow is null.
            for (DependencyObject parent = startWindow; parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                Window window = parent as Window;
                if (window != null)
                    return window;
            }
            return null;
        }

        /// <summary>
        /// Parses the layout from string.
        /// </summary>
        /// <param name="layout">The layout.</param>
        /// <param name="sizeAndPosition">The size and position.</param>
        /// <param name="isMaximized">if set to <c>true</c> [is maximized].</param>
        /// <returns></returns>
        private static bool ParseLayoutFromString(string layout, out Rect sizeAndPosition, out bool isMaximized)
        {
            if (!string.IsNullOrEmpty(layout))
            {
                //format should be:
                //left, top, width, height, [true|false]
                //values are ints
                string[] values = layout.Split(new[] { ',' });
                // Exactly five comma-separated fields are required; any extra or missing comma
                // rejects the whole string.
                if (values.Length == 5)
                {
                    int left, top, width, height;
                    // Only whole numbers in invariant format are accepted; a fractional value
                    // makes the layout fail to parse.
                    if (int.TryParse(values[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out left) &&
                        int.TryParse(values[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out top) &&
                        int.TryParse(values[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out width) &&
                        int.TryParse(values[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out height) &&
                        bool.TryParse(values[4], out isMaximized))
                    {
                        sizeAndPosition = new Rect(left, top, width, height);
                        return true;
                    }
                }
            }
            //return default values on false
            sizeAndPosition = new Rect();
            isMaximized = false;
            return false;
        }

        /// <summary>
        /// does simple _MoveAndSizeToFit method.
        /// </summary>
        /// <param name="sizeAndPosition">The size and position.</param>
        /// <returns></returns>
        private static Rect _MoveAndSizeToFit(Rect sizeAndPosition)
        {
            double width = sizeAndPosition.Width > SystemParameters.VirtualScreenWidth ?
                                SystemParameters.VirtualScreenWidth : sizeAndPosition.Width;
            double height = sizeAndPosition.Height > SystemParameters.VirtualScreenHeight ?
                                SystemParameters.VirtualScreenHeight : sizeAndPosition.Height;

            double top = sizeAndPosition.Top;
            double left = sizeAndPosition.Left;

            // This is moved back only when more than the top quarter of the window would lie below
            // the virtual screen. With screen height 1080, height 400 and top 1000: 1000 + 100 >
            // 1080, so top becomes 680.
            if (top + height / 4 > SystemParameters.VirtualScreenHeight)
            {
                top = SystemParameters.VirtualScreenHeight - height;
            }

            if (left + width / 4 > SystemParameters.VirtualScreenWidth)
            {
                left = SystemParameters.VirtualScreenWidth - width;
            }

            // This runs after the far-edge checks so a window pushed past the origin ends up at 0.
            // Size was already capped to the screen, so it still fits.
            if (top < 0)
                top = 0;
            if (left < 0)
                left = 0;

            return new Rect(left, top, width, height);
        }

        /// <summary>
        /// Sets the window layout from string.
        /// </summary>
        /// <param name="window">The window.</param>
        /// <param name="layout">The layout.</param>
        private static void SetWindowLayoutFromString(Window window, string layout)
        {
            if (window == null)
                return;

            Rect sizeAndPosition;
            bool isMaximized;
            // On a null, empty or malformed layout the window keeps its current bounds and state.
            if (!ParseLayoutFromString(layout, out sizeAndPosition, out isMaximized))
                return;

            sizeAndPosition = _MoveAndSizeToFit(sizeAndPosition);

            window.Left = sizeAndPosition.Left;
            window.Top = sizeAndPosition.Top;
            window.Width = sizeAndPosition.Width;
            window.Height = sizeAndPosition.Height; ;
            // WindowState is set after the bounds, so those bounds become the restore size of a
            // maximized window.
            window.WindowState = (isMaximized ? WindowState.Maximized : WindowState.Normal);
        }

        /// <summary>
        /// Sets the window layout from string.
        /// </summary>
        /// <param name="window">The window.</param>
        /// <param name="layout">The layout.</param>
        /// <param name="minimumWidth">The minimum width.</param>
        /// <param name="minimumHeight">The minimum height.</param>
        public static void SetWindowLayoutFromString(Window window, string layout, int minimumWidth, int minimumHeight)
        {
            if (window == null)
                return;

            SetWindowLayoutFromString(window, layout);
            // The minimums are applied after the stored size, and WPF then enforces them over a
            // smaller stored width or height.
            window.MinWidth = minimumWidth;
            window.MinHeight = minimumHeight;
        }

        /// <summary>
        /// Gets the window layout string.
        /// </summary>
        /// <param name="window">The window.</param>
        /// <returns></returns>
        public static string GetWindowLayoutString(Window window)
        {
            if (window == null)
                return string.Empty;

            // This produces the left, top, width, height and maximized order that
            // ParseLayoutFromString expects.
            return string.Join(",",
                               System.Math.Round(window.Left).ToString(CultureInfo.InvariantCulture),
                               System.Math.Round(window.Top).ToString(CultureInfo.InvariantCulture),
                               System.Math.Round(window.Width).ToString(CultureInfo.InvariantCulture),
                               System.Math.Round(window.Height).ToString(CultureInfo.InvariantCulture),
                               (window.WindowState == WindowState.Maximized));
        }        
    }
}

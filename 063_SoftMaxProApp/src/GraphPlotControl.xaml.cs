using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DrawingGrap = System.Drawing.Graphics;
using FormsMouseE = System.Windows.Forms.MouseEventArgs;
using WinFormsCont = System.Windows.Forms.Control;
using Panel = System.Windows.Controls.Panel;
using Point = System.Windows.Point;

namespace SoftMaxProApp
{
    using System.ComponentModel;

    using Gma.UserActivityMonitor;

    using SoftMaxPro.Constants;
    using SoftMaxPro.ViewController;

    /// <summary>
    /// Interaction logic for GraphPlotControl.xaml
    /// </summary>
    public partial class GraphPlotControl : IDisposable
    {
        #region Embedded Imports

        [DllImport("GDI32.DLL")]
        private static extern IntPtr CreateRectRgn(int x1, int y1, int x2, int y2);

        [DllImport("GDI32.DLL")]
        private static extern int CombineRgn(IntPtr rgnDest, IntPtr rgnSrc1, IntPtr rgnSrc2, int combineMode);

        [DllImport("GDI32.DLL")]
        private static extern bool DeleteObject(IntPtr rgn);

        #endregion

        private const int RgnDiff = 4;

        #region Class Variables

        private Point? _cachedDpiFactor;

        private ZoomedGraphControl _control;

        //Not available until the section gets assigned to a graph section
        private GraphPlotControlVM _mGraphPlotControlVm;

        #endregion

        #region Constructors and Destructor

        public GraphPlotControl()
        {
            InitializeComponent();
            InitializeGraphControl();
            Loaded += GraphPlotControlLoaded;
            DataContextChanged += GraphPlotControlDataContextChanged;
        }

        #endregion

        #region Public Methods and Operators

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Installs a mouse hook to capture and ignore mouse scroll events if they are originating from the graph.</summary>
        private void GraphPlotControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SoftMaxPro.ViewController.GraphSection oldValue = e.OldValue as SoftMaxPro.ViewController.GraphSection;
            SoftMaxPro.ViewController.GraphSection newValue = e.NewValue as SoftMaxPro.ViewController.GraphSection;

            // The old hook is removed before the new one is added, so that changing from one
            // section to another leaves exactly one wheel subscription.
            if (oldValue != null)
            {
                IgnoreWin32Exception(() => HookManager.MouseWheel -= HookManagerMouseWheel);
                _mGraphPlotControlVm = null;
                if (_control != null)
                {
                    _control.SetGraphPlotControlVM(null);
                }
            }

            if (newValue != null)
            {
                IgnoreWin32Exception(() => HookManager.MouseWheel += HookManagerMouseWheel);

                _mGraphPlotControlVm = newValue.GraphPlotControlVM;
                if (_control != null)
                {
                    _control.SetGraphPlotControlVM(_mGraphPlotControlVm);
                }
            }
        }

        /// <summary>
        /// Fixes and issue where when <see cref="GraphPlotControlDataContextChanged"/> gets triggered and another UI element has focus.<para />
        /// A win32 exception <see cref="Win32Exception.NativeErrorCode"/> = 5 is triggered when running under ActiveID.
        /// </summary>
        /// <param name="action"></param>
        /// <exception cref="Win32Exception"></exception>
        private static void IgnoreWin32Exception(Action action)
        {
            try
            {
                action();
            }
            catch (Win32Exception)
            {
                //userActivityMonitor was instructed to exit by the application.
            }
        }

        /// <summary>
        /// Must be here because <see cref="Page.Loaded"/> event would never fire if attached before <see cref="GraphPlotControl.GraphPlotControl"/>.
        /// </summary>
        private void GraphPlotControlLoaded(object sender, RoutedEventArgs e)
        {
            _control.MouseDown -= ControlMouseDown;
            _control.MouseDown += ControlMouseDown;
        }

        /// <summary>Generates the mouse down right click event down to the graph so the graph can decide if it should ignore or process this event.</summary>
        private void ControlMouseDown(object sender, FormsMouseE e)
        {
            //Pass event to graph .
            var evnt = new MouseButtonEventArgs(InputManager.Current.PrimaryMouseDevice, 0, MouseButton.Left) { RoutedEvent = MouseLeftButtonDownEvent, Source = controlParent, Handled = false };
            RaiseEvent(evnt);

            if (e.Button == MouseButtons.Right)
            {
                copyContextMenu.IsOpen = true;

                var popup = copyContextMenu.Parent as Popup;
                if (popup != null)
                {
                    //prevent unwanted "MouseDownOutsideCapturedElement" events
                    popup.RemoveHandler(Mouse.PreviewMouseDownOutsideCapturedElementEvent, new MouseButtonEventHandler(OnContextMenuPopupMouseDownOutsideCapturedElement));
                    popup.AddHandler(Mouse.PreviewMouseDownOutsideCapturedElementEvent, new MouseButtonEventHandler(OnContextMenuPopupMouseDownOutsideCapturedElement), true);
                }
            }
        }

        /// <summary>
        /// Bug workaround: When the mouse is outside the popup window and right click is pressed the popup closes (as
        /// expected). But then the popup is reopened a second or so later. To fix this we handle this event and close
        /// the popup again, before it has time to reopen.
        /// </summary>
        private void OnContextMenuPopupMouseDownOutsideCapturedElement(object sender, MouseButtonEventArgs e)
        {
            // Only right clicks inside this control's bounds reopen the menu. Clicks elsewhere,
            // such as on the mini plate, let it close.
            if (e.ChangedButton == MouseButton.Right && IsMouseOverThisControl())
            {
                copyContextMenu.IsOpen = false;
                // Send priority reopens the menu ahead of the queued work that would have reopened
                // it late. The menu stays open at the new right-click spot.
                Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() => { copyContextMenu.IsOpen = true; }));
            }
        }

        /// <summary>
        /// Not perfect, still captures when the mouse is right up against the edge of the graph. However, it will prevent if the click
        /// was made on the mini plate control.
        /// </summary>
        /// <returns></returns>
        private bool IsMouseOverThisControl()
        {
            Point relativeMousPosision = Mouse.GetPosition(this);
            var controlSize = RenderSize;

            bool mouseIsOverMe = relativeMousPosision.X > 0 && relativeMousPosision.Y > 0 && relativeMousPosision.X < controlSize.Width
                                    && relativeMousPosision.Y < controlSize.Height;
            return mouseIsOverMe;
        }

        /// <summary>Generates the mouse scroll event down to the graph so the graph can decide if it should ignore or process this event.</summary>
        private void HookManagerMouseWheel(object sender, FormsMouseE e)
        {
            // The hook is global and can fire after unload, or before the control is in a window.
            // PointFromScreen throws without a PresentationSource, so these guards come first.
            if (!IsLoaded)
            {
                return;
            }

            PresentationSource presentationSource = PresentationSource.FromVisual(this);
            if (presentationSource == null)
            {
                return;
            }

            var relativePoint = this.PointFromScreen(new Point(e.Location.X, e.Location.Y));

            // The bounds test is strict, so a wheel turn exactly on the edge is not forwarded. The
            // hook is global and fires for wheel events anywhere on the screen.
            if (relativePoint.X > 0 && relativePoint.X < ActualWidth && relativePoint.Y > 0 && relativePoint.Y < ActualHeight)
            {
                var evnt = new MouseWheelEventArgs(InputManager.Current.PrimaryMouseDevice, 0, e.Delta) { RoutedEvent = MouseWheelEvent, Source = controlParent, Handled = false };

                RaiseEvent(evnt);
            }
        }

        /// <summary>
        /// Instantiate the <see cref="WinFormsCont"/> and assign to the canvas.
        /// </summary>
        private void InitializeGraphControl()
        {
            _control = new ZoomedGraphControl
            {
                DisplayHighlightedSection = false,
                DisplayGraphBorder = true
            };

            _control.InitializeChart();

            // Always false at this point, because a view model is only assigned later, when the
            // DataContext changes.
            if (_mGraphPlotControlVm != null)
            {
                _control.SetGraphPlotControlVM(_mGraphPlotControlVm);
            }
            controlParent.Child = _control;
            controlParent.ParentControl = this;
        }

        /// <summary>
        /// Uses destructor to cleanup when we forget to Dispose.
        /// </summary>
        ~GraphPlotControl()
        {
            // The finalizer does nothing managed. WPF objects belong to the UI thread and must not
            // be touched from the finalizer thread.
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing DataContext first runs the change handler, which unhooks the wheel hook
                // and clears the view model on the graph.
                DataContext = null;

                BindingOperations.ClearAllBindings(controlParent);
                BindingOperations.ClearAllBindings(this);

                Loaded -= GraphPlotControlLoaded;
                DataContextChanged -= GraphPlotControlDataContextChanged;

                IgnoreWin32Exception(() => HookManager.MouseWheel -= HookManagerMouseWheel);

                if (controlParent != null)
                {
                    ((StackPanel)controlParent.Parent).Children.Remove(controlParent);
                    controlParent.DataContext = null;
                    controlParent.ParentControl = null;
                    // The Forms child is taken off the host before the host is disposed, so that
                    // disposing the host does not also dispose the graph. _control is disposed on
                    // its own below.
                    controlParent.Child = null; //Must Assign null prior to Dispose()
                    controlParent.Dispose();
                }

                if (_control != null)
                {
                    _control.SetGraphPlotControlVM(null);

                    _control.MouseDown -= ControlMouseDown;
                    _control.Dispose();
                    _control = null;
                }
            }
        }

        /// <summary>
        /// Get Graph region to apply to the window region, taking into account overlapping UI elements.
        /// </summary>
        /// <returns></returns>
        public IntPtr GetClientRegion()
        {
            var parentControl = Parent as FrameworkElement;
            // This loop assumes a GraphSection ancestor exists. If none is found, parentControl
            // becomes null, the loop never ends on the type test, and reading .Parent throws.
            while (!(parentControl is GraphSection)) //Go up parents till we find the graph section
            {
                parentControl = parentControl.Parent as FrameworkElement;
            }

            var graphSection = parentControl as GraphSection;
            Rect graphRect = ControlRect(graphSection);

            if (graphRect.IsEmpty)
            {
                return IntPtr.Zero;
            }
            
            var graphRectVisible = GetVisibleBoundingRect(graphSection);

            var graphRegion = CreateRectRgn((int) graphRectVisible.X, (int) graphRectVisible.Y, (int) graphRectVisible.Right, (int) graphRectVisible.Bottom);

            var groupSection = graphSection.Parent as Canvas;
            if (groupSection != null)
            {
                UIElementCollection childControls = groupSection.Children;

                Point currentFontScaleFactor = GetCurrentFontScaleFactor();

                // Every child of the canvas must be a ContentControl, or the foreach cast throws
                // InvalidCastException.
                foreach (ContentControl control in childControls)
                {
                    //only if current control is on top of main graph will have impact on its displayed region
                    if (Panel.GetZIndex(control) > Panel.GetZIndex(graphSection))
                    {
                        var controlRect = ControlRect(control);
                        if (!controlRect.IsEmpty && controlRect.IntersectsWith(graphRect))
                        {
                            // The overlap is widened by fixed padding of 10 to the left and right,
                            // 30 above and 35 below, plus the host margins, all scaled by DPI. The
                            // rectangle is then moved into graph-relative coordinates. For
                            // example, at 1.5 scale with zero margins, X moves left by 15 and Y
                            // moves up by 45.
                            controlRect.X = controlRect.X - (10 + controlParent.Margin.Left) * currentFontScaleFactor.X;
                            controlRect.Width = controlRect.Width + (10 + controlParent.Margin.Right) * currentFontScaleFactor.X;
                            controlRect.Y = controlRect.Y - (30 + controlParent.Margin.Top) * currentFontScaleFactor.Y;
                            controlRect.Height = controlRect.Height + (35 + controlParent.Margin.Bottom) * currentFontScaleFactor.Y;
                            controlRect.Offset(-graphRect.Left, -graphRect.Top);

                            // The parent clip transform is applied only when this control fills
                            // the whole graph section (within 0.001 after DPI scaling). In that
                            // case the section is drawn scaled, and the overlap must be scaled to
                            // match.
                            if ((RenderSize.Width * currentFontScaleFactor.X - graphRect.Width) < 0.001 &&
                                (RenderSize.Height * currentFontScaleFactor.Y - graphRect.Height) < 0.001)
                            {
                                Visual visual = control;
                                var matrix = GetParentTransform(ref visual);
                                // If no ancestor has a clip, GetParentTransform returns null and
                                // this line throws.
                                controlRect.Scale(matrix.Matrix.M11, matrix.Matrix.M22);
                            }

                            var controlRegion = CreateRectRgn((int)controlRect.Left, (int)controlRect.Top, (int)controlRect.Right, (int)controlRect.Bottom);
                            // Mode 4 (RgnDiff) takes the overlapping control's rectangle out of
                            // the graph region, so the graph leaves that area blank and the
                            // control on top stays visible there. The region is written over in
                            // place, so graphRegion holds the result.
                            CombineRgn(graphRegion, graphRegion, controlRegion, RgnDiff);
                            // CombineRgn copies the shapes and does not keep the source region, so
                            // the temporary region is freed right away, once per overlapping
                            // control.
                            DeleteObject(controlRegion);
                        }
                    }
                }
            }

            // The caller owns the returned GDI region and must free it, or must hand it to a call
            // that takes ownership. IntPtr.Zero means the graph has no size.
            return graphRegion;
        }

        private Rect ControlRect(FrameworkElement contentControl)
        {
            // Canvas.GetLeft and GetTop return NaN when the value was never set, so NaN is treated
            // as 0 to match where the canvas places the element.
            double left = Canvas.GetLeft(contentControl);
            double top = Canvas.GetTop(contentControl);
            if (double.IsNaN(left))
            {
                left = 0;
            }

            if (double.IsNaN(top))
            {
                top = 0;
            }

            var currentFontScaleFactor = GetCurrentFontScaleFactor();

            return new Rect(left * currentFontScaleFactor.X, top * currentFontScaleFactor.Y, contentControl.ActualWidth * currentFontScaleFactor.X, contentControl.ActualHeight * currentFontScaleFactor.Y);
        }

        /// <summary>
        /// When this has a non-zero-sized <see cref="Visual.Clip"/> then use <see cref="Visual.TransformToAncestor"/> to retrieve controls relative position
        /// to the Control with the clipping region.
        /// </summary>
        /// <returns>If not null and visible</returns>
        private MatrixTransform GetParentTransform(ref Visual visual)
        {
            // Starts at the parent, so a clip on the passed visual itself is never used.
            visual = VisualTreeHelper.GetParent(visual) as Visual;
            while (visual != null)
            {
                var geometry = VisualTreeHelper.GetClip(visual);

                if (geometry != null)
                {
                    return TransformToAncestor(visual) as MatrixTransform;
                }
                visual = VisualTreeHelper.GetParent(visual) as Visual;
            }
            return null;
        }

        /// <summary>
        /// Get rectangle representation of a display control that takes into account <see cref="Visual.Clip"/>.
        /// </summary>
        /// <returns></returns>
        private Rect GetVisibleBoundingRect(UIElement contentControl)
        {
            var controlRect = new Rect(contentControl.RenderSize);
            Visual visual = contentControl;
            // This assumes a clipped ancestor exists. A null result throws here. On return, visual
            // points at the clipped ancestor and not at contentControl.
            var matrix = GetParentTransform(ref visual).Matrix;

            //Adjust boundary by taking into account that there is no transform on the graph but should have one so should exclude this.
            if (visual != null)
            {
                var clipGeometry = VisualTreeHelper.GetClip(visual);
                // The second call moves visual up past the first clipped ancestor. It returns the
                // transform to the next clipped ancestor, or null if there is none, and the later
                // steps check for that null.
                var clipMatrix = GetParentTransform(ref visual);
                var clipVisibleBounds = clipGeometry.Bounds;

                //Fix to take into account when in maximize mode. When this happens the visual transform has incorrect values.
                if ((RenderSize.Width - contentControl.RenderSize.Width) < 0.001 &&
                    (RenderSize.Height - contentControl.RenderSize.Height) < 0.001)
                {
                    if (clipGeometry.Transform.Inverse == null)
                    {
                        throw new NullReferenceException("clipGeometry inverted matrix cannot be null");
                    }
                    clipVisibleBounds.Width *= ((MatrixTransform) clipGeometry.Transform.Inverse).Matrix.M11;
                    clipVisibleBounds.Height *= ((MatrixTransform) clipGeometry.Transform.Inverse).Matrix.M22;

                    //If overlapping region when in maximize mode need to scale to determine the correct visible area.
                    if (clipMatrix != null)
                    {
                        controlRect.Width *= clipMatrix.Matrix.M11;
                        controlRect.Height *= clipMatrix.Matrix.M22;
                    }
                }

                //ControlRect & contentControl.Matrix & clipVisibleBounds & RenderTransform & clipMatrix are all handled for Maximized mode.
                var currentFontScaleFactor = GetCurrentFontScaleFactor();
                controlRect.Width *= currentFontScaleFactor.X;
                controlRect.Height *= currentFontScaleFactor.Y;
                clipVisibleBounds.Width *= currentFontScaleFactor.X;
                clipVisibleBounds.Height *= currentFontScaleFactor.Y;
                matrix.Scale(currentFontScaleFactor.X, currentFontScaleFactor.Y);

                //Handles when control overflows to right
                if ((matrix.OffsetX + controlRect.Right) > clipVisibleBounds.Right && clipMatrix != null)
                {
                    // Each overflow check cuts the rectangle at the clip edge, minus the host
                    // margin, with a floor of 0. For example, clip right 500, offset 420, and
                    // margin 10 at scale 1 give a width of 70.
                    controlRect.Width = Math.Max(0, clipVisibleBounds.Right - matrix.OffsetX - controlParent.Margin.Right * clipMatrix.Matrix.M11);
                }

                //Handles when control overflows to left
                if (matrix.OffsetX < 0 && clipMatrix != null)
                {
                    controlRect.X = Math.Max(0, -matrix.OffsetX - controlParent.Margin.Right * clipMatrix.Matrix.M11);
                }

                //Handles when control overflows to top
                if (matrix.OffsetY < 0 && clipMatrix != null)
                {
                    controlRect.Y = Math.Max(0, -matrix.OffsetY - controlParent.Margin.Top * clipMatrix.Matrix.M22);
                }

                //Handles when control overflows to bottom
                if ((matrix.OffsetY + controlRect.Height) > clipVisibleBounds.Bottom && clipMatrix != null)
                {
                    controlRect.Height = Math.Max(0, clipVisibleBounds.Bottom - matrix.OffsetY - controlParent.Margin.Bottom * clipMatrix.Matrix.M22);
                }

                // The last clamps keep the rectangle no larger than the visible clip, whatever the
                // offsets gave.
                if (controlRect.Width > clipVisibleBounds.Width)
                {
                    controlRect.Width = clipVisibleBounds.Width;
                }

                if (controlRect.Height > clipVisibleBounds.Height)
                {
                    controlRect.Height = clipVisibleBounds.Height;
                }
            }
            return controlRect;
        }

        public Point GetCurrentFontScaleFactor()
        {
            if (_cachedDpiFactor == null)
            {
                // A zero window handle gives a Graphics for the whole screen, so the factor is the
                // screen DPI and not that of any window.
                using (var windowsGraphics = DrawingGrap.FromHwnd(IntPtr.Zero))
                {
                    // Graphics.DpiX and DpiY are in dots per inch and WPF units are 1/96 inch, so
                    // 96 DPI gives 1.0 and 144 DPI gives 1.5. The result is cached on first call,
                    // so a DPI change while this control lives is not picked up.
                    double xScaleFactor = windowsGraphics.DpiX / 96;                    
                    double yScaleFactor = windowsGraphics.DpiY / 96;
                    _cachedDpiFactor = new Point(xScaleFactor, yScaleFactor);
                }
            }

            return _cachedDpiFactor.Value;
        }

        #endregion
    }
}

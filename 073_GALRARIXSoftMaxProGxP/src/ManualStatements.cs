/*
 * Shows statements in a dialog, or renders them to a bitmap for printing. Both entry points build
 * a StatementsViewModel through a setter that disposes the previous one, so this object owns one
 * view model at a time. PrintStatements opens the dialog, captures its mStatements element with
 * GetSnapshotFromUI and closes it again, returning the bitmap as an object. GetSnapshot needs a
 * dialog created by ViewStatements or PrintStatements.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GALRARIX.GxPInterface;
using GALRARIX.SoftMaxProGxP.View;
using GALRARIX.SoftMaxProGxP.ViewModel;
using GALRARIX.SoftMaxProGxPInterface;
using System.Windows.Threading;
namespace GALRARIX.SoftMaxProGxP
{

    public class ManualStatements : IStatementsRequestHandler, IDisposable
    {
        private bool mDisposed;
        private ISoftMaxProGxP mSoftMaxProGxP;
        /// <summary>
        /// Static and settable, so every instance shares it; its ratio to ScreenDPI scales the
        /// pixel size, e.g. 192 turns a 100-unit-wide element into 200 pixels.
        /// </summary>
        public static double TargetDPI = 96;
        public const double ScreenDPI = 96d;
        private StatementsDialog statementsDialog;

        /// <summary>
        /// Constructor
        /// </summary>
        public ManualStatements(ISoftMaxProGxP softMaxProGxP)
        {
            mSoftMaxProGxP = softMaxProGxP;
        }

        private StatementsViewModel _statementsViewModel;
        public StatementsViewModel StatementsViewModel
        {
            get { return _statementsViewModel; }
            private set
            {
                // Assigning the same instance again returns early, so a view model still in use is
                // not disposed.
                if (ReferenceEquals(_statementsViewModel, value))
                {
                    return;
                }

                if (_statementsViewModel != null)
                {
                    // The replaced view model is disposed before the new one is stored.
                    _statementsViewModel.Dispose();
                }

                _statementsViewModel = value;
            }
        }

        public void ViewStatements(IGxPInterface pluginGxP, IStatementManager statementManager, IStatementsActionRequestHandler statementsActionRequestHandler, string sessionId)
        {
            StatementsViewModel = new StatementsViewModel(mSoftMaxProGxP, pluginGxP, statementManager,
                statementsActionRequestHandler, sessionId)
            {
                IsPrint = false
        };
            // Kept in a field so GetSnapshot can reach the dialog's content.
            statementsDialog = new StatementsDialog(StatementsViewModel);
            statementsDialog.ShowUI();
        }
     
        public object PrintStatements(IGxPInterface pluginGxP, IStatementManager statementManager, IStatementsActionRequestHandler statementsActionRequestHandler, string sessionId)
        {
            StatementsViewModel = new StatementsViewModel(mSoftMaxProGxP, pluginGxP, statementManager, statementsActionRequestHandler, sessionId)
            {
                IsPrint=true
            };
            // If no dispatcher is found, this plain object is returned instead of a bitmap.
            Object printStatement = new object();
            // CurrentDispatcher creates a dispatcher for the calling thread if it has none, so
            // FromThread finds it and Invoke runs synchronously on that thread.
            Dispatcher dispatcher = Dispatcher.FromThread(Dispatcher.CurrentDispatcher.Thread);

            if (dispatcher != null)
            {
                dispatcher.Invoke(() =>
                {
                    statementsDialog = new StatementsDialog(StatementsViewModel);
                    statementsDialog.ShowUI();
                    // The capture happens between ShowUI and CloseUI, while the dialog's content
                    // is laid out.
                    printStatement = GetSnapshot();
                    statementsDialog.CloseUI();
                });
            }
            return printStatement;
        }

        public RenderTargetBitmap GetSnapshot()
        { 
            return GetSnapshotFromUI(statementsDialog.mStatements);
        }

        public static RenderTargetBitmap GetSnapshotFromUI(FrameworkElement inFrameworkElement)
        {
            RenderTargetBitmap snapshot = null;
            FrameworkElement parent = inFrameworkElement;
            // The variable named width receives the element's height and height receives its
            // width; the bitmap size and Rect below use them in swapped order, so the image still
            // matches the element. A zero Actual value falls back to the declared size.
            double width = parent.ActualHeight == 0 ? parent.Height : parent.ActualHeight;
            double height = parent.ActualWidth == 0 ? parent.Width : parent.ActualWidth;
            // A zero or NaN size fails this check, so null is returned.
            if (height > 0 && width > 0)
            {
                // Ceiling rounds fractional sizes up, e.g. an element 300.4 wide and 200 high at
                // 96 DPI gives a 301 by 200 pixel bitmap.
                snapshot = new RenderTargetBitmap((int)Math.Ceiling(height * TargetDPI / ScreenDPI), (int)Math.Ceiling(width * TargetDPI / ScreenDPI), TargetDPI, TargetDPI, PixelFormats.Pbgra32);
                // The element is painted through a VisualBrush into a rectangle at the origin, so
                // it renders at (0,0) whatever its offset in its parent.
                var parentVisualBrush = new VisualBrush(parent);
                var drawingVisual = new DrawingVisual();
                using (var drawingContext = drawingVisual.RenderOpen())
                {
                    drawingContext.PushTransform(new ScaleTransform(1, 1));
                    drawingContext.DrawRectangle(parentVisualBrush, null, new Rect(new Point(0, 0), new Point(height, width)));
                }
                snapshot.Render(drawingVisual);
            }
            return snapshot;
        }



        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (mDisposed)
                return;
            if (disposing && StatementsViewModel != null)
            {
                // Assigning null through the setter disposes the current view model.
                StatementsViewModel = null;
            }
            mDisposed = true;
        }
    }
}

namespace GALRARIX.Printing
{
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing.Printing;
    using System.Globalization;
    using System.IO;
    using System.IO.Packaging;
    using System.Linq;
    using System.Printing;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Documents.Serialization;
    using System.Windows.Interop;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Shapes;
    using System.Windows.Threading;
    using System.Windows.Xps;
    using System.Windows.Xps.Packaging;
    using System.Windows.Xps.Serialization;
    using Infragistics.Windows.DataPresenter;
    // using Infragistics.Windows.DataPresenter.Events; (nothing of it is used, and the grid stand-in has none)
    using Infragistics.Windows.Reporting;
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM;
    using PrintDialog = System.Windows.Controls.PrintDialog;
    using PrintDocument = System.Drawing.Printing.PrintDocument;
    using PrintQueue = System.Printing.PrintQueue;
    using PrintSettings = System.Drawing.Printing.PrinterSettings;
    using GALRARIX.Printing.Properties;
    using PrintTicket = System.Printing.PrintTicket;
    using PrintQueueStatus = System.Printing.PrintQueueStatus;
    using PrintQueueException = System.Printing.PrintQueueException;
    using SolidColorBrush = System.Windows.Media.SolidColorBrush;
    using VerticalAlignment = System.Windows.VerticalAlignment;

    /// <summary>
    /// This utility class can Print and Print preview different WPF elements
    /// The print or print preview occurs using a PrintDialog.
    /// ShowProgressDialog is used to Show dialog during preparation of report for print or print preview operation
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This class is required to have above 35 dependent classes")]
    public partial class PrintUtility : DependencyObject, IDisposable
    {
        public const int HeaderFooterHeight = 90;
        private static RenderTargetBitmap sectionBreakLineSnapshot;
        private readonly PrintDialog mPrintDialog;
        private Collection<SMPReportSection> mPrintingSections = new Collection<SMPReportSection>();
        private ProgressDialog mProgressDialog;
        private IPrintElementFeeder mPrintElementFeeder;
        /// <summary>
        /// Print dimensions wirth respect to content area inside each page of a print document including width, height, left and top margins
        /// </summary>
        private PrintDimensions mPrintDimensions;
        private bool mIsPreview = false;
        private MemoryStream mMemoryStreamForWritingXPSDocument;
        private Package mXpsDocumentPackage;
        private XpsDocument mXpsDocumentForPrintPreview;
        private XpsDocumentWriter mXpsDocumentWriter;

        /// <summary>
        /// This is unique URI that shoudl be used by all other application using the library
        /// </summary>
        private static readonly Uri XpsDocumentUri = new Uri("pack://SMP_PrintPreview_Document.xps");
        private SMPReport mSmpReport;
        public bool UseInfragisticsPaginator;

        /// <summary>
        /// StackPanel to hold current page contents
        /// </summary>
        private StackPanel mPrintPageStackPanel;

        /// <summary>
        /// Used to hold current page's left header
        /// </summary>
        private string mCurrentPageHeader;

        /// <summary>
        /// Current page's used height
        /// </summary>
        private double mContentAreaHeightUsed;

        /// <summary>
        /// Content area total avaialble height
        /// </summary>
        private double mContentAreaTotalAvailableHeight;

        /// <summary>
        /// Content area total available width
        /// </summary>
        private double mContentAreaTotalAvailableWidth;

        private double mSectionNameHeight;

        private bool mIsLineBreakRequired;

        private int MiniminNeededPageHeightForCropping = 30;

        /// <summary>
        /// Dependency property for current status string
        /// </summary>
        public static readonly DependencyProperty CurrentStatusStringProperty =
            DependencyProperty.Register("CurrentStatusString", typeof(string), typeof(PrintUtility), new FrameworkPropertyMetadata());

        /// <summary>
        /// Dependency property for current operation string
        /// </summary>
        public static readonly DependencyProperty CurrentOperationStringProperty =
            DependencyProperty.Register("CurrentOperationString", typeof(string), typeof(PrintUtility), new FrameworkPropertyMetadata());

        /// <summary>
        /// Dependency property for Cancel button content
        /// </summary>
        public static readonly DependencyProperty CancelButtonContentProperty =
            DependencyProperty.Register("CancelButtonContent", typeof(string), typeof(PrintUtility), new FrameworkPropertyMetadata(Resource.CancelPrint));

        /// <summary>
        /// Dependency property for Print Status
        /// </summary>
        public static readonly DependencyProperty IsPrintOperationCanceledProperty =
            DependencyProperty.Register("IsPrintOperationCanceled", typeof(bool), typeof(PrintUtility), new FrameworkPropertyMetadata(OnIsPrintOperationCanceledChanged));

        /// <summary>
        /// Cached result of the check whether a PDF writer printer is installed
        /// </summary>
        private static bool? _isPdfWriterInstalled;

        /// <summary>
        /// Holds the result from preview window, this provides user interaction such as initiation of print and save from preview window
        /// </summary>
        private PrintResult mDocumentPrinted;

        /// <summary>
        /// Target DPI used when rendering snapshots for printing
        /// </summary>
        public static double TargetDPI = ScreenDPI;

        public const double ScreenDPI = 96;

        /// <summary>
        /// Detect multiple dispose invocations
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Raised as sequential part of print process is completed
        /// </summary>
        public event EventHandler PrintOperationCompleted;

        /// <summary>
        /// Raised when print preview or print process is canceled
        /// </summary>
        public event EventHandler PrintOperationCanceled;

        /// <summary>
        /// Raised when a individual report section is generated
        /// </summary>
        private event EventHandler<ReportSectionGenerationEventArgs> ReportSectionGenerationEvent;

        /// <summary>
        /// Raised when report generation is completed
        /// </summary>
        private event EventHandler ReportGenerationCompletedEvent;

        /// <summary>
        /// The separator line snapshot is rendered once, for all instances. It depends on TargetDPI
        /// at the time the type is first used.
        /// </summary>
        static PrintUtility()
        {
            // A 10 x 10 Line with no points renders as a blank bitmap. It adds a fixed gap after
            // each grid page.
            Line invalidateLayoutLine = new Line() { Height = 10, Width = 10 };
            InvalidateMeasureArrangeUpdateLayout(invalidateLayoutLine);
            sectionBreakLineSnapshot = GetSnapshotFromUI(invalidateLayoutLine);
        }

        /// <summary>
        /// Initializes a new instance of the PrintUtility class.
        /// </summary>
        public PrintUtility()
        {
            IsPrintOperationCanceled = false;
            mPrintDialog = new PrintDialog();
            this.CustomizableHeaderAndFooterViewModel = new CustomizableHeaderAndFooterViewModel();
        }

        #region Public properties

        /// <summary>
        /// For mock testing
        /// </summary>
        /// <param name="contentHeight"></param>
        /// <param name="sectionNameHeight"></param>
        public void CalcPrintMetrics(out double contentHeight, out double sectionNameHeight)
        {
            mPrintDimensions = PrintDimensions.GetPrintDimensions(mPrintDialog.PrintTicket, mPrintDialog.PrintQueue);
            InitializeContentAreaDimensions();
            contentHeight = mContentAreaTotalAvailableHeight;
            sectionNameHeight = mSectionNameHeight;
        }

        /// <summary>
        /// Gets or sets CustomizableHeaderAndFooterViewModel
        /// </summary>
        public CustomizableHeaderAndFooterViewModel CustomizableHeaderAndFooterViewModel { get; set; }

        /// <summary>
        /// Main owner window for print and progress dialog
        /// </summary>
        public static Window MainOwnerWindowForPrintAndProgressDialog
        {
            // The first window in the application's window list is used as the owner. It is null
            // when no window is open.
            get { return Application.Current.Windows.Cast<Window>().FirstOrDefault(); }
        }

        /// <summary>
        /// Gets or sets the Current status string
        /// </summary>
        [Bindable(true)]
        public string CurrentStatusString
        {
            get { return (string)GetValue(CurrentStatusStringProperty); }
            set { SetValue(CurrentStatusStringProperty, value); }
        }

        /// <summary>
        /// Gets or sets the current operation string
        /// </summary>
        [Bindable(true)]
        public string CurrentOperationString
        {
            get { return (string)GetValue(CurrentOperationStringProperty); }
            set { SetValue(CurrentOperationStringProperty, value); }
        }

        /// <summary>
        /// Gets or sets the cancel button's content
        /// </summary>
        [Bindable(true)]
        public string CancelButtonContent
        {
            get { return (string)GetValue(CancelButtonContentProperty); }
            set { SetValue(CancelButtonContentProperty, value); }
        }

        /// <summary>
        /// Changed callback for IsPrintOperationCanceledProperty
        /// </summary>
        /// <param name="d">dependency object</param>
        /// <param name="e">dependency property changed event args</param>
        private static void OnIsPrintOperationCanceledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as PrintUtility).OnIsPrintOperationCanceledChanged(e.OldValue, e.NewValue);
        }

        /// <summary>
        /// Changed callback for IsPrintOperationCanceledProperty
        /// </summary>
        /// <param name="oldValue">old value</param>
        /// <param name="newValue">new value</param>
        private void OnIsPrintOperationCanceledChanged(object oldValue, object newValue)
        {
            // The cancel button changes to the "cancelling" text, because cancellation takes
            // effect only at the next check by a worker or writer callback.
            if (newValue != null && (bool)newValue == true)
            {
                CancelButtonContent = GALRARIX.Printing.Properties.Resource.CancellingPrint;
            }
            else
            {
                CancelButtonContent = GALRARIX.Printing.Properties.Resource.CancelPrint;
            }
        }

        /// <summary>
        /// Gets or sets the IsPrintOperationCanceled
        /// </summary>
        [Bindable(true)]
        public bool IsPrintOperationCanceled
        {
            get { return (bool)GetValue(IsPrintOperationCanceledProperty); }
            set { SetValue(IsPrintOperationCanceledProperty, value); }
        }

        /// <summary>
        /// Gets the bool value associated with dependency value (which can only be accessed from UI thread)
        /// </summary>
        public bool IsPrintOperationCanceledFlagValue
        {
            // The dependency property can only be read on its owner thread. Worker threads read it
            // through a blocking dispatcher call at Background priority, so pending input such as
            // a Cancel click is processed first.
            get
            {
                bool isPrintOperationCanceledFlagValue = false;
                DispatcherCheckAccessWithPriority(
                                                    () =>
                                                    {
                                                        isPrintOperationCanceledFlagValue = this.IsPrintOperationCanceled;
                                                    },
                                                    DispatcherPriority.Background);
                return isPrintOperationCanceledFlagValue;
            }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// This opens an modal Dialog and calculations for creating Microsoft XpsDocument are done there
        /// </summary>
        public void ShowProgressDialog()
        {
            // The status text is reset only when a new dialog is created. A dialog that is reused
            // keeps its last messages.
            if (mProgressDialog == null)
            {
                mProgressDialog = new ProgressDialog();
                mProgressDialog.Owner = MainOwnerWindowForPrintAndProgressDialog;
                mProgressDialog.DataContext = this;
                SetCurrentStatusMessage(Resource.WaitMessage, string.Empty);
            }
            mProgressDialog.ShowDialog();
        }

        /// <summary>
        /// This closes the modal dialog 
        /// </summary>
        private void CloseProgressDialog()
        {
            // The dialog is closed only if it has loaded. Otherwise the reference is kept and
            // ShowProgressDialog reuses it.
            if (mProgressDialog != null && mProgressDialog.IsLoaded)
            {
                mProgressDialog.Close();
                mProgressDialog = null;
            }
        }

        /// <summary>
        /// This method is used to print a sequence framework element and show document viewer after it is printed
        /// You can pass on a wrapper object which would return a single framework element or a collection of framework element
        /// </summary>
        /// <param name="printSourceFeeder">print source object</param>
        public void Print(IPrintElementFeeder printSourceFeeder)
        {
            mIsPreview = false;
            if (!CheckPrintQueueAndDoAction(
                                                () => PrintUsingSelectedPrinter(printSourceFeeder),
                                                true))
            {
                OnPrintOrPreviewCanceledEvent();
            }
        }

        public void Print2Pdf(IPrintElementFeeder printSourceFeeder)
        {
            mIsPreview = false;
            PrintQueue pdfWriterPrintQueue = PdfWriterPrintQueue;
            this.mPrintDialog.PrintQueue = pdfWriterPrintQueue;
            // A null PDF queue makes CheckPrintQueueAndDoAction show the print dialog. The
            // null-queue test afterwards still treats the operation as cancelled if the queue is
            // null.
            if (!CheckPrintQueueAndDoAction(
                                                    () => PrintUsingSelectedPrinter(printSourceFeeder),
                                                    false)
                || this.mPrintDialog?.PrintQueue == null)
            {
                OnPrintOrPreviewCanceledEvent();
            }
        }

        /// <summary>
        /// The customised PDF writer name is tried first and the general name second. When neither
        /// exists or the print server fails, null is returned.
        /// </summary>
        private static PrintQueue PdfWriterPrintQueue
        {
            get
            {
                try
                {
                    LocalPrintServer pdfPrintServer = new LocalPrintServer();
                    return pdfPrintServer.GetPrintQueue(Resource.PDFWriterCustomizedPrinterName);
                }
                catch (PrintQueueException)
                {
                    try
                    {
                        LocalPrintServer pdfPrintServer = new LocalPrintServer();
                        return pdfPrintServer.GetPrintQueue(Resource.PDFWriterGeneralPrinterName);
                    }
                    catch (PrintQueueException)
                    {
                        return null;
                    }
                }
                catch (PrintServerException)
                {
                    return null;
                }
            }
        }

        public static bool IsPdfWriterInstalled()
        {
            // The lookup result is cached for the life of the process, so installing a PDF printer
            // later is not noticed.
            if (!_isPdfWriterInstalled.HasValue)
            {
                _isPdfWriterInstalled = PdfWriterPrintQueue != null;
            }
            return _isPdfWriterInstalled.Value;
        }

        /// <summary>
        /// Previews a sequence framework element and then prints it when document viewer is displayed.
        /// This method is also used for getting print settings for different printer tray and page orientation. 
        /// If orientation and tray settings remains the same, this method causes forced close of progress dialog.
        /// You can pass a wrapper object implementing relevant specific interface returning a single framework element or a collection of framework element.
        /// </summary>
        /// <param name="printElementFeeder">print source object</param>
        /// <returns>print result specifying whether preview document was initiated or not</returns>
        public PrintResult Preview(IPrintElementFeeder printElementFeeder)
        {
            // Print and Print2Pdf clear this flag again, so each call runs in its own mode.
            mIsPreview = true;
            if (!CheckPrintQueueAndDoAction(
                                                () => PrintUsingSelectedPrinter(printElementFeeder),
                                                false))
            {
                OnPrintOrPreviewCanceledEvent();
            }
            return this.mDocumentPrinted;
        }

        /// <summary>
        /// Runs on the UI thread. Element creation starts on a separate thread, and the UI thread
        /// then blocks in the modal progress dialog. The dialog is closed by the completed or
        /// cancelled handling, which is what lets this call return.
        /// </summary>
        private void PrintUsingSelectedPrinter(IPrintElementFeeder printElementFeeder)
        {
            mPrintElementFeeder = printElementFeeder;
            IsPrintOperationCanceled = false;

            // Print dimensions and header and footer values must be set before any element is
            // paginated, because pagination reads the content area sizes and the new StackPanel.
            SquelchExceptionDueToCorruptPrinterDriver(() =>
            {
                InitializePrintReportGeneration(mPrintDialog.PrintTicket, mPrintDialog.PrintQueue);
            });

            /*Below code creates a non dispatcher thread. 
             * If we get into deadlock situation with this method, reason needs to be analyzed and it is safe to use dispatcher driven thread
             * unless there is a reason to avoid it*/
            Thread t = new Thread(new ThreadStart(StartPrintOrPrintPreview));
            t.Start();
            ShowProgressDialog();
        }

        /// <summary>
        /// Starts print preview or print depends on the IsPreview property of the instance
        /// </summary>
        private void StartPrintOrPrintPreview()
        {
#pragma warning disable CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
            // Handlers are attached before CreatePrintElements, because the feeder may raise the
            // events during that call. They are detached in the all-created handler.
            mPrintElementFeeder.PrintElementCreatedEvent += new PrintElementCreatedEventHandler(mPrintElementFeeder_PrintElementCreatedEvent);
            mPrintElementFeeder.AllPrintElementsCreatedEvent += new EventHandler<AllPrintElementsCreatedEventArgs>(mPrintElementFeeder_AllPrintElementsCreatedEvent);
#pragma warning restore CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
            mPrintElementFeeder.CreatePrintElements();
        }

        /// <summary>
        /// Shows the preview window for the xps document
        /// </summary>
        /// <param name="xpsDocument">xps document to be previewed</param>
        private void ShowDocumentViewer(XpsDocument xpsDocument)
        {
            try
            {
                /* We can do plain ShowDialog on the CustomizedWindow DocumentviewerWindow or get a hold of an current loaded document viewer and then pass that on to window,
                 * We would like to have plain win32 style open manner for this window*/
                PreviewDocumentBase documentViewer = new PreviewDocumentBase();

#pragma warning disable CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
                documentViewer.Loaded += new RoutedEventHandler(docViewer_Loaded);
                documentViewer.Document = xpsDocument.GetFixedDocumentSequence();
#pragma warning restore CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
                var mainWindow = new CustomizableWindow()
                {
                    Content = documentViewer,
                    Owner = PrintUtility.MainOwnerWindowForPrintAndProgressDialog,
                    Title = GALRARIX.Printing.Properties.Resource.WindowTitle,                    
                    ShowInTaskbar = false                    
                };
                mainWindow.ShowDialog();
                // The result is read after the viewer closes and is returned by Preview as
                // mDocumentPrinted.
                mDocumentPrinted = documentViewer.IsPrinted;

#pragma warning disable CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
                documentViewer.Loaded -= new RoutedEventHandler(docViewer_Loaded);
#pragma warning restore CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
                mainWindow.Close();
                mainWindow.Dispose();
            }
            catch (XamlParseException)
            {
                /*Earlier code was creating a new thread and causing resource access problems, suppressing this issue for now*/
            }
        }

        /// <summary>
        /// This methods sets the current status message and operation that is displayed in the progress dialog until the print document is created
        /// </summary>
        /// <param name="operation">the operation which is currently getting performed</param>
        /// <param name="statusmessage">status message about number of operations already performed</param>
        private void SetCurrentStatusMessage(string operation, string statusmessage)
        {
            // Status and operation are set together on the dispatcher thread so that the dialog
            // shows a matching pair.
            if (this.Dispatcher.CheckAccess())
            {
                CurrentStatusString = statusmessage;
                CurrentOperationString = operation;
            }
            else
            {
                // Updates from other threads are queued at Input priority and do not block the
                // caller, so the displayed text may lag behind the work.
                this.Dispatcher.BeginInvoke(
                                                new Action(() => SetCurrentStatusMessage(operation, statusmessage)),
                                                DispatcherPriority.Input);
            }
        }

        /// <summary>
        /// This method was creating issue even when printing happened properly using a virtual printer driver. So rather than show an error squQuelching this error. The failure happens after the image is
        /// captured to render print, probably while creating thumbnail.
        /// </summary>
        /// <param name="action"></param>
        private void SquelchExceptionDueToCorruptPrinterDriver(Action action)
        {
            try
            {
                action.Invoke();
            }
            catch (PrintQueueException)
            {
                // Both exception paths are ended as completed, not cancelled, so the progress
                // dialog still closes and PrintOperationCompleted is raised.
                DispatcherCheckAccessWithPriority(OnPrintOrPreviewCompletedEvent, DispatcherPriority.Normal);
            }
            catch (Exception)
            {
                /*If any other issue occured, squelching the exception now. Still, we are trying to close the progress dialog*/
                DispatcherCheckAccessWithPriority(OnPrintOrPreviewCompletedEvent, DispatcherPriority.Normal);
            }
        }

        public void DispatcherCheckAccessWithPriority(Action action, DispatcherPriority priority)
        {
            if (this.Dispatcher.CheckAccess())
            {
                action.Invoke();
            }
            else
            {
                this.Dispatcher.Invoke(action, priority);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This method writes a fixed document sequence to a xps document to be printed or print previewed
        /// </summary>
        private void WritePrintContentsUsingXpsDocumentWriter()
        {
            InitializeXpsDocumentWriterForPrintOrPreview();
            mXpsDocumentWriter.WriteAsync(mSmpReport.DocumentPaginator, mPrintDialog.PrintTicket);
        }

        /// <summary>
        /// Callback on Document Viewer loaded event
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="e">routed event args</param>
        private void docViewer_Loaded(object sender, RoutedEventArgs e)
        {
            var documentViewerControl = sender as DocumentViewer;
            // Hides the find toolbar of the document viewer's template. This relies on the
            // template having a ContentControl named PART_FindToolBarHost.
            var templatePart = documentViewerControl.Template.FindName("PART_FindToolBarHost", documentViewerControl) as ContentControl;
            templatePart.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// This method updates the progress dialogs status messages during page content capture
        /// </summary>
        /// <param name="sender">subject object</param>
        /// <param name="e">event args</param>
        private bool mPrintElementFeeder_PrintElementCreatedEvent(object sender, PrintElementCreatedEventArgs e)
        {
            SetCurrentStatusMessage(GALRARIX.Printing.Properties.Resource.CapturingImage, e.ElementName);
            if (this.IsPrintOperationCanceledFlagValue)
            {
                this.DispatcherCheckAccessWithPriority(
                                                        this.OnPrintOrPreviewCanceledEvent,
                                                        DispatcherPriority.Normal);
                return true;
            }
            return false;
        }

        /// <summary>
        /// This method raises the report generation event, and calls the async page wise report generation method
        /// </summary>
        /// <param name="sender">subject object</param>
        /// <param name="e">event args</param>
        private void mPrintElementFeeder_AllPrintElementsCreatedEvent(object sender, AllPrintElementsCreatedEventArgs e)
        {
            mPrintElementFeeder.PrintElementCreatedEvent -= new PrintElementCreatedEventHandler(mPrintElementFeeder_PrintElementCreatedEvent);
            mPrintElementFeeder.AllPrintElementsCreatedEvent -= new EventHandler<AllPrintElementsCreatedEventArgs>(mPrintElementFeeder_AllPrintElementsCreatedEvent);

            // These handlers are detached and attached again every time a report is generated,
            // so each event is raised once per run.
            ReportSectionGenerationEvent -= new EventHandler<ReportSectionGenerationEventArgs>(PrintUtility_ReportSectionGenerationEvent);
            ReportGenerationCompletedEvent -= new EventHandler(PrintUtility_ReportGenerationCompletedEvent);
            ReportSectionGenerationEvent += new EventHandler<ReportSectionGenerationEventArgs>(PrintUtility_ReportSectionGenerationEvent);
            ReportGenerationCompletedEvent += new EventHandler(PrintUtility_ReportGenerationCompletedEvent);

            if (this.IsPrintOperationCanceledFlagValue)
            {
                this.DispatcherCheckAccessWithPriority(
                                                        this.OnPrintOrPreviewCanceledEvent,
                                                        DispatcherPriority.Normal);
                return;
            }

            /*Paginate contents in a different thread*/
            Thread t = new Thread(
                                    new ThreadStart(
                                        () => GenerateReport(e.PrintElements)));
            t.Start();
        }

        /// <summary>
        /// This method updates the progress bar UI as each individual report section is generated. 
        /// </summary>
        /// <param name="sender">subject object</param>
        /// <param name="e">event args</param>
        private void PrintUtility_ReportSectionGenerationEvent(object sender, ReportSectionGenerationEventArgs e)
        {
            SetCurrentStatusMessage(GALRARIX.Printing.Properties.Resource.GeneratingReport, string.Empty);
        }

        /// <summary>
        /// This method starts writing the generated report to the xps document unless the operation was canceled
        /// </summary>
        /// <param name="sender">subject object</param>
        /// <param name="e">event args</param>
        private void PrintUtility_ReportGenerationCompletedEvent(object sender, EventArgs e)
        {
            if (this.IsPrintOperationCanceledFlagValue)
            {
                this.DispatcherCheckAccessWithPriority(
                                                        this.OnPrintOrPreviewCanceledEvent,
                                                        DispatcherPriority.Normal);
                return;
            }

            // XpsDocumentWriter must be used on the dispatcher thread, so WriteAsync is started
            // there. Progress and completion then arrive through the xw_ handlers.
            this.DispatcherCheckAccessWithPriority(
                                                        () =>
                                                        {
                                                            SquelchExceptionDueToCorruptPrinterDriver(
                                                                WritePrintContentsUsingXpsDocumentWriter);
                                                        },
                                                        DispatcherPriority.Normal);

        }

        /// <summary>
        /// This method shows the document viewer when the utility instance is in print preview mode and completes the operation
        /// </summary>
        /// <param name="sender">subject object</param>
        /// <param name="e">event args</param>
        private void xw_WritingCompleted(object sender, WritingCompletedEventArgs e)
        {
            if (this.IsPrintOperationCanceledFlagValue)
            {
                this.DispatcherCheckAccessWithPriority(
                                                        this.OnPrintOrPreviewCanceledEvent,
                                                        DispatcherPriority.Normal);
                return;
            }
            // In preview, the viewer is shown modally before completion is signalled, so the XPS
            // objects stay alive while the user views them.
            if (mIsPreview)
            {
                this.ShowDocumentViewer(mXpsDocumentForPrintPreview);
            }
            this.DispatcherCheckAccessWithPriority(
                                                    this.OnPrintOrPreviewCompletedEvent,
                                                    DispatcherPriority.Normal);
        }

        /// <summary>
        /// This method updates the progress dialogs status messages during each fixed page preparation 
        /// </summary>
        /// <param name="sender">subject object</param>
        /// <param name="e">event args</param>
        private void xw_WritingProgressChanged(object sender, WritingProgressChangedEventArgs e)
        {
            if (e.WritingLevel == WritingProgressChangeLevel.FixedPageWritingProgress)
            {
                SetCurrentStatusMessage(GALRARIX.Printing.Properties.Resource.PreparingPage, e.Number + " of " + mSmpReport.DocumentPaginator.PageCount);
            }
            // Cancelling stops the asynchronous write. The cancel handling then disposes the XPS
            // objects and closes the dialog.
            if (this.IsPrintOperationCanceledFlagValue)
            {
                (sender as XpsDocumentWriter).CancelAsync();
                this.DispatcherCheckAccessWithPriority(
                                                        this.OnPrintOrPreviewCanceledEvent,
                                                        DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// This method handles print cancelled event condition handling for print utility class
        /// </summary>
        private void OnPrintOrPreviewCanceledEvent()
        {
            DisposeXpsRelatedObjects();
            CloseProgressDialog();
            RaisePrintCanceledEvent();
        }

        /// <summary>
        /// This method handles print complete event condition handling for print utility class
        /// </summary>
        private void OnPrintOrPreviewCompletedEvent()
        {
            DisposeXpsRelatedObjects();
            CloseProgressDialog();
            RaisePrintCompletedEvent();
        }

        /// <summary>
        /// This method raises the print completed event
        /// </summary>
        private void RaisePrintCompletedEvent()
        {
            /*Inform UI that the print operation is completed*/
            if (PrintOperationCompleted != null)
            {
                PrintOperationCompleted(this, null);
            }
        }

        /// <summary>
        /// This method raises the print canceled event
        /// </summary>
        public void RaisePrintCanceledEvent()
        {
            /*Inform UI that the progress dialog is cancelled*/
            EventHandler localHandler = PrintOperationCanceled;
            if (localHandler != null)
            {
                // Handlers run asynchronously through BeginInvoke on a thread-pool thread, not on
                // the dispatcher. Subscribers that touch UI must marshal their work themselves.
                localHandler.BeginInvoke(this, null, localHandler.EndInvoke, null);
            }
        }
        #endregion

        #region print queue and ticket operations

        /// <summary>
        /// This method checks whether a valid printqueue iis available and displays status in case it is not available
        /// Depends on whether print ticket is specified or not it may show print dialog and finally performs the intended action
        /// </summary>
        /// <param name="action">action to be performed after the print queue and ticket are set correctly</param>
        /// <param name="showPrintDialog">indicates whether the print dialog needs to be shown or not</param>
        /// <returns>result of the operation indicating success or failure</returns>
        private bool CheckPrintQueueAndDoAction(Action action, bool showPrintDialog)
        {
            // InstalledPrinters lists printer names. The selected queue must be among them,
            // otherwise the dialog is shown again.
            PrintSettings.StringCollection s = PrintSettings.InstalledPrinters;
            string[] installedPrinters = new string[s.Count];
            s.CopyTo(installedPrinters, 0);

            // With no printers, no queue, or a queue that is not installed, the queue is cleared
            // and the user must pick one. ShowPrintDialogAndDoAction then calls back into this
            // method with showPrintDialog false, so a valid selection runs the action without a
            // second dialog.
            if (s.Count == 0 ||
                mPrintDialog.PrintQueue == null ||
                !installedPrinters.Contains(mPrintDialog.PrintQueue.FullName))
            {
                mPrintDialog.PrintQueue = null;
                return ShowPrintDialogAndDoAction(action);
            }

            string printerQueueStatus = GetPrinterQueueStatus(mPrintDialog.PrintQueue);
            if (!string.IsNullOrEmpty(printerQueueStatus))
            {
                // OK lets the user pick another printer. Cancel ends the operation, and this
                // method raises the cancel handling itself.
                if (MessageBox.Show(printerQueueStatus, GALRARIX.Printing.Properties.Resource.ErrorMessage, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    mPrintDialog.PrintQueue = null;
                    return ShowPrintDialogAndDoAction(action);
                }
                else
                {
                    OnPrintOrPreviewCanceledEvent();
                    return false;
                }
            }


            if (showPrintDialog)
            {
                return ShowPrintDialogAndDoAction(action);
            }
            else
            {
                action.Invoke();
                return true;
            }
        }

        /// <summary>
        /// This method shows the printdialog and depends on user selection performs the print or preview and caches the print ticket
        /// </summary>
        /// <param name="action">action to be performed after the print dialog is accepted</param>
        private bool ShowPrintDialogAndDoAction(Action action)
        {
            // A cancelled dialog returns false without running the action. Each accepted dialog
            // checks the queue again, so a bad choice reopens the dialog until the user cancels.
            return mPrintDialog.ShowDialog().Value &&
                    (CheckPrintQueueAndDoAction(action,
                        false));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initialzies members, size and shapes of print elements and headers and footer depends on the width,height and print ticket attributes
        /// </summary>
        private void InitializePrintReportGeneration(PrintTicket printTicket, PrintQueue printQueue)
        {
            mPrintDimensions = PrintDimensions.GetPrintDimensions(printTicket, printQueue);

            InitializeContentAreaDimensions();

            mPrintingSections.Clear();

            string strUserDate = DateTime.Now.ToString(CultureInfo.CurrentCulture);

            if (!string.IsNullOrEmpty(mPrintElementFeeder.UserDetails))
            {
                this.CustomizableHeaderAndFooterViewModel.PageFooterLeftContentSecondLineUserDetails = mPrintElementFeeder.UserDetails;
                strUserDate = string.Format(CultureInfo.CurrentCulture, "{0}; ", DateTime.Now.ToString(CultureInfo.CurrentCulture));
            }

            this.CustomizableHeaderAndFooterViewModel.PageFooterLeftContentSecondLine = strUserDate;

            mCurrentPageHeader = string.Empty;

            mPrintPageStackPanel = new StackPanel();
            mContentAreaHeightUsed = 0;
        }

        /// <summary>
        /// This reads static page header and footer visuals and calculates actual content visual size based on print dimension
        /// </summary>
        private void InitializeContentAreaDimensions()
        {
            CustomizableHeaderAndFooterViewModel localInfoForPreCalculation = new CustomizableHeaderAndFooterViewModel(this.CustomizableHeaderAndFooterViewModel)
            {
                PageHeaderTopLeftExperimentName = "@_"
            };

            var pageTemplatesResourceDictionary = SMPDocumentPaginator.PageTemplatesResourceDictionary;
            SMPPagePresenter pagePresenter = new SMPPagePresenter(null);
            pagePresenter.Resources.MergedDictionaries.Add(pageTemplatesResourceDictionary);
            pagePresenter.Header = localInfoForPreCalculation;
            pagePresenter.HeaderTemplate = (DataTemplate)pageTemplatesResourceDictionary["PagePresenterHeaderTemplate"];
            pagePresenter.Footer = this.CustomizableHeaderAndFooterViewModel;
            pagePresenter.FooterTemplate = (DataTemplate)pageTemplatesResourceDictionary["PagePresenterFooterTemplate"];
            pagePresenter.PageOriginInternal = mPrintDimensions.PageOrigin;
            pagePresenter.Content = new Label();

            // The presenter is measured and arranged once, off-screen, on a full page so that the
            // header, footer and content margins can be read. The content area is then what
            // remains. Example: page height 1056, header 90, footer 90, margins 20 give 856.
            pagePresenter.InvalidateMeasure();
            pagePresenter.Measure(mPrintDimensions.PageSize);
            pagePresenter.Arrange(new Rect(mPrintDimensions.PageSize));
            pagePresenter.UpdateLayout();

            pagePresenter.Template.FindName("PART_PageContainer", pagePresenter);
            FrameworkElement header = pagePresenter.Template.FindName("PART_Header", pagePresenter) as FrameworkElement;
            FrameworkElement footer = pagePresenter.Template.FindName("PART_Footer", pagePresenter) as FrameworkElement;
            FrameworkElement content = pagePresenter.Template.FindName("PART_Content", pagePresenter) as FrameworkElement;

            var headerTotalHeight = header.Margin.Top + header.Margin.Bottom + header.ActualHeight;
            var footerTotalHeight = footer.Margin.Top + footer.Margin.Bottom + footer.ActualHeight;
            var contentTotalVerticalMargin = content.Margin.Top + content.Margin.Bottom;
            var contentTotalHorizontalMargin = content.Margin.Left + content.Margin.Right;
            mContentAreaTotalAvailableHeight = mPrintDimensions.PageSize.Height - headerTotalHeight - footerTotalHeight - contentTotalVerticalMargin;
            mContentAreaTotalAvailableWidth = mPrintDimensions.PageSize.Width - contentTotalHorizontalMargin;

            // The height of one section-title line is rounded up, so that reserving it never falls
            // short of the rendered label.
            var sectionLabel = GetSectionNameVisual(mContentAreaTotalAvailableWidth, "SECTION NAME");
            mSectionNameHeight = Math.Ceiling(sectionLabel.ActualHeight);
        }

        /// <summary>
        /// This method generates print pages by invoking different helper methods
        /// </summary>
        /// <param name="printFrameworkElements"></param>
        private void GenerateReport(IEnumerable<PrintElement> printFrameworkElements)
        {
            foreach (var printElement in printFrameworkElements)
            {
                if (this.IsPrintOperationCanceledFlagValue)
                {
                    this.DispatcherCheckAccessWithPriority(
                                                            this.OnPrintOrPreviewCanceledEvent,
                                                            DispatcherPriority.Normal);
                    break;
                }

                if (!string.IsNullOrEmpty(printElement.Name) && ReportSectionGenerationEvent != null)
                {
                    ReportSectionGenerationEvent(this, new ReportSectionGenerationEventArgs() { ReportSectionName = printElement.Name });
                }
#pragma warning disable CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
                // Pagination creates and renders WPF elements, so it must run on the dispatcher
                // thread that owns them. Invoke blocks this worker thread until the element is
                // done, which keeps the elements in order.
                this.DispatcherCheckAccessWithPriority(
                    () =>
                    {
                        PaginatePrintElement(printElement);
                    },
                    DispatcherPriority.Background);
#pragma warning restore CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.

            }
            if (this.IsPrintOperationCanceledFlagValue)
            {
                this.DispatcherCheckAccessWithPriority(
                                                        this.OnPrintOrPreviewCanceledEvent,
                                                        DispatcherPriority.Normal);
                return;
            }

            // The last partly filled page is added only after all elements are done, because pages
            // are otherwise flushed only when the next content does not fit.
            this.DispatcherCheckAccessWithPriority(
                                                    PaginateLastPage,
                                                    DispatcherPriority.Background);

            // The completed event is raised on the worker thread. Its handler marshals the XPS
            // writing back to the dispatcher.
            if (ReportGenerationCompletedEvent != null)
            {
                ReportGenerationCompletedEvent(this, null);
            }
        }

        /// <summary>
        /// This method writes last available print page inot the xps document
        /// </summary>
        private void PaginateLastPage()
        {
            if (mPrintPageStackPanel.Children.Count > 0)
            {
                AddPageToReport(mPrintPageStackPanel, mCurrentPageHeader);
            }
        }

        /// <summary>
        /// This method calls various other methods to paginate each print element based on different condition
        /// </summary>
        /// <param name="printElement">print element to be paginated</param>
        private void PaginatePrintElement(PrintElement printElement)
        {
            DynamicXamDataGrid localPrintingGrid = printElement.Source as DynamicXamDataGrid;
            if (localPrintingGrid != null)
            {
                if (UseInfragisticsPaginator)
                {
                    PaginateXamDataGridUsingTabularReportView(printElement, localPrintingGrid);
                }
                else
                {
                    PaginateDataGridVM(printElement, localPrintingGrid.GridVM, mContentAreaTotalAvailableHeight);
                }
            }
            else
            {
                DataGridVM gridVM = printElement.Source as DataGridVM;
                if (gridVM != null)
                {
                    PaginateDataGridVM(printElement, gridVM, mContentAreaTotalAvailableHeight);
                }
                else
                {
                    PaginatePrintElement(printElement, mContentAreaTotalAvailableHeight);
                }
            }
        }

        /// <summary>
        /// This method paginates a single element based on different properties. 
        /// </summary>
        /// <param name="printElement">print element to be paginated</param>
        /// <param name="contentAreaTotalAvailableHeight">Total available height for content</param>
        private void PaginatePrintElement(PrintElement printElement, double contentAreaTotalAvailableHeight)
        {
            // A separator line is drawn only when both the previous element and this one ask for
            // it. The flag is set at the end of this method.
            if (mIsLineBreakRequired && printElement.IsLineBreakRequired)
            {
                Border lineElement = new Border() { Height = 0.5, BorderThickness = new Thickness(0.5), Width = mContentAreaTotalAvailableWidth - 20, BorderBrush = new SolidColorBrush(Colors.Black), HorizontalAlignment = HorizontalAlignment.Center };
                InvalidateMeasureArrangeUpdateLayout(lineElement);
                RenderTargetBitmap lineElementBitmap = GetSnapshotFromUI(lineElement);

                Image lineElementPage = new Image();
                lineElementPage.Source = lineElementBitmap;
                lineElementPage.Stretch = Stretch.None;
                mPrintPageStackPanel.Children.Add(lineElementPage);
                mContentAreaHeightUsed += lineElementBitmap.Height;

                mIsLineBreakRequired = false;
            }

            double remainingHeight = contentAreaTotalAvailableHeight - mContentAreaHeightUsed;

            BitmapSource printElementBitmap = null;

            FrameworkElement frameworkElement = printElement.Source as FrameworkElement;
            BitmapSource bitmapSourceElement = printElement.Source as BitmapSource;

            if (frameworkElement != null)
            {
                printElementBitmap = GetSnapshotFromUI(frameworkElement);
            }
            else if (bitmapSourceElement != null)
            {
                printElementBitmap = bitmapSourceElement;
            }

            if (printElementBitmap == null)
            {
                return;
            }

            // This is the height up to the first page-break candidate, plus the section title when
            // present. It decides whether the element's first block fits in the remaining space.
            var minimumHeight = GetMinimumCropHeight(printElementBitmap, printElement.PageBreakRowCandidates, 0);
            if (!string.IsNullOrEmpty(printElement.Name))
            {
                minimumHeight += (int)mSectionNameHeight;
            }

            var requiredHeightTooMuch = minimumHeight > remainingHeight;

            // The page is flushed before the title is added, so the title and the start of its
            // content land on the same page.
            if (printElement.InsertPageBreakBeforeSection || (printElement.InsertPageBreakIfNotFitInRemainingSpace && requiredHeightTooMuch))
            {
                FlushPageContentsToReport();
            }

            remainingHeight = contentAreaTotalAvailableHeight - mContentAreaHeightUsed;

            if (!string.IsNullOrEmpty(printElement.Name))
            {
                // printElementBitmap is null when Source is neither a FrameworkElement nor a
                // BitmapSource. Every later use here expects it to be set.
                var sectionLabel = GetSectionNameVisual(printElementBitmap.Width, printElement.Name);
                RenderTargetBitmap sectionNameElementBitmap = GetSnapshotFromUI(sectionLabel);

                // The title goes through this same method as its own element, so it reuses the
                // page-fit logic. The page break flag is then moved from the content to the title
                // and cleared on the content, so the break does not happen twice.
                PrintElement sectionNameElement = new PrintElement() { Source = sectionNameElementBitmap, InsertPageBreakBeforeSection = printElement.InsertPageBreakBeforeSection, PageHeader = printElement.PageHeader };

                PaginatePrintElement(sectionNameElement, contentAreaTotalAvailableHeight);
                printElement.InsertPageBreakBeforeSection = false;
            }

            remainingHeight = contentAreaTotalAvailableHeight - mContentAreaHeightUsed;

            // Each pass places one strip of the bitmap on the current page. GetCropArea sets
            // nextCropStartY to -1 after the final strip, and that ends the loop.
            double nextCropStartY = 0;
            while (nextCropStartY >= 0)
            {
                Rect cropRect;

                // Less than MiniminNeededPageHeightForCropping remaining is too small for a useful
                // strip, so a new page is started first.
                if (remainingHeight < MiniminNeededPageHeightForCropping)
                {
                    FlushPageContentsToReport();
                }
                else if (nextCropStartY > 0)
                {
                    double minimumCropHeight = GetMinimumCropHeight(printElementBitmap, printElement.PageBreakRowCandidates, nextCropStartY);

                    // If the next unbreakable block does not fit here but would fit on an empty
                    // page, a new page is started so the block stays whole. Blocks taller than a
                    // whole page are cut where they fall.
                    if (minimumCropHeight > remainingHeight && minimumCropHeight <= contentAreaTotalAvailableHeight)
                    {
                        FlushPageContentsToReport();
                    }
                }

                remainingHeight = contentAreaTotalAvailableHeight - mContentAreaHeightUsed;

                var printElementImage = GetCropArea(printElementBitmap, printElement.PageBreakRowCandidates, remainingHeight, ref nextCropStartY, out cropRect);

                printElementImage.HorizontalAlignment = HorizontalAlignment.Left;

                mCurrentPageHeader = printElement.PageHeader;
                mPrintPageStackPanel.Children.Add(printElementImage);
                mContentAreaHeightUsed += cropRect.Height;

                remainingHeight = contentAreaTotalAvailableHeight - mContentAreaHeightUsed;
            }

            // This value is read by the next element to decide whether a separator goes between
            // them.
            mIsLineBreakRequired = printElement.IsLineBreakRequired;
        }

        /// <summary>
        /// This method generates print misc grid page in multiple snapshots
        /// </summary>
        /// <param name="printElement">print element containing the misc grid, instead of this loose parameter, this method can use gridVM</param>
        /// <param name="gridVM">GridVM being printed</param>
        /// <param name="contentAreaTotalAvailableHeight">total content area height available excluding header and footer height</param>
        private void PaginateDataGridVM(PrintElement printElement, DataGridVM gridVM, double contentAreaTotalAvailableHeight)
        {
            if (printElement.InsertPageBreakBeforeSection)
            {
                FlushPageContentsToReport();
            }

            /* Get report heading as a snapshot bitmap image */
            PrintElement nameElement = null;
            PrintElement nameContdElement = null;

            double nameElementRequiredHeight = 0;
            if (!string.IsNullOrEmpty(printElement.Name))
            {
                var sectionLabel = GetSectionNameVisual(mContentAreaTotalAvailableWidth, printElement.Name);
                RenderTargetBitmap nameElementBitmap = GetSnapshotFromUI(sectionLabel);
                nameElement = new PrintElement() { Source = nameElementBitmap, PageHeader = printElement.PageHeader };

                RenderTargetBitmap nameElementRTBitmap = nameElement.Source as RenderTargetBitmap;
                nameElementRequiredHeight = nameElementRTBitmap != null ? nameElementRTBitmap.Height : 0;
            }

            // The title is kept out of the grid's page extent, so the first grid page fits
            // together with its title.
            Size pageExtentSize = new Size(mContentAreaTotalAvailableWidth, contentAreaTotalAvailableHeight - nameElementRequiredHeight);

            SMPDataGridPaginator gridPageGenerator = new SMPDataGridPaginator(gridVM);
            gridPageGenerator.BeginPagination();

            RenderTargetBitmap mGridSnapshot = gridPageGenerator.GetNextGridPageVisual(pageExtentSize);

            PaginateGridStartingPageBreakAndNameIfApplied(mGridSnapshot, ref nameElement, nameElementRequiredHeight, contentAreaTotalAvailableHeight);

            while (mGridSnapshot != null)
            {

                // A grid page wider than the content area is cut into vertical strips, each as
                // wide as the page. Otherwise it is placed whole.
                if (mGridSnapshot.Width > pageExtentSize.Width)
                {
                    PaginateGridPageForFields(printElement, mGridSnapshot, ref nameContdElement, pageExtentSize, contentAreaTotalAvailableHeight);
                }
                else
                {
                    PaginateGridPageForRecords(printElement, mGridSnapshot, ref nameContdElement, contentAreaTotalAvailableHeight);
                }

                mGridSnapshot = gridPageGenerator.GetNextGridPageVisual(pageExtentSize);
            }
            gridPageGenerator.EndPagination();
            nameContdElement = null;
        }

        private void PaginateGridStartingPageBreakAndNameIfApplied(RenderTargetBitmap mGridSnapshot, ref PrintElement nameElement, double nameElementRequiredHeight, double contentAreaTotalAvailableHeight)
        {
            if (mGridSnapshot != null)
            {
                // Heights are compared against the whole-unit page height, so a fractional
                // leftover never lets a grid page overflow.
                if (mContentAreaHeightUsed + nameElementRequiredHeight + mGridSnapshot.Height > (int)contentAreaTotalAvailableHeight)
                {
                    FlushPageContentsToReport();
                }
                /* Add and paginate name of element */
                PaginateGridNameIfApplied(ref nameElement, contentAreaTotalAvailableHeight);
            }
        }

        private void PaginateGridNameIfApplied(ref PrintElement nameElement, double contentAreaTotalAvailableHeight)
        {
            if (nameElement != null && nameElement.Source != null)
            {
                PaginatePrintElement(nameElement, contentAreaTotalAvailableHeight);
                nameElement = null;
            }
        }

        private void PaginateGridPageForRecords(PrintElement printElement, RenderTargetBitmap mGridSnapshot, ref PrintElement nameContdElement, double contentAreaTotalAvailableHeight)
        {
            if (mContentAreaHeightUsed + mGridSnapshot.Height > (int)contentAreaTotalAvailableHeight)
            {
                FlushPageContentsToReport();
                // After a flush, the new page starts with the section name followed by " (Contd)".
                // The label is made once and reused for later pages of the same grid.
                PaginateGridContdNameIfApplied(printElement, ref nameContdElement, contentAreaTotalAvailableHeight);
            }

#pragma warning disable CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
            Image croppedMGridImage = new Image { Source = mGridSnapshot, Stretch = Stretch.None };
#pragma warning restore CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
            mCurrentPageHeader = printElement.PageHeader;
            PaginateCroppedGridPage(mGridSnapshot.Height, croppedMGridImage);
        }

        private void PaginateGridPageForFields(PrintElement printElement, RenderTargetBitmap mGridSnapshot, ref PrintElement nameContdElement, Size pageExtentSize, double contentAreaTotalAvailableHeight)
        {
            double currentScanX = 0;
            while (currentScanX < mGridSnapshot.Width)
            {
                if (mContentAreaHeightUsed + mGridSnapshot.Height > (int)contentAreaTotalAvailableHeight)
                {
                    FlushPageContentsToReport();
                    PaginateGridContdNameIfApplied(printElement, ref nameContdElement, contentAreaTotalAvailableHeight);
                }

                // The strips run left to right. Example: a snapshot 1500 wide and an extent of 700
                // give strips at 0, 700 and 1400 with widths 700, 700 and 100.
                int cropStartX = (int)Math.Floor(currentScanX);
                int cropSizeX = (int)Math.Floor(Math.Min(mGridSnapshot.Width - cropStartX, pageExtentSize.Width));

                Rect crop = new Rect(cropStartX, 0, cropSizeX, mGridSnapshot.Height);

                currentScanX = cropStartX + cropSizeX;

                Int32Rect scaledCropArea = GetScaledCropArea(mGridSnapshot, crop);
                Image croppedMGridImage = CropImage(mGridSnapshot, scaledCropArea);

                mCurrentPageHeader = printElement.PageHeader;

                PaginateCroppedGridPage(crop.Height, croppedMGridImage);
            }
        }

        private void PaginateGridContdNameIfApplied(PrintElement printElement, ref PrintElement nameContdElement, double contentAreaTotalAvailableHeight)
        {
            /* Create name continue element for new page */
            if (!string.IsNullOrEmpty(printElement.Name) && nameContdElement == null)
            {
                var sectionLabel = GetSectionNameVisual(mContentAreaTotalAvailableWidth, printElement.Name + " (Contd)");
                RenderTargetBitmap nameContdElementBitmap = GetSnapshotFromUI(sectionLabel);
                nameContdElement = new PrintElement() { Source = nameContdElementBitmap, PageHeader = printElement.PageHeader };
            }

            /* Add continue of name */
            if (nameContdElement != null && nameContdElement.Source != null)
            {
                mCurrentPageHeader = printElement.PageHeader;
                PaginatePrintElement(nameContdElement, contentAreaTotalAvailableHeight);
            }
        }

        private void PaginateCroppedGridPage(double cropHeight, Image gridPageCroppedImage)
        {
            gridPageCroppedImage.HorizontalAlignment = HorizontalAlignment.Left;
            mPrintPageStackPanel.Children.Add(gridPageCroppedImage);
            mContentAreaHeightUsed += cropHeight;

#pragma warning disable CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
            // Each grid page is followed by the shared separator snapshot, and its height counts
            // toward the page.
            Image sectionBreakLineImage = new Image { Source = sectionBreakLineSnapshot, Stretch = Stretch.None };
#pragma warning restore CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
            mPrintPageStackPanel.Children.Add(sectionBreakLineImage);
            mContentAreaHeightUsed += sectionBreakLineSnapshot.Height;
        }

        /// <summary>
        /// This method has been modified to have the same business as other dynamic grids shipped in this program suite, this is , autofitting to page width
        /// </summary>
        /// <param name="printElement">print element containing xam data grid to be paginated</param>
        /// <param name="xamDataGrid">XamDataGrid containing pagination information</param>
        private void PaginateXamDataGridUsingTabularReportView(PrintElement printElement, DynamicXamDataGrid xamDataGrid)
        {
            // Each cell's maximum width is fixed at its current field width before the report view
            // is applied.
            foreach (Field field in xamDataGrid.FieldLayouts[0].Fields)
            {
                field.Settings.CellMaxWidth = field.Width.Value.Value;
            }

            // A grid printed through TabularReportView takes its own pages, so the pending page is
            // added first and a fresh page is started afterwards. Pending content is not flushed
            // before the grid.
            if (mPrintPageStackPanel.Children.Count > 0)
            {
                AddPageToReport(mPrintPageStackPanel, mCurrentPageHeader);
            }

            /* TabularReportView allows auto fitting the horizontal fields into content areas width */
            TabularReportView fittingTabularView = new TabularReportView() { ExcludeExpandedState = true };
            var tabularReporView = fittingTabularView;
            xamDataGrid.ReportView = tabularReporView;

            mCurrentPageHeader = printElement.PageHeader;
            AddPageToReport(xamDataGrid, mCurrentPageHeader);

            /* Re-initialize the stack panel and used height, so that no additional content appears in next page */
            mPrintPageStackPanel = new StackPanel();
            mContentAreaHeightUsed = 0;
        }

        /// <summary>
        /// This method flushes the current page contents to the report and starts a new page
        /// </summary>
        private void FlushPageContentsToReport()
        {
            // An empty page is never added. Flushing twice in a row therefore adds no blank page.
            if (mPrintPageStackPanel.Children.Count > 0)
            {
                AddPageToReport(mPrintPageStackPanel, mCurrentPageHeader);
            }

            /* Re-initialize the stack panel and used height, so that no additional content appears in next page */
            mPrintPageStackPanel = new StackPanel();
            mContentAreaHeightUsed = 0;
        }

        /// <summary>
        /// This method gives a minimum crop height within the crop height available
        /// </summary>
        /// <param name="bitmapSource">Its a control or programmatically generated
        ///  bitmap that needs to be cropped on certain pagination conditions</param>
        /// <param name="pageBreakRowCandidates">pagination candidate lines</param>
        /// <param name="cropStartY">start y start pixels location</param>
        /// <returns>minimum crop height</returns>
        private static double GetMinimumCropHeight(BitmapSource bitmapSource, double[] pageBreakRowCandidates, double cropStartY)
        {
            double minimumCropHeight = 0;
            // The candidates are expected in ascending order (GetSnapshotFromUI sorts them when it
            // merges lists). The first match is therefore the nearest break.
            if (pageBreakRowCandidates != null && pageBreakRowCandidates.Length >= 1)
            {
                for (int i = 0; i < pageBreakRowCandidates.Length; i++)
                {
                    double candidatePosition = pageBreakRowCandidates[i];
                    if (candidatePosition > cropStartY && candidatePosition <= bitmapSource.Height)
                    {
                        minimumCropHeight = candidatePosition;
                        break;
                    }
                }
            }

            // Zero is used as "no candidate found", so a candidate at position 0 is never chosen.
            // It could not lie below cropStartY anyway, since cropStartY is never negative.
            if (minimumCropHeight == 0)
            {
                minimumCropHeight = bitmapSource.Height;
            }

            return Math.Max(1, minimumCropHeight - cropStartY);
        }

        /// <summary>
        /// This method calculates the maximum height that can be made available for crop within the remaining height 
        /// </summary>
        /// <param name="bitmapSource">Its a control or programmatically generated bitmap that needs to be cropped on certain pagination conditions</param>
        /// <param name="pageBreakRowCandidates">pagination candidate lines</param>
        /// <param name="areaHeightAvailable">remaining height available</param>
        /// <param name="cropStartY">crop start pixel location on y axis</param>
        /// <returns>maximum height that can be put for making the crop area</returns>
        private static double GetMaximumCropHeight(BitmapSource bitmapSource, double[] pageBreakRowCandidates, double areaHeightAvailable, double cropStartY)
        {
            double maximumCropHeight = 0;
            if (pageBreakRowCandidates != null && pageBreakRowCandidates.Length >= 1)
            {
                // Searches from the end so that the lowest break that fits is chosen, filling as
                // much of the page as possible.
                for (int i = pageBreakRowCandidates.Length - 1; i >= 0; i--)
                {
                    double candidatePosition = pageBreakRowCandidates[i];
                    if (candidatePosition > cropStartY && candidatePosition <= cropStartY + areaHeightAvailable)
                    {
                        maximumCropHeight = candidatePosition;
                        break;
                    }
                }
            }

            if (maximumCropHeight == 0)
            {
                maximumCropHeight = bitmapSource.Height;
            }

            return Math.Min(areaHeightAvailable, Math.Max(1, maximumCropHeight - cropStartY));
        }

        /// <summary>
        /// This method crops an image based on the next crop start locations and available areas
        /// </summary>
        /// <param name="bitmapSource">Its a control or programmatically generated </param>
        /// <param name="pageBreakRowCandidates">pagination candidate lines</param>
        /// <param name="areaHeightAvailable">remaining height available</param>
        /// <param name="nextCropStartY">next crop start pixel location on y axis</param>
        /// <returns>returns a cropped framework element bitmap to be put in the document</returns>
        private static Image GetCropArea(BitmapSource bitmapSource, double[] pageBreakRowCandidates, double areaHeightAvailable, ref double nextCropStartY, out Rect cropRect)
        {
            cropRect = Rect.Empty;
            if (nextCropStartY < (int)bitmapSource.Height && areaHeightAvailable > 0)
            {
                // First the candidate rows give an upper limit. GetHeight then moves the cut up to
                // a blank-looking pixel row within that limit.
                double maximumCropHeight = GetMaximumCropHeight(bitmapSource, pageBreakRowCandidates, areaHeightAvailable, nextCropStartY);
                double actualCropHeight = GetHeight(bitmapSource, maximumCropHeight, nextCropStartY);

                cropRect = new Rect(0, nextCropStartY, bitmapSource.Width, actualCropHeight);

                Int32Rect scaledCropArea = GetScaledCropArea(bitmapSource, cropRect);
                Image frameworkElementPage = CropImage(bitmapSource, scaledCropArea);

                // Compares against the height truncated to an integer, so a fractional remainder
                // below one unit is treated as finished instead of producing an almost empty
                // strip.
                nextCropStartY = ((nextCropStartY + cropRect.Height) >= (int)bitmapSource.Height) ? -1 : nextCropStartY + cropRect.Height;
                return frameworkElementPage;
            }

            return null;
        }

        /// <summary>
        /// This method calculates the area that needs to be cropped based on the TargetDPI dependency.
        /// </summary>
        /// <param name="bitmapSource">Its a control or programmatically generated bitmap that needs to be cropped on certain pagination conditions</param>
        /// <param name="cropRect">crop rect based on area availability and preferred crop height ending points</param>
        /// <returns>int32Rect based on pixel dimension available in the source framework element bitmaps</returns>
        private static Int32Rect GetScaledCropArea(BitmapSource bitmapSource, Rect cropRect)
        {
            /* Based on the image size and actual actuall size ratio calculate the x,y, width and height */
            double bitmapSizeFactorAchivedByTargetDPIFactor = Math.Min(bitmapSource.PixelWidth / bitmapSource.Width, bitmapSource.PixelHeight / bitmapSource.Height);

            // The start coordinates use Floor and the sizes use Round, so consecutive crops meet
            // without a gap of more than one pixel.
            Int32Rect scaledCropArea = new Int32Rect((int)Math.Floor(cropRect.X * bitmapSizeFactorAchivedByTargetDPIFactor),
                                                     (int)Math.Floor(cropRect.Y * bitmapSizeFactorAchivedByTargetDPIFactor),
                                                     (int)Math.Round(cropRect.Width * bitmapSizeFactorAchivedByTargetDPIFactor),
                                                     (int)Math.Round(cropRect.Height * bitmapSizeFactorAchivedByTargetDPIFactor));
            // Clamps the rectangle to the bitmap, because CroppedBitmap rejects areas that extend
            // past the source pixels.
            scaledCropArea.X = Math.Min(scaledCropArea.X, bitmapSource.PixelWidth);
            scaledCropArea.Y = Math.Min(scaledCropArea.Y, bitmapSource.PixelHeight);
            scaledCropArea.Width = Math.Min(scaledCropArea.Width, bitmapSource.PixelWidth - scaledCropArea.X);
            scaledCropArea.Height = Math.Min(scaledCropArea.Height, bitmapSource.PixelHeight - scaledCropArea.Y);

            // A crop that starts on the last pixel row would otherwise have zero height. It is
            // widened to one row by moving it up one pixel, because CroppedBitmap needs a
            // non-empty area.
            if (scaledCropArea.Height < 1)
            {
                scaledCropArea.Height = 1;
                scaledCropArea.Y--;
            }
            return scaledCropArea;
        }

        /// <summary>
        /// This method gets the minimum possible height to be printed without breaking any text
        /// </summary>
        /// <param name="bitmapSource">framework element bitmap source</param>
        /// <param name="areaHeightAvailable">Height available for print in the document</param>
        /// <param name="nextCropStartY">next crop start y location for crop</param>
        /// <returns></returns>
        private static double GetHeight(BitmapSource bitmapSource, double areaHeightAvailable, double nextCropStartY)
        {
            // Finds a crop height that ends on a row with as little content as possible, so text
            // is not cut through. The result is measured in device-independent units from
            // nextCropStartY. It is never more than areaHeightAvailable plus one pixel's worth,
            // and it may be less.
            double minimumCropHeight = Math.Min(areaHeightAvailable, Math.Max(1, bitmapSource.Height - nextCropStartY));
            // This is the stride (bytes per row), not bytes per pixel. With Pbgra32 it is
            // PixelWidth * 4, for example 800 pixels wide gives 3200 bytes.
            var bpp = bitmapSource.PixelWidth * bitmapSource.Format.BitsPerPixel / 8;
            byte[] sourcePixels = new byte[bpp * bitmapSource.PixelHeight];
            bitmapSource.CopyPixels(sourcePixels, bpp, 0);

            /*calculate ratio of images original size with the display size*/
            double bitmapSizeFactorAchivedByTargetDPIFactor = Math.Min(bitmapSource.PixelWidth / bitmapSource.Width, bitmapSource.PixelHeight / bitmapSource.Height);
            // calculate the possible end pixels position by matching the crop point matching criteria and putting a maximum height y position where crop needs to be done
            int maximumAvailablePixelHeight = Math.Min((int)Math.Floor((minimumCropHeight + nextCropStartY) * bitmapSizeFactorAchivedByTargetDPIFactor), bitmapSource.PixelHeight - 1);

            // Calculate the start pixel where x to be crossed over 
            int minimumCropPixelLocatedIn4thFouthAreaOfCrop = (int)Math.Floor(((nextCropStartY) * bitmapSizeFactorAchivedByTargetDPIFactor));

            /* Crop in largest of 4 quarters of available minimum pixel size */
            int minimumCropPixelHeight = (maximumAvailablePixelHeight - minimumCropPixelLocatedIn4thFouthAreaOfCrop) / 4;

            /* Find the largest page height and max number of consecutive lines in a single search will still less than width of page */
            int totalExpectedWidthInPixels = bitmapSource.PixelWidth;
            // Starts as the bottom allowed row. It is replaced by the row with the fewest colour
            // changes seen so far, which is the fallback when no fully uniform row is found.
            int expectedWidthInPixels = maximumAvailablePixelHeight;
            int minimumAcceptablePixelWidthEncountered = 1;
            int currentPixelBeingScanned = maximumAvailablePixelHeight;

            // Scans upward from the lowest allowed row through at most a quarter of the crop span.
            // It stops at the first row with zero colour changes. Example: start 0, allowed height
            // 400, pixel factor 1: rows 400 down to 301 are examined.
            while (minimumAcceptablePixelWidthEncountered > 0 &&
                    (currentPixelBeingScanned > (maximumAvailablePixelHeight - minimumCropPixelHeight)))
            {
                byte[] sourcePixelLine = new byte[bpp];
                Array.Copy(sourcePixels, currentPixelBeingScanned * bpp, sourcePixelLine, 0, bpp);
                // Treats each pixel as 4 bytes (B, G, R, A), which matches the Pbgra32 bitmaps
                // made by GetSnapshotFromUI.
                double[] greys = new double[sourcePixelLine.Length / 4];
                for (int i = 0; i < sourcePixelLine.Length; i = i + 4)
                {
                    // Pixels that are not almost fully opaque count as white (255). Partly
                    // transparent edges therefore do not count as content.
                    if (sourcePixelLine[i + 3] > (byte)250)
                    {
                        greys[i / 4] = (sourcePixelLine[i]
                                                + sourcePixelLine[i + 1]
                                                + sourcePixelLine[i + 2])
                                                * 1.0
                                                / 3.0;
                    }
                    else
                    {
                        greys[i / 4] = 255;
                    }
                }

                // Counts neighbouring pixel pairs whose grey levels differ by more than 5. A count
                // of 0 means the whole row is one flat colour and is a clean place to break.
                minimumAcceptablePixelWidthEncountered = Enumerable.Range(1, greys.Length - 1).Sum(x => {

                    if (Math.Abs(greys[x] - greys[x - 1]) > (byte)5)
                    {
                        return 1;
                    }
                    return 0;
                });
                // The decrement happens before the best row is recorded. Because of this,
                // expectedWidthInPixels and a zero-count exit both leave the index one row above
                // the chosen row. The increment after the loop undoes this offset.
                currentPixelBeingScanned--;
                if (minimumAcceptablePixelWidthEncountered < totalExpectedWidthInPixels)
                {
                    totalExpectedWidthInPixels = minimumAcceptablePixelWidthEncountered;
                    expectedWidthInPixels = currentPixelBeingScanned;
                }
            }

            // The loop used the whole quarter without finding a uniform row, so it falls back to
            // the row with the fewest colour changes.
            if (currentPixelBeingScanned == (maximumAvailablePixelHeight - minimumCropPixelHeight))
            {
                currentPixelBeingScanned = expectedWidthInPixels;
            }

            currentPixelBeingScanned++;

            // When the chosen row is the last pixel row, the full logical height is used, so that
            // rounding cannot leave a sliver behind. Otherwise the pixel row is converted back to
            // logical units through the DPI factor. Example: row 600 at factor 2, start 100 gives
            // 600/2 - 100 = 200.
            double cropHeight = ((currentPixelBeingScanned + 1 == bitmapSource.PixelHeight) ? bitmapSource.Height : currentPixelBeingScanned / bitmapSizeFactorAchivedByTargetDPIFactor) - nextCropStartY;
            return cropHeight;
        }

        /// <summary>
        /// This method adds a single page contents to xps document
        /// </summary>
        /// <param name="pageContent">printable contents added to a tree container</param>
        /// <param name="header">Identifier (PCR number) for SMP header</param>
        private void AddPageToReport(FrameworkElement pageContent, string header)
        {
            /* Some page content will be null, since we are dividing a single extreme long framework element bitmap snapshot into 
             * multiple ones to be reflected in different pages */
            if (pageContent != null)
            {
                SMPReportSection section = new SMPReportSection(pageContent)
                {
#pragma warning disable CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
                    PageHeader = new CustomizableHeaderAndFooterViewModel(this.CustomizableHeaderAndFooterViewModel)
                    {
                        PageHeaderTopLeftExperimentName = header
                    },
#pragma warning restore CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
                    PageFooter = this.CustomizableHeaderAndFooterViewModel
                };
                mPrintingSections.Add(section);
            }
        }

        /// <summary>
        ///  This method crops a portion of the frmework element bitmap and returns the associated image object
        /// </summary>
        /// <param name="frameworkElementBitmap">framework element bitmap</param>
        /// <param name="cropArea">cropArea containing the portion of the framework element bitmap to be printed</param>
        /// <returns>image object with the specified crop from the file element bitmap</returns>
        public static Image CropImage(BitmapSource frameworkElementBitmap, Int32Rect cropArea)
        {
            Image frameworkElementPage = new Image();
#pragma warning disable CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
            frameworkElementPage.Source = new CroppedBitmap(frameworkElementBitmap, cropArea);
#pragma warning restore CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
            frameworkElementPage.Stretch = Stretch.None;
            return frameworkElementPage;
        }

        /// <summary>
        /// This gets a bytearray for the UIElements snap shot for ideal use in printing
        /// </summary>
        /// <param name="inFrameworkElement">framework element for snapshot</param>
        /// <returns>bytearray snapshot of the framework element</returns>
        public static RenderTargetBitmap GetSnapshotFromUI(FrameworkElement inFrameworkElement)
        {
            double[] pageBreakCandidates;
            return GetSnapshotFromUI(inFrameworkElement, out pageBreakCandidates);
        }

        /// <summary>
        /// This gets a bytearray for the UIElements snap shot for ideal use in printing
        /// </summary>
        /// <param name="inFrameworkElement">framework element for snapshot</param>
        /// <param name="pageBreakCandidates">out parameter containing page break line information</param>
        /// <returns>bytearray snapshot of the framework element</returns>
        public static RenderTargetBitmap GetSnapshotFromUI(FrameworkElement inFrameworkElement, out double[] pageBreakCandidates)
        {
            RenderTargetBitmap outSnapshotBitmap = null;
            FrameworkElement drawXp = inFrameworkElement;
            IEnumerable<SnapshotBitmap> otherBitmaps = null;
            double[] encodeXpCandidates = null;
            ISnapshotSourceControl outSnapshotBitmapSource = inFrameworkElement as ISnapshotSourceControl;
            if (outSnapshotBitmapSource != null)
            {
                drawXp = outSnapshotBitmapSource.GetFrameworkElementForPrinting();
                // Extra bitmaps from the source control are drawn over the main visual. Their
                // page-break candidates are merged into pageBreakCandidates below.
                otherBitmaps = outSnapshotBitmapSource.GetOtherBitmapsForPrinting(1, 1, out encodeXpCandidates);

                pageBreakCandidates = outSnapshotBitmapSource.GetPageBreakRowCandidatesForPrinting();
            }
            else
            {
                pageBreakCandidates = null;
            }

            // Elements that are not laid out report ActualHeight 0, so the explicit Height is used
            // instead. That value may be NaN, which the positive-size check below rejects.
            double tinCanHeight = (drawXp.ActualHeight == 0) ? drawXp.Height : drawXp.ActualHeight;

            double tinCanWidth = (drawXp.ActualWidth == 0) ? drawXp.Width : drawXp.ActualWidth;

            if (tinCanWidth > 0 && tinCanHeight > 0)
            {
                outSnapshotBitmap = new RenderTargetBitmap(
                (int)Math.Ceiling(tinCanWidth * PrintUtility.TargetDPI / ScreenDPI),
                (int)Math.Ceiling(tinCanHeight * PrintUtility.TargetDPI / ScreenDPI),
                PrintUtility.TargetDPI,
                PrintUtility.TargetDPI,
                PixelFormats.Pbgra32);

                VisualBrush eyeCandy = new VisualBrush(drawXp);

                DrawingVisual drawingVisual1 = new DrawingVisual();
                DrawingContext drawingContext = drawingVisual1.RenderOpen();
                using (drawingContext)
                {
                    drawingContext.PushTransform(new ScaleTransform(1, 1));
                    drawingContext.DrawRectangle(new SolidColorBrush(Colors.White), null, new Rect(new Point(0, 0), new Point(tinCanWidth, tinCanHeight)));

                    var pageDrawingAreaLengthAvailable = tinCanHeight;

                    // The visual is drawn in bands of at most 1000 logical units, each band using
                    // its own VisualBrush viewbox. Example: a height of 2500 gives bands at 0,
                    // 1000 and 2000 with heights 1000, 1000 and 500, and viewboxes of Y 0, 0.4 and
                    // 0.8 with heights 0.4, 0.4 and 0.2.
                    while (pageDrawingAreaLengthAvailable > 0)
                    {
                        var pixelLengthToBeDrawn = Math.Min(pageDrawingAreaLengthAvailable, 1000);
                        var pixelLengthAlreadyDrawn = tinCanHeight - pageDrawingAreaLengthAvailable;

                        /* Below calculations need to normalized between 0 and 1. Normalized to length of bitmap */
                        var pixelStartVieboxFractionCalculation = pixelLengthAlreadyDrawn / tinCanHeight;
                        // The viewbox is relative to the bounding box, so this value is the band's
                        // height as a fraction of the whole, not an end position.
                        var pixelEndVieboxFractionCalculation = pixelLengthToBeDrawn / tinCanHeight;

                        // The first band uses the original brush and later bands use clones, so
                        // that changing Viewbox does not alter a brush already recorded in the
                        // drawing.
                        var drawingArea = (pixelLengthAlreadyDrawn == 0) ? eyeCandy : eyeCandy.Clone();
                        drawingArea.ViewboxUnits = BrushMappingMode.RelativeToBoundingBox;
                        drawingArea.Viewbox = new Rect(0, pixelStartVieboxFractionCalculation, 1, pixelEndVieboxFractionCalculation);

                        drawingContext.DrawRectangle(drawingArea, null, new Rect(0, pixelLengthAlreadyDrawn, tinCanWidth, pixelLengthToBeDrawn));
                        /* Start drawing from the skipped part, after current drawings are finished */
                        pageDrawingAreaLengthAvailable -= pixelLengthToBeDrawn;
                    }

                    if (otherBitmaps != null)
                    {
                        foreach (SnapshotBitmap snapshotBitmap in otherBitmaps)
                        {
                            drawingContext.DrawImage(snapshotBitmap.SourceBitmap, snapshotBitmap.Position);
                        }
                    }
                }
                // Rendering happens only after the DrawingContext is closed by the using block.
                // Before that, the DrawingVisual has no content.
                outSnapshotBitmap.Render(drawingVisual1);

                if (encodeXpCandidates != null)
                {
                    if (pageBreakCandidates != null)
                    {
                        var candidates = new List<double>(pageBreakCandidates);

                        candidates.AddRange(encodeXpCandidates);
                        // The merged list is sorted because GetMinimumCropHeight and
                        // GetMaximumCropHeight assume candidates are in ascending order.
                        candidates.Sort();

                        pageBreakCandidates = candidates.ToArray();
                    }
                    else
                    {
                        pageBreakCandidates = encodeXpCandidates;
                    }
                }
            }
            return outSnapshotBitmap;
        }



        /// <summary>
        ///  This renders the FrameworkElement to a bitmap at the target DPI
        ///  and returns it together with its bounding box relative to the
        ///  reference ancestor.
        /// </summary>
        /// <param name="inFrameworkElement">input framework element</param>
        /// <param name="frameworkAncestor">reference ancestor used for the position, the parent is used when null</param>
        /// <param name="pageBreakCandidates">out parameter containing page break line information</param>
        /// <returns>output bitmap corresponding to the provided input framework element</returns>
        public static SnapshotBitmap GetControlsSnapshotBitmap(FrameworkElement inFrameworkElement, FrameworkElement frameworkAncestor, out double[] pageBreakCandidates)
        {
            if (inFrameworkElement == null)
            {
                throw new ArgumentNullException("inFrameworkElement");
            }

            // Descendant bounds are a last fallback for the size, and they also define the drawn
            // area, for elements whose own size is zero or not set.
            Rect virtualElementBounds = VisualTreeHelper.GetDescendantBounds(inFrameworkElement);

            int inputWidth = SafeCastDoubleToInt(inFrameworkElement.ActualWidth);
            if (inputWidth == 0)
            {
                inputWidth = SafeCastDoubleToInt(inFrameworkElement.Width);
            }
            if (inputWidth == 0)
            {
                inputWidth = SafeCastDoubleToInt(virtualElementBounds.Width);
            }

            int inputHeight = SafeCastDoubleToInt(inFrameworkElement.ActualHeight);
            if (inputHeight == 0)
            {
                inputHeight = SafeCastDoubleToInt(inFrameworkElement.Height);
            }
            if (inputHeight == 0)
            {
                inputHeight = SafeCastDoubleToInt(virtualElementBounds.Height);
            }

            // Rendering needs a non-zero pixel size, so a size that is missing, infinite or NaN is
            // rejected here instead of failing in RenderTargetBitmap.
            if (inputHeight == 0 || inputWidth == 0)
            {
                throw new InvalidOperationException("inFrameworkElement needs to have size specified, either explicitly or be in a bound descendent.");
            }

            RenderTargetBitmap subSetOfTotalBitmap = new RenderTargetBitmap(SafeCastDoubleToInt(inputWidth * PrintUtility.TargetDPI / ScreenDPI),
                SafeCastDoubleToInt(inputHeight * PrintUtility.TargetDPI / ScreenDPI),
                PrintUtility.TargetDPI,
                PrintUtility.TargetDPI,
                PixelFormats.Pbgra32);
            DrawingVisual drawingVisual1 = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual1.RenderOpen())
            {
                VisualBrush myVisualBrush = new VisualBrush(inFrameworkElement);

                drawingContext.DrawRectangle(myVisualBrush, null, new Rect(new Point(), virtualElementBounds.Size));
            }
            subSetOfTotalBitmap.Render(drawingVisual1);

            // The position is relative to frameworkAncestor if one is given, otherwise to the
            // logical parent. With neither, the position is (0, 0).
            FrameworkElement referenceFrameworkElement = frameworkAncestor ?? inFrameworkElement.Parent as FrameworkElement;
            Point locationInReferenceFrameworkElementAxis = (referenceFrameworkElement != null) ? inFrameworkElement.TransformToAncestor(referenceFrameworkElement).Transform(new Point(0, 0)) : new Point();
            Size expectedWidthHeight = new Size(inputWidth, inputHeight);
            Rect sourceAndScreenBoundsSubSet = new Rect(locationInReferenceFrameworkElementAxis, expectedWidthHeight);

            pageBreakCandidates = PaginationHelper.GetPageBreakRowCandidates(referenceFrameworkElement, inFrameworkElement).ToArray();

            return new SnapshotBitmap
            {
                SourceBitmap = subSetOfTotalBitmap,
                Position = sourceAndScreenBoundsSubSet
            };
        }

        /// <summary>
        /// This method casts a double value to integer safely, dealing with infinity and NaN cases
        /// </summary>
        /// <param name="value">value to be converted to int safely</param>
        /// <returns>casted system integer result</returns>
        private static int SafeCastDoubleToInt(double value)
        {
            if (double.IsInfinity(value))
            {
                return 0;
            }

            if (double.IsNaN(value))
            {
                return 0;
            }

            // In an unchecked context, a cast out of range does not throw. This catch applies only
            // under checked arithmetic.
            try
            {
                return (int)value;
            }
            catch (OverflowException)
            {
                return 0;
            }
        }
        /// <summary>
        /// Gets a image bytearray based on the certain framework element being pased
        /// </summary>
        /// <param name="inFrameworkElement">framework element to be rendered to target dpi setting</param>
        /// <returns>image bytearray </returns>
        public static byte[] GetImageFromUI(FrameworkElement inFrameworkElement)
        {
            return GetSnapshotImageFromUI(GetSnapshotFromUI(inFrameworkElement));
        }

        /// <summary>
        /// Gets a image bytearray based on the certain framework element being pased
        /// </summary>
        /// <param name="renderTargetBitmap">rendertarget bitmap</param>
        /// <returns>image bytearray </returns>
        public static byte[] GetImageFromUI(RenderTargetBitmap renderTargetBitmap)
        {
            return GetSnapshotImageFromUI(renderTargetBitmap);
        }

        public static BitmapSource GetGraphImageSource(System.Drawing.Image image, Rect graphImageRect)
        {
            /*We need to change the pixel format in case of printing images which may have semitransparent pixels(png with alpha) to pschannel with alpha*/
            System.Drawing.Bitmap bi = image as System.Drawing.Bitmap;
            // GetHbitmap creates a GDI bitmap handle, deleted once its pixels are copied.
            IntPtr ip = bi.GetHbitmap();
#pragma warning disable CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
            Int32Rect rect = new Int32Rect(0, 0, bi.Width, bi.Height);
#pragma warning restore CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
            // The pixels are copied into a WPF BitmapSource scaled to the size of the target
            // rectangle, truncated to whole units.
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ip, IntPtr.Zero, rect, BitmapSizeOptions.FromWidthAndHeight((int)graphImageRect.Width, (int)graphImageRect.Height));
            }
            finally
            {
                DeleteObject(ip);
            }
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// This method converts a render target bitmap to a bitmap encoder and returns a bytearray
        /// </summary>
        /// <param name="rtBmap">render target bitmap</param>
        /// <returns>image as bytearray</returns>
        private static byte[] GetSnapshotImageFromUI(RenderTargetBitmap rtBmap)
        {
            // A null bitmap gives an empty array, not null.
            using (MemoryStream snapshotStream = new MemoryStream())
            {
                if (rtBmap != null)
                {
#pragma warning disable CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
                    PngBitmapEncoder encoder = new PngBitmapEncoder { Frames = { BitmapFrame.Create(rtBmap) } };
#pragma warning restore CC0021 // Call GC.SuppressFinalize for objects whose destructor is being suppressed.
                    encoder.Save(snapshotStream);
                }

                return snapshotStream.ToArray();
            }
        }

        /// <summary>
        /// This method generates a label with name in the middle to be used as section separator in generated print doc
        /// </summary>
        /// <param name="sectionWidth">Width of the section</param>
        /// <param name="name">Name of the section</param>
        /// <returns>Returns a label with Name in the middle</returns>
        public static Label GetSectionNameVisual(double sectionWidth, string name)
        {
#pragma warning disable CC0022 // Freed using Dispose later in callee context
            // Both the label and its text are given the section width, with character ellipsis
            // trimming, so a long name stays on one line of fixed height. That height is what
            // mSectionNameHeight measures.
            Label sectionLabel = new Label() { Width = sectionWidth, HorizontalContentAlignment = HorizontalAlignment.Center, VerticalContentAlignment = VerticalAlignment.Center };
#pragma warning restore CC0022 // Freed using Dispose later in callee context
            TextBlock currentOrManufacturedElement = new TextBlock()
            {
                Text = name,
                TextAlignment = TextAlignment.Center,
                Width = sectionWidth,
                TextTrimming = TextTrimming.CharacterEllipsis,
                HorizontalAlignment = HorizontalAlignment.Center,
                FontFamily = new FontFamily("Calibri"),
                FontSize = 12,
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(10)
            };

            sectionLabel.Content = currentOrManufacturedElement;
            InvalidateMeasureArrangeUpdateLayout(sectionLabel);
            return sectionLabel;
        }

        public static void InvalidateMeasureArrangeUpdateLayout(UIElement uiElement)
        {
            // Lays out an element that is not in any window at its natural size, so that
            // ActualWidth and ActualHeight are valid before a snapshot is taken.
            uiElement.InvalidateMeasure();
            uiElement.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            uiElement.Arrange(new Rect(0, 0, uiElement.DesiredSize.Width, uiElement.DesiredSize.Height));
            uiElement.UpdateLayout();
        }

        /// <summary>
        /// This method gets the message based on print queue status
        /// </summary>
        /// <param name="printerQueue">printer queue</param>
        /// <returns>message to be displayed in status</returns>
        private static string GetPrinterQueueStatus(PrintQueue printerQueue)
        {
            string printerQueueStatus = string.Empty;
            // QueueStatus is a flags value, so each state is tested with a mask. Error or
            // NotAvailable takes priority over Offline. An empty result means the queue can be
            // used.
            if ((printerQueue.QueueStatus & PrintQueueStatus.Error) == PrintQueueStatus.Error ||
                (printerQueue.QueueStatus & PrintQueueStatus.NotAvailable) == PrintQueueStatus.NotAvailable)
            {
                printerQueueStatus = Resource.PrinterErrorState;
            }
            else if ((printerQueue.QueueStatus & PrintQueueStatus.Offline) == PrintQueueStatus.Offline)
            {
                printerQueueStatus = Resource.PrinterOffline;
            }
            return printerQueueStatus;
        }
        #endregion
        #region IDisposable

        /// <summary>
        /// Public implementation of Dispose pattern callable by consumers
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protected implementation of Dispose pattern
        /// </summary>
        /// <param name="disposing">Dispose managed objects</param>
        private void Dispose(bool disposing)
        {
            // Cleanup runs at most once. There is no finalizer, so the disposing flag is always
            // true here.
            if (!disposed)
            {
                if (disposing)
                {
                    mPrintDimensions = null;

                    DisposeXpsRelatedObjects();
                }

                // there are no unmanaged cleanup code.
            }
            disposed = true;
        }
        #endregion
    }
}

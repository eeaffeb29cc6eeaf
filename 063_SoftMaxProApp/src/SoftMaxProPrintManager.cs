using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Globalization;
using GALRARIX.PluginManager;
using GALRARIX.Printing;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.Services.PrintSection;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.AuditTrail.Messages;
using SoftMaxPro.ViewController.ViewModel;
using SoftMaxProApp;

namespace SoftMaxProApp
{
    // SoftMaxPro printing specific class implementing the IPrintElementFeeder interface.
    public sealed class SoftMaxProPrintManager : DependencyObject, IDisposable, IPrintElementFeeder
    {
        #region Members and Properties

        private DocumentPane mPrintingDocumentPane;

        /// <summary>
        /// Gets or sets the print document pane.
        /// </summary>
        /// <value>The print document pane.</value>
        public DocumentPane PrintingDocumentPane
        {
            get { return this.mPrintingDocumentPane; }
            set { this.mPrintingDocumentPane = value; }
        }

        // Keep a reference to the print object for future use in Print and preview operations.
        private PrintUtility mPrintUtility;
        private PrintRequest mCurrentPrintRequest;
        private static bool mPrintStatementSection;
        private static bool mPrintAuditTrail;

        /// <summary>
        /// Content height calculation used to show page break lines along with the content. 
        /// </summary>
        /// <remarks>
        /// This calculation is getting printable height for page to use that as a page break metrics.
        /// This would be called only when statement/audit page break lines are displayed.
        /// </remarks>
        private static double? mCachedContentHeight;

        private static double? mCachedSectionNameHeight;

        /// <summary>
        /// Gets the printing in progress.
        /// </summary>
        /// <value>The printing in progress.</value>
        public bool PrintingInProgress
        {
            get
            {
                return this.mPrintingInProgress;
            }
        }

        // A list of sections to be removed after use
        private Collection<ISection> mSectionToBeRemovedLater = new Collection<ISection>();

        // Provides the document pane used by automatic print operations.
        private Func<DocumentPane> GetDocumentPane;

        // sources to be processes and outbould for print / preview.
        private Queue<SMPPrintSectionDetails> mQueuedPrintSections;

        private bool mPrintingInProgress;
        private PrintResult mPrintResult;

        #endregion

        public SoftMaxProPrintManager(Func<DocumentPane> getDocumentPane)
        {
            this.GetDocumentPane = getDocumentPane;
        }

        #region GetSnapshot Static Method

        /// <summary>
        /// Gets the snapshot.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="targetDpi">The target dpi.</param>
        public static System.Windows.Media.Imaging.RenderTargetBitmap GetSnapshot(ISection section, int? targetDpi = null)
        {
            double[] pageBreakCandidates;
            return GetSnapshot(section, out pageBreakCandidates, targetDpi);
        }

        /// <summary>
        /// Gets the snapshot.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="targetDpi">The target dpi.</param>
        public static System.Windows.Media.Imaging.RenderTargetBitmap GetSnapshot(ISection section, out double[] pageBreakCandidates, int? targetDpi = null)
        {
            // It's very important that we restore the required DPI if we're printing after
            // exporting / exporting after printing graph sections that need a modified DPI.
            double defaultDpi = PrintUtility.TargetDPI;
            // A null targetDpi keeps the current shared DPI; the finally block puts the previous
            // value back even if rendering throws, so later prints and exports are not left at a
            // graph-specific DPI.
            double requiredDpi = (targetDpi.HasValue ? targetDpi.GetValueOrDefault() : defaultDpi);
            try
            {
                PrintUtility.TargetDPI = requiredDpi;

                // A fresh section UI is built only for the snapshot and is disposed and
                // unregistered below, so the on-screen view of the section is not disturbed.
                SectionBase sectionUI = MainView.GetNewSectionUI(section);

                NoteSection noteSectionUI = sectionUI as NoteSection;
                if (noteSectionUI != null)
                {
                    // In case of Notes, we render the FlowDocument and in this case why to show the Pagination line since its not getting printed
                    noteSectionUI.ShowPaginationLines = false;
                }

                sectionUI.DataContext = section;

                // Layout must be forced before rendering because the UI is never placed on the
                // visual tree; without it the snapshot would have zero size.
                PrintUtility.InvalidateMeasureArrangeUpdateLayout(sectionUI);

                RenderTargetBitmap snapshot = PrintUtility.GetSnapshotFromUI(sectionUI, out pageBreakCandidates);

                // Clearing the DataContext before Dispose drops the binding back to the section
                // view model.
                sectionUI.DataContext = null;

                sectionUI.Dispose();
                DocumentPane.RemoveSectionUIReference(section);

                return snapshot;
            }
            finally
            {
                PrintUtility.TargetDPI = defaultDpi;
            }
        }

        #endregion

        #region AddSource Method

        /// <summary>
        /// Creates a PrintElement for the given section and adds it to the printElements collection.
        /// </summary>
        private void AddPrintElement(string experimentSectionName, ISection section, Collection<PrintElement> printElements, bool insertPageBreak)
        {
            ISection sectionToProcess = section;
            // The section is expanded and its selection cleared so the snapshot shows the full
            // content without selection highlight; this changes the section's own state.
            sectionToProcess.IsExpanded = true;
            sectionToProcess.ClearSelection();

            SoftMaxPro.ViewController.SummaryContainerSection summaryContainerSection = sectionToProcess as SoftMaxPro.ViewController.SummaryContainerSection;
            if (summaryContainerSection != null && summaryContainerSection.NotesUI != null)
            {
                // Notes held in the editor are pushed to the view model first so the snapshot
                // includes edits not yet committed.
                summaryContainerSection.NotesUI.PushNotesContentToViewModel();
            }

            SoftMaxPro.ViewController.GroupSection groupSectionToProcess = sectionToProcess as SoftMaxPro.ViewController.GroupSection;
            if (groupSectionToProcess != null)
            {
                // Process GroupTable and SummaryContainer separately in this case

                // The guts of our print processing is in the SectionUI, so we need to 
                // create the reference for it.
                GroupSection sectionUI = MainView.GetNewSectionUI(section) as GroupSection;

                // Group table (ONLY HERE) requires DataGrid.Load to be
                // called when not needed. This is handled in the GroupSection class, by checking
                // this property. Without load, the DataGrid doesn't function, in particularly 
                // RowHeight calculations are affected, so DataGrids shown while printing have
                // fixed row heights.
                sectionUI.IsDataGridLoadNeeded = false;
                // Known height and width are not updated from this off-screen UI.
                sectionUI.IsUpdateKnownHeightAndWidth = false;
                // We need a DataContext for the PrintSection to take a snapshot, rather than placing it
                // on the visual tree, that needs checking
                sectionUI.DataContext = section;

                PrintUtility.InvalidateMeasureArrangeUpdateLayout(sectionUI);

                // Very important check to ensure that we don't remove 
                // DataContext / sectionUI etc to sections that have already been processed
                // and queued. This could happen if the user pressed escape while processing
                // the last document and DoPrintOperation is called right away, restarting
                // the print queue with zero sections - when mPrintUtility is null, we return
                lock (mSectionToBeRemovedLater)
                {
                    // A null print utility means the operation already completed or was canceled
                    // and cleaned up; the new UI is released here rather than queued, because the
                    // completion handler that clears the removal list has already run.
                    if ((mPrintUtility == null) || mPrintUtility.IsPrintOperationCanceled == true)
                    {
                        sectionUI.DataContext = null;
                        sectionUI.Dispose();
                        DocumentPane.RemoveSectionUIReference(groupSectionToProcess);
                        return;
                    }

                    // Group section UIs stay alive until the print finishes, since their print
                    // elements still reference live UI; OnPrintOperationCompleted disposes them.
                    mSectionToBeRemovedLater.Add(section);
                }

                AddPrintElementsForGroupSection(groupSectionToProcess, sectionUI, printElements, insertPageBreak, experimentSectionName);
            }
            else
            {
                double[] pageBreakCandidates;
                RenderTargetBitmap snapshot = GetSnapshot(sectionToProcess, out pageBreakCandidates);
                Type sectionType = section.GetType();
                // RFE 447 - Need to change behavior for contents that are rendered using
                // relative percentages respect to the page width/height to controls that can
                // span the entire page regardless of the aspect ratio, so page breaks are allowed.
                // Unfortunately there's no property or way to go around this, so we check the type.
                bool insertPageBreakIfNotFitInRemainingSpace = (sectionType == typeof(SoftMaxPro.ViewController.PlateSection) ||
                                                                sectionType == typeof(SoftMaxPro.ViewController.GraphSection) ||
                                                                sectionType == typeof(SoftMaxPro.ViewController.CuvetteSetSection) ||
                                                                sectionType == typeof(SoftMaxPro.ViewController.NoteSection));
                // Only note sections carry a printed name and require a line break; other sections
                // are added without a name.
                if (sectionType == typeof(SoftMaxPro.ViewController.NoteSection))
                {
                    printElements.Add(new PrintElement { Source = snapshot, InsertPageBreakBeforeSection = insertPageBreak, InsertPageBreakIfNotFitInRemainingSpace = insertPageBreakIfNotFitInRemainingSpace, PageHeader = experimentSectionName, PageBreakRowCandidates = pageBreakCandidates,
                        Name = section.IsSelectedSectionNameToBePrinted ? section.Name : null, IsLineBreakRequired = true });
                }
                else
                {
                    printElements.Add(new PrintElement { Source = snapshot, InsertPageBreakBeforeSection = insertPageBreak, InsertPageBreakIfNotFitInRemainingSpace = insertPageBreakIfNotFitInRemainingSpace, PageHeader = experimentSectionName, PageBreakRowCandidates = pageBreakCandidates });
                }
            }
        }

        private static void AddPrintElementsForGroupSection(SoftMaxPro.ViewController.GroupSection groupSection, GroupSection sectionUI, Collection<PrintElement> printElements, bool insertPageBreak, string experimentSectionName)
        {
            // If we're processing a GroupSection, we add more than one print element
            // 1) The table with no rows
            object imageSource = groupSection.GroupTableViewModel;
            // The group table is passed as its view model, not as a bitmap, and always carries the
            // section name.
            printElements.Add(new PrintElement { Source = imageSource, InsertPageBreakBeforeSection = insertPageBreak, Name = groupSection.Name, PageHeader = experimentSectionName });
            // 2) The blank rows
            imageSource = sectionUI.GetFrameworkElementForPrintingGroupBlank();
            // The blank-rows element is optional; a null result adds nothing.
            if (imageSource != null)
            {
                printElements.Add(new PrintElement { Source = imageSource, InsertPageBreakBeforeSection = false, PageHeader = experimentSectionName  });
            }

            // 3) Summary and notes
            if (groupSection.NotesEditorViewModel.MovableControls.Count > 0)
            {
                imageSource = PrintUtility.GetSnapshotFromUI(sectionUI.GetFrameworkElementForPrintingSummary());
                // RFE 447 - We now always break lines if summary not fit, since groups with graphics will always be landscape.
                printElements.Add(new PrintElement { Source = imageSource, InsertPageBreakBeforeSection = false, PageHeader = experimentSectionName  });
            }
        }

        /// <summary>
        /// Returns the sections to be printed.
        /// </summary>
        private static Collection<SMPPrintSectionDetails> GetSectionsToPrint(PopulateTreeViewModel populateTreeViewModel)
        {
            Collection<SMPPrintSectionDetails> sectionsToPrint = new Collection<SMPPrintSectionDetails>();
            // Statements and audit trail selections are recorded in static flags that
            // CreatePrintElements consumes and resets after printing them.
            bool loopPageBreak = false;

            foreach (TreeViewSection experimentSection in populateTreeViewModel.DocumentContent)
            {
                // Check if the document Statements section is selected for printing.
                if (experimentSection.Name == "Statements" && experimentSection.IsSectionSelected)
                {
                    mPrintStatementSection = true;
                }

                if (SoftMaxProApp.Properties.Resources.GxPAuditTrail.Equals(experimentSection.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    mPrintAuditTrail = experimentSection.IsSectionSelected;
                }

                foreach (TreeViewSection baseSectionTreeViewModel in experimentSection.Children)
                {
                    if (baseSectionTreeViewModel.IsSectionSelected)
                    {
                        // Create a SMPPrintSectionDetail for each selected section
                        SMPPrintSectionDetails sectionDetails = new SMPPrintSectionDetails { ExperimentName = experimentSection.Name, Section = baseSectionTreeViewModel.SelectedBaseSectionVM, InsertPageBreak = loopPageBreak };
                        sectionsToPrint.Add(sectionDetails);
                        loopPageBreak = false;
                    }
                }

                // The first selected section of every experiment after the first gets a page
                // break; the first experiment's first section does not, because the flag starts
                // false.
                loopPageBreak = true;
            }

            return sectionsToPrint;
        }

        /// <summary>
        /// Returns the sections to be printed.
        /// </summary>
        private static Collection<SMPPrintSectionDetails> GetSectionsToPrint()
        {
            Collection<SMPPrintSectionDetails> sectionsToPrint = new Collection<SMPPrintSectionDetails>();
            // Unlike the tree-view overload, the flag starts true, so even the first printed
            // section requests a page break.
            bool loopPageBreak = true;

            foreach (IExperimentSection experimentSection in ApplicationController.DocumentController.SelectedDocument.ExperimentList)
            {
                foreach (SoftMaxPro.ViewController.BaseSection section in experimentSection.SectionList)
                {
                    if (section.IsSelectedSectionToBePrinted)
                    {
                        // Create a SMPPrintSectionDetail for each selected section
                        SMPPrintSectionDetails sectionDetails = new SMPPrintSectionDetails { ExperimentName = experimentSection.Name, Section = section, InsertPageBreak = loopPageBreak };
                        sectionsToPrint.Add(sectionDetails);
                        loopPageBreak = false;
                    }
                }

                loopPageBreak = true;
            }

            return sectionsToPrint;
        }

        // Performance 
        private static void GetPrintMetrics(out double contentHeight, out double sectionNameHeight)
        {
            contentHeight = 0;
            sectionNameHeight = 0;

            try
            {
                // Metrics are computed once per process and cached in static fields; a change of
                // printer or page setup later is not reflected.
                if (mCachedContentHeight == null || mCachedSectionNameHeight == null)
                {
                    new PrintUtility().CalcPrintMetrics(out contentHeight, out sectionNameHeight);

                    mCachedContentHeight = contentHeight;
                    mCachedSectionNameHeight = sectionNameHeight;
                }

                contentHeight = mCachedContentHeight.Value;
                sectionNameHeight = mCachedSectionNameHeight.Value;
            }
            catch (Exception)
            {
            }
        }

        public static double[] GetPageBreaksFromPrintMetrics(double controlHeight, ISection section)
        {
            List<double> pageBreaks = new List<double>();

            double contentHeight;
            double sectionNameHeight;
            GetPrintMetrics(out contentHeight, out sectionNameHeight);

            if (contentHeight > 0)
            {
                var candidate = contentHeight;
                if (section != null)
                {
                    if (section.IsSelectedSectionNameToBePrinted)
                    {
                        // The first page loses room for the section name when the name is printed,
                        // so only the first break moves up.
                        candidate -= sectionNameHeight;
                    }
                }

                // Breaks fall at every page height up to the control height. Example:
                // contentHeight 1000, name height 50, control height 2500 gives breaks at 950 and
                // 1950.
                while (candidate <= controlHeight)
                {
                    if (candidate > 0)
                    {
                        pageBreaks.Add(candidate);
                    }
                    candidate += contentHeight;
                }
            }

            return pageBreaks.ToArray();
        }
        #endregion

        #region DoPrintOperation Method

        private readonly object syncLock = new object();

        #region CFR 21 Modification
        public System.Threading.Tasks.Task<bool> DoAutoPrintOperation(PrintRequestType printRequestType, string fileTargetLocation)
        {
            lock (syncLock)
            {
                // The PDF settings file is written before printing so the output goes to
                // fileTargetLocation, and it is deleted once the wait ends.
                var bioPDFSettingFullpath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Properties.Resources.BioPDFSettingsPath;
                string fileContent = Properties.Resources.BioPDFSettingsContent + fileTargetLocation;
                using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(bioPDFSettingFullpath))
                {
                    streamWriter.WriteLine(fileContent);
                }

                var timeBeforePrint = DateTime.Now;
                mPrintResult = PrintResult.None;
                this.PrintingDocumentPane = this.GetDocumentPane.Invoke();
                this.DoPrintOperation(new PrintRequest { RequestType = printRequestType });
                Application.Current.MainWindow.Focus();
                // This blocks the calling thread, polling every 100 ms, until the target file is
                // written after the print started, or at once when the print is canceled or ended
                // without printing (a preview closed unprinted, a request that prints nothing).
                while (mPrintResult == PrintResult.Success)
                {
                    if (System.IO.File.Exists(fileTargetLocation) && System.IO.File.GetLastWriteTime(fileTargetLocation) > timeBeforePrint)
                        break;

                    System.Threading.Thread.Sleep(100);
                }
                System.IO.File.Delete(bioPDFSettingFullpath);
                // The result is only whether the target file exists; a file left from an earlier
                // run counts as success if it was rewritten during the wait.
                return System.Threading.Tasks.Task.Run(() => System.IO.File.Exists(fileTargetLocation));
            }
        }

        private bool WaitForPrintFinished(DateTime timeBeforePrint, string bioPDFSettingFullpath, string fileTargetLocation)
        {
            while (mPrintResult == PrintResult.Success)
            {
                if (System.IO.File.Exists(fileTargetLocation) && System.IO.File.GetLastWriteTime(fileTargetLocation) > timeBeforePrint)
                    break;

                System.Threading.Thread.Sleep(100);
            }
            System.IO.File.Delete(bioPDFSettingFullpath);
            return System.IO.File.Exists(fileTargetLocation);
        }
        #endregion

        private readonly object _printRequestLock = new object();

        public void DoPrintOperation(PrintRequest printRequest)
        {
            this.mPrintingInProgress = true;

            // A new PrintUtility per request; the completion handlers set it back to null, which
            // is how the audit code below knows the operation already finished.
            mPrintUtility = new PrintUtility();
            mPrintUtility.PrintOperationCompleted += new EventHandler(OnPrintOperationCompleted);
            mPrintUtility.PrintOperationCanceled += new EventHandler(OnPrintOperationCanceledCompleted);
            mCurrentPrintRequest = printRequest;

            if (mCurrentPrintRequest.AdvancedPrintingViewModel != null)
            {
                PrintUtility.TargetDPI = printRequest.AdvancedPrintingViewModel.PrintingDocument.CustomizableHeaderAndFooterViewModel.DPI;
            }
            else
            {
                PrintUtility.TargetDPI = ApplicationController.DocumentController.SelectedDocument.CustomizableHeaderAndFooterViewModel.DPI;
            }

            PrintOrPreviewPrintElements();

            // Audit entries are written here only when the operation completed synchronously
            // inside PrintOrPreviewPrintElements, so the completion handler has already cleared
            // the utility.
            if (mPrintUtility == null)
            {
                switch (printRequest.RequestType)
                {
                    case PrintRequestType.Print:
                        ApplicationController.DocumentController.AuditLog.Audit(new PrintAuditMessage(ApplicationController.DocumentController.SelectedDocument));
                        break;

                    case PrintRequestType.Pdf:
                        ApplicationController.DocumentController.AuditLog.Audit(new SaveAsPDFAuditMessage(ApplicationController.DocumentController.SelectedDocument,
                            ApplicationController.DocumentController.SelectedDocument.Name));
                        break;

                    case PrintRequestType.Preview:
                    default:
                        // A preview is audited as a print only when the user actually printed from
                        // it.
                        if (mPrintResult == PrintResult.Success)
                        {
                            ApplicationController.DocumentController.AuditLog.Audit(new PrintAuditMessage(ApplicationController.DocumentController.SelectedDocument));
                        }
                        break;
                }
            }
        }

        #endregion

        #region GetPrintElements Method

        /// <summary>
        /// Gets the print elements.
        /// </summary>
        /// <param name="printSections">The print sections.</param>
        private Collection<PrintElement> GetPrintElements(IEnumerable<SMPPrintSectionDetails> printSections)
        {
            Collection<PrintElement> printElements = new Collection<PrintElement>();

            // We need to check for UI thread here, since the sectionUIs need to be created
            // if they don't exist. One could argue that we could just explore Cache as a possible fix (make this more
            // generic), but I think it works just fine by changing the thread the loop is executed.
            foreach (SMPPrintSectionDetails printSectionDetail in printSections)
            {
                if (this.PrintElementCreatedEvent != null)
                {
                    PrintElementCreatedEventArgs e = new PrintElementCreatedEventArgs();
                    e.ElementName = printSectionDetail.Section.Name;
                    // If user clicked cancel, return op
                    if (this.PrintElementCreatedEvent(this, e) == true)
                    {
                        return printElements;
                    }
                }

                // Section UIs must be created on the UI thread, so work from another thread is
                // marshalled there at background priority.
                if (this.Dispatcher.CheckAccess())
                {
                    AddPrintElement(printSectionDetail.ExperimentName, printSectionDetail.Section, printElements, printSectionDetail.InsertPageBreak);
                }
                else
                {
                    this.Dispatcher.Invoke(
                        new Action(() =>
                            {
                                AddPrintElement(printSectionDetail.ExperimentName, printSectionDetail.Section, printElements, printSectionDetail.InsertPageBreak);
                            }),
                        System.Windows.Threading.DispatcherPriority.Background
                    );
                }
            }

            return printElements;
        }

        /// <summary>
        /// Called when [print operation canceled].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnPrintOperationCanceledCompleted(object sender, EventArgs e)
        {
            // Cancel records a failed print audit and then runs the normal completion cleanup, so
            // both paths release the same resources.
            mPrintResult = PrintResult.Fail;
            ApplicationController.DocumentController.AuditLog.Audit(new PrintFailedAuditMessage(ApplicationController.DocumentController.SelectedDocument));
            OnPrintOperationCompleted(sender, e);
        }

        /// <summary>
        /// Called when [print operation completed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnPrintOperationCompleted(object sender, EventArgs e)
        {
            this.DispatcherCheckAccessWithPriority(new Action(() =>
            {
                // For some reason, removing everything in the UI thread does the trick, so the Background thread doesn't have any reference to UI elements when it's doing its thing.
                // Lock statement is to prevent changes to the list while we're iterating it.
                lock (mSectionToBeRemovedLater)
                {
                    foreach (SoftMaxPro.ViewController.BaseSection section in mSectionToBeRemovedLater)
                    {
                        SectionBase sectionUI = section.SectionBaseUi as SectionBase;
                        if (sectionUI != null)
                        {
                            sectionUI.DataContext = null;
                            sectionUI.Dispose();
                        }
                        DocumentPane.RemoveSectionUIReference(section);
                    }

                    mSectionToBeRemovedLater.Clear();
                }
            }), System.Windows.Threading.DispatcherPriority.Normal);

            lock (_printRequestLock)
            {
                // Keep the selected tab pane showing its content after print / preview.
                this.DispatcherCheckAccessWithPriority(new Action(() =>
                    {
                        PrintingDocumentPane.ShowSelectedView();
                    }), System.Windows.Threading.DispatcherPriority.Normal);

                mPrintingInProgress = false;

                // Restore display graphic quality
                PrintUtility.TargetDPI = 96;

                // Handlers are detached and the utility nulled only once, so a second completion
                // callback does nothing further here.
                if (mPrintUtility != null)
                {
                    mPrintUtility.PrintOperationCompleted -= this.OnPrintOperationCompleted;
                    mPrintUtility.PrintOperationCanceled -= this.OnPrintOperationCanceledCompleted;

                    mCurrentPrintRequest = null;
                    mPrintUtility = null;

                    if (mQueuedPrintSections != null)
                    {
                        mQueuedPrintSections.Clear();
                    }

                    mQueuedPrintSections = null;
                }
            }
        }

        #region CFR 21 Modification
        public void DispatcherCheckAccessWithPriority(Action action, System.Windows.Threading.DispatcherPriority priority)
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

        #endregion

        #region PrintOrPreviewPrintElements Method

        /// <summary>
        /// Prints the print elements.
        /// </summary>
        private void PrintOrPreviewPrintElements()
        {
            mPrintUtility.CustomizableHeaderAndFooterViewModel = ApplicationController.DocumentController.SelectedDocument.CustomizableHeaderAndFooterViewModel;
            switch (mCurrentPrintRequest.RequestType)
            {
                case PrintRequestType.Print:

                    // Print and save are assumed printed up front; a cancel later overwrites the
                    // result with NotPrinted.
                    mPrintResult = PrintResult.Success;
                    mPrintUtility.Print(this);
                    break;

                case PrintRequestType.Preview:
                    // Only preview returns its outcome directly, which the preview audit depends
                    // on.
                    mPrintResult = mPrintUtility.Preview(this);
                    break;

                case PrintRequestType.Pdf:
                    mPrintResult = PrintResult.Success;
                    mPrintUtility.Print2Pdf(this);
                    break;

                default:
                    return;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose Method to dispose resources.
        /// </summary>
        public void Dispose()
        {
            this.PrintingDocumentPane = null;
            if (mPrintUtility != null)
            {
                mPrintUtility.PrintOperationCompleted -= this.OnPrintOperationCompleted;
                mPrintUtility.PrintOperationCanceled -= this.OnPrintOperationCanceledCompleted;
            }
            mPrintUtility = null;

            mSectionToBeRemovedLater.Clear();
        }

        #endregion

        #region IPrintElementFeeder Members

        public event PrintElementCreatedEventHandler PrintElementCreatedEvent;
        public event EventHandler<AllPrintElementsCreatedEventArgs> AllPrintElementsCreatedEvent;

        internal class SMPPrintSectionDetails
        {
            internal string ExperimentName;
            internal ISection Section;
            internal bool InsertPageBreak;
        }

        /// <summary>
        /// Creates the collection of PrintElement to be printed and raises AllPrintElementsCreatedEvent with it.
        /// </summary>
        public void CreatePrintElements()
        {
            lock (_printRequestLock)
            {
                // A null request means the operation already completed or was canceled, so no
                // elements are built.
                if (mCurrentPrintRequest == null)
                {
                    return;
                }

                InitializeSourceQueue();
                if (mQueuedPrintSections == null)
                {
                    return;
                }

                Collection<PrintElement> printElements = GetPrintElements(mQueuedPrintSections.ToArray());

                //// Check the statement Section whether present is Export List or not.
                if (mCurrentPrintRequest.AdvancedPrintingViewModel != null && mCurrentPrintRequest.AdvancedPrintingViewModel.DocumentTreeView != null &&
                mCurrentPrintRequest.AdvancedPrintingViewModel.DocumentTreeView.DocumentContent != null)
                {
                    foreach (TreeViewSection documentContent in mCurrentPrintRequest.AdvancedPrintingViewModel.DocumentTreeView.DocumentContent)
                    {
                        // Statement and audit trail images are dropped when their tree node is not
                        // selected in advanced printing.
                        if (!documentContent.IsSectionSelected && documentContent.Name != null &&
                            documentContent.Name.Equals("Statements"))
                        {
                            this.StatementImage = null;
                        }

                        if (!documentContent.IsSectionSelected && documentContent.Name != null &&
                            documentContent.Name.Equals(SoftMaxProApp.Properties.Resources.GxPAuditTrail))
                        {
                            this.AuditTrailImage = null;

                            this.AuditTrailImagePageBreaks = null;
                        }
                    }
                }

                // The statement goes first and the audit trail right after it, ahead of all
                // section elements.
                int insertPosition = 0;

                if (this.StatementImage != null)
                {
                    // A locked statement prints only if the user selected the Statements node; the
                    // static flag is reset once used.
                    if (!ApplicationController.DocumentController.SelectedDocument.IsStatementPrintLocked || mPrintStatementSection)
                    {
                        PrintElement statementElement = new PrintElement { InsertPageBreakBeforeSection = false, InsertPageBreakIfNotFitInRemainingSpace = false, IsLineBreakRequired = true, Name = "Statements", PageHeader = "Statements", Source = this.StatementImage };
                        printElements.Insert(insertPosition, statementElement);
                        insertPosition++;

                        // Statement is the first element, and the rest should be printed in a different page. This only applies if we're not using advanced print.
                        if (mCurrentPrintRequest.AdvancedPrintingViewModel == null && insertPosition < printElements.Count)
                        {
                            printElements[insertPosition].InsertPageBreakBeforeSection = true;
                        }

                        mPrintStatementSection = false;
                    }
                }

                if (this.AuditTrailImage != null)
                {
                    // A locked audit trail prints only if its node was selected; that flag is
                    // likewise reset after use.
                    if (!ApplicationController.DocumentController.SelectedDocument.IsAuditTrailPrintLocked || mPrintAuditTrail)
                    {
                        PrintElement auditElement = new PrintElement { InsertPageBreakBeforeSection = true, InsertPageBreakIfNotFitInRemainingSpace = true, IsLineBreakRequired = true, Name = SoftMaxProApp.Properties.Resources.GxPAuditTrail, PageHeader = SoftMaxProApp.Properties.Resources.GxPAuditTrail, Source = this.AuditTrailImage, PageBreakRowCandidates = this.AuditTrailImagePageBreaks };
                        printElements.Insert(insertPosition, auditElement);
                        insertPosition++;
                        mPrintAuditTrail = false;
                    }
                }

                IEnumerable<IPrintSection> printSectionInfo = ApplicationController.DocumentController.ApplicationServiceProvider.PrintSection.GetPrintSections();
                if (printSectionInfo != null)
                {
                    foreach (IPrintSection printSection in printSectionInfo)
                    {
                        double[] pageBreakCandidates;
                        bool printSectionCheck = true;

                        if (mCurrentPrintRequest.AdvancedPrintingViewModel != null && mCurrentPrintRequest.AdvancedPrintingViewModel.DocumentTreeView != null &&
                            mCurrentPrintRequest.AdvancedPrintingViewModel.DocumentTreeView.DocumentContent != null)
                        {
                            foreach (TreeViewSection documentContent in mCurrentPrintRequest.AdvancedPrintingViewModel.DocumentTreeView.DocumentContent)
                            {
                                // Extra print sections are matched to tree nodes by display name;
                                // an unselected match excludes the section, and no match means it
                                // is printed.
                                if (documentContent.Name != null && documentContent.Name.Equals(printSection.DisplayName) &&
                                    !documentContent.IsSectionSelected)
                                {
                                    printSectionCheck = false;
                                    break;
                                }
                            }
                        }

                        if (printSectionCheck == true)
                        {
                            // Extra print sections are appended after all document sections, each
                            // on a new page; a null bitmap skips the section.
                            object printSectionElement = printSection.GetBitmapForPrinting(out pageBreakCandidates);
                            if (printSectionElement != null)
                            {
                                PrintElement printSectionPrintElement = new PrintElement { InsertPageBreakBeforeSection = true, InsertPageBreakIfNotFitInRemainingSpace = true, IsLineBreakRequired = true, Name = printSection.DisplayName, PageHeader = printSection.DisplayName, Source = printSectionElement, PageBreakRowCandidates = pageBreakCandidates };
                                printElements.Add(printSectionPrintElement);
                            }
                        }
                    }
                }

                if (this.AllPrintElementsCreatedEvent != null)
                {
                    AllPrintElementsCreatedEventArgs e = new AllPrintElementsCreatedEventArgs();
                    e.PrintElements = printElements;
                    this.AllPrintElementsCreatedEvent(this, e);
                }

                // Although StatementImage / AuditTrailImage are being removed by DocumentController after sending SavePrint,
                // this is not done all the time, especially when sending Print / Advanced Print to the printer. Experienced an issue
                // with statement / page breaks not updating - this one failed because since the document is never dirty, those images
                // were still around.
                StatementImage = null;
                this.AuditTrailImage = null;
                this.AuditTrailImagePageBreaks = null;
            }
        }

        public string PrintItemName
        {
            get { return ApplicationController.DocumentController.SelectedDocument.Name; }
        }

        public System.Windows.Media.Imaging.RenderTargetBitmap StatementImage
        {
            get;
            set;
        }

        public System.Windows.Media.Imaging.RenderTargetBitmap AuditTrailImage
        {
            get;
            set;
        }

        public double[] AuditTrailImagePageBreaks
        {
            get;
            set;
        }

        public void InitializeSourceQueue()
        {
            if (mCurrentPrintRequest.AdvancedPrintingViewModel != null)
            {
                // Advanced printing takes selections from its tree; otherwise from each section's
                // own print flag.
                mQueuedPrintSections = new Queue<SMPPrintSectionDetails>(GetSectionsToPrint(mCurrentPrintRequest.AdvancedPrintingViewModel.DocumentTreeView));
            }
            else
            {
                mQueuedPrintSections = new Queue<SMPPrintSectionDetails>(GetSectionsToPrint());
            }
        }

        #region UserDetails

        public string UserDetails
        {
            get
            {
                ISoftMaxProGxP gxpPlugin = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin);
                // A logged-out user gives an empty string, so no printed-by line is produced.
                User user = gxpPlugin.GetLoggedInUser(gxpPlugin.GetSessionId());

                if (user != User.NOT_LOGGED_IN)
                {
                    return string.Format(CultureInfo.CurrentCulture,
                       ResourceHelper.GetString("PrintedBy"), user.GetUserName());
                }

                return string.Empty;
            }
        }

        #endregion

        #endregion
    }

    public class PrintRequest
    {
        public SoftMaxPro.ViewController.ViewModel.AdvancePrintViewModel AdvancedPrintingViewModel { get; set; }
        public PrintRequestType RequestType { get; set; }
    }
}

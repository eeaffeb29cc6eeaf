/*
 * Sets up the main ribbon window and links it to the shared document controller. The constructor
 * registers the window as the controller's User and gives the controller a resource helper.
 * Initialize then builds the XAML tree, the print manager, the browser pane, the ribbon groups,
 * the recent-file menu, the document-pane lookup and the zoom bindings. Document selection runs in
 * both directions: activating a dock pane tells the controller which document is selected, and the
 * controller's selection events activate the matching pane. Column, reduction, display and
 * template command handlers check command-controller flags, then act on the single selected
 * section when it has the right section type. A throwaway grid is built on the UI thread at idle
 * priority, started from background threads.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM.Model;
using SoftMaxPro;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.FormulaEditor;
using SoftMaxPro.FormulaEditor.ViewModel;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController.ViewModel;
using Infragistics.Windows.DockManager.Events;
using Infragistics.Windows.DockManager;
using SoftMaxPro.AutomationServer;
using SoftMaxPro.ViewController;
using System.Diagnostics;
using SoftMaxPro.ReaderInterface;
using Infragistics.Windows.Ribbon;
using System.Windows.Threading;
using GALRARIX.ExceptionLogging;
using System.Threading;
using System.IO;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Common.Utility;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.Constants;
using SoftMaxProApp.Ribbon;

using GALRARIX.PluginManager;
#endregion

#region using directives
using ApplicationController = SoftMaxPro.ApplicationController;
#endregion

namespace SoftMaxProApp
{
    #region SoftMaxProWindow
    /// <summary>
    /// SMP Main Display window
    /// </summary>
    public sealed partial class SoftMaxProWindow : Infragistics.Windows.Ribbon.XamRibbonWindow, IUser, ISectionImageProvider, IDisposable
    {
        #region Fields
        /// <summary>
        /// Maps a document key to the pane showing that document. OnDocumentSelectionChanged looks
        /// up the selected document here to activate its pane. InitializeDocumentManagement creates
        /// it, so it stays null until Initialize has run.
        /// </summary>
        private Dictionary<DocumentKey, DocumentPane> mDocumentPaneMap;
        /// <summary>
        /// Tab group that holds the most recently activated document or browser pane.
        /// getDocumentPane reads its selected item for printing, and BrowserPane_Closing removes
        /// the browser pane from it. Initialize first sets it to defaultTabGroupPane, and
        /// mDockManager_ActivePaneChanged replaces it on each document or browser activation.
        /// </summary>
        private TabGroupPane mSelectedTabGroupPane;
        private ShowMessage mShowMessage;
        /// <summary>
        /// Throwaway grid placed at index 0 of mainGrid behind the other children while preloading
        /// runs. CleanUpPreloadingOfAssemblies later removes child 0 again.
        /// </summary>
        private DynamicXamDataGrid mDataGrid;

        /// <summary>
        /// Single browser pane created in Initialize. Its BrowserPageClosed event removes it from
        /// the selected tab group, and OnDocumentSelectionChanged activates it when the controller
        /// reports the browser as selected.
        /// </summary>
        private BrowserPane mBrowserPane;
        /// <summary>
        /// Gets the SoftMax Pro print manager.
        /// </summary>
        /// <value>
        /// The SoftMax Pro print manager.
        /// </value>
        public SoftMaxProPrintManager mSMPPrintManager;
        /// <summary>
        /// Static, so a single value is shared by every instance of this window.
        /// </summary>
        private static ISoftMaxProGxP mGxPPlugin;

        /// <summary>
        /// Passed to CheckUserDefaultPermission each time a document pane becomes active, so
        /// permission checks use the current login state.
        /// </summary>
        private bool mIsUserLoggedIn;
        private bool mIsFileSaving;
        private int mIdleTimeout;

        private DispatcherOperation dataRecoveryDispatcherOperation;
        private object mCursorToken;
        #region ExtendedRibbonMenuOperator

        private ExtendedRibbonMenuOperator _extendedRibbonMenuOperator;

        #endregion // ExtendedRibbonMenuOperator

        /// <summary>
        /// One zoom view model serves as the DataContext of the slider, the percent display and
        /// both zoom buttons, so all four read and change the same zoom state.
        /// </summary>
        private ZoomableDocumentViewModel _zoomViewModel;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SoftMaxProWindow"/> class.
        /// </summary>
        public SoftMaxProWindow()
        {
            // Runs before Initialize, so the controller already has this window as its User and a
            // resource helper before Initialize subscribes to controller events or reads its view
            // models.
            SetUpCallbacksFromViewController();
            
            
            this.Activated += delegate(object sender, EventArgs args)
            {
                //// Force focus back to this Window.
                this.Activate();
            };
        }
        #endregion

                /// <summary>
                /// Gets the selected document pane.
                /// </summary>
                /// <returns></returns>
        private DocumentPane getDocumentPane()
        {
            // The print manager calls this through the delegate created in Initialize, so it reads
            // whichever tab group is current at print time. It returns null when the selected item
            // is not a DocumentPane, for example when the browser pane is selected.
            return mSelectedTabGroupPane.SelectedItem as DocumentPane;
        }

        /// <summary>
        /// Startup sequence; the order of the steps matters. Named XAML elements such as the ribbon
        /// groups, mDockManager, defaultTabGroupPane, mainGrid and the zoom controls exist only
        /// after InitializeComponent. Every step that touches them therefore comes after that call.
        /// DataContext = this lets the XAML bind to window members such as ApplicationName.
        /// </summary>
        public void Initialize()
        {
            //Set the print manager method for retrieving the current document window.
            mSMPPrintManager = new SoftMaxProPrintManager(new Func<DocumentPane>(getDocumentPane));
            ShowProductSpecificSplashScreen();
            StoreLoadedGxPPlugin();
            StartThreadToReceiveArgumentsFromOtherApplicationInstance();
            // Builds the named elements that every later step in this method uses. The three calls
            // above run before the visual tree exists.
            InitializeComponent();
            DataContext = this;            
            
            mBrowserPane = new BrowserPane();
            // Closing the browser page removes the pane from the currently selected tab group
            // instead of disposing it. The same instance can be shown again later.
            this.mBrowserPane.BrowserPageClosed += new EventHandler<EventArgs>(BrowserPane_Closing);

            // Each ribbon group is initialized before HookUpRibbonGroupsToMainUI connects the
            // groups to the main UI.
            this.mInstrumentControlsRibbonGroup.Initialize();
            this.mControlsRibbonGroup.Initialize();
            this.mInstrumentDiagnosticsRibbonGroup.Initialize();

            InitializeRecentDocumentCollection();

            HookUpRibbonGroupsToMainUI();
            // Creates the pane map and subscribes to the controller's creation and selection
            // events. Document events raised by the controller before this point are not seen by
            // the window.
            InitializeDocumentManagement();
            InitializeRibbonAndMenuContent();

            InitializeChatPanel();

            TurnOnAutoSave();
            // Started only after the visual tree exists, because the preload step inserts a grid
            // into mainGrid.
            StartThreadToPreloadSlowLoadingAssemblies();

            SoftMaxPro.Logger.SmpLogger.Trace(SoftMaxPro.Logger.TraceEventId.PROCESS_START, "[SoftMaxPro] Application started","");

            this.mDockManager.ActivePaneChanged += new RoutedPropertyChangedEventHandler<ContentPane>(mDockManager_ActivePaneChanged);
            // Gives getDocumentPane and BrowserPane_Closing a tab group to use before the user
            // activates any pane.
            this.mSelectedTabGroupPane = this.defaultTabGroupPane;
            // Binds the calculation-state display to the same ribbon view model used by the ribbon
            // and the application menu.
            CalculationState.DataContext = ApplicationController.ApplicationController.DocumentController.CommandController.VisibleTabsRibbonViewModel;

            OverrideCursor.CreateInstance(this);
            OverrideCursor2.CreateInstance(this);

            this.PreviewKeyDown += new KeyEventHandler(OnPreviewKeyDown);

            // The zoom view model is built from the document controller, so zoom follows the
            // controller's document state instead of any single pane.
            _zoomViewModel = new ZoomableDocumentViewModel(ApplicationController.ApplicationController.DocumentController);
            mZoomSlider.DataContext = _zoomViewModel;
            mZoomInPercent.DataContext = _zoomViewModel;
            ZoomInButton.DataContext = _zoomViewModel;
            ZoomOutButton.DataContext = _zoomViewModel;
        }

        /// <summary>
        /// If the reader is GxP-enabled, but the simulator is not allowed, set the simulated reader to be offline.
        /// </summary>
        public void CheckIfSimulatorIsAllowed()
        {
            // If GxP is enabled, and the simulator is not allowed
            if (ApplicationController.ApplicationController.DocumentController.GetGxpPlugin().HasGxPMenu && !ApplicationController.ApplicationController.DocumentController.GetGxpPlugin().HasUserPermission(SMPAdminPermissions.CanRunSimulation))
            {
                // If the offline instrument has been selected, set the current reader to be offline
                if (ApplicationController.ApplicationController.DocumentController.ReadController.IsSimulated)
                {
                    // Default to sim/offline instrument type
                    ApplicationController.ApplicationController.DocumentController.ReadController.SetCurrentReaderToOffline();
                }
            }
        }



        /// <summary>
        /// Four independent checks, not an else-if chain, so one key event can trigger more than
        /// one action. Handled is never set, so the key keeps routing to the focused control.
        /// Ctrl+C and Ctrl+V run only when the controller reports copy or paste as enabled. The
        /// Ctrl+Alt+Shift shortcuts test whether S or G is currently held on the keyboard device,
        /// not which key raised this event.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            if (IsCtrlKeyDown(keyEventArgs.KeyboardDevice) && keyEventArgs.Key == Key.C && ApplicationController.ApplicationController.DocumentController.IsCopyEnabled())
            {
                SoftMaxPro.ApplicationController.ApplicationController.DocumentController.Copy();
            }
            if (IsCtrlKeyDown(keyEventArgs.KeyboardDevice) && keyEventArgs.Key == Key.V && ApplicationController.ApplicationController.DocumentController.IsPasteEnabled())
            {
                SoftMaxPro.ApplicationController.ApplicationController.DocumentController.Paste();
            }
            if (IsCtrlKeyDown(keyEventArgs.KeyboardDevice) && IsAltKeyDown(keyEventArgs.KeyboardDevice) && IsShiftKeyDown(keyEventArgs.KeyboardDevice) && keyEventArgs.KeyboardDevice.IsKeyDown(Key.S))
            {
                ApplicationController.ApplicationController.DocumentController.CopyDocumentSummariesToClipboard();
            }
            if (IsCtrlKeyDown(keyEventArgs.KeyboardDevice) && IsAltKeyDown(keyEventArgs.KeyboardDevice) && IsShiftKeyDown(keyEventArgs.KeyboardDevice) && keyEventArgs.KeyboardDevice.IsKeyDown(Key.G))
            {
                ApplicationController.ApplicationController.DocumentController.CopyGraphInfoToClipboard();
            }
        }
        /// <summary>
        /// Returns the application's name for binding it in the xaml.
        /// </summary>
        public static string ApplicationName
        {
            // Read fresh from the settings helper on every get; nothing is cached here.
            get { return SoftMaxPro.Utilities.ApplicationSettingsHelper.GetSmpApplicationName(); }
        }
        #region BrowserCommand event handling
        private void CommandBinding_BrowseToWebExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The as-cast turns a missing or wrong-typed parameter into null, and OpenBrowserPane
            // then returns without doing anything.
            var browseCommandParam = e.Parameter as BrowseToWebAddressCommandParameter;

            OpenBrowserPane(browseCommandParam);


        }

        private void CommandBinding_BrowseToWebCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled for users with default permission, or for anyone when guest permission is
            // turned on.
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission || ApplicationController.ApplicationController.DocumentController.CommandController.IsGuestPermissionEnabled;

        }

        /// <summary>
        /// Tries addresses in a fallback chain. If the destination passes
        /// ValidateWebpageConnection, it is opened. Otherwise BrowserPane.Homepage is tried, and
        /// only if that also fails validation and nothing opened does AlternateActionHandler run,
        /// with this window and null arguments. Example: destination fails and homepage passes, so
        /// the homepage opens and the handler is skipped. If both fail, isOpened stays false and
        /// the handler runs when it is set.
        /// </summary>
        private void OpenBrowserPane(BrowseToWebAddressCommandParameter browseCommandParam)
        {
            if (browseCommandParam == null) return;

            bool isOpened = false;

            if (BrowserPane.ValidateWebpageConnection(browseCommandParam.DestinationWebAddress))
            {
                isOpened = OpenBrowserPane(browseCommandParam.DestinationWebAddress, browseCommandParam.Description);
            }
            else if(BrowserPane.ValidateWebpageConnection(BrowserPane.Homepage)) 
            {
                isOpened = OpenBrowserPane(BrowserPane.Homepage, browseCommandParam.Description);
            }
            
            if (!isOpened && browseCommandParam.AlternateActionHandler != null)
            {
                browseCommandParam.AlternateActionHandler(this, null);
            }
        }

        /// <summary>
        /// Hands the address to Process.Start, so it opens in whatever external handler the
        /// operating system has for it, not inside mBrowserPane. Returns true only when
        /// Process.Start throws nothing. Any exception is logged and swallowed, so callers see only
        /// false.
        /// </summary>
        private bool OpenBrowserPane(Uri destinationUri, string browserPaneTitle)
        {
            bool isOpened = false;

            try
            {
                SetWaitVisual(SmpWaitOption.Wait);
                Process.Start(destinationUri.ToString());
                isOpened = true;
            }
            catch (Exception ex)
            {
                SoftMaxPro.Logger.SmpLogger.Error("Error opening explorer: " + ex.Message);
            }
            finally
            {
                // The finally block restores the normal cursor on both success and failure, so a
                // failed start does not leave the wait cursor showing.
                SetWaitVisual(SmpWaitOption.Normal);
            }
            return isOpened;
        }

        private void BrowserPane_Closing(object sender, EventArgs args)
        {
            // Removes the pane from whichever tab group is selected at the moment of closing.
            mSelectedTabGroupPane.Items.Remove(mBrowserPane);
        }
        #endregion

        /// <summary>
        /// On a document pane, records its parent tab group, selects its key in the controller,
        /// then re-checks default permission with the login flag. On a browser pane, first pushes
        /// regulated data for the previously active document, then switches the controller's
        /// selection to the browser. Any other pane type, or a null event or null new pane, changes
        /// nothing.
        /// </summary>
        private void mDockManager_ActivePaneChanged(object sender, RoutedPropertyChangedEventArgs<ContentPane> e)
        {
            if (e != null && e.NewValue != null)
            {
                // if this is a document pane,
                // we activate it by the document controller
                DocumentPane documentPane = e.NewValue as DocumentPane;
                DocumentPane oldDocumentPane = e.OldValue as DocumentPane;
                if (documentPane != null)
                {
                    // The as-cast gives null when the pane's parent is not a TabGroupPane, and
                    // that null is stored.
                    mSelectedTabGroupPane = documentPane.Parent as TabGroupPane;
                    ApplicationController.ApplicationController.DocumentController?.SelectDocument(documentPane.DocumentKey);
                    // Null-conditional calls mean that when the controller or command controller
                    // is absent, selection and the permission check are silently skipped.
                    ApplicationController.ApplicationController.DocumentController?.CommandController?.CheckUserDefaultPermission(mIsUserLoggedIn);
                }

                BrowserPane webBrowserPane = e.NewValue as BrowserPane;
                if (webBrowserPane != null)
                {
                    if(oldDocumentPane != null)
                    {
                        if (ApplicationController.ApplicationController.DocumentController?.SelectedDocument != null)
                        {
                            // Runs only when the previous active pane was a document and the
                            // controller still has a selected document. It comes before
                            // SetSelectedDocumentToBrowser, so the push happens while that
                            // document is still the controller's selection.
                            ApplicationController.ApplicationController.DocumentController.PushRegulatedData(oldDocumentPane.DocumentKey);
                        }
                    }

                    mSelectedTabGroupPane = webBrowserPane.Parent as TabGroupPane;

                    ApplicationController.ApplicationController.DocumentController?.SetSelectedDocumentToBrowser();
                }
            }
        }

        private void SetUpCallbacksFromViewController()
        {
            // Both values are set on the static controller. They affect every consumer of
            // DocumentController, not just this window.
            ApplicationController.ApplicationController.DocumentController.User = this;
            ApplicationController.ApplicationController.DocumentController.AppResourceHelper = new SMPResourceHelper();
            
        }

        /// <summary>
        /// Initializes the document management.
        /// </summary>
        private void InitializeDocumentManagement()
        {
            // Each call creates a new, empty map. The += subscriptions below are added again on
            // each call, so calling this twice would run each handler twice per event.
            mDocumentPaneMap = new Dictionary<DocumentKey, DocumentPane>();
            ApplicationController.ApplicationController.DocumentController.NewDocumentCreated += OnNewDocumentCreated;
            ApplicationController.ApplicationController.DocumentController.DocumentSelectionChanged += OnDocumentSelectionChanged;
        }

        /// <summary>
        /// Initializes the Ribbon and Application menu content.
        /// </summary>
        private void InitializeRibbonAndMenuContent()
        {
            //this is an interesting use of Data Context, but makes sense if you stop and think about it for a while.
            Ribbon.DataContext = ApplicationController.ApplicationController.DocumentController.CommandController.VisibleTabsRibbonViewModel;
            // The ribbon and the application menu share one view model, so tab visibility changes
            // show in both at once.
            mApplicationMenu.DataContext = ApplicationController.ApplicationController.DocumentController.CommandController.VisibleTabsRibbonViewModel;

            
        }

        //Turn on data-ready AutoSave
        private static void TurnOnAutoSave()
        {
            // Sets the flag on the controller's shared options object each time Initialize runs,
            // whatever value it held before.
            ApplicationController.ApplicationController.DocumentController.SmpOptions.AutoSaveOptions.IsDataReadyAutoSaveTurnedOn = true;
        }

        private void InitializeChatPanel()
        {
            // Assignment, not +=, so any earlier command callback on the console is replaced.
            chatPanelConsole.FireCommandEntered = OnCommandEntered;
        }

        /// <summary>
        /// Start thread to preload assemblies.
        /// </summary>
        private void StartThreadToPreloadSlowLoadingAssemblies()
        {
            //have to spawn separate thread to preload assemblies since that will block our
            //main dispatcher thread and make app look really slow.
            var preloadAssembliesThread = new Thread(PreloadSlowLoadingAssemblies);
            // The worker thread is marked STA before Start; the apartment state cannot be changed
            // after the thread has started.
            preloadAssembliesThread.SetApartmentState(ApartmentState.STA);
            preloadAssembliesThread.Start();
            
        }

        /// <summary>
        /// Called first on the background thread, where CheckAccess is false, so it re-queues
        /// itself on the dispatcher at ApplicationIdle and returns. The second call runs on the UI
        /// thread. It preloads plugin assemblies and builds a one-field, one-record
        /// DynamicXamDataGrid behind the visible content. It then starts another thread whose only
        /// job is to queue the removal of that grid. The heavy work therefore runs on the UI
        /// thread, but only once the dispatcher is idle.
        /// </summary>
        private void PreloadSlowLoadingAssemblies()
        {
            if (Dispatcher.CheckAccess())
            {
                PreloadingOfPlugInAssemblies();
                mDataGrid = new DynamicXamDataGrid();
                // Inserted at index 0 because CleanUpPreloadingOfAssemblies removes child 0
                // without checking which child it is. Nothing else may be inserted at the front of
                // mainGrid.Children until that removal runs.
                this.mainGrid.Children.Insert(0, mDataGrid);
                // Z-index -1 places the grid beneath siblings at the default Z-index of 0.
                Panel.SetZIndex(mDataGrid, -1);
                DataGridVM vm = new DataGridVM();
                vm.AddField(new FieldVM(new Field {
                    Name = "testField",
                    HeaderLabel = "Test Label",
                    IsVisible = true,
                    Width = 20
                }), false);
                // The grid gets one field and one record, so it has content to build rows and
                // cells for, not just an empty layout.
                vm.AddRecord(new RecordVM(), false);
                mDataGrid.DataContext = vm;
                // The cleanup starts on a separate thread, so it must queue itself back onto the
                // dispatcher. The removal then happens in a later dispatcher pass, not in the pass
                // that inserted the grid.
                var cleanThread = new Thread(CleanUpPreloadingOfAssemblies);
                cleanThread.SetApartmentState(ApartmentState.STA);
                cleanThread.Start();
            }
            else
            {
                Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new ThreadStart(PreloadSlowLoadingAssemblies));
            }
            
        }

        private void PreloadingOfPlugInAssemblies()
        {
            ApplicationController.ApplicationController.DocumentController.PreloadPluginAssemblies();
        }

        /// <summary>
        /// Cleans up preloading of assemblies.
        /// </summary>
        private void CleanUpPreloadingOfAssemblies()
        {
            // Same dispatcher hop as the preload step: off the UI thread, it re-queues itself at
            // ApplicationIdle; on the UI thread, it removes the first child of mainGrid.
            if (Dispatcher.CheckAccess())
            {
                this.mainGrid.Children.RemoveAt(0);
            }
            else
            {
                 Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new ThreadStart(CleanUpPreloadingOfAssemblies));
            }

            
        }

        #region Recent File Documents

        /// <summary>
        /// Subscribes to later changes in the recent-documents list, then adds one menu button for
        /// each existing entry whose extension is "." plus the GxP plugin's protocol-and-data
        /// extension. The index counts only matching entries. Example: with entries a.p, b.q, c.p
        /// and extension p, a gets index 0 and c gets index 1.
        /// </summary>
        private void InitializeRecentDocumentCollection()
        {
            ApplicationController.ApplicationController.DocumentController.RecentDocuments.DocumentList.CollectionChanged += RecentDocuments_CollectionChanged;

            int recentFileButtonIndex = 0;
            // The Where lambda asks PluginManager for the loaded plugin and its extension again
            // for every entry it tests.
            foreach (var recentDocument in ApplicationController.ApplicationController.DocumentController.RecentDocuments.DocumentList.Where(x => x.Extension == String.Format(".{0}", PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolAndDataFileExtension())))
            {
                var recentFileButton = GetRecentFileButtonTool(recentFileButtonIndex, recentDocument);

                this.mApplicationMenu.RecentItems.Add(recentFileButton);
                recentFileButtonIndex++;
            }
        }
        #endregion

        /// <summary>
        /// A selected document that has a mapped pane gets that pane activated. Otherwise,
        /// including when the selection is null, the browser pane is activated if the controller
        /// reports the browser as selected and the pane exists. A selected document with no entry
        /// in the map leads to nothing unless BrowserSelected is true.
        /// </summary>
        private void OnDocumentSelectionChanged(object sender, DocumentSelectedEventArgs documentSelectedEventArgs)
        {
            if (documentSelectedEventArgs.SelectedDocument != null && mDocumentPaneMap.ContainsKey(documentSelectedEventArgs.SelectedDocument.Key))
                {
                    mDocumentPaneMap[documentSelectedEventArgs.SelectedDocument.Key].Activate();
                }
            else if (ApplicationController.ApplicationController.DocumentController.BrowserSelected && mBrowserPane != null)
                {
                    mBrowserPane.Activate();
            }
        }

        /// <summary>
        /// Called when [new document created].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="newDocumentEventArgs">The <see cref="SoftMaxPro.ViewController.NewDocumentEventArgs"/> instance containing the event data.</param>
        private void OnNewDocumentCreated(object sender, NewDocumentEventArgs newDocumentEventArgs)
        {
            // Passes the new document and the views from its document services to
            // CreateNewDocumentPane.
            this.CreateNewDocumentPane(newDocumentEventArgs.NewDocument, newDocumentEventArgs.DocumentServices.Views);
        }

        #region MainUI Events

        
        /// <summary>
        /// Deletes the columns can execute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        private void DeleteColumns_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enablement comes straight from the command controller flag; no further check is made
            // here.
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsDeleteColumnsEnabled;
        }

        /// <summary>
        /// Deletes the columns executed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void DeleteColumns_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Each column command re-checks this guard before following
            // SelectedDocument.SelectedExperiment.SingleSelectedSection. The as-cast that follows
            // turns any section that is not a GroupSection into a no-op.
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
                return;
            SoftMaxPro.ViewController.GroupSection groupSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SoftMaxPro.ViewController.GroupSection;
            if (groupSection != null)
            {
                groupSection.DeleteSelectedColumns();
            }
        }

        /// <summary>
        /// Adds the new column can execute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        private void AddNewColumn_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsNewColumnsEnabled;
        }

        /// <summary>
        /// Shows/Hides the columns can execute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        private void ShowHideColumns_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Adds a permission check before the column flag: the command is off unless the user
            // has default permission or guest permission is enabled.
            if(!ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission && !ApplicationController.ApplicationController.DocumentController.CommandController.IsGuestPermissionEnabled)
            {
                e.CanExecute = false;
                return;
            }
            
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsGroupColumnOperationsPossible;
        }

        /// <summary>
        /// Happens when add new column is executed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void AddNewColumn_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // AddNewColumn on the section returns the editor view model, and the modal dialog
            // edits it. The column is committed only when the view model reports IsOk; the
            // dialog's return value is not used here.
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
                return;
            SoftMaxPro.ViewController.GroupSection groupSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SoftMaxPro.ViewController.GroupSection;
            if (groupSection != null)
            {
                FormulaEditorViewModel formulaEditorViewModel = groupSection.AddNewColumn();
                FormulaEditorDialog formulaEditorDialog = new FormulaEditorDialog(formulaEditorViewModel);
                // The owner is the application's main window, which need not be this instance;
                // CenterOwner centers the dialog on it.
                formulaEditorDialog.Owner = Application.Current.MainWindow;
                formulaEditorDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                formulaEditorDialog.ShowDialog();
                // The dialog is disposed before IsOk is read, so the view model must keep its
                // result after its dialog is gone.
                formulaEditorDialog.Dispose();

                if (formulaEditorViewModel.IsOk)
                {
                    groupSection.CommitAddNewColumn(formulaEditorViewModel);
                }
            }
        }

        /// <summary>
        /// Cut column can execute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        private void CutColumn_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Cut, copy and paste column commands each follow the same pattern: a
            // command-controller flag for enablement, then the single-group-section guard before
            // acting.
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsCutColumnsEnabled;
        }

        /// <summary>
        /// Happens when cut columns is executed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void CutColumn_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
                return;
            SoftMaxPro.ViewController.GroupSection groupSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SoftMaxPro.ViewController.GroupSection;
            if (groupSection != null)
            {
                groupSection.CutColumn();
            }
        }

        private void CopyColumn_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsCopyColumnsEnabled;
        }

        /// <summary>
        /// Copy column executed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void CopyColumn_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
                return;
            SoftMaxPro.ViewController.GroupSection groupSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SoftMaxPro.ViewController.GroupSection;
            if (groupSection != null)
            {
                groupSection.CopyColumn();
            }
        }

        private void PasteColumn_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsPasteColumnEnabled;
        }

        private void PasteColumn_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
                return;
            SoftMaxPro.ViewController.GroupSection groupSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SoftMaxPro.ViewController.GroupSection;
            if (groupSection != null)
            {
                groupSection.PasteColumn();
            }
        }

        /// <summary>
        /// Renames the column can execute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        private void RenameColumn_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Rename uses the edit-columns flag, the same flag that controls editing the selected
            // column's formula.
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsEditColumnsEnabled;
        }



        /// <summary>
        /// Renames the column executed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void RenameColumn_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
                return;
            SoftMaxPro.ViewController.GroupSection groupSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SoftMaxPro.ViewController.GroupSection;
            if (groupSection == null)
                return;
            // EditSelectedColumn may return null, for example when there is nothing to edit, and
            // then no dialog is shown.
            FormulaEditorViewModel formulaEditorViewModel = groupSection.EditSelectedColumn();
            if (formulaEditorViewModel == null)
                return;
            FormulaEditorDialog formulaEditorDialog = new FormulaEditorDialog(formulaEditorViewModel);
            formulaEditorDialog.Owner = Application.Current.MainWindow;
            formulaEditorDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Unlike AddNewColumn_Executed, the commit here depends on the dialog result. Both
            // false and null from ShowDialog skip the commit, and the dialog is disposed after the
            // commit either way.
            bool? ret = formulaEditorDialog.ShowDialog();
            if(ret == true)
            {
                groupSection.CommitEditSelectedColumn(formulaEditorViewModel);
            }
            formulaEditorDialog.Dispose();
            
        }

        private void HideColumns_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsHideColumnsEnabled;
        }

        private void HideColumns_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
                return;
            SoftMaxPro.ViewController.GroupSection groupSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SoftMaxPro.ViewController.GroupSection;
            if (groupSection != null)
            {
                groupSection.HideSelectedColumns();
            }
        }

        private void ShowHideColumns_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
                return;
            SoftMaxPro.ViewController.GroupSection groupSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SoftMaxPro.ViewController.GroupSection;
            if (groupSection != null)
            {
                // The section supplies a choice view model for column visibility. It is committed
                // only when the dialog returns true, and the dialog is closed and disposed
                // whatever the outcome.
                ItemChoiceViewModel itemChoiceViewModel = groupSection.EditGroupColumnsVisibility();
                ItemChoiceList editVisibleGroupItemSectionDialog = new ItemChoiceList(itemChoiceViewModel);
                if (editVisibleGroupItemSectionDialog.ShowDialog() == true)
                {
                    groupSection.CommitGroupColumnsVisibility(itemChoiceViewModel);
                }

                editVisibleGroupItemSectionDialog.Close();

                editVisibleGroupItemSectionDialog.Dispose();
            }
        }

        /// <summary>
        /// Auto size selected columns can execute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        private void AutoSizeSelectedColumns_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsAutoSizeColumnsEnabled;
        }

        /// <summary>
        /// Happens when Auto size columns is executed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void AutoSizeSelectedColumns_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
                return;
            SoftMaxPro.ViewController.GroupSection groupSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SoftMaxPro.ViewController.GroupSection;
            if (groupSection != null)
            {
                groupSection.AutoSizeSelectedColumns();
            }
        }

        /// <summary>
        /// Acts only when the single selected section is a PlateOrCuvetteSetSection; any other
        /// section type is ignored.
        /// </summary>
        private void CommandBindingReduction(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
                return;
            PlateOrCuvetteSetSection plateOrCuvetteSetSection =
                ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;
            if (plateOrCuvetteSetSection != null)
            {
                plateOrCuvetteSetSection.EditReductionSettings();
            }

            
        }

        private void CommandBindingReduction_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsReductionEditPossible;

        }

        private void CommandBindingDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {

            // All four conditions must hold, and && evaluates them left to right. The null test on
            // SelectedDocument therefore runs before DocumentState and IsDocumentSigned are read.
            // Example: an editable but signed document gives false.
            e.CanExecute =ApplicationController.ApplicationController.DocumentController.CommandController.IsDisplayEditPossible && ApplicationController.ApplicationController.DocumentController.SelectedDocument != null && ApplicationController.ApplicationController.DocumentController.SelectedDocument.DocumentState.IsEditable() && !ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsDocumentSigned;
          
        }

        private void CommandBindingTemplate(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
                return;
            // Calls TemplateEditor on whatever single section is selected, with no cast to a
            // specific section type.
            ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection.TemplateEditor();
        }

        private void CommandBindingTemplate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Only default permission enables this command. Unlike the browse and
            // show/hide-columns commands, guest permission alone is not enough.
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission)
            {
                e.CanExecute = false;
                return;
            }
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsTemplateEditPossible;
        }

        #endregion


    }
    #endregion

}

/*
 * Backs a WPF plate grid. It holds one well view model per well of a PlateSize and exposes the
 * plate's rows, columns, labels, visibility, selection, masking and group assignment for binding.
 * Changing Size or WellType rebuilds the whole well collection through CreatePlateData. The
 * displayed-wells list then decides which wells are visible and which border edges each one draws.
 * A single static DispatcherTimer, shared by all instances, ticks once a second and calls
 * RefreshHandler on every subscribed instance, which refreshes each well; instances subscribe on
 * construction and stay subscribed until Dispose. Membrane wells get their content from an
 * external plugin that is loaded once per process under a lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl;
using GALRARIX.PlateControl.ViewModel;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.PluginsFrameworkManager;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Readers.CommonSettingsComponents.PlateControl2.WellControls.ViewModel;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;

namespace SoftMaxPro.Readers.CommonSettingsComponents.PlateControl2.ViewModel
{
    /// <summary>
    /// GetWellData and GetWellVM find a well at index row * NumColumns + column, so they assume the
    /// collection is in row-major order.
    /// </summary>
    public class PlateControlViewModel : NotifyPropertyChanged
    {
        #region GUI Update EventHandler 

        /// <summary>
        /// One timer for the whole process, created in the static constructor; a DispatcherTimer
        /// ticks on the dispatcher of the thread that created it, which is the thread that first
        /// uses this class.
        /// </summary>
        private static readonly DispatcherTimer mGUIUpdate;
        /// <summary>
        /// Both events start as empty lambdas so RaiseSelectionChangedEvent and
        /// RaiseSelectionCompletedEvent can invoke them without a null check; subscribers add
        /// handlers with +=.
        /// </summary>
        public EventHandler mSelectionChangedEvent = (d, e) => { };
        public EventHandler mSelectionCompletedEvent = (d, e) => { };

        static PlateControlViewModel()
        {
            mGUIUpdate = new DispatcherTimer();
            mGUIUpdate.Interval = new TimeSpan(0, 0, 1);
            mGUIUpdate.Start();
            mGUIUpdate.Tick += GuiUpdateEvent;
        }

        /// <summary>
        ///     Raised once per second so that subscribed view models can refresh the GUI.
        /// </summary>
        private static event EventHandler mGuiUpdateEvent;

        /// <summary>
        /// The timer is stopped while the handlers run and restarted afterwards, so the next tick
        /// comes a full second after the last refresh finishes instead of queuing behind a slow
        /// refresh; with no subscribers a tick does nothing.
        /// </summary>
        private static void GuiUpdateEvent(object sender, EventArgs e)
        {
            if (mGuiUpdateEvent != null)
            {
                mGUIUpdate.Stop();
                mGuiUpdateEvent(sender, e);
                mGUIUpdate.Start();
            }
        }

        /// <summary>
        /// The event is static, so the class itself holds the handler, and a subscribed instance
        /// stays reachable until UnsubscribeGuiUpdateTimer is called with the same delegate;
        /// Dispose does this for RefreshHandler.
        /// </summary>
        public static void SubscribeToGuiUpdateTimer(EventHandler eventHandler)
        {
            mGuiUpdateEvent += eventHandler;
        }

        public static void UnsubscribeGuiUpdateTimer(EventHandler eventHandler)
        {
            mGuiUpdateEvent -= eventHandler;
        }

        /// <summary>
        /// Runs on every timer tick for each live instance and refreshes every well; after Dispose
        /// has nulled the collection it does nothing.
        /// </summary>
        protected void RefreshHandler(object sender, EventArgs e)
        {
            if (mPlateControlData != null)
            {
                foreach (var wellControl in mPlateControlData)
                {
                    wellControl.Refresh();
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Called for externally created viewmodels (i.e from XAML).
        /// </summary>
        public PlateControlViewModel()
        {
            // Keeps the field defaults: an 8 x 12 plate, Text wells and mIsCompletePlateVisible
            // false, so VisibleRows and VisibleColumns stay at 16 and 24 even if a 1536-well size
            // is set later.
            InitializePlateControl();
        }

        /// <summary>
        /// Called for internally created viewmodels.
        /// </summary>
        public PlateControlViewModel(PlateSize plateSize, WellTypes wellType, bool isCompletePlateVisible = true)
        {
            // A null plateSize keeps the default 8 x 12 plate.
            if (plateSize != null)
                mPlateSize = plateSize;

            mWellType = wellType;
            mIsCompletePlateVisible = isCompletePlateVisible;
            InitializePlateControl();
        }

        /// <summary>
        /// Order matters here. The wells must exist before ResetDisplayedWells, because it builds
        /// the displayed list from the wells themselves. The wells are first created against a
        /// still-empty displayed list, and the reset then adds every well to that list before
        /// recomputing visibility and borders.
        /// </summary>
        private void InitializePlateControl()
        {
            SubscribeToGuiUpdateTimer(RefreshHandler);
            InitializePlateData();
            ResetDisplayedWells();
            IsExtendedSelection = false;
        }

        #endregion

        #region PlateControlData

        /// <summary>
        /// Holds the well view models. It is null after Dispose, and most members check for null
        /// before walking it.
        /// </summary>
        private ObservableCollection<WellControlViewModel> mPlateControlData = new ObservableCollection<WellControlViewModel>();

        public IEnumerable<WellControlViewModel> PlateControlData
        {
            get { return mPlateControlData; }
            set
            {
                // Only a different instance counts as a change. The `as` cast stores null for any
                // value that is not an ObservableCollection<WellControlViewModel>, while the hook
                // still receives the value as it was passed.
                if (!ReferenceEquals(mPlateControlData, value))
                {
                    var oldValue = mPlateControlData;
                    mPlateControlData = value as ObservableCollection<WellControlViewModel>;
                    OnPlateControlDataChanged(oldValue, value);

                    OnPropertyChanged("PlateControlData");
                }
            }
        }

        protected virtual void OnPlateControlDataChanged(IEnumerable<WellControlViewModel> oldPlateControlData, IEnumerable<WellControlViewModel> newPlateControlData)
        {
        }

        /// <summary>
        /// On an 8 x 12 plate, row 1 column 2 gives index 1 * 12 + 2 = 14. ElementAt throws for an
        /// index outside the collection; null is returned only when the collection has been
        /// disposed.
        /// </summary>
        private WellControlViewModel GetWellData(int rowNumber, int columnNumber)
        {
            return mPlateControlData != null ? mPlateControlData.ElementAt(rowNumber*NumColumns + columnNumber) : null;
        }
        #endregion

        #region NumRows

        /// <summary>
        /// NumRows and NumColumns come from the plate size, not from the well collection, so they
        /// still work after Dispose.
        /// </summary>
        public int NumRows
        {
            get { return mPlateSize.Rows; }
        }

        #endregion

        #region VisibleRows

        /// <summary>
        /// How many rows the view shows at once; see GetMaximumRowsVisible for the rule.
        /// </summary>
        public int VisibleRows
        {
            get { return GetMaximumRowsVisible(); }
        }

        /// <summary>
        /// A plain flag set to false at construction; setting it raises no change notification.
        /// </summary>
        public bool IsExtendedSelection { get; set; }

        #endregion

        #region HeaderFontSize

        /// <summary>
        /// Computed on every read; the Size setter and SetSizeAndType raise its notification
        /// because it depends on the well count.
        /// </summary>
        public double HeaderFontSize
        {
            get { return GetHeaderFontSize(); }
        }

        #endregion

        #region NumColumns

        public int NumColumns
        {
            get { return mPlateSize.Columns; }
        }

        #endregion
        #region VisibleColumns

        public int VisibleColumns
        {
            get { return GetMaximumColumnsVisible(); }
        }

        #endregion

        /// <summary>
        /// Fixed at construction; it only matters for a 1536-well plate, where it selects 32 x 48
        /// instead of 16 x 24 visible rows and columns.
        /// </summary>
        private readonly bool mIsCompletePlateVisible;
        private bool mDisplayAlternateLabels;
        private Thickness mThickness;

        /// <summary>
        /// CreatePlateData sets this on every rebuild: 1 normally, 0 for Membrane wells. The setter
        /// raises a notification on every assignment, even when the value is unchanged.
        /// </summary>
        public Thickness BorderThicknessProperty 
        { 
            get
            {
                return mThickness;
            }
            set
            {
                mThickness = value;
                OnPropertyChanged("BorderThicknessProperty");
            }
        }


        #region Size
        /// <summary>
        /// Default plate of 8 rows by 12 columns.
        /// </summary>
        private PlateSize mPlateSize = new PlateSize(8, 12);

        public PlateSize Size
        {
            get { return mPlateSize; }
            set
            {
                // OnSizeChanging returns false for null or for the same dimensions, so nothing is
                // rebuilt and no notification is raised. On a real change the collection is
                // recreated without copying from the old wells, and every well is shown again.
                if (OnSizeChanging(value))
                {
                    InitializePlateData();
                    ResetDisplayedWells();
                    OnPropertyChanged("HeaderFontSize");
                    OnPropertyChanged("NumRows");
                    OnPropertyChanged("NumColumns");
                    OnPropertyChanged("Size");
                    OnPropertyChanged("VisibleColumns");
                    OnPropertyChanged("VisibleRows");
                }
            }
        }

        /// <summary>
        /// Compares only Rows and Columns, so a different PlateSize object with the same dimensions
        /// is not taken. On a change the new object replaces the old one before the caller
        /// rebuilds.
        /// </summary>
        private bool OnSizeChanging(PlateSize inValue)
        {
            var isChanged = false;
            if (inValue != null)
            {
                if (mPlateSize.Rows != inValue.Rows || mPlateSize.Columns != inValue.Columns)
                {
                    mPlateSize = inValue;
                    isChanged = true;
                }
            }
            return isChanged;
        }

        #endregion

        #region WellType
        private WellTypes mWellType = WellTypes.Text;

        public WellTypes WellType
        {
            get { return mWellType; }
            set
            {
                // Unlike Size, a type change keeps the displayed-wells list, which still fits
                // because the dimensions are the same; CreatePlateData reads that list for each
                // new well's visibility and borders. The new wells are not copied from the old
                // ones here; SetWellType does that.
                if (OnWellTypeChanging(value))
                {
                    InitializePlateData();
                    OnPropertyChanged("WellType");
                }
            }
        }

        /// <summary>
        /// Stores the new type as a side effect and reports whether it differed. Callers rely on
        /// mWellType already holding the new value when they call InitializePlateData.
        /// </summary>
        private bool OnWellTypeChanging(WellTypes newWellType)
        {
            var isChanged = false;

            if (mWellType != newWellType)
            {
                mWellType = newWellType;
                isChanged = true;
            }

            return isChanged;
        }

        #endregion

        /// <summary>
        /// Goes through the PlateControlData setter, so the change hook and notification fire; the
        /// old wells are replaced but not disposed here.
        /// </summary>
        private void InitializePlateData()
        {
            PlateControlData = CreatePlateData();
        }

        private static volatile bool s_initialized;
        static object s_pluginslock = new object();
        private static volatile IPluginFactory<IExternalDataControls> s_activator;
        private static void InitializePlugins()
        {
            // The flag is checked under the lock, so loading runs once per process even if several
            // threads build membrane plates at the same time. If a load finds no matching plugin,
            // s_activator stays null and loading is not retried.
            lock (s_pluginslock)
            {
                if (s_initialized)
                {
                    return;
                }
                // Asks the plugin manager for IExternalDataControls plugins matching the pattern.
                // It then keeps the first factory found under the named plugin, or null if there
                // is none.
                var plugins = PluginManagerFactory.OfType<IExternalDataControls>();
                plugins.LoadPluginsFromAssemblyLocation("*SoftMaxPro.MembraneImageControlPlugin*", true);
                s_initialized = true;
                s_activator = plugins.GetPlugins("SoftMaxPro.ExternalGridWellViewControl").FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns null when no plugin factory was found. Otherwise each call creates a new plugin
        /// instance, so a membrane plate gets one external control per well.
        /// </summary>
        private static IExternalDataControl GenerateExternalDataControl()
        {
            InitializePlugins();

            if (s_activator == null)
                return null;

            var plugin = s_activator.CreatePluginInstance();
            return plugin.GetExternalWellContol();
        }

        /// <summary>
        /// Create the proper well total view models.
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<WellControlViewModel> CreatePlateData()
        {
            // Builds a fresh collection of NumberOfWells view models, with the concrete type of
            // each well chosen by WellType.
            var data = new ObservableCollection<WellControlViewModel>();

            WellControlViewModel wellControlVm = null;

            // Label visibility and border thickness are reset on every rebuild, so switching away
            // from Membrane restores the labels and a 1-unit border; each assignment raises
            // notifications.
            AreColumnLabelsVisible = true;
            AreRowLabelsVisible = true;

            BorderThicknessProperty = new Thickness(1);

            for (int index = 0; index < mPlateSize.NumberOfWells; index++)
            {
                switch (WellType)
                {
                    case WellTypes.Minimal:
                        wellControlVm = new WellControlViewModel(index, mPlateSize.GetWellPlate());
                        break;
                    case WellTypes.Dual:
                        wellControlVm = new DualSelectionWellVM(index, mPlateSize.GetWellPlate());
                        break;
                    case WellTypes.Graph:
                        wellControlVm = new GraphWellVM(index, mPlateSize.GetWellPlate());
                        break;
                    case WellTypes.Membrane:
                        // Membrane plates hide row and column labels and the border; these values
                        // are assigned again for every well, each time with the same values.
                        BorderThicknessProperty = new Thickness(0); // set border to zero thick.
                        AreColumnLabelsVisible = false;
                        AreRowLabelsVisible = false;
                        // Can be null when no plugin is present; GraphMembraneVM receives whatever
                        // came back.
                        var externalControl = GenerateExternalDataControl();
                        wellControlVm = new GraphMembraneVM(index, mPlateSize.GetWellPlate(), externalControl);
                        break;
                    case WellTypes.Text:
                        // Text wells use the normal-weight size for their contents, for example 10
                        // on a 96-well plate, where the bold label size is 11.
                        wellControlVm = new TextWellVM(index, mPlateSize.GetWellPlate());
                        (wellControlVm as TextWellVM).TextWellFontSize = GetLabelFontSize(FontWeights.Normal);
                        break;
                    case WellTypes.Points:
                        wellControlVm = new WellPointsVM(index, mPlateSize.GetWellPlate());
                        break;
                    case WellTypes.Tips: //Special Case
                        wellControlVm = new TipsWellVM(index, mPlateSize.GetWellPlate());
                        break;
                }

                // Every well's label is bold, so the label size comes from the bold branch of
                // GetLabelFontSize.
                wellControlVm.LabelFontWeight = FontWeights.Bold;
                wellControlVm.LabelFontSize = GetLabelFontSize(wellControlVm.LabelFontWeight);
                
                var rowColumn = GetRowColumn(index);
                // On the first build mDisplayedWells is empty, so Contains is false for every well
                // until ResetDisplayedWells runs; on a type change it still holds the previous
                // list.
                if (mDisplayedWells != null)
                    wellControlVm.IsVisible = mDisplayedWells.Contains(rowColumn);
                // Borders are computed from the displayed list as it stands during this build.
                wellControlVm.WellBorderThickness = GetWellBorderThickness(wellControlVm.RowNumber, wellControlVm.ColumnNumber);
                data.Add(wellControlVm);
            }

            return data;
        }

        private bool IsLastColumn(int columnNumber)
        {
            return columnNumber == NumColumns - 1;
        }

        private bool IsLastRow(int rowNumber)
        {
            return rowNumber == NumRows - 1;
        }

        /// <summary>
        /// A well draws its right and bottom edges unless it is in the last column or row. It draws
        /// a left or top edge only when the neighbour on that side is not displayed, since a
        /// displayed neighbour already supplies that line as its own right or bottom edge. Example
        /// on 8 x 12 with every well displayed: row 0 column 0 gets left 0, top 0, right 1, bottom
        /// 1, and row 7 column 11 gets 0 on all four sides. If only column 5 is hidden, a well in
        /// column 6 gets left 1.
        /// </summary>
        private Thickness GetWellBorderThickness(int rowNumber, int columnNumber)
        {
            var plate = mPlateSize.GetWellPlate();
            var borderThickness = new Thickness(1, 1, 1, 1);
            borderThickness.Left = mDisplayedWells == null || columnNumber <= 0 || mDisplayedWells.Contains(plate.GetWell(rowNumber, columnNumber - 1)) ? 0 : 1;
            borderThickness.Top = mDisplayedWells == null || rowNumber <= 0 || mDisplayedWells.Contains(plate.GetWell(rowNumber - 1, columnNumber)) ? 0 : 1;
            borderThickness.Bottom = IsLastRow(rowNumber) ? 0 : 1;
            borderThickness.Right = IsLastColumn(columnNumber) ? 0 : 1;
            return borderThickness;
        }

        /// <summary>
        /// Columns are labelled from 1: column 0 gives "1" and column 11 gives "12". The invariant
        /// culture keeps the digits the same in every locale.
        /// </summary>
        public static string GetColumnLabel(int columnNumber)
        {
            var columnLabel = (columnNumber + 1).ToString(CultureInfo.InvariantCulture);
            return columnLabel;
        }

        /// <summary>
        /// Rows 0 to 25 map to "A" to "Z". From 26 on, an "A" is prefixed to the letter for
        /// rowNumber % 26, so row 26 is "AA" and row 31, the last row of a 32-row plate, is "AF".
        /// </summary>
        public static string GetRowLabel(int rowNumber)
        {

            if (rowNumber < 26)
            {
                var rowLabel = ((char)('A' + rowNumber)).ToString(CultureInfo.InvariantCulture);
                return rowLabel;
            }

            return "A" + (Convert.ToChar('A' + rowNumber % 26)).ToString();


        }

        /// <summary>
        /// Row label followed by column label: row 1, column 2 gives "B3".
        /// </summary>
        public static string GetWellName(int rowNumber, int columnNumber)
        {
            return (GetRowLabel(rowNumber) + GetColumnLabel(columnNumber));
        }

        /// <summary>
        /// Not derived from a row and column: index 5 gives "A5" whatever the plate size.
        /// </summary>
        public static string GetWellName(int index)
        {
            return string.Format(CultureInfo.InvariantCulture, "A{0}", index);
        }

        /// <summary>
        /// Hands the path from GetFileNameOfDisplayedImage to Process.Start. The three caught
        /// exception types are written to the trace output and swallowed; any other exception
        /// reaches the caller.
        /// </summary>
        public void StartLinkedTifProgram()
        {
            try
            {
                Process.Start(GetFileNameOfDisplayedImage());
            }
            catch (System.IO.FileNotFoundException exception)
            {
                Trace.WriteLine(exception.Message);
            }
            catch (InvalidOperationException exception)
            {
                Trace.WriteLine(exception.Message);
            }
            catch (System.ComponentModel.Win32Exception exception)
            {
                Trace.WriteLine(exception.Message);
            }
        }


        /// <summary>
        /// For externally buildup viewmodels, this is proper method to call, not the set for WellType and for Size.
        /// Its more efficient to recreate the data once than twice.
        /// This method is mostly used in a designer context.
        /// </summary>
        /// <param name="plateSize"> The size of the plate</param>
        /// <param name="newWellType"> The well type for the plate.</param>
        public void SetSizeAndType(PlateSize plateSize, WellTypes newWellType)
        {
            // The old collection is captured before any rebuild so that its well state can be
            // copied into the new wells.
            var oldPlate = mPlateControlData;
            // Both checks run before the rebuild and each one updates its own field, so a single
            // rebuild covers a change of both type and size.
            var typeChanged = OnWellTypeChanging(newWellType);
            var sizeChanged = OnSizeChanging(plateSize);
            if (sizeChanged || typeChanged)
            {
                InitializePlateData();
            }

            //If the size changed, the control data won't be the same size, so don't bother copying.
            if (!sizeChanged)
            {
                CopyFrom(oldPlate);
            }

            // A new size also resets the displayed list so that every well is shown. It then
            // raises the same notifications as the Size setter.
            if (sizeChanged)
            {
                ResetDisplayedWells();
                OnPropertyChanged("HeaderFontSize");
                OnPropertyChanged("NumRows");
                OnPropertyChanged("NumColumns");
                OnPropertyChanged("Size");
                OnPropertyChanged("VisibleColumns");
                OnPropertyChanged("VisibleRows");
            }

            if (typeChanged)
            {
                OnPropertyChanged("WellType");
            }
        }

        /// <summary>
        /// For Externally buildup view models, this is the proper method to change the well type
        /// </summary>
        /// <param name="newWellType"> The well type for the plate.</param>
        public void SetWellType(WellTypes newWellType)
        {
            // Same pattern as SetSizeAndType without the size: the old wells are captured, the
            // collection is rebuilt only if the type differs, and state is copied into the new
            // wells by position.
            var oldPlate = mPlateControlData;
            var typeChanged = OnWellTypeChanging(newWellType);

            if (typeChanged)
            {
                InitializePlateData();
            }

            CopyFrom(oldPlate);

            if (typeChanged)
            {
                OnPropertyChanged("WellType");
            }
        }

        /// <summary>
        /// Copies by position, driven by the new collection's count; the counts match because
        /// callers only copy when the dimensions did not change. Nothing happens if either side is
        /// null.
        /// </summary>
        private void CopyFrom(IEnumerable<WellControlViewModel> oldPlateControlData)
        {
            if (oldPlateControlData != null && mPlateControlData != null)
            {
                for (int w = 0; w < mPlateControlData.Count(); w++)
                {
                    mPlateControlData.ElementAt(w).CopyFrom(oldPlateControlData.ElementAt(w));
                }
            }
        }

        public RowColumn GetRowColumn(int dataIndex)
        {
            // The `as` cast yields null if the plate size returns something other than a
            // RowColumn.
            return mPlateSize.GetWell(dataIndex) as RowColumn;
        }

        #region DisplayColumnLabels

        /// <summary>
        /// A Visibility derived from AreColumnLabelsVisible by OnAreColumnLabelsVisibleChanged; its
        /// own setter raises no notification.
        /// </summary>
        public Visibility DisplayColumnLabels { get; set; }

        private bool _AreColumnLabelsVisible;
        public bool AreColumnLabelsVisible
        {
            get { return _AreColumnLabelsVisible; }
            set
            {
                // No comparison is made, so every assignment calls the hook and raises
                // notifications, including each one made by CreatePlateData during a rebuild.
                var oldAreColumnLabelsVisible = _AreColumnLabelsVisible;
                var newAreColumnLabelsVisible = value;
                _AreColumnLabelsVisible = value;
                OnAreColumnLabelsVisibleChanged(oldAreColumnLabelsVisible, newAreColumnLabelsVisible);
                OnPropertyChanged("AreColumnLabelsVisible");
            }
        }

        /// <summary>
        /// An override that does not call this base version leaves DisplayColumnLabels unchanged.
        /// </summary>
        protected virtual void OnAreColumnLabelsVisibleChanged(bool oldAreColumnLabelsVisible, bool newAreColumnLabelsVisible)
        {
            DisplayColumnLabels = newAreColumnLabelsVisible ? Visibility.Visible : Visibility.Collapsed;
            OnPropertyChanged("DisplayColumnLabels");
        }

        #endregion

        #region DisplayRowLabels

        public Visibility DisplayRowLabels { get; set; }

        private bool _AreRowLabelsVisible;
        public bool AreRowLabelsVisible
        {
            get { return _AreRowLabelsVisible; }
            set
            {
                var oldAreRowLabelsVisible = _AreRowLabelsVisible;
                var newAreRowLabelsVisible = value;
                _AreRowLabelsVisible = value;
                OnAreRowLabelsVisibleChanged(oldAreRowLabelsVisible, newAreRowLabelsVisible);
                OnPropertyChanged("AreRowLabelsVisible");
            }
        }

        protected virtual void OnAreRowLabelsVisibleChanged(bool oldAreRowLabelsVisible, bool newAreRowLabelsVisible)
        {
            // Same mapping as for columns: true gives Visible, false gives Collapsed.
            DisplayRowLabels = newAreRowLabelsVisible ? Visibility.Visible : Visibility.Collapsed;
            OnPropertyChanged("DisplayRowLabels");
        }

        #endregion

        #region IsGroupLabelVisible

        bool mIsGroupLabelVisible;
        public bool IsGroupLabelVisible
        {
            get { return mIsGroupLabelVisible; }
            set
            {
                var oldIsGroupLabelVisible = mIsGroupLabelVisible;
                var newIsGroupLabelVisible = value;
                mIsGroupLabelVisible = value;
                OnIsGroupLabelVisibleChanged(oldIsGroupLabelVisible, newIsGroupLabelVisible);
                OnPropertyChanged("IsGroupLabelVisible");
            }
        }

        /// <summary>
        /// Empty hook for subclasses; the setter raises its notification whatever the value.
        /// </summary>
        protected virtual void OnIsGroupLabelVisibleChanged(bool oldIsGroupLabelVisible, bool newIsGroupLabelVisible)
        {
        }

        #endregion
        #region DisplayedWells
        /// <summary>
        /// DisplayedWells is the wells that should be visible. This list is irregardless if the wells are group.
        /// </summary>
        private Collection<RowColumnBase> mDisplayedWells = new Collection<RowColumnBase>();

        /// <summary>
        /// The getter returns the live internal collection, so edits made through it skip
        /// OnDisplayedWellsModified. The setter copies the new items into that same collection,
        /// keeping its identity, then updates visibility and borders.
        /// </summary>
        public IList<RowColumnBase> DisplayedWells
        {
            get { return mDisplayedWells; }
            set
            {
                // SequenceEqual is order-sensitive, so the same wells in a different order still
                // count as a change, and a null value makes it throw ArgumentNullException. After
                // Dispose the collection is null and assignments are ignored.
                if (mDisplayedWells != null && !mDisplayedWells.SequenceEqual(value))
                {
                    mDisplayedWells.Clear();
                    foreach (var item in value)
                        mDisplayedWells.Add(item);
                    OnDisplayedWellsModified();
                    OnPropertyChanged("DisplayedWells");
                }
            }
        }

        /// <summary>
        /// Makes every well in the current collection a displayed well, then recomputes visibility
        /// and borders; it is used after builds that change the plate dimensions.
        /// </summary>
        private void ResetDisplayedWells()
        {
            if (mDisplayedWells != null)
            {
                mDisplayedWells.Clear();
                if (PlateControlData != null)
                {
                    foreach (var well in PlateControlData)
                    {
                        mDisplayedWells.Add(mPlateSize.GetWell(well.RowNumber, well.ColumnNumber));
                    }
                }

                OnDisplayedWellsModified();
            }
        }

        /// <summary>
        /// Recomputes visibility and borders for every well. Borders depend on which neighbours are
        /// displayed, so changing one well's membership can change the left edge of the well to its
        /// right and the top edge of the well below it.
        /// </summary>
        private void OnDisplayedWellsModified()
        {
            if (mPlateControlData == null)
                return;

            foreach (var well in mPlateControlData)
            {
                SetVisibilityForWell(well);
                well.WellBorderThickness = GetWellBorderThickness(well.RowNumber, well.ColumnNumber);
            }
        }

        /// <summary>
        /// A well that is not displayed is also deselected, so hidden wells drop out of
        /// SelectedWells and SelectedWellsIndices.
        /// </summary>
        private void SetVisibilityForWell(WellControlViewModel wellControlVm)
        {
            if (mDisplayedWells != null && mDisplayedWells.Contains(mPlateSize.GetWell(wellControlVm.RowNumber, wellControlVm.ColumnNumber)))
            {
                wellControlVm.IsVisible = true;
            }
            else
            {
                wellControlVm.IsVisible = false;
                wellControlVm.IsSelected = false;
            }
        }
        #endregion
        #region DisplayAlternateLabels

        /// <summary>
        /// GetHeaderFontSize reads this flag: with alternate labels on, a 1536-well plate uses
        /// header size 12 instead of 8.7.
        /// </summary>
        public bool DisplayAlternateLabels
        {
            get { return mDisplayAlternateLabels; }
            set
            {
                mDisplayAlternateLabels = value;
                OnPropertyChanged("DisplayAlternateLabels");
            }
        }

        #endregion

        #region Selection

        /// <summary>
        /// Gets the collection of selected wells. This property is read-only.
        /// </summary>
        public IEnumerable<WellControlViewModel> SelectedWells
        {
            get
            {
                // A deferred query that is re-evaluated on every enumeration, so it reflects the
                // current IsSelected values; each Count() below walks all the wells.
                return PlateControlData != null
                    ? PlateControlData.Where(well => well.IsSelected)
                    : new List<WellControlViewModel>();
            }
        }

        public bool IsAnyWellSelected
        {
            get { return SelectedWells.Count() > 0; }
        }

        public bool IsAllWellsSelected
        {
            // Compares against the plate's well count, so it is false after Dispose unless the
            // plate has no wells.
            get { return SelectedWells.Count() == mPlateSize.NumberOfWells; }
        }

        public RowColumnCollection SelectedWellsIndices
        {
            get
            {
                // A new collection is built on every read, in the order of the well collection.
                var result = new RowColumnCollection();
                foreach (var well in SelectedWells)
                {
                    result.Add(mPlateSize.GetWell(well.RowNumber, well.ColumnNumber) as RowColumn);
                }
                return result;
            }
        }

        /// <summary>
        /// Sets IsSelected on every well, hidden ones included; this does nothing after Dispose.
        /// </summary>
        public void SelectDeselectAllWells(bool isSelected)
        {
            if (mPlateControlData == null)
                return;

            foreach (var well in mPlateControlData)
            {
                well.IsSelected = isSelected;
            }
        }

        public void SetSelectedWell(int rowNumber, int columnNumber, bool isSelected)
        {
            // A row or column outside the plate throws from ElementAt; after Dispose the call does
            // nothing.
            var well = GetWellData(rowNumber, columnNumber);
            if (well != null)
                well.IsSelected = isSelected;
        }

        public bool IsWellSelected(int rowNumber, int columnNumber)
        {
            var well = GetWellData(rowNumber, columnNumber);
            // False after Dispose as well as for an unselected well.
            return (well != null && well.IsSelected);
        }

        public void RaiseSelectionCompletedEvent()
        {
            // Sends this view model as the sender with null EventArgs; RaiseSelectionChangedEvent
            // does the same.
            mSelectionCompletedEvent(this, null);
        }

        public void RaiseSelectionChangedEvent()
        {
            mSelectionChangedEvent(this, null);
        }

        #endregion

        #region Masking

        /// <summary>
        /// Masks or unmasks every well, hidden ones included; this does nothing after Dispose.
        /// </summary>
        public void MaskUnmaskAllWells(bool isMasked)
        {
            if (mPlateControlData == null)
                return;

            foreach (var well in mPlateControlData)
            {
                well.IsMasked = isMasked;
            }
        }

        public void MaskSelectedItems(bool mask)
        {
            // Only wells selected at this moment are changed; SelectedWells already copes with a
            // null collection.
            foreach (var well in SelectedWells)
            {
                well.IsMasked = mask;
            }
        }

        public void SetMaskedWell(int rowNumber, int columnNumber, bool isMasked)
        {
            var well = GetWellData(rowNumber, columnNumber);
            if (well != null)
                well.IsMasked = isMasked;
        }

        public bool IsWellMasked(int rowNumber, int columnNumber)
        {
            var well = GetWellData(rowNumber, columnNumber);
            return (well != null && well.IsMasked);
        }

        /// <summary>
        /// True when no well is selected, because then no selected well is unmasked. With B1
        /// selected and masked and B2 selected and unmasked, the result is false. After Dispose the
        /// result is false.
        /// </summary>
        public bool IsAllSelectedWellsMasked()
        {
            if (mPlateControlData != null)
            {
                var isAnyUnmasked = mPlateControlData.Where(well => well.IsSelected).Any(well => !well.IsMasked);
                return !isAnyUnmasked;
            }
            return false;
        }
        #endregion
 
        #region Group Assignment
        /// <summary>
        /// Assigns the identified wells to the specified group.
        /// </summary>
        /// <param name="group"> The group to assign.</param>
        /// <param name="wellsAsRowColumn"> Which a collection of wells to do the assignment to.</param>
        public void AssignGroup(PlateControlGroup group, RowColumnCollection wellsAsRowColumn)
        {
            // A null group is ignored rather than clearing anything; ResetAllGroups removes
            // assignments.
            if (group == null)
                return;

            if (wellsAsRowColumn != null)
            {
                foreach (var item in wellsAsRowColumn)
                {
                    // GetWellVM indexes the collection directly, so a row or column outside the
                    // plate throws; null comes back only after Dispose.
                    var well = GetWellVM(item.RowIndex, item.ColumnIndex);
                    if (well != null)
                        well.Group = group;
                }
            }
        }

        /// <summary>
        /// Assigns the identified wells to the specified group.
        /// </summary>
        /// <param name="group"> The group to assign.</param>
        /// <param name="wells"> Which a collection of wells to do the assignment to.</param>
        public void AssignGroup(PlateControlGroup group, IEnumerable<WellControlViewModel> wells)
        {
            // Assigns the group to the given view models directly, without checking that they
            // belong to this plate.
            if (group == null)
                return;

            if (wells != null)
            {
                foreach (var well in wells)
                {
                    well.Group = group;
                }
            }
        }

        /// <summary>
        /// Reset the assign group back to "none"
        /// </summary>
        public void ResetAllGroups()
        {
            // Sets every well's Group to null, meaning no group.
            if (PlateControlData != null && PlateControlData.Any())
            {
                foreach (var well in PlateControlData)
                {
                    well.Group = null;
                }
            }
        }
        #endregion

        #region Disposal methods

        /// <summary>
        /// Must be called to release the instance from the static timer event. Afterwards the well
        /// collection and displayed list are null, so most methods return early and DisplayedWells
        /// assignments are ignored, while size-based properties such as NumRows still work.
        /// </summary>
        public void Dispose()
        {
            UnsubscribeGuiUpdateTimer(RefreshHandler);
            if (mPlateControlData != null)
            {
                foreach (var well in mPlateControlData)
                {
                    // Wells are disposed before the collection is cleared and released.
                    well.Dispose();
                }

                mPlateControlData.Clear();
            }

            mPlateControlData = null;

            if (mDisplayedWells != null)
                mDisplayedWells.Clear();

            mDisplayedWells = null;
        }

        /// <summary>
        /// Calls Clear on each well but keeps the wells themselves and the displayed list.
        /// </summary>
        public void Clear()
        {
            if (mPlateControlData == null)
                return;

            foreach (var well in mPlateControlData)
            {
                well.Clear();
            }
        }
        #endregion

        #region Other things
        private string GetFileNameOfDisplayedImage()
        {
            return string.Empty;
        }

        /// <summary>
        /// Gets the well view model from this plate viewmodel.
        /// </summary>
        /// <param name="row">The row index. </param>
        /// <param name="col">The column index.</param>
        /// <returns>The view model if found.  Otherwise, null.</returns>
        public WellControlViewModel GetWellVM(int row, int col)
        {
            if (mPlateControlData == null)
                return null;

            // Uses the same row-major index as GetWellData; a row or column outside the plate
            // makes the indexer throw ArgumentOutOfRangeException.
            return mPlateControlData[row*NumColumns + col];
        }

        private int GetMaximumRowsVisible()
        {
            // Only a 1536-well plate built with isCompletePlateVisible true gets 32 rows; every
            // other case gets 16.
            return mPlateSize.NumberOfWells == 1536 && mIsCompletePlateVisible ? 32 : 16;
        }

        private int GetMaximumColumnsVisible()
        {
            // Same rule as for rows: 48 columns only for a complete 1536-well plate, otherwise 24.
            return mPlateSize.NumberOfWells == 1536 && mIsCompletePlateVisible ? 48 : 24;
        }

        private double GetHeaderFontSize()
        {
            // 8.7 only for a 1536-well plate without alternate labels; otherwise 12.
            return !DisplayAlternateLabels && mPlateSize.NumberOfWells == 1536 ? 8.7 : 12;
        }

        private double GetLabelFontSize(FontWeight fontWeight)
        {
            // The first value is for normal weight and the second for any other weight, so 96
            // wells give 10 normal and 11 bold. From 384 wells up, the bold size (8.4) is smaller
            // than the normal one (9.2). Counts not listed that are below 384 fall back to 10.
            switch (mPlateSize.NumberOfWells)
            {
                case 6:
                    return fontWeight == FontWeights.Normal ? 16 : 18;
                case 12:
                    return fontWeight == FontWeights.Normal ? 16 : 18;
                case 24:
                    return fontWeight == FontWeights.Normal ? 14 : 16;
                case 48:
                    return fontWeight == FontWeights.Normal ? 12 : 14;
                case 96:
                    return fontWeight == FontWeights.Normal ? 10 : 11;
                case 384:
                    return fontWeight == FontWeights.Normal ? 9.2 : 8.4;
                default:
                    return mPlateSize.NumberOfWells > 384 ? (fontWeight == FontWeights.Normal ? 9.2 : 8.4) : 10;
            }
        }
        #endregion
    }
}

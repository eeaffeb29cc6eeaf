/*
 * Keeps the display state of a plate: one view model per well, stored in row-major order, so a
 * well's index is row × columns + column. Changing the size or well type rebuilds that collection
 * through CreatePlateData. Visibility and border thickness are then worked out again from the
 * displayed-wells list. A static one-second dispatcher timer, shared by all instances, calls each
 * instance's RefreshHandler to refresh every well until Dispose unsubscribes it. Selection,
 * masking and grouping are flags on each well, set through row and column lookups. SetSizeAndType
 * and SetWellType copy the old per-well state across by index when the well count stays the same.
 */
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.PluginsFrameworkManager;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace GALRARIX.PlateControl.ViewModel
{
    /// <summary>
    /// Members take 0 to 6 in order, and Image and Manual are pinned at 7 and 8. A member added
    /// before Tips would push Tips to 7, which is Image's value.
    /// </summary>
    public enum WellTypes
    {
        Base,
        TextWell,
        GraphWell,
        ColorRampWell,
        CircularWell,
        Membrane,
        Tips,
        // Names the LMB plug-in (075) uses.
        Image = 7,
        Manual = 8
    };

    /// <summary>
    /// Raises OnPropertyChanged by hand for derived values such as NumRows and VisibleRows, since
    /// those have no setters of their own.
    /// </summary>
    public class PlateControlViewModel : NotifyPropertyChanged
    {
        #region Public Members

        /// <summary>
        /// Both events start as an empty delegate, so the Raise methods can invoke them with no
        /// subscriber attached.
        /// </summary>
        public EventHandler mSelectionChangedEvent = delegate { };
        public EventHandler mSelectionCompletedEvent = delegate { };

        #endregion Public Members

        #region Private Members
        private ObservableCollection<WellControlViewModel> mPlateControlData = new ObservableCollection<WellControlViewModel>();
        /// <summary>
        /// The default 8 by 12 size, which stays in place when a null size is passed to the
        /// constructor.
        /// </summary>
        private PlateSize mPlateSize = new PlateSize(8, 12);
        /// <summary>
        /// Only the three-argument constructor sets this. The parameterless constructor leaves it
        /// false, which caps VisibleRows and VisibleColumns at 16 and 24 even for a 1536-well
        /// plate.
        /// </summary>
        private readonly bool mIsCompletePlateVisible;
        /// <summary>
        /// The same collection instance is cleared and refilled rather than replaced until Dispose.
        /// CreatePlateData, GetWellBorderThickness and SetVisibilityForWell all read it.
        /// </summary>
        private Collection<RowColumnBase> mDisplayedWells = new Collection<RowColumnBase>();
        /// <summary>
        /// One timer serves the whole type. It is created in the static constructor through
        /// DispatcherTimer's parameterless constructor, so its ticks run on the dispatcher of the
        /// thread that first uses the class.
        /// </summary>
        private static readonly DispatcherTimer mGUIUpdate;
        private bool mDisplayAlternateLabels = false;
        private System.Windows.Thickness mThickness;
        private WellTypes mWellType = WellTypes.TextWell;


        /// <summary>
        /// A static multicast event that gathers each live instance's RefreshHandler. A subscribed
        /// instance stays reachable from it until UnsubscribeGuiUpdateTimer removes the handler.
        /// </summary>
        private static event EventHandler mGuiUpdateEvent;

        #endregion Private Members

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PlateControlViewModel class with defaults for 96 well and visible well displayed
        /// </summary>
        public PlateControlViewModel()
        {
            // Uses the field defaults: an 8 by 12 plate of text wells, with the complete-plate
            // flag left false.
            InitializePlateControl();
        }

        /// <summary>
        /// Initializes a new instance of the PlateControlViewModel class
        /// </summary>
        /// <param name="plateSize">Size of the plate</param>
        /// <param name="wellType">Type of wells</param>
        /// <param name="isCompletePlateVisible">Whether the complete plate should be visible</param>
        public PlateControlViewModel(PlateSize plateSize, WellTypes wellType, bool isCompletePlateVisible = true)
        {
            if (plateSize != null)
            {
                this.mPlateSize = plateSize;
            }

            this.mWellType = wellType;
            this.mIsCompletePlateVisible = isCompletePlateVisible;

            InitializePlateControl();
        }

        /// <summary>
        /// The order matters. CreatePlateData reads mDisplayedWells while it is still empty, so
        /// every new well starts hidden. ResetDisplayedWells then marks every well as displayed and
        /// works out visibility and borders again.
        /// </summary>
        private void InitializePlateControl()
        {
            // From here on the instance is refreshed once a second. Dispose is the call that
            // unsubscribes it.
            SubscribeToGuiUpdateTimer(RefreshHandler);
            InitializePlateData();
            ResetDisplayedWells();

            IsExtendedSelection = false;
        }
        #endregion Constructors

        #region Static Constructor

        static PlateControlViewModel()
        {
            mGUIUpdate = new DispatcherTimer();
            mGUIUpdate.Interval = new TimeSpan(0, 0, 1);
            // The timer starts before any instance exists, and GuiUpdateEvent ignores ticks that
            // have no subscriber.
            mGUIUpdate.Start();
            mGUIUpdate.Tick += GuiUpdateEvent;
        }
        /// <summary>
        /// Stopping the timer before the handlers and starting it again afterwards restarts the
        /// one-second interval. The next tick therefore comes a full second after the handlers
        /// return, however long they run.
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
        /// The handler is called on every tick until it is removed. A handler added twice is called
        /// twice per tick.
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
        /// Calls Refresh on every well once per tick. After Dispose the collection is null and this
        /// does nothing.
        /// </summary>
        protected void RefreshHandler(object sender, EventArgs e)
        {
            if (mPlateControlData != null)
            {
                IEnumerator<WellControlViewModel> vmEnumerator = mPlateControlData.GetEnumerator();
                while (vmEnumerator.MoveNext())
                {
                    vmEnumerator.Current.Refresh();
                }
            }
        }

        #endregion  Static Constructor

        #region PlateControlData

        #region Variables

        /// <summary>
        /// The setter compares by reference and keeps the value only as an ObservableCollection. A
        /// value of any other collection type leaves the field null, which the null checks
        /// elsewhere treat as having no wells. OnPlateControlDataChanged runs before the change
        /// notification.
        /// </summary>
        public IEnumerable<WellControlViewModel> PlateControlData
        {
            get => mPlateControlData;

            set
            {
                if (mPlateControlData != value)
                {
                    var oldValue = mPlateControlData;
                    mPlateControlData = value as ObservableCollection<WellControlViewModel>;
                    OnPlateControlDataChanged(oldValue, value);
                    OnPropertyChanged(nameof(PlateControlData));
                }
            }
        }

        #endregion Variables

        #region Initialization

        /// <summary>
        /// A hook for derived classes that receives the previous and new collections. It is empty
        /// here.
        /// </summary>
        protected virtual void OnPlateControlDataChanged(IEnumerable<WellControlViewModel> oldPlateControlData, IEnumerable<WellControlViewModel> newPlateControlData)
        {
        }

        #endregion Initialization

        #endregion PlateControlData

        #region Display Plate Dimensions

        /// <summary>
        /// Finds a well by its row-major index: on a 12-column plate, row 1 and column 2 give 1 ×
        /// 12 + 2 = 14. Returns null only when there is no collection; an index past the end makes
        /// ElementAt throw ArgumentOutOfRangeException.
        /// </summary>
        private WellControlViewModel GetWellData(int rowNumber, int columnNumber)
        {
            if (mPlateControlData != null)
            {
                int index = (rowNumber * NumColumns) + columnNumber;
                return mPlateControlData.ElementAt(index);
            }
            return null;
        }

        #region NumRows

        /// <summary>
        /// Gets the number of rows columns for the plate control
        /// </summary>
        public int NumRows
        {
            get
            {
                return mPlateSize.Rows;
            }
        }

        /// <summary>
        /// Gets the number of Rows that can be visible
        /// </summary>
        public int VisibleRows
        {
            get
            {
                return GetMaximumRowsVisible();
            }
        }


        /// <summary>
        /// Determines if mult-selection is on/off
        /// </summary>
        public bool IsExtendedSelection { get; set; }
        #endregion NumRows

        #region HeaderFontSize

        /// <summary>
        /// Gets the font size of the column and row header labels
        /// </summary>
        public double HeaderFontSize
        {
            get
            {
                return GetHeaderFontSize();
            }
        }

        #endregion HeaderFontSize

        #region NumColumns

        /// <summary>
        /// Gets the number of columns for the plate control
        /// </summary>
        public int NumColumns
        {
            get
            {
                return mPlateSize.Columns;
            }
        }

        /// <summary>
        /// Gets the maximum number of columns that can be visble
        /// </summary>
        public int VisibleColumns
        {
            get
            {
                return GetMaximumColumnsVisible();
            }
        }

        #endregion NumColumns

        #region Border Thickness

        /// <summary>
        /// Every rebuild resets this to 1, and building membrane wells sets it to 0.
        /// </summary>
        public Thickness BorderThicknessProperty
        {
            get => mThickness;
            set
            {
                mThickness = value;
                OnPropertyChanged(nameof(BorderThicknessProperty));
            }
        }

        #endregion Border Thickness

        #region Type of Plate control

        #region Size

        /// <summary>
        /// Gets or sets and sets the size of the plate
        /// </summary>
        public PlateSize Size
        {
            get
            {
                return mPlateSize;
            }
            // When the value is null or has the same rows and columns, nothing happens, not even a
            // notification. Otherwise every well is rebuilt as a new view model, so selection,
            // masks and groups are not carried over. The displayed wells also go back to the whole
            // plate before the derived properties notify.
            set
            {
                if (OnSizeChanging(value))
                {
                    InitializePlateData();
                    ResetDisplayedWells();

                    OnPropertyChanged(nameof(HeaderFontSize));
                    OnPropertyChanged(nameof(NumRows));
                    OnPropertyChanged(nameof(NumColumns));
                    OnPropertyChanged(nameof(Size));
                    OnPropertyChanged(nameof(VisibleColumns));
                    OnPropertyChanged(nameof(VisibleRows));
                }
            }
        }

        /// <summary>
        /// Handles property change notification if size changes.
        /// </summary>
        /// <param name="inValue">new value of Size property</param>
        /// <returns>true if Size property was update; otherwise, false</returns>
        private bool OnSizeChanging(PlateSize inValue)
        {
            // Only Rows and Columns are compared, so a different PlateSize object with the same
            // dimensions counts as no change. The new size is stored here as a side effect, so a
            // caller that gets true must rebuild the wells to bring the well count into line.
            bool isPlateSizeUpdated = false;
            if (inValue != null)
            {
                if ((mPlateSize.Rows != inValue.Rows) || (mPlateSize.Columns != inValue.Columns))
                {
                    this.mPlateSize = inValue;
                    isPlateSizeUpdated = true;
                }
            }
            return isPlateSizeUpdated;
        }
        #endregion Size

        #region WellType

        /// <summary>
        /// Gets and sets the type of the well - just sets up the generic well when changed.
        /// </summary>
        public WellTypes WellType
        {
            get
            {
                return mWellType;
            }
            // Rebuilds every well as the new type but keeps the current displayed-wells list, so
            // visibility survives. Per-well state such as selection and masks is lost, whereas
            // SetWellType copies it over.
            set
            {
                if (OnWellTypeChanging(value))
                {
                    InitializePlateData();
                    OnPropertyChanged(nameof(WellType));
                }
            }
        }

        /// <summary>
        /// Handles property change notification if well type changes.
        /// </summary>
        /// <param name="newWellType">new value of WellType property</param>
        /// <returns>true if WellType property was update; otherwise, false</returns>
        private bool OnWellTypeChanging(WellTypes newWellType)
        {
            // Stores the new type as a side effect and returns true only when it differs, so
            // callers rebuild only in that case.
            bool isWellTypeUpdated = false;
            if (this.mWellType != newWellType)
            {
                this.mWellType = newWellType;
                isWellTypeUpdated = true;
            }
            return isWellTypeUpdated;
        }

        #endregion WellType

        #region Initialization

        private void InitializePlateData()
        {
            // Going through the PlateControlData setter fires the changed hook and the
            // notification for the new collection.
            PlateControlData = CreatePlateData();
        }

        /// <summary>
        /// Plugin loading is shared by all instances. The lock and the flag make it run once per
        /// process, and every membrane well reuses the factory it finds.
        /// </summary>
        private static readonly object s_pluginslock = new object();
        private static volatile bool s_initialized;
        private static volatile IPluginFactory<IExternalDataControls> s_activator = null;

        /// <summary>
        /// The lock is taken on every call, and once the flag is set later calls return at once.
        /// The first call loads plugins from assemblies whose file names match the pattern. It then
        /// keeps the first factory registered under the given name, or null if none matched.
        /// </summary>
        private static void InitializePlugins()
        {
            lock (s_pluginslock)
            {
                if (s_initialized)
                    return;

                var factory = PluginManagerFactory.OfType<IExternalDataControls>();
                factory.LoadPluginsFromAssemblyLocation(@"*SoftMaxPro.MembraneImageControlPlugin*", true);

                s_initialized = true;

                s_activator = factory.GetPlugins(@"SoftMaxPro.ExternalGridWellViewControl").FirstOrDefault();
            }
        }

        /// <summary>
        /// Each call creates a new external control from the shared factory, so each membrane well
        /// gets its own. When no plugin was found this returns null, and that null is handed to the
        /// well view model.
        /// </summary>
        private static IExternalDataControl GenerateExternalDataControl()
        {
            InitializePlugins();

            if (s_activator == null)
                return null;

            return s_activator.CreatePluginInstance().GetExternalWellContol();
        }

        /// <summary>
        /// Builds one view model per well, index 0 up to NumberOfWells − 1, and picks the class
        /// from WellType. Label visibility and the plate border are reset to shown and 1 at the
        /// start of each build. The membrane case switches them off again for each well it creates.
        /// </summary>
        private ObservableCollection<WellControlViewModel> CreatePlateData()
        {
            var data = new ObservableCollection<WellControlViewModel>();
            WellControlViewModel wellControlViewModel = null;

            AreColumnLabelsVisible = true;
            AreRowLabelsVisible = true;
            BorderThicknessProperty = new Thickness(1);

            for (int i = 0; i < mPlateSize.NumberOfWells; i++)
            {
                switch (WellType)
                {
                    case WellTypes.TextWell:
                        // Text wells take the normal-weight size for their text, 10 on a 96-well
                        // plate, while the bold well label set below gets 11.
                        wellControlViewModel = new TextWellVM(i, mPlateSize.GetWellPlate());
                        (wellControlViewModel as TextWellVM).TextWellFontSize = GetLabelFontSize(FontWeights.Normal);
                        break;
                    case WellTypes.GraphWell:
                        wellControlViewModel = new GraphWellVM(i, mPlateSize.GetWellPlate());
                        break;
                    case WellTypes.Membrane:
                        BorderThicknessProperty = new Thickness(0);
                        AreColumnLabelsVisible = false;
                        AreRowLabelsVisible = false;

                        var ChemiView = GenerateExternalDataControl();
                        wellControlViewModel = new GraphMembraneVM(i, mPlateSize.GetWellPlate(), ChemiView);
                        break;

                    case WellTypes.Base:
                        wellControlViewModel = new WellControlViewModel(i, mPlateSize.GetWellPlate());
                        break;
                    case WellTypes.CircularWell:
                        wellControlViewModel = new CircleWellVM(i, mPlateSize.GetWellPlate());
                        break;
                    case WellTypes.ColorRampWell:
                        wellControlViewModel = new WellPointsVM(i, mPlateSize.GetWellPlate());
                        break;
                    case WellTypes.Tips:
                        wellControlViewModel = new TipsWellVM(i, mPlateSize.GetWellPlate());
                        break;
                }

                // Every well label is bold, so the bold value from GetLabelFontSize applies: 11
                // for 96 wells and 8.4 for 384.
                wellControlViewModel.LabelFontWeight = FontWeights.Bold;
                wellControlViewModel.LabelFontSize = GetLabelFontSize(wellControlViewModel.LabelFontWeight);

                // The well's position is checked against the displayed wells. While that list is
                // empty, as it is during construction, the well is created hidden.
                RowColumn rowColumn = GetRowColumn(i);
                if (mDisplayedWells != null)
                {
                    wellControlViewModel.IsVisible = mDisplayedWells.Contains(rowColumn);
                }
                wellControlViewModel.WellBorderThickness = GetWellBorderThickness(wellControlViewModel.RowNumber, wellControlViewModel.ColumnNumber);
                data.Add(wellControlViewModel);
            }
            return data;
        }

        /// <summary>
        /// These are zero-based checks: on a 12-column plate, column 11 is the last one.
        /// </summary>
        bool IsLastColumn(int columnNumber) => columnNumber == NumColumns - 1;
        bool IsLastRow(int rowNumber) => rowNumber == NumRows - 1;

        /// <summary>
        /// Determines the proper Thickness of the border of the well.
        /// </summary>
        /// <param name="rowNumber">The row number.</param>
        /// <param name="columnNumber">The column number.</param>
        private Thickness GetWellBorderThickness(int rowNumber, int columnNumber)
        {
            // Each shared edge is drawn once. A well draws its right and bottom edges unless it
            // sits on the last column or row, and it draws its left or top edge only when the
            // neighbour on that side is hidden. On an 8 by 12 plate with every well shown, well
            // (0,0) gets left 0, top 0, right 1 and bottom 1, and well (7,11) gets 0 on every
            // side. If well (2,3) is hidden, well (2,4) also gets left 1.
            IWellPlate plate = mPlateSize.GetWellPlate();

            // Each of these starting values is replaced on the lines below.
            Thickness thickness = new Thickness(1d, 1d, 1d, 1d);
            thickness.Left = (mDisplayedWells != null && columnNumber > 0 && !mDisplayedWells.Contains(plate.GetWell(rowNumber, columnNumber - 1))) ? 1d : 0d;
            thickness.Top = (mDisplayedWells != null && rowNumber > 0 && !mDisplayedWells.Contains(plate.GetWell(rowNumber - 1, columnNumber))) ? 1 : 0;
            thickness.Bottom = IsLastRow(rowNumber) ? 0 : 1;
            thickness.Right = IsLastColumn(columnNumber) ? 0 : 1;

            return thickness;
        }

        /// <summary>
        /// Turns the zero-based column into a one-based label with invariant digits: 0 gives "1"
        /// and 11 gives "12".
        /// </summary>
        public static string GetColumnLabel(int columnNumber)
        {
            return (columnNumber + 1).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Rows 0 to 25 give A to Z. From row 26 on, the label is A followed by the letter for
        /// rowNumber mod 26: 26 gives AA, 31 gives AF and 51 gives AZ.
        /// </summary>
        public static string GetRowLabel(int rowNumber)
        {
            if (rowNumber < 26)
            {
                return ((char)('A' + rowNumber)).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                return "A" + Convert.ToChar('A' + rowNumber % 26);
            }
        }

        /// <summary>
        /// Joins the row label and the column label: row 1 and column 2 give B3.
        /// </summary>
        public static string GetWellName(int rowNumber, int columnNumber)
        {
            return GetRowLabel(rowNumber) + GetColumnLabel(columnNumber);
        }
        /// <summary>
        /// Writes the index after the letter A with invariant digits, so 5 gives A5. Rows and
        /// columns play no part here.
        /// </summary>
        public static string GetWellName(int index)
        {
            return string.Format(CultureInfo.InvariantCulture, "A{0}", index);
        }

        #endregion Initialization

        #region Interactions

        /// <summary>
        /// Passes the displayed image's file name to Process.Start. The three listed exception
        /// types are written to trace output and swallowed; any other exception propagates.
        /// </summary>
        public void StartLinkedTifProgram()
        {
            try
            {
                System.Diagnostics.Process.Start(GetFileNameOfDisplayedImage());
            }
            catch (System.IO.FileNotFoundException exception)
            {
                System.Diagnostics.Trace.WriteLine(exception.Message);
            }
            catch (InvalidOperationException exception)
            {
                System.Diagnostics.Trace.WriteLine(exception.Message);
            }
            catch (System.ComponentModel.Win32Exception exception)
            {
                System.Diagnostics.Trace.WriteLine(exception.Message);
            }
        }

        /// <summary>
        /// The old collection is captured before either change so its per-well state can be copied
        /// back. Both checks run first, so one rebuild covers both the type and the size. State is
        /// copied only when the size is unchanged, because CopyFrom pairs wells by index and needs
        /// equal counts. A size change resets the displayed wells to the whole plate instead.
        /// </summary>
        public void SetSizeAndType(PlateSize plateSize, WellTypes newWellType)
        {
            IEnumerable<WellControlViewModel> oldPlateControlData = mPlateControlData;
            bool isWellTypeUpdated = OnWellTypeChanging(newWellType);
            bool isPlateSizeUpdated = OnSizeChanging(plateSize);

            if (isPlateSizeUpdated || isWellTypeUpdated)
            {
                InitializePlateData();
            }
            if (!isPlateSizeUpdated)
            {
                CopyFrom(oldPlateControlData);
            }
            if (isPlateSizeUpdated)
            {
                ResetDisplayedWells();
                OnPropertyChanged(nameof(HeaderFontSize));
                OnPropertyChanged(nameof(NumRows));
                OnPropertyChanged(nameof(NumColumns));
                OnPropertyChanged(nameof(Size));
                OnPropertyChanged(nameof(VisibleColumns));
                OnPropertyChanged(nameof(VisibleRows));
            }
            if (isWellTypeUpdated)
            {
                OnPropertyChanged(nameof(WellType));
            }
        }

        /// <summary>
        /// The plate size stays the same here, so the old and new collections hold the same number
        /// of wells and CopyFrom can pair them by index. The rebuild reads the current
        /// displayed-wells list, so visibility is kept too.
        /// </summary>
        public void SetWellType(WellTypes newWellType)
        {
            IEnumerable<WellControlViewModel> oldPlateControlData = mPlateControlData;
            bool isWellTypeUpdated = OnWellTypeChanging(newWellType);

            if (isWellTypeUpdated)
            {
                InitializePlateData();
            }
            CopyFrom(oldPlateControlData);

            if (isWellTypeUpdated)
            {
                OnPropertyChanged(nameof(WellType));
            }
        }

        /// <summary>
        /// Loops over the new collection's count, and each new well copies from the old well at the
        /// same index. Does nothing if either collection is null.
        /// </summary>
        private void CopyFrom(IEnumerable<WellControlViewModel> oldPlateControlData)
        {
            if (oldPlateControlData != null && mPlateControlData != null)
            {
                for (int i = 0; i < mPlateControlData.Count(); i++)
                {
                    mPlateControlData.ElementAt(i).CopyFrom(oldPlateControlData.ElementAt(i));
                }
            }
        }

        /// <summary>
        /// Maps a row-major index to the plate's well. The as cast gives null when that well is not
        /// a RowColumn.
        /// </summary>
        public RowColumn GetRowColumn(int dataIndex)
        {
            return mPlateSize.GetWell(dataIndex) as RowColumn;
        }

        #endregion Interactions

        /// <summary>
        /// Gets/sets the visibiity of the column labels
        /// </summary>
        public Visibility DisplayColumnLabels
        {
            get;
            set;
        }
        private bool _AreColumnLabelsVisible;
        /// <summary>
        /// The setter runs the hook and notifies on every set, even when the value has not changed.
        /// </summary>
        public bool AreColumnLabelsVisible
        {
            get
            {
                return _AreColumnLabelsVisible;
            }
            set
            {
                bool oldAreColumnLabelsVisible = _AreColumnLabelsVisible;
                bool newAreColumnLabelsVisible = value;
                _AreColumnLabelsVisible = value;
                OnAreColumnLabelsVisibleChanged(oldAreColumnLabelsVisible, newAreColumnLabelsVisible);
                OnPropertyChanged(nameof(AreColumnLabelsVisible));
            }
        }
        /// <summary>
        /// True maps to Visible and false to Collapsed, so hidden labels take no layout space.
        /// DisplayColumnLabels has no notifying setter, so its notification is raised here.
        /// </summary>
        protected virtual void OnAreColumnLabelsVisibleChanged(bool oldAreColumnLabelsVisible, bool newAreColumnLabelsVisible)
        {
            DisplayColumnLabels = newAreColumnLabelsVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            OnPropertyChanged(nameof(DisplayColumnLabels));
        }

        /// <summary>
        /// Gets/sets the visibiity of the row labels
        /// </summary>
        public Visibility DisplayRowLabels
        {
            get;
            set;
        }
        private bool _AreRowLabelsVisible;
        /// <summary>
        /// Works like AreColumnLabelsVisible: it notifies on every set and its hook mirrors the
        /// value into DisplayRowLabels.
        /// </summary>
        public bool AreRowLabelsVisible
        {
            get
            {
                return _AreRowLabelsVisible;
            }
            set
            {
                bool oldAreRowLabelsVisible = _AreRowLabelsVisible;
                bool newAreRowLabelsVisible = value;
                _AreRowLabelsVisible = value;
                OnAreRowLabelsVisibleChanged(oldAreRowLabelsVisible, newAreRowLabelsVisible);
                OnPropertyChanged(nameof(AreRowLabelsVisible));
            }
        }
        protected virtual void OnAreRowLabelsVisibleChanged(bool oldAreRowLabelsVisible, bool newAreRowLabelsVisible)
        {
            DisplayRowLabels = newAreRowLabelsVisible ? Visibility.Visible : Visibility.Collapsed;
            OnPropertyChanged(nameof(DisplayRowLabels));
        }

        /// <summary>
        /// Gets/sets the visibiity of the group labels
        /// </summary>
        private bool mIsGroupLabelVisible;
        /// <summary>
        /// Notifies on every set. The change hook is empty here and left for derived classes.
        /// </summary>
        public bool IsGroupLabelVisible
        {
            get
            {
                return mIsGroupLabelVisible;
            }
            set
            {
                bool oldIsGroupLabelVisible = mIsGroupLabelVisible;
                bool newIsGroupLabelVisible = value;
                mIsGroupLabelVisible = value;
                OnIsGroupLabelVisibleChanged(oldIsGroupLabelVisible, newIsGroupLabelVisible);
                OnPropertyChanged(nameof(IsGroupLabelVisible));
            }
        }
        protected virtual void OnIsGroupLabelVisibleChanged(bool oldIsGroupLabelVisible, bool newIsGroupLabelVisible) { }

        #endregion Type of Plate control

        #endregion Display Plate Dimensions

        #region Displayed Wells

        /// <summary>
        /// The setter copies the items into the existing collection rather than replacing it. It
        /// does nothing when the new sequence holds equal items in the same order; the same wells
        /// in another order still count as a change. The value must not be null, because
        /// SequenceEqual throws on it. After Dispose the field is null and every set is ignored.
        /// </summary>
        public IList<RowColumnBase> DisplayedWells
        {
            get { return mDisplayedWells; }
            set
            {
                if (mDisplayedWells != null && !mDisplayedWells.SequenceEqual(value))
                {
                    mDisplayedWells.Clear();

                    foreach (var item in value)
                    {
                        mDisplayedWells.Add(item);
                    }

                    OnDisplayedWellsModified();
                    OnPropertyChanged(nameof(DisplayedWells));
                }
            }
        }

        /// <summary>
        /// Marks every well in the current data as displayed, then works out visibility and borders
        /// again. With no data, the list is left empty.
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
        /// Every well is worked out again, not just the changed ones, because a well's left and top
        /// borders depend on whether its neighbours are displayed.
        /// </summary>
        private void OnDisplayedWellsModified()
        {
            if (PlateControlData == null)
            {
                return;
            }
            foreach (WellControlViewModel well in PlateControlData)
            {
                SetVisibilityForWell(well);
                well.WellBorderThickness = GetWellBorderThickness(well.RowNumber, well.ColumnNumber);
            }
        }
        /// <summary>
        /// Hiding a well also clears its selection, so at that moment it drops out of
        /// SelectedWells.
        /// </summary>
        private void SetVisibilityForWell(WellControlViewModel wellControlVm)
        {
            if (mDisplayedWells != null && mDisplayedWells.Contains(mPlateSize.GetWell(wellControlVm.RowNumber, wellControlVm.ColumnNumber)))
            {
                wellControlVm.IsVisible = true;
                return;
            }
            wellControlVm.IsVisible = false;
            wellControlVm.IsSelected = false;
        }
        #endregion Displayed Wells

        #region Label Display

        /// <summary>
        /// GetHeaderFontSize reads this: turning it on gives 12-point headers even on a 1536-well
        /// plate.
        /// </summary>
        public bool DisplayAlternateLabels
        {
            get
            {
                return mDisplayAlternateLabels;
            }
            set
            {
                mDisplayAlternateLabels = value;
                OnPropertyChanged(nameof(DisplayAlternateLabels));
            }
        }

        #endregion Label Display

        #region Selection

        /// <summary>
        /// Returns a deferred query, so each enumeration reads the current IsSelected flags again.
        /// IsAnyWellSelected and IsAllWellsSelected each run it afresh.
        /// </summary>
        public IEnumerable<WellControlViewModel> SelectedWells
        {
            get
            {
                if (PlateControlData != null)
                    return from well in PlateControlData where well.IsSelected select well;
                return new List<WellControlViewModel>();
            }
        }

        public bool IsAnyWellSelected
        {
            get
            {
                return SelectedWells.Count() > 0;
            }
        }

        /// <summary>
        /// Compares the selected count with the plate's total well count. With no data the count is
        /// 0, so this is true only for a plate of zero wells.
        /// </summary>
        public bool IsAllWellsSelected
        {
            get
            {
                return SelectedWells.Count() == mPlateSize.NumberOfWells;
            }
        }

        /// <summary>
        /// Builds a new collection on every read, holding one plate well for each selected view
        /// model, in data order.
        /// </summary>
        public RowColumnCollection SelectedWellsIndices
        {
            get
            {
                var selectedWellIndices = new RowColumnCollection();
                foreach (var well in SelectedWells)
                {
                    selectedWellIndices.Add(mPlateSize.GetWell(well.RowNumber, well.ColumnNumber) as RowColumn);
                }
                return selectedWellIndices;
            }
        }

        /// <summary>
        /// Sets the flag on every well, hidden ones included.
        /// </summary>
        public void SelectDeselectAllWells(bool isSelected)
        {
            if (mPlateControlData == null)
            {
                return;
            }
            foreach (WellControlViewModel well in mPlateControlData)
            {
                well.IsSelected = isSelected;
            }
        }

        /// <summary>
        /// A row or column out of range makes GetWellData throw rather than being ignored. Only
        /// missing data makes this a no-op.
        /// </summary>
        public void SetSelectedWell(int rowNumber, int columnNumber, bool isSelected)
        {
            WellControlViewModel _wellVM = GetWellData(rowNumber, columnNumber);
            if (_wellVM != null)
            {
                _wellVM.IsSelected = isSelected;
            }
        }

        public bool IsWellSelected(int rowNumber, int columnNumber)
        {
            WellControlViewModel _wellVM = GetWellData(rowNumber, columnNumber);
            return _wellVM != null && _wellVM.IsSelected;
        }

        /// <summary>
        /// A plate selection has been completed and PlateControlViewModel is informing its parent.
        /// Typical new selection would be the wells from a row click.
        /// </summary>
        public void RaiseSelectionCompletedEvent()
        {
            // Handlers receive null event arguments and only the sender.
            mSelectionCompletedEvent(this, null);
        }

        /// <summary>
        /// A plate selection has been completed and PlateControlViewModel is informing its parent
        /// </summary>
        public void RaiseSelectionChangedEvent()
        {
            mSelectionChangedEvent(this, null);
        }
        #endregion Selection

        #region Masked Wells

        /// <summary>
        /// Sets the flag on every well, hidden ones included. After Dispose this does nothing.
        /// </summary>
        public void MaskUnmaskAllWells(bool isMasked)
        {
            if (mPlateControlData == null)
                return;
            foreach (WellControlViewModel well in mPlateControlData)
            {
                well.IsMasked = isMasked;
            }
        }

        /// <summary>
        /// Changes only the wells that are selected now, whether or not they are displayed.
        /// </summary>
        public void MaskSelectedItems(bool mask)
        {
            foreach (WellControlViewModel well in SelectedWells)
                well.IsMasked = mask;
        }

        public void SetMaskedWell(int rowNumber, int columnNumber, bool isMasked)
        {
            WellControlViewModel _wellVM = GetWellData(rowNumber, columnNumber);
            if (_wellVM != null)
            {
                _wellVM.IsMasked = isMasked;
            }
        }

        public bool IsWellMasked(int rowNumber, int columnNumber)
        {
            WellControlViewModel _wellVM = GetWellData(rowNumber, columnNumber);
            return _wellVM != null && _wellVM.IsMasked;
        }

        /// <summary>
        /// Returns true when no well is selected, since then no selected well fails the check.
        /// Returns false when there is no data.
        /// </summary>
        public bool IsAllSelectedWellsMasked()
        {
            if (mPlateControlData != null)
            {
                foreach (WellControlViewModel well in mPlateControlData)
                {
                    if (well.IsSelected && !well.IsMasked)
                        return false;
                }
                return true;
            }
            return false;
        }

        #endregion Masked Wells
        #region Grouped Wells
        /// <summary>
        /// A null group makes this a no-op, so it cannot clear groups; ResetAllGroups does that.
        /// Wells are found through GetWellVM, so an out-of-range position throws from the
        /// collection indexer.
        /// </summary>
        public void AssignGroup(PlateControlGroup group, RowColumnCollection wellsAsRowColumn)
        {
            if (group == null)
            {
                return;
            }
            if (wellsAsRowColumn != null)
            {
                foreach (RowColumnBase wellAsRowColumn in wellsAsRowColumn)
                {
                    WellControlViewModel wellControlViewModel = GetWellVM(wellAsRowColumn.RowIndex, wellAsRowColumn.ColumnIndex);
                    if (wellControlViewModel != null)
                    {
                        wellControlViewModel.Group = group;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the group on the given view models directly, whether or not they belong to this
        /// plate's collection.
        /// </summary>
        public void AssignGroup(PlateControlGroup group, IEnumerable<WellControlViewModel> wells)
        {
            if (group == null)
            {
                return;
            }
            if (wells != null)
            {
                foreach (WellControlViewModel well in wells)
                {
                    well.Group = group;
                }
            }
        }
        public void ResetAllGroups()
        {
            if (PlateControlData != null && PlateControlData.Any())
            {
                foreach (WellControlViewModel wellControlVm in PlateControlData)
                {
                    wellControlVm.Group = null;
                }
            }
        }
        #endregion Grouped Wells
        #region Disposing and Clearing 
        /// <summary>
        /// Disposes this object plus each of its associated objects
        /// </summary>
        public void Dispose()
        {
            // Unsubscribing first stops the shared timer from refreshing wells that are about to
            // be disposed. Afterwards both collections are null, so the null-checked methods do
            // nothing and SelectedWells is empty.
            UnsubscribeGuiUpdateTimer(RefreshHandler);

            if (mPlateControlData != null)
            {
                foreach (var well in mPlateControlData)
                {
                    well.Dispose();
                }
                mPlateControlData.Clear();
            }
            mPlateControlData = null;
            if (mDisplayedWells != null)
            {
                mDisplayedWells.Clear();
            }
            mDisplayedWells = null;
        }

        /// <summary>
        /// Clears all values on each well
        /// </summary>
        public void Clear()
        {
            if (mPlateControlData == null)
            {
                return;
            }
            foreach (var well in mPlateControlData)
            {
                // The collection and the displayed-wells list stay as they are; each well's own
                // Clear decides what it resets.
                well.Clear();
            }
        }

        #endregion Disposing and Clearing

        #region Well Type Views

        private string GetFileNameOfDisplayedImage()
        {
            return string.Empty;
        }

        #endregion Well Type Views

        #region Private Helper Methods

        /// <summary>
        /// Uses the same row-major index as GetWellData, but through the indexer: row 2 and column
        /// 3 on 12 columns give 27. An out-of-range index throws.
        /// </summary>
        public WellControlViewModel GetWellVM(int row, int col)
        {
            if (mPlateControlData == null)
            {
                return null;
            }
            return mPlateControlData[(row * NumColumns) + col];
        }

        /// <summary>
        /// Only a 1536-well plate shown in full gets 32 rows, and 48 columns below, since 32 × 48 =
        /// 1536. Every other case is capped at 16 by 24, which is 384 wells.
        /// </summary>
        private int GetMaximumRowsVisible()
        {
            if (mPlateSize.NumberOfWells == 1536 && mIsCompletePlateVisible)
            {
                return 32;
            }
            return 16;
        }

        private int GetMaximumColumnsVisible()
        {
            if (mPlateSize.NumberOfWells == 1536 && mIsCompletePlateVisible)
            {
                return 48;
            }
            return 24;
        }

        /// <summary>
        /// Gets the font size to use for column and row labels
        /// </summary>
        /// <returns>The font size to use for column and row labels</returns>
        private double GetHeaderFontSize()
        {
            // Headers are smaller only for 1536-well plates with standard labels. Alternate labels
            // or any other plate size give 12.
            if (!DisplayAlternateLabels && mPlateSize.NumberOfWells == 1536)
            {
                return 8.7;
            }
            return 12;
        }

        /// <summary>
        /// Gets the controls's label font size from defaults based on well plate size
        /// </summary>
        /// <param name="fontWeight">fontWeight to use in base on whether neighbor Wells are selected</param>
        private double GetLabelFontSize(FontWeight fontWeight)
        {
            // Looks up the label size by well count; the first value is for normal weight and the
            // second for bold. From 384 wells upward, bold is the smaller of the two (8.4 against
            // 9.2). A count not listed and below 384, such as 8, gives 10 for either weight.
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
                    if (mPlateSize.NumberOfWells > 384)
                    {
                        return fontWeight == FontWeights.Normal ? 9.2 : 8.4;
                    }
                    return 10;
            }
        }
        #endregion Private Helper Methods
    }
}

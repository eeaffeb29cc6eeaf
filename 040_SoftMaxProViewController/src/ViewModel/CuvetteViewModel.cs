namespace SoftMaxPro.ViewController.ViewModel
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using GALRARIX.CommonComponents.PlateUtility;
    using GALRARIX.PlateControl.ViewModel;
    using GALRARIX.PlateControl.WellControls.ViewModel;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

    /// <summary>
    /// Model definitions for Cuvette Set display
    /// </summary>
    public class CuvetteViewModel : NotifyPropertyChanged
    {
        private readonly CuvetteInfo _info;
        private Visibility mPointsReadInfoVisibility;
        private Visibility mRefPointsReadInfoVisibility;
        private string mRefTimestamp;
        private bool mIsSelected;
        private bool mIsMasked;
        private int mHeightOfCuvette;
        private static IWellPlate _wellPlate;
        private IWell _well;
        private WellControlViewModel mRefWellVM;
        private bool mIsRefRead;
        private System.Windows.Media.Color mBackgroundColor;
        private System.Windows.Media.SolidColorBrush mBackground;
        private WellTypes mWellType = WellTypes.TextWell;
        private WellTypes mRefWellType = WellTypes.TextWell;
        private int mId;

        /// <summary>
        /// Initializes a new instance of the <see cref="CuvetteViewModel" /> class.
        /// </summary>
        /// <param name="wellType">The well type.</param>
        /// <param name="refWellType">The reference well type.</param>
        /// <param name="cuvetteId">The cuvette id.</param>
        public CuvetteViewModel(WellTypes wellType, WellTypes refWellType, int cuvetteId)
        {
            _info = new CuvetteInfo();

            // The plate is shared by every instance and built once, by the first cuvette
            // constructed; later cuvettes reuse it.
            if (_wellPlate == null)
            {
                // Twelve by eight gives positions for cuvette ids in that plate's range; the id is
                // looked up in it below, so the well name comes from the plate.
                _wellPlate = WellHelper.GetWellPlate(12, 8);
            }

            mId = cuvetteId;
            // The well must be set before the well view models are built, because both are
            // constructed around it.
            _well = _wellPlate.GetWell(mId);

            CuvetteLegendData = new LegendData();

            // Initialize this data
            InitializeWell();
            // Both view models must exist before the reset calls below, since ResetWellData sets
            // IsMasked, which writes through to WellVM and RefWellVM.
            InitializeRefWell();
            // The reset runs here so the timestamps start as the no-data text and the points-read
            // text and visibility are in a known collapsed state.
            ResetWellData();
            ResetRefWellData();

            // Special case for selections
            WellType = wellType;
            // The setters rebuild a view model only when the type differs from the field, which
            // starts as TextWell; a TextWell argument keeps the one made above.
            RefWellType = refWellType;

            // initialize colors
            BackgroundColor = System.Windows.Media.Colors.White;

            // Special case
            OnPropertyChanged("Name");
        }

        #region Properties

        /// <summary>
        /// Gets the ID.
        /// </summary>
        /// <value>
        /// The ID.
        /// </value>
        public int ID
        {
            // Index of this cuvette in the shared plate; Name and RowColumn are both looked up
            // from it.
            get
            {
                return mId;
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get
            {
                // Comes from the shared plate well, so it never changes after construction and has
                // no setter to raise a change.
                return _well.WellName();
            }
        }

        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        /// <value>
        /// The time stamp.
        /// </value>
        public string DataTimestamp
        {
            get
            {
                return _info.DataTimeStamp;
            }

            set
            {
                _info.DataTimeStamp = value;
                OnPropertyChanged("DataTimestamp");
            }
        }

        /// <summary>
        /// Gets or sets the height of cuvette.
        /// </summary>
        /// <value>
        /// The height of cuvette.
        /// </value>
        public int HeightOfCuvette
        {
            get
            {
                return mHeightOfCuvette;
            }

            set
            {
                mHeightOfCuvette = value;
                OnPropertyChanged("HeightOfCuvette");
            }
        }

        /// <summary>
        /// Gets or sets the points read information.
        /// </summary>
        /// <value>
        /// The points read information.
        /// </value>
        public string PointsReadInfo
        {
            get
            {
                return _info.PointReadInfo;
            }

            set
            {
                // Stored on the CuvetteInfo rather than a field, alongside the timestamp and
                // sample name.
                _info.PointReadInfo = value;
                OnPropertyChanged("PointsReadInfo");

                // Special binding case
                PointsReadInfoVisibility = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets or sets the points reference read information.
        /// </summary>
        /// <value>
        /// The points read information.
        /// </value>
        public string RefPointsReadInfo
        {
            get
            {
                return _info.RefPointsReadInfo;
            }

            set
            {
                _info.RefPointsReadInfo = value;
                OnPropertyChanged("RefPointsReadInfo");

                // Special binding case
                RefPointsReadInfoVisibility = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets or sets the points read information visibility.
        /// </summary>
        /// <value>
        /// The points read information visibility.
        /// </value>
        public Visibility PointsReadInfoVisibility
        {
            get
            {
                return mPointsReadInfoVisibility;
            }

            set
            {
                mPointsReadInfoVisibility = value;
                OnPropertyChanged("PointsReadInfoVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the points reference read information visibility.
        /// </summary>
        /// <value>
        /// The points read information visibility.
        /// </value>
        public Visibility RefPointsReadInfoVisibility
        {
            get
            {
                return mRefPointsReadInfoVisibility;
            }

            set
            {
                mRefPointsReadInfoVisibility = value;
                OnPropertyChanged("RefPointsReadInfoVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the reference time stamp.
        /// </summary>
        /// <value>
        /// The reference time stamp.
        /// </value>
        public string RefTimestamp
        {
            get
            {
                return mRefTimestamp;
            }

            set
            {
                // Kept in its own field, not in CuvetteInfo like the data timestamp.
                mRefTimestamp = value;
                OnPropertyChanged("RefTimestamp");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [reset others].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [reset others]; otherwise, <c>false</c>.
        /// </value>
        public bool ResetOthers { get; set; }

        /// <summary>
        /// Gets the well vm.
        /// </summary>
        /// <value>
        /// The well vm.
        /// </value>
        public WellControlViewModel WellVM
        {
            get;
            // Only InitializeWell replaces it, and it raises no change, so a binding sees a new
            // instance only through the WellType notification.
            private set;
        }

        /// <summary>
        /// Gets the ref well vm.
        /// </summary>
        /// <value>
        /// The ref well vm.
        /// </value>
        public WellControlViewModel RefWellVM
        {
            get
            {
                return mRefWellVM;
            }

            private set
            {
                mRefWellVM = value;
            }
        }

        /// <summary>
        /// Gets the last data set index.  Necessary for the interpolation process
        /// </summary>
        /// <value>
        /// The last data set index.
        /// </value>
        public int DataSetIndex
        {
            get
            {
                // Special synchronization - ensure this is called before reading the well data (binding will be taken care of automatically)
                return IsRefRead ? ((GraphWellVM)RefWellVM).PointIndex : ((GraphWellVM)WellVM).PointIndex;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is reference read.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is reference read; otherwise, <c>false</c>.
        /// </value>
        public bool IsRefRead
        {
            get
            {
                return mIsRefRead;
            }

            set
            {
                mIsRefRead = value;
                OnPropertyChanged("IsRefRead");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected
        {
            get
            {
                return mIsSelected;
            }

            set
            {
                // Notification fires only on a real change, but the value is always pushed to both
                // well view models so they resync even when unchanged.
                if (value != mIsSelected)
                {
                    mIsSelected = value;
                    OnPropertyChanged("IsSelected");
                }

                // Both view models must be non-null here; the constructor creates them before
                // anything sets this.
                WellVM.IsSelected = mIsSelected;
                RefWellVM.IsSelected = mIsSelected;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is masked.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is masked; otherwise, <c>false</c>.
        /// </value>
        public bool IsMasked
        {
            get
            {
                return mIsMasked;
            }

            set
            {
                // Same pattern as IsSelected: notify on change, always push to both wells.
                if (value != mIsMasked)
                {
                    mIsMasked = value;
                    OnPropertyChanged("IsMasked");
                }

                WellVM.IsMasked = mIsMasked;
                RefWellVM.IsMasked = mIsMasked;
            }
        }

        /// <summary>
        /// Gets or sets the type of the well.
        /// </summary>
        /// <value>
        /// The type of the well.
        /// </value>
        public WellTypes WellType
        {
            get
            {
                return mWellType;
            }

            set
            {
                // fix if the well type needs to be changed
                if (value != mWellType)
                {
                    mWellType = value;
                    // Rebuilt before the change notification so bound views pick up the new
                    // instance.
                    InitializeWell();
                    OnPropertyChanged("WellType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the reference well.
        /// </summary>
        /// <value>
        /// The type of the reference well.
        /// </value>
        public WellTypes RefWellType
        {
            get
            {
                return mRefWellType;
            }

            set
            {
                // fix if the well type needs to be changed
                if (value != mRefWellType)
                {
                    mRefWellType = value;
                    InitializeRefWell();
                    OnPropertyChanged("RefWellType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the sample.
        /// </summary>
        /// <value>
        /// The name of the sample.
        /// </value>
        public string SampleName
        {
            get
            {
                return _info.SampleName;
            }

            set
            {
                _info.SampleName = value;
                OnPropertyChanged("SampleName");
            }
        }

        /// <summary>
        /// Gets or sets the color of the background.
        /// </summary>
        /// <value>
        /// The color of the background.
        /// </value>
        public System.Windows.Media.Color BackgroundColor
        {
            get
            {
                return mBackgroundColor;
            }

            set
            {
                mBackgroundColor = value;
                // A new brush is made on each set so the Background binding is notified; this
                // property raises no change itself.
                Background = new System.Windows.Media.SolidColorBrush(mBackgroundColor);
            }
        }

        /// <summary>
        /// Gets or sets the background.
        /// </summary>
        /// <value>
        /// The background.
        /// </value>
        public System.Windows.Media.SolidColorBrush Background
        {
            get
            {
                return mBackground;
            }

            set
            {
                mBackground = value;
                OnPropertyChanged("Background");
            }
        }

        public LegendData CuvetteLegendData { get; set; }

        /// <summary>
        /// Gets the row column data
        /// </summary>
        public RowColumn RowColumn
        {
            get
            {
                // Looked up fresh from the shared plate by ID on each read; the result is null if
                // the well is not a RowColumn.
                return _wellPlate.GetWell(ID) as RowColumn;
            }
        }

        #endregion

        /// <summary>
        /// Copies the reference information.
        /// </summary>
        /// <param name="refViewModel">The reference view model.</param>
        public void CopyRefInfo(CuvetteViewModel refViewModel)
        {
            if (refViewModel != null)
            {
                // Only the reference timestamp is copied, not the reference points-read text.
                RefTimestamp = refViewModel.RefTimestamp;

                // Special processing for graph display
                if (mRefWellType == WellTypes.GraphWell && refViewModel.RefWellType == WellTypes.GraphWell)
                {
                    // Copy over the ranges
                    GraphWellVM graphVM = (GraphWellVM)refViewModel.RefWellVM;
                    ((GraphWellVM)RefWellVM).SetDataRange(graphVM.XMin, graphVM.XMax, graphVM.YMin, graphVM.YMax);
                }
            }
        }

        /// <summary>
        /// Resets the well data.
        /// </summary>
        public void ResetWellData()
        {
            DataTimestamp = Properties.Resources.CuvetteNoData;
            PointsReadInfo = string.Empty;
            PointsReadInfoVisibility = Visibility.Collapsed;
            // Masking is cleared by both resets, so resetting either side unmasks the whole
            // cuvette.
            IsMasked = false;
        }

        /// <summary>
        /// Resets the reference well data.
        /// </summary>
        public void ResetRefWellData()
        {
            RefTimestamp = Properties.Resources.CuvetteNoRefRead;
            RefPointsReadInfo = string.Empty;
            RefPointsReadInfoVisibility = Visibility.Collapsed;
            IsMasked = false;
        }

        /// <summary>
        /// This method notifies the view model that a new selection has been made in the view.  This selection
        /// event needs to be set here to allow for modification to the boolean based upon plate type
        /// </summary>
        /// <param name="resetOtherCuvettes">if set to <c>true</c> [reset other cuvettes].</param>
        /// <param name="selectCuvette">if set to <c>true</c> [select cuvette].</param>
        public void SetCuvetteSelection(bool resetOtherCuvettes, bool selectCuvette)
        {
            // Stored before IsSelected so listeners reacting to the selection change can read it.
            ResetOthers = resetOtherCuvettes;
            IsSelected = selectCuvette;
        }

        /// <summary>
        /// Sets the reference data.
        /// </summary>
        /// <param name="valueListString">The value list string.</param>
        public void SetRefData(string valueListString)
        {
            ((TextWellVM)RefWellVM).Data = valueListString;
            // Raised for a name with no property here, as a signal that reference text data has
            // arrived.
            OnPropertyChanged("RefDataReady");
        }

        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="valueList">The value list.</param>
        /// <param name="dataSetIndex">Index of the data set.</param>
        public void SetData(Collection<Point> valueList, int dataSetIndex)
        {
            // This call has a unique processing path that supports adding data points on a read
            ((GraphWellVM)WellVM).AddPointToTraces(valueList, dataSetIndex);
        }

        /// <summary>
        /// Sets the reference data.
        /// </summary>
        /// <param name="valueList">The value list.</param>
        /// <param name="dataSetIndex">Index of the data set.</param>
        public void SetRefData(Collection<Point> valueList, int dataSetIndex)
        {
            // This call has a unique processing path that supports adding data points on a read
            ((GraphWellVM)RefWellVM).AddPointToTraces(valueList, dataSetIndex);
        }

        /// <summary>
        /// Updates whichever side is being read, chosen by IsRefRead, with the current time and
        /// progress.
        /// </summary>
        public void UpdateReadLegend(int expectedDataSets)
        {
            if (IsRefRead)
            {
                RefTimestamp = CuvetteViewModel.GetTimestamp();
                RefPointsReadInfo = GetPointsReadInfo(expectedDataSets);
            }
            else
            {
                DataTimestamp = CuvetteViewModel.GetTimestamp();
                PointsReadInfo = GetPointsReadInfo(expectedDataSets);
            }
        }

        #region Private utility methods

        private static string GetTimestamp()
        {
            // Use the current culture and the current local short strings
            string timestamp = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
            return timestamp;
        }

        private string GetPointsReadInfo(int expectedDataSets)
        {
            // Display a valid count of read points if needed
            string pointsRead = string.Empty;

            // Checks the type of the side being read, matching the view model DataSetIndex uses.
            if ((IsRefRead ? mRefWellType : mWellType) == WellTypes.GraphWell)
            {
                // Adjust cycle number for display
                int cycle = DataSetIndex + 1;

                // Only display this if the read was not complete
                if (cycle < expectedDataSets)
                {
                    pointsRead = string.Format(System.Globalization.CultureInfo.CurrentCulture, ResourceHelper.GetString("PointReadInfo"), cycle, expectedDataSets);
                }
            }

            return pointsRead;
        }
        private void InitializeWell()
        {
            // Any WellTypes value other than these two leaves the previous view model in place.
            switch (mWellType)
            {
                case WellTypes.TextWell:
                    WellVM = new TextWellVM(_well);
                    break;
                case WellTypes.GraphWell:
                    WellVM = new GraphWellVM(_well);
                    break;
            }
        }

        private void InitializeRefWell()
        {
            switch (mRefWellType)
            {
                case WellTypes.TextWell:
                    RefWellVM = new TextWellVM(_well);
                    break;
                case WellTypes.GraphWell:
                    RefWellVM = new GraphWellVM(_well);
                    break;
            }
        }
        #endregion
    }
}

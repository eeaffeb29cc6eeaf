using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl;
using GALRARIX.PlateControl.ViewModel;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.PlateMapModel;
using GALRARIX.PlateMap.Properties;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Utilities;
using DocumentModelInterface;

namespace GALRARIX.PlateMap.ViewModel
{
    /// <summary>
    /// View model used for all types of template ( Plate or Cuvette).
    /// </summary>
    public class TemplatePlateViewModel : NotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Signature of OnTemplateUpdateEventHandler, raised with no arguments after every full
        /// refresh of the well text and groups.
        /// </summary>
        public delegate void TemplateUpdatedEventHandler();

        /// <summary>
        /// Event triggered when the template is updated
        /// </summary>
        public event TemplateUpdatedEventHandler OnTemplateUpdateEventHandler;

        /// <summary>
        /// Indexed [row][column] and rebuilt by InitializePlateData on every UpdateTemplate;
        /// PushDataToPlateControlVM reads one of the two arrays straight into the wells, so both
        /// must match the plate size before a push.
        /// </summary>
        private string[][] mSampleNameArray;
        private string[][] mSampleDescriptionsArray;

        private EventHandler<SelectedWellEventArgs> mWellSelectionChangedEvent;

        private readonly bool mIsViewModelForTemplateEditor;

        private readonly PlateControlViewModel mPlateControlViewModel;

        private bool mIsSampleNameSelected;

        /// <summary>
        /// Gets a value indicating whether the sample name is selected; otherwise, false.
        /// </summary>
        /// <value>  <c>true</c> if the sample name is selected; otherwise, <c>false</c>.</value>
        public bool IsSampleNameSelected
        {
            get
            {
                return mIsSampleNameSelected;
            }

            set
            {
                if (mIsSampleNameSelected != value)
                {
                    mIsSampleNameSelected = value;
                    // The wells are refreshed before the change notice so bound views see the new
                    // text when they react.
                    PushDataToPlateControlVM();
                    OnPropertyChanged("IsSampleNameSelected");
                }
            }
        }

        private bool mIsDescriptorSelected;

        /// <summary>
        /// Gets a value indicating whether the descriptor is selected; otherwise, false.
        /// </summary>
        /// <value>  <c>true</c> if the descriptor is selected; otherwise, <c>false</c>.</value>
        public bool IsDescriptorSelected
        {
            get
            {
                return mIsDescriptorSelected;
            }
            set
            {
                if (mIsDescriptorSelected != value)
                {
                    mIsDescriptorSelected = value;
                    PushDataToPlateControlVM();
                    OnPropertyChanged("IsDescriptorSelected");
                }
            }
        }

        private bool mIsAnySelectedWellAssignToPlateBlank;

        private bool mIsAnySelectedWellAssignToSample;

        private bool mIsCtrlShiftPressed;

        private BackgroundWorker mBackgroundWorker;

        /// <summary>
        /// Once SetTemplate has run, UpdateTemplate always takes the synchronous path, whatever the
        /// assigned well count.
        /// </summary>
        private bool setTemplete = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplatePlateViewModel" /> class.
        /// </summary>
        /// <param name="templatePlate">The template plate.</param>
        /// <param name="isViewModelForTemplateEditor">if set to <c>true</c> View model is for Template editor and <c>false</c> otherwise .</param>
        public TemplatePlateViewModel(TemplatePlate templatePlate, bool isViewModelForTemplateEditor)
        {
            this.TemplatePlate = templatePlate;

            // Text wells with group labels shown; the plate size is taken from the template, so
            // SetTemplate must resize this view model whenever the template changes.
            mPlateControlViewModel = new PlateControlViewModel(new PlateSize(templatePlate.NumberOfRows, templatePlate.NumberOfColumns), WellTypes.TextWell, true)
            { IsGroupLabelVisible = true };

            // Selection changes from the plate control are forwarded as SelectedWellEventArgs to
            // the subscribers added through SubscribeWellSelectionChangedEvent.
            mPlateControlViewModel.mSelectionCompletedEvent += OnWellSelectionChanged;
            mPlateControlViewModel.DisplayedWells = this.TemplatePlate.ReadWells;

            // Font and padding are set once here for every cell that exists at construction time.
            InitializePlateControlViewModel();
            mIsViewModelForTemplateEditor = isViewModelForTemplateEditor;
            // Sample names are shown by default. The backing field is set directly so no push
            // happens before the data arrays exist.
            mIsSampleNameSelected = true;
            // Only the template editor refreshes itself when assignments change, so other views
            // keep the state they had at construction until UpdateTemplate or SetTemplate is
            // called.
            if (mIsViewModelForTemplateEditor)
            {
                this.TemplatePlate.AssignmentsModified += this.mTemplatePlate_AssignmentsModified;
            }

            // Builds the arrays and groups. Without this call a push would index null arrays.
            UpdateTemplate();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the template plate.
        /// </summary>
        /// <value>The template plate.</value>
        public TemplatePlate TemplatePlate { get; private set; }

        /// <summary>
        /// Gets the type of the template.
        /// </summary>
        /// <value>The type of the template.</value>
        public TemplateType TemplateType
        {
            get { return this.TemplatePlate.TemplateType; }
        }

        /// <summary>
        /// Gets a value indicating whether any wells are selected; otherwise, false.
        /// </summary>
        /// <value>  <c>true</c> if any wells are selected; otherwise, <c>false</c>.</value>
        public bool IsAnyWellsSelected
        {
            get { return SelectedWells != null && SelectedWells.Count > 0; }
        }

        /// <summary>
        /// Gets the plate blanks.
        /// </summary>
        /// <value>The plate blanks.</value>
        public RowColumnCollection PlateBlanks
        {
            get { return this.TemplatePlate.PlateBlanks; }
        }

        /// <summary>
        /// Gets the plate samples.
        /// </summary>
        /// <value>The plate samples.</value>
        public Dictionary<Sample, RowColumnCollection> PlateSamples
        {
            get { return this.TemplatePlate.PlateSamples; }
        }

        /// <summary>
        /// Gets a value indicating whether any assigned wells are selected; otherwise, false.
        /// </summary>
        /// <value> <c>true</c> if any assigned wells are selected; otherwise, <c>false</c>.</value>
        public bool IsAnyAssignedWellsSelected
        {
            // Each selected well is cast to RowColumn, so the selection must hold only RowColumn
            // items or this throws.
            get
            {
                // Check if selected wells contains a blank or sample.
                foreach (RowColumnBase wellTemp in SelectedWells)
                {
                    RowColumn well = (RowColumn)wellTemp;
                    if (PlateBlanks != null && PlateBlanks.Contains(well))
                    {
                        return true;
                    }

                    if (PlateSamples != null && PlateSamples.Any(plateSample => plateSample.Value.Contains(well)))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the first selected well. Returns null if no well is selected.
        /// </summary>
        /// <value>The first selected well.</value>
        public RowColumnBase FirstSelectedWell
        {
            get 
            {
                // "First" is the first entry in selection order, not necessarily the top-left
                // well.
                return SelectedWells.Count > 0 ? SelectedWells[0] : null;
            }
        }

        /// <summary>
        /// Gets a value  indicating whether to indicate first selected well is a plate blank.
        /// </summary>
        /// <value> <c>true</c> if first selected well is a plate blank; otherwise, <c>false</c>.</value>
        public bool IsFirstSelectedWellABlank
        {
            get
            {
                // Unlike IsAnyAssignedWellsSelected, PlateBlanks and PlateSamples are not
                // null-checked here.
                return FirstSelectedWell != null && PlateBlanks.Contains(FirstSelectedWell);
            }
        }

        /// <summary>
        /// Gets a value indicating whether first selected well is sample.
        /// </summary>
        /// <value> <c>true</c> if first selected well is a sample; otherwise, <c>false</c>.</value>
        public bool IsFirstSelectedWellASample
        {
            get
            {
                return FirstSelectedWell != null && PlateSamples.Any(keyValuePair => keyValuePair.Value.Contains(FirstSelectedWell));
            }
        }

        /// <summary>
        /// Gets the sample on first selected well.
        /// </summary>
        /// <value> sample on first selected well else returns null.</value>
        public Sample FirstSelectedWellSample
        {
            get
            {
                if (FirstSelectedWell != null)
                {
                    foreach (KeyValuePair<Sample, RowColumnCollection> keyValuePair in PlateSamples)
                    {
                        if (keyValuePair.Value.Contains(FirstSelectedWell))
                        {
                            return keyValuePair.Key;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the number of rows selected.
        /// </summary>
        /// <value>The selected number of rows.</value>
        public int SelectedNumberOfRows
        {
            get { return CalculateSelectedRows(); }
        }

        /// <summary>
        /// Gets the number of columns selected.
        /// </summary>
        /// <value>The selected number of columns.</value>
        public int SelectedNumberOfColumns
        {
            get { return CalculateSelectedColumns(); }
        }
         
        /// <summary>
        /// Gets the selected wells.
        /// </summary>
        /// <value>The selected wells.</value>
        public RowColumnCollection SelectedWells
        {
            get { return mPlateControlViewModel.SelectedWellsIndices; }
        }

        /// <summary>
        /// Gets the plate control view model.
        /// </summary>
        /// <value>The plate control view model.</value>
        public PlateControlViewModel PlateControlViewModel
        {
            get { return mPlateControlViewModel; }
        }

        /// <summary>
        /// Gets a value indicating whether the selected wells form a contiguous block.
        /// </summary>
        /// <value> <c>true</c> if the selected wells are contiguous; otherwise, <c>false</c>.</value>
        public bool AreSelectedWellsContiguous
        {
            get { return CheckIfSelectedWellsAreContiguous(); }
        }

        #endregion

        #region IDisposable methods

        public void Dispose()
        {
            this.mPlateControlViewModel.mSelectionCompletedEvent -= OnWellSelectionChanged;
            // Removed even when the constructor never subscribed; removing a handler that was
            // never added has no effect.
            this.TemplatePlate.AssignmentsModified -= this.mTemplatePlate_AssignmentsModified;
            this.UnsubscribeWellSelectionChangedEvent(OnWellSelectionChanged);
            mPlateControlViewModel.Dispose();
        }

        #endregion

        public void SetTemplate(TemplatePlate templatePlate)
        {
            this.setTemplete = true;
            this.TemplatePlate = templatePlate;
            // The size is updated before DisplayedWells and UpdateTemplate so the well view models
            // and arrays match the new template's dimensions.
            mPlateControlViewModel.Size = new PlateSize(templatePlate.NumberOfRows, templatePlate.NumberOfColumns);
            mPlateControlViewModel.DisplayedWells = this.TemplatePlate.ReadWells;
            
            UpdateTemplate();
        }

        #region Event methods

        private void OnWellSelectionChanged(object sender, EventArgs e)
        {
            
                // Fires on every completed selection, including one that clears all wells; in that
                // case the args carry neither a blank flag nor a sample.
                RaiseWellSelectionChangedEvent();
                
            
        }

        #endregion

        #region PrivateMethods

        private void InitializePlateControlViewModel()
        {
            // Cells created later by a Size change in SetTemplate do not get this styling.
            for (int row = 0; row < mPlateControlViewModel.Size.Rows; row++)
            {
                for (int col = 0; col < mPlateControlViewModel.Size.Columns; col++)
                {
                    TextWellVM wellVM = mPlateControlViewModel.GetWellVM(row, col) as TextWellVM;
                    if (wellVM != null)
                    {
                        wellVM.TextWellFontSize = 10;
                        wellVM.TextWellPadding = 2;
                    }
                }
            }
        }

        /// <summary>
        /// Raises the well selection changed event.
        /// </summary>
        private void RaiseWellSelectionChangedEvent()
        {
            if (mWellSelectionChangedEvent != null)
            {
                SelectedWellEventArgs selectedWellEventArgs = new SelectedWellEventArgs();
                if (SelectedWells.Count > 0)
                {
                    // Only the first selected well decides the args. A blank takes precedence over
                    // a sample, and an unassigned first well leaves both unset.
                    if (IsFirstSelectedWellABlank)
                    {
                        selectedWellEventArgs.IsSelectedWellBlank = true;
                    }
                    else if (IsFirstSelectedWellASample)
                    {
                        selectedWellEventArgs.SelectedWellSample = FirstSelectedWellSample;
                    }
                }
                mWellSelectionChangedEvent.Invoke(this, selectedWellEventArgs);
            }
        }

        /// <summary>
        /// Calculates the well selected  for a row.
        /// </summary>
        /// <returns>Number of rows selected.</returns>
        private int CalculateSelectedRows()
        {
            int selectedRows = 0;
            int firstIndex;
            if (SelectedWells == null || SelectedWells.Count == 0)
            {
                return selectedRows;
            }

            firstIndex = SelectedWells[0].RowIndex;
            foreach (RowColumnBase tempWell in SelectedWells)
            {
                RowColumn well = (RowColumn)tempWell;
                if (well.RowIndex == firstIndex)
                {
                    selectedRows++;
                }
            }

            return selectedRows;
        }

        /// <summary>
        /// Calculates the well selected for a column.
        /// </summary>
        /// <returns>Number of columns selected.</returns>
        private int CalculateSelectedColumns()
        {
            int selectedColumns = 0;
            int firstIndex;
            if (SelectedWells == null || SelectedWells.Count == 0)
            {
                return selectedColumns;
            }

            firstIndex = SelectedWells[0].ColumnIndex;
            foreach (RowColumnBase tempWell in SelectedWells)
            {
                RowColumn well = (RowColumn)tempWell;
                if (well.ColumnIndex == firstIndex)
                {
                    selectedColumns++;
                }
            }

            return selectedColumns;
        }

        /// <summary>
        /// Templates assignment modified.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void mTemplatePlate_AssignmentsModified(object sender, EventArgs e)
        {
            UpdateTemplate();
        }
        public void UpdateTemplate()
        {
            // Above 384 assigned wells the rebuild runs on a worker thread unless a template was
            // set through SetTemplate. It then touches the well view models and raises
            // OnTemplateUpdateEventHandler off the UI thread, and the method returns before the
            // data is ready.
            if(GroupViewModel.AssignedWellCount > 384 && !setTemplete)
            { 
            mBackgroundWorker = new BackgroundWorker();
                try
                {
mBackgroundWorker.WorkerReportsProgress = true;

mBackgroundWorker.DoWork += (s,args) =>
{
    InitializePlateData();
    UpdatePlateBlanks();
    UpdatePlateSamples();
    PushDataToPlateControlVM();
    OnTemplateUpdated(); 

}                             ;
mBackgroundWorker.RunWorkerAsync();

                }
                finally
                {
                    // Dispose runs straight after RunWorkerAsync, while the work may still be
                    // running.
                    if (mBackgroundWorker != null) ((IDisposable)mBackgroundWorker).Dispose();
                }
            }
            else
            {
            // The order matters. The arrays are reset and the groups cleared first, then blanks
            // are written, then samples. A well present in both collections ends with the sample's
            // text and group.
            InitializePlateData();
            UpdatePlateBlanks();
            UpdatePlateSamples();
            PushDataToPlateControlVM();
            OnTemplateUpdated();

      }
        }

        /// <summary>
        /// Pushes data to PlateControlViewModel.
        /// </summary>
        private void PushDataToPlateControlVM()
        {
            // Ctrl+Shift temporarily swaps names and descriptions; see GetTargetDataType.
            string[][] data = GetTargetDataType() == TemplatePlateData.DescriptionValues ? mSampleDescriptionsArray : mSampleNameArray;
            for (int row = 0; row < mPlateControlViewModel.Size.Rows; ++row)
            {
                for (int col = 0; col < mPlateControlViewModel.Size.Columns; ++col)
                {
                    TextWellVM wellVM = mPlateControlViewModel.GetWellVM(row, col) as TextWellVM;
                    if (wellVM != null)
                    {
                        // data must have at least as many rows and columns as the plate control; a
                        // smaller template array would throw here.
                        wellVM.Data = data[row][col];
                    }
                } 
            }
        }

        /// <summary>
        /// Gets the formatted string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="format">The format.</param>
        /// <returns>Returns formatted string.</returns>
        public static string GetFormatedWellData(NumberFormatBase format, string value)
        {
            // Null and empty values are returned unchanged. Numeric text is formatted with the
            // group's number format, and any other text passes through as-is, for example "12.5"
            // formatted versus "n/a" unchanged.
            if (String.IsNullOrEmpty(value))
            {
                return value;
            }

            double doubleValue;
            if (double.TryParse(value, out doubleValue))
            {
                return NumericFormatter.Format(format, doubleValue);
            }

            return value;
        }

        /// <summary>
        /// Gets the type of the target data.
        /// </summary>
        /// <returns>Returns type of data.</returns>
        public TemplatePlateData GetTargetDataType()
        {
            // Holding Ctrl+Shift inverts the current choice. With names selected and the keys
            // held, descriptions are shown, and the reverse.
            return mIsCtrlShiftPressed ? (IsSampleNameSelected
                ? TemplatePlateData.DescriptionValues
                : TemplatePlateData.SampleNames) : (IsSampleNameSelected
                     ? TemplatePlateData.SampleNames
                     : TemplatePlateData.DescriptionValues);
        }

        /// <summary>
        /// Updates the plate samples.
        /// </summary>
        private void UpdatePlateSamples()
        {
            lock (TemplatePlate)
            {

                // Above 384 assigned wells, samples are applied only after GroupViewModel reports
                // that its background worker has completed; until then only blanks are shown.
                if (GroupViewModel.BackgroundWorkerCompleted || GroupViewModel.AssignedWellCount <=384)
                {
            foreach (KeyValuePair<Sample, RowColumnCollection> keyValuePair in PlateSamples)
            {
                if (keyValuePair.Value.Count > 0)
                {
                    // Empty sample collections get no group, but their (zero) wells are still
                    // walked below.
                    mPlateControlViewModel.AssignGroup(
                        PlateControlGroup.GetGroup(
                            keyValuePair.Key.Group.Name,
                            keyValuePair.Key.Group.Color),
                        keyValuePair.Value);
                }

                foreach (RowColumnBase wellTemp in keyValuePair.Value)
                {
                    RowColumn well = (RowColumn)wellTemp;
                    mSampleNameArray[well.RowIndex][well.ColumnIndex] = keyValuePair.Key.Name;
                    // Shows enabled description 1 and description 2, each formatted, joined by a
                    // newline only when both are enabled; an empty string when neither is enabled.
                    mSampleDescriptionsArray[well.RowIndex][well.ColumnIndex] = (keyValuePair.Key.Group.IsDescription1Enabled ? GetFormatedWellData(keyValuePair.Key.Group.Description1Format, keyValuePair.Key.Description1Value) : string.Empty)
                        + (keyValuePair.Key.Group.IsDescription1Enabled && keyValuePair.Key.Group.IsDescription2Enabled ? "\n" : string.Empty)
                        + (keyValuePair.Key.Group.IsDescription2Enabled ? GetFormatedWellData(keyValuePair.Key.Group.Description2Format, keyValuePair.Key.Description2Value) : string.Empty);

                    TextWellVM wellVM = mPlateControlViewModel.GetWellVM(well.RowIndex, well.ColumnIndex) as TextWellVM;
                    if (wellVM != null)
                    {
                        // Wells of a group blank are italicised. The style is set only on sample
                        // wells, so plate-blank wells and unassigned wells keep whatever style
                        // they had before.
                        wellVM.FontStyle = keyValuePair.Key.IsGroupBlank ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
                    }
                }
            }
            }

            }

        }

        /// <summary>
        /// Handle OnTemplateUpdated.
        /// </summary>
        private void OnTemplateUpdated()
        {
            // The delegate is copied to a local so an unsubscribe between the null check and the
            // call cannot cause a null call.
            TemplateUpdatedEventHandler handler = OnTemplateUpdateEventHandler;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Updates the selected wells with blank text.
        /// </summary>
        private void UpdatePlateBlanks()
        {
            if (PlateBlanks != null)
            {
                foreach (RowColumn well in PlateBlanks)
                {
                    // Blank wells get only name text. Their description stays null, so the
                    // description view shows nothing for them.
                    mSampleNameArray[well.RowIndex][well.ColumnIndex] = Resources.BlankTextOnPlateWell;
                }

                if (PlateBlanks.Count > 0)
                {
                    string groupName = TemplateType == TemplateType.Plate
                                ? Resources.PlateBlankTextOnBlankWellGroup
                                : Resources.CuvetteBlankTextOnBlankWellGroup;
                    mPlateControlViewModel.AssignGroup(PlateControlGroup.GetGroup(groupName, Colors.LightGray), PlateBlanks);
                }
            }
        }

        /// <summary>
        /// Initializes the plate data.
        /// </summary>
        private void InitializePlateData()
        {
            lock (TemplatePlate)
            {

            // Arrays are sized from the template, not from the plate control. The two must agree
            // for PushDataToPlateControlVM.
            mSampleNameArray = new string[TemplatePlate.NumberOfRows][];
            mSampleDescriptionsArray = new string[TemplatePlate.NumberOfRows][];
            for (int row = 0; row < TemplatePlate.NumberOfRows; row++)
            {
                mSampleNameArray[row] = new string[TemplatePlate.NumberOfColumns];
                mSampleDescriptionsArray[row] = new string[TemplatePlate.NumberOfColumns];
                for (int col = 0; col < TemplatePlate.NumberOfColumns; col++)
                {
                    // The new cells are always null here, so these branches never run and every
                    // cell starts null rather than empty.
                    if (mSampleNameArray[row][col] != null)
                    {
                        mSampleNameArray[row][col] = string.Empty;
                    }

                    if (mSampleDescriptionsArray[row][col] != null)
                    {
                        mSampleDescriptionsArray[row][col] = string.Empty;
                    }
                }
            }

            // All groups are cleared here so that blanks and samples assigned afterwards start
            // from a clean plate.
            mPlateControlViewModel.ResetAllGroups();
            }
        }

        #endregion

        #region PublicMethods

        public void SubscribeWellSelectionChangedEvent(EventHandler<SelectedWellEventArgs> handler)
        {
            mWellSelectionChangedEvent += handler;
        }

        public void UnsubscribeWellSelectionChangedEvent(EventHandler<SelectedWellEventArgs> handler)
        {
            mWellSelectionChangedEvent -= handler;
        }

        /// <summary>
        /// Function to check whether both the selected wells are belong to same group is so returns true else false.
        /// </summary>
        /// <returns>Return true if both the wells are belong to same group else false. </returns>
        public bool AreSelectedWellsAssignedToSameGroup()
        {
            // These flags are recomputed on every call, with no early exit, so every selected well
            // is checked.
            mIsAnySelectedWellAssignToPlateBlank = false;
            mIsAnySelectedWellAssignToSample = false;
            bool wellsAreAssignToSameGroup = false;
            foreach (RowColumnBase wellTemp in SelectedWells)
            {
                RowColumn well = (RowColumn)wellTemp;
                if (PlateBlanks != null && PlateBlanks.Contains(well))
                {
                    mIsAnySelectedWellAssignToPlateBlank = true;
                }

                if (PlateSamples != null)
                {
                    foreach (KeyValuePair<Sample, RowColumnCollection> plateSample in PlateSamples)
                    {
                        if (plateSample.Value.Contains(well))
                        {
                            mIsAnySelectedWellAssignToSample = true;
                        }
                    }
                }
            }

            // Returns true only when no blank is selected and at least one sample well is; an
            // empty selection returns false.
            if (!mIsAnySelectedWellAssignToPlateBlank && mIsAnySelectedWellAssignToSample)
            {
                wellsAreAssignToSameGroup = CheckGroupNameOfSelectedWells();
            }

            return wellsAreAssignToSameGroup;
        }

        public void SwitchCtrlShiftView(bool isCtrlShiftPressed)
        {
            if (mIsCtrlShiftPressed != isCtrlShiftPressed)
            {
                mIsCtrlShiftPressed = isCtrlShiftPressed;

                //Do not update the template as it handle the plate blank and test sample information
                //Just push the data to PlateControlVM
                PushDataToPlateControlVM();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Function to check name of selected wells whether they are belong to same group is true else false.
        /// </summary>
        /// <returns>Return true if both wells are belong to same group else false.</returns>
        private bool CheckGroupNameOfSelectedWells()
        {
            // Unassigned selected wells are skipped. Selecting some wells of one group plus
            // unassigned wells still counts as the same group.
            string groupName = string.Empty;
            foreach (RowColumnBase wellTemp in SelectedWells)
            {
                RowColumn well = (RowColumn)wellTemp;
                foreach (KeyValuePair<Sample, RowColumnCollection> plateSample in PlateSamples)
                {
                    if (plateSample.Value.Contains(well))
                    {
                        if (String.IsNullOrEmpty(groupName))
                        {
                            groupName = plateSample.Key.Group.Name;
                        }
                        else if (!plateSample.Key.Group.Name.Equals(groupName))
                            return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Function to check whether the selected wells are contiguous if so returns true.
        /// </summary>
        /// <returns>Returns true if both wells are contiguous else false.</returns>
        private bool CheckIfSelectedWellsAreContiguous()
        {
            // Builds the bounding box of the selection and requires every cell inside it to be
            // selected. For example, A1, A2, B1 fails because B2 is missing. An empty selection
            // returns false.
            if (SelectedWells != null && SelectedWells.Count > 0)
            {
                int minRow = SelectedWells[0].RowIndex, minCol = SelectedWells[0].ColumnIndex;
                int maxRow = SelectedWells[0].RowIndex, maxCol = SelectedWells[0].ColumnIndex;

                // This cast to RowColumn throws if the selection holds any other RowColumnBase
                // type.
                foreach (RowColumn well in SelectedWells)
                {
                    maxRow = Math.Max(maxRow, well.RowIndex);
                    minRow = Math.Min(minRow, well.RowIndex);
                    maxCol = Math.Max(maxCol, well.ColumnIndex);
                    minCol = Math.Min(minCol, well.ColumnIndex);
                }
                for (int tempRow = minRow; tempRow <= maxRow; tempRow++)
                {
                    for (int tempCol = minCol; tempCol <= maxCol; tempCol++)
                    {
                        RowColumn well = new RowColumn(tempRow, tempCol);
                        if (!SelectedWells.Contains(well))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// This function is to check whether the well is a plate blank or not.
        /// </summary>
        /// <param name="well">Well.</param>
        /// <returns>Return true if the selected well is a plate blank else returns false.</returns>
        public bool IsWellAPlateBlank(RowColumn well)
        {
            return this.TemplatePlate.PlateBlanks.Contains(well);
        }

        /// <summary>
        /// Gets the sample on well.
        /// </summary>
        /// <param name="selectedWell">The selected well.</param>
        /// <returns>Returns the selected sample.</returns>
        public Sample GetSampleOnWell(RowColumn selectedWell)
        {
            foreach (KeyValuePair<Sample, RowColumnCollection> sample in this.TemplatePlate.PlateSamples)
            {
                if (sample.Value.Contains(selectedWell))
                {
                    return sample.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the wells assigned to sample.
        /// </summary>
        /// <param name="selectedSample">The selected sample.</param>
        /// <returns>Returns row column collection.</returns>
        public RowColumnCollection GetWellsAssignedToSample(Sample selectedSample)
        {
            if (this.TemplatePlate.PlateSamples.ContainsKey(selectedSample))
            {
                // A clone is returned so callers cannot alter the template's own assignment.
                return this.TemplatePlate.PlateSamples[selectedSample].Clone() as RowColumnCollection;
            }

            return null;
        }

        #endregion
    }
}

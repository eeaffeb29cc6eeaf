namespace GALRARIX.PlateMap.ViewModel
{
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Input;
    using GALRARIX.CommonComponents.PlateUtility;
    using GALRARIX.PlateMapModel;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;

    /// <summary>
    /// AssignmentPanelViewModel
    /// </summary>
    public class AssignmentPanelViewModel : NotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Selected group view model.
        /// </summary>
        private GroupViewModel mSelectedGroupViewModel;

        /// <summary>
        /// TemplatePlateViewModel for plate control.
        /// </summary>
        protected TemplatePlateViewModel mTemplatePlateViewModel;

        /// <summary>
        /// Template plate model.
        /// </summary>
        protected TemplatePlate mTemplatePlate;

        /// <summary>
        /// Series sample view model.
        /// </summary>
        private AssignSeriesViewModel mAssignSeriesViewModel;

        /// <summary>
        /// Assign fixed sample command.
        /// </summary>
        private RelayCommand mAssignFixedSample;

        /// <summary>
        /// Assign group blank command.
        /// </summary>
        private RelayCommand mAssingGroupBlank;

        /// <summary>
        /// Assign series command.
        /// </summary>
        private RelayCommand mAssignSeries;

        /// <summary>
        /// Clear well command.
        /// </summary>
        private RelayCommand mClear;

        /// <summary>
        /// Error occurred in assignment pane.
        /// </summary>
        private bool mHasErrorInAssignmentPane;

        /// <summary>
        /// Holds a value indicating whether assignment panel is hidden or not.
        /// </summary>
        private bool mIsPanelHidden = true;

        /// <summary>
        /// User permissions for the plate layout.
        /// </summary>
        private readonly IPlateUserPermissions _permissions;

        #endregion

        /// <summary>
        /// Gets a value indicating whether is editLayout is possible.
        /// </summary>
        public bool IsEditLayoutPossible
        {
            // With no permissions object supplied, DefaultPlateUserPermissions makes this and the
            // two below always true.
            get { return _permissions.CanModifyGroupLayout; }
        }

        /// <summary>
        /// Gets a value indicating whether adding or deleting groups is possible.
        /// </summary>
        public bool IsAddDeleteGroupPossible
        {
            get { return _permissions.CanChangeGroupTableAndTemplate; }
        }

        /// <summary>
        /// Gets a value indicating whether editing group properties is possible.
        /// </summary>
        public bool IsEditGroupPossible
        {
            get { return _permissions.CanModifyGroupProperties; }
        }

        #region Public Properties

        /// <summary>
        /// Gets assign fixed samples command.
        /// </summary>
        public ICommand AssignFixedSamples
        {
            get
            {
                if (this.mAssignFixedSample == null)
                {
                    this.mAssignFixedSample = new RelayCommand(
                        (param) => { this.AssignFixedSample(); },
                        (param) => { return CanAssignFixed(); });
                }

                return this.mAssignFixedSample;
            }
        }

        /// <summary>
        /// Gets assign group blanks command.
        /// </summary>
        public ICommand AssignGroupBlanks
        {
            get
            {
                if (this.mAssingGroupBlank == null)
                {
                    this.mAssingGroupBlank = new RelayCommand(
                        (param) => { this.AssignGroupBlank(); },
                        (param) => { return this.SelectedGroupViewModel != null && mTemplatePlateViewModel.IsAnyWellsSelected && IsEditLayoutPossible && IsEditGroupPossible; });
                }

                return this.mAssingGroupBlank;
            }
        }   

        /// <summary>
        /// Gets assign series to wells command.
        /// </summary>
        public ICommand AssignSeriesToWells
        {
            get
            {
                if (this.mAssignSeries == null)
                {
                    this.mAssignSeries = new RelayCommand(
                        (param) => { this.AssignSeriesToWell(); },
                        (param) => { return CanAssignSeries(); });
                }

                return this.mAssignSeries;
            }
        }

        /// <summary>
        /// Gets clear wells commands.
        /// </summary>
        public ICommand ClearWells
        {
            get
            {
                if (this.mClear == null)
                {
                    this.mClear = new RelayCommand(
                        (param) => { this.ClearAssignment(); },
                        (param) => { return mTemplatePlateViewModel.IsAnyAssignedWellsSelected && IsEditLayoutPossible; });
                }

                return this.mClear;
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the AssignmentPanelViewModel class.
        /// </summary>
        /// <param name="templatePlateViewModel">The templateplate view model.</param>
        /// <param name="templatePlate">The templateplate.</param>
        public AssignmentPanelViewModel(TemplatePlateViewModel templatePlateViewModel, TemplatePlate templatePlate, IPlateUserPermissions permissions = null)
        {
            this.mTemplatePlateViewModel = templatePlateViewModel;
            this.mTemplatePlate = templatePlate;
            // A null permissions argument falls back to a set that allows all edits and reports no
            // current user.
            _permissions = permissions ?? new DefaultPlateUserPermissions();
        }

        /// <summary>
        /// Gets name of assignment panel title.
        /// </summary>
        public string Title
        {
            get
            {
                if (this.SelectedGroupViewModel == null || this.IsPanelHidden)
                {
                    return string.Empty;
                }
                else
                {
                    return this.SelectedGroupViewModel.Name;
                }
            }
        }

        /// <summary>
        /// Gets the header color of the assignment panel, using the same color of the corresponding group.
        /// </summary>
        public string GroupColor
        {
            get
            {
                // Title is empty both when no group is selected and when the panel is hidden, so
                // the group's brush is only read when a group exists.
                if (string.IsNullOrEmpty(this.Title))
                {
                    return Colors.Transparent.ToString();
                }

                return this.SelectedGroupViewModel.ColorBrush.Color.ToString();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether assignment panel is hidden or not.
        /// </summary>
        public bool IsPanelHidden
        {
            get
            {
                return this.mIsPanelHidden;
            }

            set
            {
                this.mIsPanelHidden = value;
                this.OnPropertyChanged("IsPanelHidden");
                this.OnPropertyChanged("IsAssignSeriesVisible");
                this.OnPropertyChanged("Title");
                this.OnPropertyChanged("GroupColor");
            }
        }

        /// <summary>
        /// Gets or sets the selected group view model.
        /// </summary>
        public GroupViewModel SelectedGroupViewModel
        {
            get 
            { 
               return this.mSelectedGroupViewModel; 
            }

            set
            {
                // Selecting any group, even null, shows the panel; the field is set directly, so
                // the IsPanelHidden setter's notifications for Title and GroupColor run below
                // instead, after the new group is stored.
                this.mIsPanelHidden = false;
                this.OnPropertyChanged("IsPanelHidden");
                this.mSelectedGroupViewModel = value;
                this.OnPropertyChanged("SelectedGroupViewModel");
                this.OnPropertyChanged("IsAssignSeriesVisible");
                this.OnPropertyChanged("Title");
                this.OnPropertyChanged("GroupColor");
                // Pushes the new group's sample state onto the current selection; does nothing
                // when the value is null.
                this.SetSample();
            }
        }

        /// <summary>
        /// Gets a value indicating whether all required information is populated for Sample assignment and replicate assignment.
        /// </summary>
        public bool IsAssignValid
        {
            get
            {
                                
                // A hidden panel never blocks commands through this check.
                if (this.IsPanelHidden)
                {
                    return true;
                }
                
                // Sample text that is null, empty or only whitespace makes assignment invalid;
                // so does a shown panel with no group selected.
                if (this.SelectedGroupViewModel == null || string.IsNullOrEmpty(this.SelectedGroupViewModel.SampleText) || string.IsNullOrEmpty(this.SelectedGroupViewModel.SampleText.Trim()))
                {
                    return false;
                }
                
                
                return true;
            }
        }

        /// <summary>
        /// Gets or sets a value to determine whether some error occurred. 
        /// </summary>
        public bool HasErrorInAssignmentPane
        {
            get
            {
                return this.mHasErrorInAssignmentPane;
            }

            set
            {
                this.mHasErrorInAssignmentPane = value;
                this.OnPropertyChanged("HasErrorInAssignmentPane");
            }
        }

        /// <summary>
        /// Gets a value indicating whether is assign series visible.
        /// </summary>
        public bool IsAssignSeriesVisible
        {
            get
            {
                return !this.IsPanelHidden;
            }
        }

        /// <summary>
        /// When group view model changed, this methd is called to set TemplatePlateViewModel's color and sample text.
        /// </summary>
        public virtual void SetSample()
        {
            if (this.SelectedGroupViewModel != null)
            {
                this.SelectedGroupViewModel.SetSample(this.mTemplatePlate.PlateSamples, mTemplatePlateViewModel.SelectedWells);
            }
        }

        /// <summary>
        /// Assign sample whether selected wells or not...
        /// </summary>
        public void AssignPlateBlank()
        {
            // Each assignment first clears the selected wells, so a new assignment replaces rather
            // than merges with earlier ones.
            ClearSelectedWells();
            this.mTemplatePlate.AssignPlateBlanks(mTemplatePlateViewModel.SelectedWells);
            SetSample();
        }

        /// <summary>
        /// This method will do fixed sample assignment for selected wells.
        /// </summary>
        public void AssignFixedSample()
        {
            // The command already checks this permission; this guard also covers direct calls.
            if (!IsEditLayoutPossible)
            {
                return;
            }
            
            ClearSelectedWells();
            
            this.SelectedGroupViewModel.AssignFixedSample(mTemplatePlate, mTemplatePlateViewModel.SelectedWells);
            SetSample();
        }

        /// <summary>
        /// This method will do Group Blank assignment for selected wells.
        /// </summary>
        public void AssignGroupBlank()
        {
            ClearSelectedWells();
            
            // Unlike the other assignments, no SetSample follows here.
            this.SelectedGroupViewModel.AssignGroupBlank(mTemplatePlate, mTemplatePlateViewModel.SelectedWells);
        }

        /// <summary>
        /// Creates the view model used for assigning a series.
        /// </summary>
        /// <returns>The serial assign</returns>
        public AssignSeriesViewModel AssignSeries()
        {
            // Rows are passed as the X value and columns as Y, so X counts along rows of the
            // selection.
            this.mAssignSeriesViewModel = new AssignSeriesViewModel(mTemplatePlateViewModel.SelectedNumberOfRows, mTemplatePlateViewModel.SelectedNumberOfColumns);
            // Must be set before SetSelectedGroupViewModel, whose direction change rebuilds the
            // image using this size.
            this.mAssignSeriesViewModel.PlateSize = this.mTemplatePlateViewModel.PlateControlViewModel.Size.Rows * this.mTemplatePlateViewModel.PlateControlViewModel.Size.Columns;
            this.mAssignSeriesViewModel.SetSelectedGroupViewModel(SelectedGroupViewModel);

            return this.mAssignSeriesViewModel;
        }

        /// <summary>
        /// This method will pop AssignSeries dialog and assign series for selected wells after assign series dialog pressed with ok.
        /// </summary>
        public void AssignSeriesToWell()
        {
            AssignSeriesViewModel assignSeriesViewModel = this.AssignSeries();
            AssignSeries assignSeries = new AssignSeries(assignSeriesViewModel);
            // The wells are only changed when the dialog returns true; cancel or close just
            // refreshes the sample state.
            bool? dialogResult = assignSeries.ShowDialog();

            if (dialogResult.HasValue && dialogResult.Value)
            {
                this.AssignSeriesOk(assignSeriesViewModel);
            }
            else
            {
                SetSample();
            }

            // Dispose is skipped if the dialog or the assignment throws.
            assignSeries.Dispose();
        }

        /// <summary>
        /// This method assigns the series after the assign series dialog was confirmed with ok.
        /// </summary>
        /// <param name="assignSeriesViewModel">Assign series view model</param>
        public void AssignSeriesOk(AssignSeriesViewModel assignSeriesViewModel)
        {
            ClearSelectedWells();
            
            
            this.SelectedGroupViewModel.AssignSeriesSample(
                this.mTemplatePlate,
                mTemplatePlateViewModel.SelectedWells,
                assignSeriesViewModel);
            SetSample();
        }

        /// <summary>
        /// Clear all assignment including group sample and group replicate.
        /// </summary>
        public void ClearAssignment()
        {
            ClearSelectedWells();
            SetSample();
        }

        /// <summary>
        /// Clear the assignment of the selected wells.
        /// </summary>
        protected virtual void ClearSelectedWells()
        {
            this.mTemplatePlate.ClearAssignment(mTemplatePlateViewModel.SelectedWells);
        }

        /// <summary>
        /// If can it do CanAssignFixed
        /// </summary>
        /// <returns>Tru if can do CanAssignFixed, otherwise false</returns>
        private bool CanAssignFixed()
        {
            return mTemplatePlateViewModel.IsAnyWellsSelected && IsAssignValid && !this.mHasErrorInAssignmentPane &&
                   (IsEditLayoutPossible);
        }

        /// <summary>
        /// If  can it do CanAssignSeries
        /// </summary>
        /// <returns>True if it can do CanAssignSeries, otherwise false</returns>
        private bool CanAssignSeries()
        {
            // A series also needs a contiguous selection, since values step across neighbouring
            // wells.
            return mTemplatePlateViewModel.IsAnyWellsSelected && IsAssignValid && mTemplatePlateViewModel.AreSelectedWellsContiguous &&
                   (IsEditLayoutPossible && IsEditGroupPossible);
        }
    }

    /// <summary>
    /// Used when no permissions are given: every edit right is granted, there is no GxP menu and
    /// the current user is empty.
    /// </summary>
    internal class DefaultPlateUserPermissions : IPlateUserPermissions
    {
        public bool CanModifyGroupLayout
        {
            get { return true; }
        }

        public bool CanChangeGroupTableAndTemplate
        {
            get { return true; }
        }

        public bool CanModifyGroupProperties
        {
            get { return true; }
        }

        public bool HasGxPMenu
        {
            get { return false; }
        }

        public string CurrentUser
        {
            get { return string.Empty; }
        }
    }
}

/*
 * Backs the compound transfer tab by mirroring the fluidic settings held in the pane's
 * FlexSettings. It keeps one TransferSettingViewModel per transfer. It also rebuilds a grid of
 * tip/compound assignment view models for each plate column whenever the read area, the fluidic
 * settings, a transfer or the initial volume changes. Validation runs through IDataErrorInfo.
 * Validating the initial volume writes the parsed value back to the model and can re-enter
 * SyncValidations, which a flag guards against. Error state goes to the pane through IsError and
 * ErrorNavigationObjectName, so whichever of the two error updaters ran last decides the flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersFlex3SettingComponents.Properties;
using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    public class CompoundTransferSettingsViewModel : NotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Backing value for NumberOfTransfers, kept as a short for binding.
        /// </summary>
        private short _numberOfTransfers;
        public ObservableCollection<TipCompoundAssignmentForOneColumn> PlateTipCompoundAssignmentColumns { get; } = new ObservableCollection<TipCompoundAssignmentForOneColumn>();
        private readonly Flex3SettingsPaneViewModel _viewModel;
        /// <summary>
        /// Clones of transfer settings, indexed by transfer position, filled by
        /// BackupEditedTransfers.
        /// </summary>
        private readonly Collection<CompoundTransferSettings> _backedUpTransferSettings = new Collection<CompoundTransferSettings>();
        private Visibility _transferDetailsVisibility;
        private TransferSettingViewModel _selectedTransferForEdit;
        private IEnumerable<TransferSettingViewModel> _transferDetails = new List<TransferSettingViewModel>();
        private string _initialVolume;
        /// <summary>
        /// Set while SyncValidations runs so that nested calls made during validation return at
        /// once.
        /// </summary>
        private bool _syncingValidations;
        private Visibility _leaveTipsOnCheckboxVisibility;
        /// <summary>
        /// Written both through the out parameter of HasCompoundTipAssignmentError and through the
        /// TipsCompoundErrorMessage setter.
        /// </summary>
        private string _tipsCompoundErrorMessage;

        public CompoundTransferSettingsViewModel(Flex3SettingsPaneViewModel viewModel)
        {
            _viewModel = viewModel;
            // Any property change on the read area or the fluidic settings rebuilds the whole
            // assignment grid.
            _viewModel.FlexSettings.ReadAreaSettings.PropertyChanged += ReadAreaSettings_PropertyChanged;
            _viewModel.FlexSettings.FluidicSettings.PropertyChanged += FluidicSettings_PropertyChanged;
            InitializeViewModel();
        }

        void FluidicSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateTipCompoundTransferAssignmentViewModel();
        }

        void ReadAreaSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateTipCompoundTransferAssignmentViewModel();
        }

        private void InitializeViewModel()
        {
            // The volume is kept as invariant-culture text so the bound box can hold input that
            // does not parse yet. It has to be set before the grid is built below, because that
            // step parses it.
            _initialVolume = _viewModel.FlexSettings.FluidicSettings.InitialAssayVolume.ToString(CultureInfo.InvariantCulture);
            // The backing field is set directly so the setter's side effects (backup, model
            // update, add/remove notice) do not run during construction.
            _numberOfTransfers = (short)_viewModel.FlexSettings.FluidicSettings.NumberOfTransfers;
            RefreshTransfersViewModel();
            UpdateTipCompoundTransferAssignmentViewModel();
            UpdateErrorState();
            _viewModel.RefreshSettingsSummary();
        }

        public void UpdateView()
        {
            // The leave-tips checkbox shows only for flex reads that have at least one transfer.
            LeaveTipsOnCheckboxVisibility = _viewModel.FlexSettings.IsForFlexRead && NumberOfTransfers > 0 ? Visibility.Visible : Visibility.Collapsed;
            SyncValidations();
            _viewModel.RefreshSettingsSummary();
        }

        public string CompoundTransferHeaderText => _viewModel.FlexSettings.CompoundTransferTabHeaderText();

        public string CompoundAndTipColumnsHeaderText => _viewModel.FlexSettings.FluidicSettings.CompoundAndTipsColumnsTabHeaderText();

        public short NumberOfTransfers
        {
            get { return _numberOfTransfers; }
            set
            {
                // All the work is skipped when the value is the same. The order matters: the
                // current transfers are backed up before the model count changes. The model count
                // then has to change before RefreshTransfersViewModel, which loops over the
                // model's count.
                if (_numberOfTransfers != value)
                {
                    _numberOfTransfers = value;
                    BackupEditedTransfers();
                    _viewModel.FlexSettings.FluidicSettings.SetNumberOfTransfers(_numberOfTransfers);
                    _viewModel.FlexSettings.CalculateMinimumReadTime();
                    RefreshTransfersViewModel();
                    UpdateTipCompoundTransferAssignmentViewModel();
                    UpdateErrorState();
                    _viewModel.OnCompoundTransferAddedOrRemoved();
                }
                // This is raised even when the value did not change, so the bound control reads
                // the value again.
                OnPropertyChanged("NumberOfTransfers");
            }
        }

        /// <summary>
        /// Existing transfer view models at indexes below the new count are reused and any extra
        /// ones are dropped. Only missing indexes are built from the model. For example, going from
        /// 2 to 3 transfers keeps the first two and creates the third from
        /// TransferSettings.ElementAt(2).
        /// </summary>
        private void RefreshTransfersViewModel()
        {
            // The old handlers are detached first so that reused view models do not end up with
            // duplicate subscriptions.
            foreach (var transfer in TransferDetails)
            {
                transfer.TransferPropertyChanged -= TransferSettingViewModelOnPropertyChanged;
            }

            var transfers = new List<TransferSettingViewModel>();

            for (var i = 0; i < _viewModel.FlexSettings.FluidicSettings.NumberOfTransfers; i++)
            {
                var reconstituteAssayViewModel =
                    i < TransferDetails.Count()
                        ? TransferDetails.ElementAt(i)
                        : new TransferSettingViewModel(
                            _viewModel.FlexSettings.FluidicSettings.TransferSettings.ElementAt(i), _viewModel);

                reconstituteAssayViewModel.TransferPropertyChanged += TransferSettingViewModelOnPropertyChanged;
                transfers.Add(reconstituteAssayViewModel);
            }

            TransferDetails = transfers;
            // Selection resets to the first transfer, or to null when there are no transfers.
            SelectedTransferForEdit = TransferDetails?.ToArray().FirstOrDefault();
            TransferDetailsVisibility = _numberOfTransfers > 0 ? Visibility.Visible : Visibility.Collapsed;
            LeaveTipsOnCheckboxVisibility = _viewModel.FlexSettings.IsForFlexRead && NumberOfTransfers > 0 ? Visibility.Visible : Visibility.Collapsed;

        }

        /// <summary>
        /// Throws away and rebuilds every plate column and every assignment view model, using the
        /// current model assignments and the current volume text.
        /// </summary>
        public void UpdateTipCompoundTransferAssignmentViewModel()
        {
            double initialVolume;
            // A failed parse leaves initialVolume at 0, so the grid is still rebuilt while the
            // text is invalid.
            double.TryParse(InitialVolume, NumberStyles.Float, CultureInfo.InvariantCulture, out initialVolume);

            // Detaching from the discarded assignment view models keeps them from triggering error
            // updates later.
            foreach (var column in PlateTipCompoundAssignmentColumns)
            {
                foreach (var tipCompoundAssignmentVieModel in column.TipCompoundAssignments)
                {
                    tipCompoundAssignmentVieModel.AssignmentsUpdated -= TipCompoundAssignmentViewModelOnAssignmentsUpdated;
                }
            }

            PlateTipCompoundAssignmentColumns.Clear();
            for (var i = 0; i < _viewModel.FlexSettings.PlateNumberOfColumns; i++)
            {
                // Columns are numbered from 1, because Count + 1 equals i + 1 here.
                var plateColumn = new TipCompoundAssignmentForOneColumn(PlateTipCompoundAssignmentColumns.Count + 1)
                {
                    InitialVolume = initialVolume
                };

                PlateTipCompoundAssignmentColumns.Add(plateColumn);
            }

            // Only columns in the read area get assignments. Distinct gives a column with several
            // selected wells a single set, with one assignment per transfer. The zero-based
            // ColumnIndex indexes both the plate columns and each transfer's
            // TipCompoundAssignments.
            var readAreaColumnIndices = _viewModel.FlexSettings.ReadAreaSettings.SelectedRowColumns.Select(b => b.ColumnIndex)
                .Distinct();

            foreach (var assignColumnIndex in readAreaColumnIndices)
            {
                var plateColumn = PlateTipCompoundAssignmentColumns[assignColumnIndex];
                foreach (var transferSetting in TransferDetails)
                {
                    var transfer = transferSetting.TransferSettings;
                    var plateTotalVolume = _viewModel.FlexSettings.FluidicSettings.MaxAssayPlateVolume;
                    var compoundAssignment = transfer.TipCompoundAssignments[assignColumnIndex];
                    var color = transferSetting.TransferColor;

                    var tipCompoundToPlateViewModel = new TipCompoundAssignmentViewModel(plateTotalVolume,
                        transfer, compoundAssignment, color);
                    tipCompoundToPlateViewModel.AssignmentsUpdated += TipCompoundAssignmentViewModelOnAssignmentsUpdated;
                    // 0 is put in front of the 1-based compound plate column numbers. For example,
                    // a 24-column compound plate gives 0, 1 … 24.
                    tipCompoundToPlateViewModel.AvailableCompoundColumns = new[] {0}.Concat(
                        Enumerable.Range(1,
                            _viewModel.FlexSettings.FluidicSettings.CompoundPlate.NumberOfColumns));
                    // The zero-based first and last tip column indexes become 1-based numbers
                    // after a leading 0. For example, first 2 and last 5 give Range(3, 4), so the
                    // list is 0, 3, 4, 5, 6.
                    tipCompoundToPlateViewModel.AvailableTipColumns =
                        new[] {0}.Concat(
                            Enumerable.Range(
                                _viewModel.FlexSettings.FluidicSettings.AvailableTipsFirstColumnIndex + 1,
                                _viewModel.FlexSettings.FluidicSettings.AvailableTipsLastColumnIndex -
                                    _viewModel.FlexSettings.FluidicSettings.AvailableTipsFirstColumnIndex + 1));
                    plateColumn.AddTipCompoundAssignment(tipCompoundToPlateViewModel);
                }
            }
        }

        /// <summary>
        /// Editing an assignment first refreshes the tip/compound error and then the general
        /// validations.
        /// </summary>
        private void TipCompoundAssignmentViewModelOnAssignmentsUpdated(object sender, EventArgs eventArgs)
        {
            UpdateTipsAndCompoundsError();
            SyncValidations();
        }

        public ICommand ForceAutoTipCompoundAssignmentCommand
        {
            get
            {
                // A new command is created on every get. After the model regenerates best-fit
                // assignments, the grid is rebuilt so that it shows them.
                return new RelayCommand((o) =>
                {
                    _viewModel.FlexSettings.FluidicSettings.GenerateBestFitTipCompoundAssignments(true);
                    UpdateTipCompoundTransferAssignmentViewModel();
                });
            }
        }

        /// <summary>
        /// Any change to a transfer revalidates and then rebuilds the grid, so the assignment view
        /// models reflect the changed transfer.
        /// </summary>
        private void TransferSettingViewModelOnPropertyChanged(object sender, EventArgs eventArgs)
        {
            SyncValidations();
            UpdateTipCompoundTransferAssignmentViewModel();
        }

        public void SyncValidations()
        {
            // UpdateErrorState can reach ValidateInitialVolume, and that calls SyncValidations
            // again when it writes a new volume. The flag makes that nested call a no-op.
            if (_syncingValidations)
            {
                return;
            }
            _syncingValidations = true;
            // The minimum read time is recalculated before the transfers validate themselves.
            _viewModel.FlexSettings.CalculateMinimumReadTime();

            foreach (var transfer in TransferDetails)
            {
                transfer.SyncValidation();
            }
            // Raising InitialVolume lets bindings ask for its error text again.
            OnPropertyChanged("InitialVolume");
            UpdateErrorState();
            _viewModel.CheckTimingIsInError();
            _syncingValidations = false;
        }

        public Visibility TransferDetailsVisibility
        {
            get { return _transferDetailsVisibility; }
            set
            {
                _transferDetailsVisibility = value;
                OnPropertyChanged("TransferDetailsVisibility");
            }
        }

        public string InitialVolume
        {
            get { return _initialVolume; }
            set
            {
                // Only the text and the grid change here. The model volume is updated later, when
                // ValidateInitialVolume runs.
                _initialVolume = value;
                OnPropertyChanged("InitialVolume");
                UpdateTipCompoundTransferAssignmentViewModel();
            }
        }

        public IEnumerable<TransferSettingViewModel> TransferDetails
        {
            get { return _transferDetails; }
            set
            {
                _transferDetails = value;
                OnPropertyChanged("TransferDetails");
            }
        }

        public TransferSettingViewModel SelectedTransferForEdit
        {
            get { return _selectedTransferForEdit; }
            set
            {
                _selectedTransferForEdit = value;
                OnPropertyChanged("SelectedTransferForEdit");
            }
        }

        public Visibility LeaveTipsOnCheckboxVisibility
        {
            get { return _leaveTipsOnCheckboxVisibility; }
            set
            {
                _leaveTipsOnCheckboxVisibility = value;
                OnPropertyChanged("LeaveTipsOnCheckboxVisibility");
            }
        }

        public bool LeaveTipsOn
        {
            // Pass-through to the model with no local field. A change triggers revalidation.
            get { return _viewModel.FlexSettings.FluidicSettings.LeaveTipsOn; }
            set
            {
                if (_viewModel.FlexSettings.FluidicSettings.LeaveTipsOn != value)
                {
                    _viewModel.FlexSettings.FluidicSettings.LeaveTipsOn = value;
                    OnPropertyChanged("LeaveTipsOn");
                    SyncValidations();
                }
            }
        }

        #region IDataErrorInfo

        public string Error
        {   
            // The initial-volume error and the transfer errors are joined with a newline and then
            // trimmed. With no errors, the lone "\n" trims to empty. With only a transfer error,
            // the leading newline is dropped.
            get { return (string.Empty + ValidateInitialVolume() + "\n" + ValidateTransferSettings()).Trim(); }
        }

        private string ValidateTransferSettings()
        {
            var validationIssueMessage = string.Empty;
            // Any() is needed because Aggregate without a seed throws on an empty sequence. With
            // zero transfers the result is empty.
            if (TransferDetails.Any())
            {
                // Only the outer ends are trimmed, so an empty error between two real ones leaves
                // a blank line. For example, errors "", "A" give "\nA", which trims to "A".
                validationIssueMessage = (from transferVm in TransferDetails
                                          select transferVm.Error).Aggregate(
                                              (allTransferErrors, eachTransferError) => allTransferErrors + "\n" + eachTransferError).Trim();
            }
            return validationIssueMessage;
        }

        /// <summary>
        /// Only InitialVolume and SelectedTransferForEdit are validated; any other name gets an
        /// empty string. Every lookup also refreshes the pane's error state.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                var validationIssueMessage = string.Empty;
                if (columnName.Equals("InitialVolume"))
                {
                    validationIssueMessage = ValidateInitialVolume();
                }

                if (columnName.Equals("SelectedTransferForEdit"))
                {
                    validationIssueMessage = ValidateTransferSettings();
                }

                UpdateErrorState();
                return validationIssueMessage;
            }
        }

        private void UpdateErrorState()
        {
            // This can write the model volume and resync as a side effect (see
            // ValidateInitialVolume).
            var initialVolumeError = ValidateInitialVolume();

            var containsTransferError = !string.IsNullOrEmpty(ValidateTransferSettings()?.Trim());
            var containsInitialVolumeError = !string.IsNullOrEmpty(initialVolumeError?.Trim());

            // Both branches point ErrorNavigationObjectName at the compound transfer header. Only
            // IsError differs.
            if (containsTransferError || containsInitialVolumeError)
            {
                _viewModel.ErrorNavigationObjectName = _viewModel.FlexSettings.CompoundTransferTabHeaderText();
                _viewModel.IsError = true;
            }
            else
            {
                _viewModel.ErrorNavigationObjectName = _viewModel.FlexSettings.CompoundTransferTabHeaderText();
                _viewModel.IsError = false;
            }
        }

        private void UpdateTipsAndCompoundsError()
        {
            // Same pattern as UpdateErrorState, but it points at the compound-and-tips header.
            // After that the pane is asked to verify and sync the assignment error itself.
            if (HasCompoundTipAssignmentError(out _tipsCompoundErrorMessage))
            {
                _viewModel.ErrorNavigationObjectName = _viewModel.FlexSettings.FluidicSettings.CompoundAndTipsColumnsTabHeaderText();
                _viewModel.IsError = true;
            }
            else
            {
                _viewModel.ErrorNavigationObjectName = _viewModel.FlexSettings.FluidicSettings.CompoundAndTipsColumnsTabHeaderText();
                _viewModel.IsError = false;
            }
            _viewModel.VerifyAndSyncTipsAndCompoundAssignmentError();
        }

        /// <summary>
        /// A limit error returns early, so the model keeps its last accepted volume. Otherwise, a
        /// parsed value that differs is written to the model before the overflow check runs, so
        /// that the check sees the new volume.
        /// </summary>
        private string ValidateInitialVolume()
        {
            double val;
            var errorLimits = ValidateInitialVolumeLimits(out val);
            if (!string.IsNullOrEmpty(errorLimits))
            {
                return errorLimits;
            }

            // Any difference at all counts here, including tiny ones.
            if (Math.Abs(_viewModel.FlexSettings.FluidicSettings.InitialAssayVolume - val) > 0)
            {
                _viewModel.FlexSettings.FluidicSettings.InitialAssayVolume = val;
                _viewModel.RefreshSettingsSummary();
                SyncValidations();
            }

            var errorOverFlow = _viewModel.FlexSettings.FluidicSettings.CheckForOverflowOnAssayWells() ? Resources.FluidOverflowError_Text : string.Empty;
            if (!string.IsNullOrEmpty(errorOverFlow))
            {
                return errorOverFlow;
            }

            return string.Empty;
        }

        private string ValidateInitialVolumeLimits(out double value)
        {
            // Text that does not parse as an invariant-culture float fails, and so does a value
            // above 999. 999 itself passes.
            if (!double.TryParse(InitialVolume, NumberStyles.Float, CultureInfo.InvariantCulture, out value) || value > 999)
            {
                return "Initial volume must be lower than 999";
            }
            return string.Empty;
        }

        /// <summary>
        /// Clones each transfer by index, replacing existing slots and appending new ones. The list
        /// never shrinks, so clones left over from an earlier, higher count remain.
        /// </summary>
        private void BackupEditedTransfers()
        {
            for (int i = 0; i < _viewModel.FlexSettings.FluidicSettings.NumberOfTransfers; i++)
            {
                var transferSetting = _viewModel.FlexSettings.FluidicSettings.GetCompoundTransferSetting(i).Clone();
                if (i < _backedUpTransferSettings.Count)
                {
                    _backedUpTransferSettings[i] = transferSetting;
                }
                else
                {
                    _backedUpTransferSettings.Add(transferSetting);
                }
            }
        }

        public bool HasCompoundTipAssignmentError(out string errorString)
        {
            // The model reports validity, so the result is inverted: true means there is an error.
            // The property setter is also called so that the bound message updates.
            var tipCompoundAssignmentError = _viewModel.FlexSettings.FluidicSettings.IsTransferTipsAndCompoundsAssignmentValid();
            if (!tipCompoundAssignmentError)
            {
                errorString = "One of the read area columns have no transfers assigned. Each read area column should have minimum one transfer.";
                TipsCompoundErrorMessage = errorString;
                return true;
            }

            errorString = string.Empty;
            TipsCompoundErrorMessage = string.Empty;
            return false;
        }

        public string TipsCompoundErrorMessage
        {
            get { return _tipsCompoundErrorMessage; }
            set
            {
                _tipsCompoundErrorMessage = value;
                OnPropertyChanged("TipsCompoundErrorMessage");
            }
        }

        #endregion
    }
}

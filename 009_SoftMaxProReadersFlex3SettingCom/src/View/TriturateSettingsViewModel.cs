/*
 * Maintains one TriturateTransferSettingViewModel per transfer for the trituration tab and reports
 * their combined error state to the pane. The list is rebuilt from FluidicSettings, reusing
 * existing child view models by position and subscribing to their TrituratePropertyChanged. Any
 * child change reruns SyncValidations across all children, pushes the combined result into the
 * pane's IsError and ErrorNavigationObjectName, and then notifies the pane through
 * OnTriturateDetailsUpdated. A flag stops SyncValidations from re-entering itself while children
 * are being revalidated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReadersFlex3SettingComponents.Properties;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    public class TriturateSettingsViewModel : NotifyPropertyChanged, IDataErrorInfo
    {
        private IEnumerable<TriturateTransferSettingViewModel> _transferTriturateDetails = new List<TriturateTransferSettingViewModel>();
        private TriturateTransferSettingViewModel _selectedTriturateTransfer;
        private readonly Flex3SettingsPaneViewModel _viewModel;
        /// <summary>
        /// True only while SyncValidations is looping over the children.
        /// </summary>
        private bool _syncingValidations;

        public TriturateSettingsViewModel(Flex3SettingsPaneViewModel viewModel)
        {
            _viewModel = viewModel;
            InitializeViewModel();
        }

        private void InitializeViewModel()
        {
            RefreshTriturateViewModel();
            UpdateErrorState();
            _viewModel.RefreshSettingsSummary();
        }

        /// <summary>
        /// The list is rebuilt only when the transfer count changes; otherwise the existing child
        /// view models are kept and just revalidated.
        /// </summary>
        public void UpdateView()
        {
            if (_viewModel.FlexSettings.FluidicSettings.TransferSettings.Count() !=
                TriturateTransferDetails.Count())
            {
                RefreshTriturateViewModel();
            }
            SyncValidations();
            _viewModel.RefreshSettingsSummary();
        }

        private void RefreshTriturateViewModel()
        {
            // Existing children are unsubscribed first because the ones that are reused get the
            // handler added again below; without this they would call it twice per change.
            foreach (var viewModel in TriturateTransferDetails)
            {
                viewModel.TrituratePropertyChanged -= TriturateSettingViewModelOnPropertyChanged;
            }
            var transferModels = new List<TriturateTransferSettingViewModel>();
            for (var transferNumber = 0; transferNumber < _viewModel.FlexSettings.FluidicSettings.NumberOfTransfers; transferNumber++)
            {
                // Reuse is by position. For example, with 2 existing children and
                // NumberOfTransfers 3, the first two are kept and a third is built from
                // TransferSettings.ElementAt(2); with NumberOfTransfers 1, only the first is kept.
                var transferModel = transferNumber < TriturateTransferDetails.Count()
                    ? TriturateTransferDetails.ElementAt(transferNumber)
                    : new TriturateTransferSettingViewModel(_viewModel.FlexSettings.FluidicSettings.TransferSettings.ElementAt(transferNumber), _viewModel);

                transferModel.TrituratePropertyChanged += TriturateSettingViewModelOnPropertyChanged;
                transferModels.Add(transferModel);
            }
            TriturateTransferDetails = transferModels;
            // Selection always resets to the first transfer, or null when there are none.
            SelectedTriturateTransfer = TriturateTransferDetails?.ToArray().FirstOrDefault();
        }

        private void TriturateSettingViewModelOnPropertyChanged(object sender, EventArgs eventArgs)
        {
            SyncValidations();
            _viewModel.OnTriturateDetailsUpdated();
        }

        /// <summary>
        /// Child SyncValidation reruns validators that can commit values and raise
        /// TrituratePropertyChanged, which calls back into this method; the flag makes that nested
        /// call return at once instead of recursing.
        /// </summary>
        public void SyncValidations()
        {
            if (_syncingValidations)
            {
                return;
            }

            _syncingValidations = true;
            foreach (var dispenseTransferSettings in TriturateTransferDetails)
            {
                dispenseTransferSettings.SyncValidation();
            }

            UpdateErrorState();
            _viewModel.CheckTimingIsInError();
            _syncingValidations = false;
        }

        public IEnumerable<TriturateTransferSettingViewModel> TriturateTransferDetails
        {
            get { return _transferTriturateDetails; }
            set
            {
                _transferTriturateDetails = value;
                OnPropertyChanged(nameof(TriturateTransferDetails));
            }
        }

        public TriturateTransferSettingViewModel SelectedTriturateTransfer
        {
            get { return _selectedTriturateTransfer; }
            set
            {
                _selectedTriturateTransfer = value;
                OnPropertyChanged(nameof(SelectedTriturateTransfer));
            }
        }

        /// <summary>
        /// No per-field errors exist at this level; this view model reports its state only through
        /// Error and UpdateErrorState.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The leading newline is removed by Trim, so the result is just the trimmed combined child
        /// errors.
        /// </summary>
        public string Error
        {
            get
            {
                return (string.Empty + "\n" +
                        ValidateTriturateSettings()).Trim();
            }
        }

        /// <summary>
        /// Both branches set the same navigation name; only IsError differs.
        /// </summary>
        private void UpdateErrorState()
        {
            if (!string.IsNullOrEmpty(ValidateTriturateSettings()?.Trim()))
            {
                _viewModel.ErrorNavigationObjectName = _viewModel.FlexSettings.FluidicSettings.TriturateTabHeaderText();
                _viewModel.IsError = true;
            }
            else
            {
                _viewModel.ErrorNavigationObjectName = _viewModel.FlexSettings.FluidicSettings.TriturateTabHeaderText();
                _viewModel.IsError = false;
            }
        }

        private string ValidateTriturateSettings()
        {
            string errorMessage = string.Empty;
            // Guards Aggregate, which throws on an empty sequence when given no seed; with no
            // transfers the result is empty.
            if (TriturateTransferDetails.Any())
            {
                errorMessage =
                    TriturateTransferDetails.Select(triturateVm => triturateVm.Error)
                        .Aggregate((allTransferErrors, eachTransferError) => allTransferErrors + "\n" + eachTransferError).Trim();
            }
            return errorMessage;
        }
    }
}

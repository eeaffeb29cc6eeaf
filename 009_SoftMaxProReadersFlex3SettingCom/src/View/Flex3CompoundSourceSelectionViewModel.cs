/*
 * Wraps a compound source picker built from the fluidic settings' compound source library,
 * compound plate and plate group name, and writes each change back into those settings. When the
 * inner picker raises any property change, the chosen source becomes the fluidic compound plate,
 * the parent pane is told, best-fit tip compound assignments are regenerated, the compound
 * transfer view model is refreshed, and the error state is recomputed. The error state comes from
 * asking the flex settings whether the assay plate is compatible with the compound plate.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Readers;
using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;
using System.ComponentModel;
using SoftMaxPro.CompoundSourceLibrary;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    /// <summary>
    /// The view model that exposes properties to help with the compound source UI selection.
    /// </summary>
    public class Flex3CompoundSourceSelectionViewModel : NotifyPropertyChanged
    {
        #region Fields

        private readonly Flex3SettingsPaneViewModel _parentViewModel;
        private string _errorMessage;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="settingsModel">The settings pane view model.</param>
        public Flex3CompoundSourceSelectionViewModel(Flex3SettingsPaneViewModel settingsModel)
        {
            _parentViewModel = settingsModel;

            FluidicSettings fluidicSettings = settingsModel.FlexSettings.FluidicSettings;
            SelectionViewModel = new CompoundSourceSelectionViewModel(fluidicSettings.CompoundSourceLibrary,
                fluidicSettings.CompoundPlate,
                fluidicSettings.CompoundPlateGroupName);

            // The handler does not check which property changed, so any change on the picker
            // reruns the whole update chain.
            SelectionViewModel.PropertyChanged += SelectionViewModelOnPropertyChanged;
        }

        private void SelectionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Writing the plate first matters: the regeneration and the refresh below read the
            // fluidic settings and would otherwise work from the previous plate.
            _parentViewModel.FlexSettings.FluidicSettings.CompoundPlate = SelectionViewModel.SelectedCompoundSource;
            _parentViewModel.OnCompoundSourceUpdated();
            _parentViewModel.FlexSettings.FluidicSettings.GenerateBestFitTipCompoundAssignments(true);
            _parentViewModel.CompoundTransferViewModel.UpdateTipCompoundTransferAssignmentViewModel();
            UpdateErrorState();
        }

        #endregion

        #region Properties

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        public CompoundSourceSelectionViewModel SelectionViewModel { get; set; }

        /// <summary>
        /// Reading this re-runs the compatibility check and overwrites ErrorMessage, raising its
        /// change notice as a side effect of a get.
        /// </summary>
        public bool IsError
        {
            get
            {
                string errorMessage;
                bool isError = !_parentViewModel.FlexSettings.IsAssayPlateCompatibleWithCompoundPlate(out errorMessage);
                ErrorMessage = errorMessage;
                return isError;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the parent's navigation name to the compound source tab header and stores the
        /// parent's error flag and this model's message from one compatibility check.
        /// </summary>
        public void UpdateErrorState()
        {
            _parentViewModel.ErrorNavigationObjectName = _parentViewModel.FlexSettings.FluidicSettings.CompoundSourceTabHeaderText();

            string errorMessage;
            _parentViewModel.IsError = !_parentViewModel.FlexSettings.IsAssayPlateCompatibleWithCompoundPlate(out errorMessage);
            ErrorMessage = errorMessage;
        }

        #endregion
    }
}

/*
 * Presents the analysis-selection step of a wizard: it holds the chosen analysis type and the
 * index of the wavelength used for finding. It also exposes values read from the manager's active
 * analysis. The wavelength list and channel names are fixed at construction, and the selected
 * wavelength is always derived from the stored index. When the manager's ActiveAnalysis changes,
 * change notifications are raised for the wavelength-selection properties, and every index
 * assignment asks the manager for validation states. The wavelength setter works on the datasets
 * stored by SetWells.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;
using Pellalin.Analysis.Logic;

namespace Pellalin.NX.ViewModels
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class AnalysisSelectionStepViewModel : ParameterSuite,
                                                  IAnalysisStepViewModel, INotifyPropertyChanged
    {
        private const string _NameId = "AnalysisSelectionStepName";
        private const string _SelectedWavelengthForFindIndexName = "SelectedWavelengthForFindIndex";
        internal const string SelectedAnalysisTypeName = "SelectedAnalysisType";
        internal const string SelectedWavelengthForFindName = "SelectedWavelengthForFind";
        /// <summary>
        /// Filled once in the constructor from availableChannelNames; it stays empty when that
        /// argument is null.
        /// </summary>
        public ObservableCollection<string> ChannelNameCollection { get; private set; }
        private readonly IList<double> _availableChannelWavelengths;
        private readonly MiniMaxAnalysisManager _manager;

        public bool WavelengthsExist
        {
            get { return _availableChannelWavelengths.Count > 0; }
        }

        internal AnalysisSelectionStepViewModel(MiniMaxAnalysisManager manager,
            IList<double> availableChannelWavelengths,
            IEnumerable<string> availableChannelNames)
            : base("AnalysisSelectionStepViewModel")
        {
            if(manager == null)
                throw new ArgumentNullException("manager");

            _manager = manager;

            StepName = ValueParameter<string>.Create(this, _NameId, UserStrings.AnalysisSelectionStepLabel,
                                          UserStrings.AnalysisSelectionStepDescription, string.Empty);
            StepName.SetIsModifiable(false);

            ChannelNameCollection = new ObservableCollection<string>();
            // A null list becomes an empty one, so WavelengthsExist and SelectedWavelengthForFind
            // can read Count without a null check.
            _availableChannelWavelengths = availableChannelWavelengths ?? new List<double>();

            if (availableChannelNames != null)
                    foreach (var s in availableChannelNames)
                        ChannelNameCollection.Add(s);

            // Lets a change of ActiveAnalysis on the manager refresh the two properties that read
            // from it.
            manager.PropertyChanged += _HandleActiveAnalysisChanged;
            // This goes through the property setter, so it raises the index and wavelength
            // notifications and calls _manager.GetValidationStates. That is why _manager and the
            // wavelength list must already be assigned above. With an empty list the derived
            // wavelength is 0.
            SelectedWavelengthForFindIndex = 0;
        }

        public void ViewIsActivating(IAnalysisStepViewModel viewModel)
        {
        }

        public void ViewIsDeactivating(IAnalysisStepViewModel viewModel)
        {
        }

        public void Close()
        {
            IsClosed = true;
        }

        public bool IsClosed { get; private set; }

        private IDataset _positiveDataset;
        private IDataset _negativeDataset;
        public void SetWells(WellDataset positiveDataset, WellDataset negativeDataset)
        {
            _positiveDataset = positiveDataset;
            _negativeDataset = negativeDataset;
        }

        public ValueParameter<string> StepName { get; private set; }

        public AnalysisType SelectedAnalysisType
        {
            get { return _selectedAnalysisType; }
            set { _selectedAnalysisType = value;
            RaisePropertyChangedEvent(SelectedAnalysisTypeName);
            }
        }

        private void _HandleActiveAnalysisChanged(object o, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "ActiveAnalysis")
            {
                RaisePropertyChangedEvent("HasWavelengthSelection");
                RaisePropertyChangedEvent("SelectedWavelengthDisplayName");
            }
        }

        public bool HasWavelengthSelection
        {
            // Reads the manager's current active analysis on each get; nothing is cached here.
            get { return _manager.ActiveAnalysis.HasWavelengthSelection; }
        }


        public string SelectedWavelengthDisplayName
        {
            get
            {
                // Without a wavelength selection an empty name is shown instead of reading
                // SelectedWavelengthForFind.
                if (!_manager.ActiveAnalysis.HasWavelengthSelection)
                    return string.Empty;

                return _manager.ActiveAnalysis.SelectedWavelengthForFind.DisplayName;
            }
        }


        

        public int SelectedWavelengthForFindIndex
        {
            get { return _selectedWavelengthForFindIndex; }
            set { _selectedWavelengthForFindIndex = value;
            RaisePropertyChangedEvent(_SelectedWavelengthForFindIndexName);
            RaisePropertyChangedEvent(SelectedWavelengthForFindName);

            // Runs on every assignment, including the one in the constructor and ones that store
            // the same index again.
            _manager.GetValidationStates();
            }
        }

        private AnalysisType _selectedAnalysisType;
        private int _selectedWavelengthForFindIndex;

        public double SelectedWavelengthForFind
        {
            get
            {
                // An index outside the list gives 0. For example, with {405, 488, 640}, index 1
                // gives 488, while index -1 or 3 gives 0.
                return _selectedWavelengthForFindIndex >= 0 &&
                       _availableChannelWavelengths.Count > _selectedWavelengthForFindIndex
                           ? _availableChannelWavelengths[_selectedWavelengthForFindIndex]
                           : 0;
            }

            set
            {
                var oldWavelength = SelectedWavelengthForFind;
                var newWavelength = value;
                // The check compares the new value with the wavelength currently selected. When it
                // returns false, the measurement sets of both datasets passed to SetWells are
                // deleted before the index moves.
                var illuminationModeChanged = WavelengthUtilities.DoesIlluminationModeMatch(newWavelength, oldWavelength);
                if (illuminationModeChanged == false)
                {
                    MiniMaxAnalysisManager.DeleteAllPositiveAndNegativeMeasurementSets(new[]
                                                                                         {
                                                                                             _positiveDataset,
                                                                                             _negativeDataset
                                                                                         });
                }
                // IndexOf gives -1 for a value not in the list, and the getter then reports 0.
                SelectedWavelengthForFindIndex =_availableChannelWavelengths.IndexOf(value);
            }
        }
    }
}

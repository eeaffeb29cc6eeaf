/*
 * Holds one selection from a fixed list of three text entries for a PMT pair, and raises a change
 * notice whenever the selection is set.
 */
using System.Runtime.CompilerServices;

using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.Readers.CommonReadersControls.ControlsUI
{
    public class InjectorTubingDialogViewModel : NotifyPropertyChanged
    {
        private string _selectedPmtPair;

        public string[] AvailablePairs { get; } =
        {
            "A,B",
            "C,D",
            "E,F"
        };

        public InjectorTubingDialogViewModel()
        {
            // Starts on the first entry, so the selection is never null after construction.
            SelectedPmtPair = AvailablePairs[0];
        }

        public string SelectedPmtPair
        {
            get => _selectedPmtPair;
            set
            {
                _selectedPmtPair = value;
                OnPropertyChanged();
            }
        }
    }
}

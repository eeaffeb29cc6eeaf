/*
 * Starts a reverse of the selected P and M injectors on the reader with the injection count held
 * here (default 12), passing 0 where Prime passes its speed. ReverseInjectors validates the
 * selections, showing a warning box and stopping on failure. It then does nothing if an operation
 * is running or if the reader lacks injector control. IsOperationRunning and IsReverseEnabled are
 * set together on start and reset by the completion callback.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.CommonReadersControls.Interface;
using SoftMaxPro.Readers.CommonReadersControls.Properties;
using SoftMaxPro.Logger;
using SoftMaxPro.Readers.ReaderUI;


namespace SoftMaxPro.Readers.CommonReadersControls.ControlsUI
{
    public class ReverseInjectorsViewModel : InstrumentViewModelBase
    {
        #region Private Variables

        private int _numberOfInjections;

        private bool _isReverseEnabled;

        private bool _isInError;

        private bool _isOperationRunning;
        #endregion

        #region Constructor

        public ReverseInjectorsViewModel(ReaderModelBase reader, SelectInjectorsViewModel injectorsSelections) : base(reader)
        {
            InjectorsSelections = injectorsSelections;
            // IsReverseEnabled is not set here, so it stays false until IsInError or
            // IsReverseEnabled is assigned from outside.
            NumberOfInjections = 12;
        }
        #endregion

        #region Private Methods
        public void ReverseInjectors()
        {
            // Validation comes before the running check, so clicking while busy can still show a
            // warning box.
            if (!CheckInjectorSelections()) return;

            // check if previous operation is not completed yet.
            if (IsOperationRunning) return;

            // A reader without injector control cannot reverse, so nothing is started.
            if (!(Reader is IReaderInjectorControl injectorControl)) return;

            // Set before IsReverseEnabled, so that setter's !IsOperationRunning test stores false.
            IsOperationRunning = true;
            // to ensure no Reverse button click while operation is running
            IsReverseEnabled = false;

            // Injector control is checked above, so the callback fires and re-enables Reverse.
            OperationCallback reverseCompletedCallback = ReverseCompleted;
            injectorControl.PerformInjectorOperation(
                        InjectorOperations.Reverse,
                        InjectorsSelections.GetPInjectorSelections(),
                        InjectorsSelections.GetMInjectorSelections(),
                        NumberOfInjections,
                        0,
                        false,
                        false,
                        reverseCompletedCallback);
        }

        private bool CheckInjectorSelections()
        {
            //check if all selected injectors are available 
            string pmtName;
            // pmtName comes from the selections and fills the message format; the first failing
            // check returns, so one click shows at most one warning.
            if (!InjectorsSelections.SelectedInjectorsAreAllAvailable(out pmtName))
            {
                MessageBox.Show(
                    string.Format(Resources.SelectedInjectorNotFoundFormat, pmtName),
                    Resources.ReverseInjectors, 
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return false;
            }

            //check if atleast one injector is selected
            if (!InjectorsSelections.HasInjectorSelected())
            {
                MessageBox.Show(
                    Resources.SelectInjectorsToReverse, 
                    Resources.ReverseInjectors, 
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return false;
            }
            return true;
        }

        private void ReverseCompleted(object obj)
        {
            SmpLogger.Trace(TraceEventId.Readers,"Reverse completed...");
            // Cleared first; otherwise the IsReverseEnabled setter below would still store false.
            IsOperationRunning = false;
            IsReverseEnabled = true;
        }
        #endregion

        #region Public Properties
        public SelectInjectorsViewModel InjectorsSelections { get; }

        public bool IsOperationRunning
        {
            get => _isOperationRunning;
            set
            {
                _isOperationRunning = value;
                OnPropertyChanged();
            }
        }
        
        public bool IsInError
        {
            get => _isInError;
            set
            {
                _isInError = value;
                OnPropertyChanged();
                // An error or a running operation disables Reverse; the setter applies the running
                // test again.
                IsReverseEnabled = !IsInError && !IsOperationRunning;
            }
        }

        public bool IsReverseEnabled
        {
            get => _isReverseEnabled;
            set
            {
                // For example, true assigned while an operation runs is stored as false.
                _isReverseEnabled = (value && !IsOperationRunning);
                OnPropertyChanged();
            }
        }

        public int NumberOfInjections
        {
            get => _numberOfInjections;
            set
            {
                _numberOfInjections = value;
                OnPropertyChanged();
            }
        }
        #endregion
    }
}

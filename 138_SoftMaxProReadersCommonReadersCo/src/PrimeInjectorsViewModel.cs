/*
 * Starts a prime of the selected P and M injectors on the reader, using the injection count and
 * speed held here (defaults 10 and 40). PrimeInjectors first validates the selections and the
 * speed, showing a warning box and stopping on failure. It then does nothing if an operation is
 * running or if the reader lacks injector control. During an operation IsOperationRunning is true
 * and IsPrimeEnabled is held false, and the completion callback clears both.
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
    public class PrimeInjectorsViewModel : InstrumentViewModelBase
    {
        #region Private Variables

        private bool _fromWashBottle;

        private bool _emptyAfterWash;

        private bool _isPrimeEnabled;

        private int _numberOfInjections;

        private int _primeSpeed;

        private bool _isInError;

        private bool _isOperationRunning;
        #endregion

        #region Constructor

        public PrimeInjectorsViewModel(ReaderModelBase reader, SelectInjectorsViewModel injectorsSelections) : base(reader)
        {
            InjectorsSelections = injectorsSelections;
            // IsPrimeEnabled is not set here, so it stays false until IsInError or IsPrimeEnabled
            // is assigned from outside.
            NumberOfInjections = 10;
            PrimeSpeed = 40;
        }
        #endregion

        #region Private Methods

        public void PrimeInjectors()
        {

            // Validation runs before the running check, so a click during an operation can still
            // show warning boxes. A bad speed has already been reset by CheckPrimeSpeed, so the
            // next click primes at 40.
            if (!CheckInjectorSelections() || !CheckPrimeSpeed()) return;

            // check if previous operation is not completed yet.
            if(IsOperationRunning) return;

            // A reader without injector control cannot prime, so nothing is started.
            if (!(Reader is IReaderInjectorControl injectorControl)) return;


            // Must come before the IsPrimeEnabled assignment: that setter ANDs with
            // !IsOperationRunning, so it stores false whatever value is passed.
            IsOperationRunning = true;
            // to ensure no Prime button click while operation is running
            IsPrimeEnabled = false;

            // Injector control is checked above, so the callback fires and re-enables Prime.
            OperationCallback primeCompletedCallback = PrimeCompleted;
            // PrimeSpeed fills the speed argument that the reverse operation sets to 0.
            injectorControl.PerformInjectorOperation(
                        InjectorOperations.Prime,
                        InjectorsSelections.GetPInjectorSelections(),
                        InjectorsSelections.GetMInjectorSelections(),
                        NumberOfInjections,
                        PrimeSpeed,
                        false,
                        false,
                        primeCompletedCallback);
        }

        private bool CheckInjectorSelections()
        {
            //check if all selected injectors are available 
            string pmtName;
            // pmtName comes from the selections and fills the warning format; the first failing
            // check returns, so one click shows at most one box.
            if (!InjectorsSelections.SelectedInjectorsAreAllAvailable(out pmtName))
            {
                MessageBox.Show(
                    string.Format(Resources.SelectedInjectorNotFoundFormat, pmtName),
                    Resources.PrimeInjectors, 
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return false;
            }

            //check if atleast one injector is selected
            if (!InjectorsSelections.HasInjectorSelected())
            {
                MessageBox.Show(
                    Resources.SelectInjectorsToPrime,  
                    Resources.PrimeInjectors, 
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return false;
            }
            return true;
        }

        private bool CheckPrimeSpeed()
        {
            // Zero or negative speeds fail: −5, for example, is replaced by 40, a warning is shown
            // and this call starts nothing.
            if (PrimeSpeed > 0)
            {
                return true;
            }

            PrimeSpeed = 40;

            MessageBox.Show(
                Resources.DefaultPrimeSpeedWillBeUsed,
                Resources.InvalidPrimeSpeed,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
            return false;
        }

        private void PrimeCompleted(object obj)
        {
            SmpLogger.Trace(TraceEventId.Readers,"Prime completed...");
            // Cleared first so the IsPrimeEnabled setter below accepts true.
            IsOperationRunning = false;
            IsPrimeEnabled = true;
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
                // Goes through the IsPrimeEnabled setter, so clearing an error while an operation
                // runs still leaves Prime disabled.
                IsPrimeEnabled = !IsInError;
            }
        }

        public bool IsPrimeEnabled
        {
            get => _isPrimeEnabled;
            set
            {
                // Stores value AND not running; for example, true assigned while running is stored
                // as false.
                _isPrimeEnabled = (value && !IsOperationRunning);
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
        

        public int PrimeSpeed
        {
            get => _primeSpeed;
            set
            {
                _primeSpeed = value;
                OnPropertyChanged();
            }
        }
        #endregion
    }
}

/*
 * Loads the current default reader components from the control settings into bindable properties
 * for the default components dialog. The constructor reads everything once through
 * GetDefaultReaderComponents and logs the result. After that, each property setter stores its
 * value and raises a change notification. Nothing here writes back to the settings.
 */
using System;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Logger;

namespace SoftMaxPro.ReadersSpecL.ControlsUI
{
    public class DefaultComponentsViewModel : NotifyPropertyChanged
    {
        // Default Components data members
        private SpecLControlSettings _controlSettings;

        /// <summary>
        /// These start as true, but InitializeMembers overwrites all of them during construction,
        /// along with both wavelength strings.
        /// </summary>
        private bool _isSinglePmt = true;
        private bool _withInjectors = true;
        private bool _dualWaveAvailable = true;
        private bool _isBarcodeReaderAvailable = true;
        private string _wavelength1;
        private string _wavelength2;

        public DefaultComponentsViewModel(SpecLControlSettings controlSettings)
        {
            _controlSettings = controlSettings;
            InitializeMembers(controlSettings);
        }

        private void InitializeMembers(SpecLControlSettings controlSettings)
        {
            int numberOfPmts;
            bool withInjectors;
            bool dualWaveAvailable;
            bool barcodeReader;
            bool ignoredOption;
            string wavelength1;
            string wavelength2;

            // get the current default readers from the control settings
            controlSettings.GetDefaultReaderComponents(out numberOfPmts, out withInjectors, out dualWaveAvailable,
                out wavelength1, out wavelength2, out barcodeReader, out ignoredOption);

            // Only a count of exactly 1 means single PMT. A count of 2, or any other count such as
            // 0, sets false, which the dialog shows as dual PMT.
            SinglePmt = (numberOfPmts == 1);
            WithInjectors = withInjectors;
            DualWaveAvailable = dualWaveAvailable;
            Wavelength1 = wavelength1;
            Wavelength2 = wavelength2;
            IsBarcodeReaderAvailable = barcodeReader;
            
            // Writes all six loaded values as one comma-separated trace line, with booleans shown
            // as True or False and a null wavelength shown as empty.
            string msg = String.Format("DefaultComponentsVM: {0}, {1}, {2}, {3}, {4}, {5}",
                SinglePmt, WithInjectors, DualWaveAvailable, Wavelength1, Wavelength2, IsBarcodeReaderAvailable);
            SmpLogger.Trace(TraceEventId.Custom05, msg, "");
        }

        public bool SinglePmt
        {
            get { return _isSinglePmt; }
            // Each setter raises PropertyChanged even when the new value equals the old one.
            set
            {
                _isSinglePmt = value;
                OnPropertyChanged("SinglePmt");
            }
        }

        public bool WithInjectors
        {
            get { return _withInjectors; }
            set
            {
                _withInjectors = value;
                OnPropertyChanged("WithInjectors");
            }
        }

        public bool DualWaveAvailable
        {
            get { return _dualWaveAvailable; }
            set
            {
                _dualWaveAvailable = value;
                OnPropertyChanged("DualWaveAvailable");
            }
        }

        /// <summary>
        /// Wavelengths are kept as strings exactly as the settings return them; no parsing or range
        /// check happens here.
        /// </summary>
        public string Wavelength1
        {
            get { return _wavelength1; }
            set
            {
                _wavelength1 = value;
                OnPropertyChanged("Wavelength1");
            }
        }

        public string Wavelength2
        {
            get { return _wavelength2; }
            set
            {
                _wavelength2 = value;
                OnPropertyChanged("Wavelength2");
            }
        }

        public bool IsBarcodeReaderAvailable
        {
            get { return _isBarcodeReaderAvailable; }
            set
            {
                _isBarcodeReaderAvailable = value;
                OnPropertyChanged("IsBarcodeReaderAvailable");
            }
        }
    }
}

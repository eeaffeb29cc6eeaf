/*
 * Turns hardware info into display values for the instrument configuration dialog. Each property
 * is computed from the hardware info at the moment it is read, and no change notifications are
 * raised. The values therefore reflect the hardware info as it stands when the bindings read them.
 */
using System;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReadersSpecLResourceHelper;

namespace SoftMaxPro.ReadersSpecL.ControlsUI
{
    public class InstrumentConfigViewModel : NotifyPropertyChanged
    {
        private SpecLHardwareInfo _hardwareInfo;

        #region Properties
        public InstrumentConfigViewModel(SpecLHardwareInfo hardwareInfo)
        {
            _hardwareInfo = hardwareInfo;
        }

        public int NumberOfPmts
        {
            get { return _hardwareInfo.NumberOfInstalledPmts; }
        }

        public int NumberOfInjectors
        {
            get { return GetNumberOfInjectors(); }
        }

        public string DualWaveAvailable
        {
            get { return GetDualWaveAvailable(); }
        }

        public string Wavelengths
        {
            get { return GetWavelengths(); }
        }

        public string BarcodeReader
        {
            get { return GetBarCodeReader(); }
        }

        public string AperturePosition
        {
            get { return GetAperturePosition(); }
        }

        public string InstrumentSerialNumber
        {
            get { return GetInstrumentSerialNumber(); }
        }

        #endregion

        private string GetInstrumentSerialNumber()
        {
            return _hardwareInfo.InstrumentSerialNumber;
        }

        private string GetAperturePosition()
        {
            string aperture = GetApertureString();
            // For example, LumiAper384 with AutoAperture set gives "384 Auto"; with it cleared,
            // "384".
            string autoApperture = (_hardwareInfo.AutoAperture) ? " Auto" : "";

            String position = aperture + autoApperture;
            return position;
        }

        private string GetApertureString()
        {
            switch (_hardwareInfo.Aperture)
            {
                case SpecLApertureType.LumiAper96:
                    return "96";
                case SpecLApertureType.LumiAper384:
                    return "384";
                case SpecLApertureType.LumiAperBoth:
                    return "Both";
                // Any aperture value not listed above shows as Unknown.
                default:
                    return "Unknown";
            }
        }

        private string GetBarCodeReader()
        {
            if (_hardwareInfo.HasBarcodeReader)
            {
                return "Installed";
            }

            return "Not Installed";
        }

        private string GetWavelengths()
        {
            // Always "All", whatever the hardware info says.
            return "All";
        }

        private string GetDualWaveAvailable()
        {
            bool foundNMChannel = false;
            // Scans channels 0 to 5 and answers Yes as soon as one has both a PMT and a filter. A
            // filter on a channel without a PMT does not count.
            for (int i = 0; i < 6; i++)
            {
                if (_hardwareInfo.HasPmt(i) && _hardwareInfo.HasFilter(i))
                {
                    foundNMChannel = true;
                    break;
                }
            }
            return foundNMChannel ? "Yes" : "No";
        }

        private int GetNumberOfInjectors()
        {
            int number = 0;
            // Counts plus and minus injectors over channels 0 to 5, but only on channels with a
            // PMT, so the result ranges from 0 to 12. For example, one PMT channel with both
            // injectors and another with only a plus injector gives 3.
            for (int i = 0; i < 6; i++)
            {
                if (_hardwareInfo.HasPmt(i))
                {
                    if (_hardwareInfo.HasPInjector(i))
                    {
                        number++;
                    }
                    if (_hardwareInfo.HasMInjector(i))
                    {
                        number++;
                    }
                }
            }
            return number;
        }
    }
}

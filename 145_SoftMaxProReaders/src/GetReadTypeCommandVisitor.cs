/*
 * Builds the read-type command for one read mode. The constructor takes a clone of the ReadType
 * command from the dictionary. A Visit method then appends the mode's suffix and sets how many
 * terminator characters the reply will end with, and GetCommand returns the result. Because the
 * appends build on each other, one instance should serve a single visit. Imaging is not supported
 * and throws.
 */
using System.Collections.Generic;
using System.Globalization;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers
{
    public class GetReadTypeCommandVisitor : IReadModeVisitor
    {
        private Dictionary<ReaderCommandEnum, ReaderCommand> _commands;
        private ISMPReaderSettings _settings;
        private ReaderCommand _readerCommand;

        public GetReadTypeCommandVisitor(Dictionary<ReaderCommandEnum, ReaderCommand> commands, ISMPReaderSettings settings)
        {
            _commands = commands;
            _settings = settings;
            // Work is done on the object returned by Clone rather than on the dictionary entry; a
            // missing ReadType key throws KeyNotFoundException.
            _readerCommand = _commands[ReaderCommandEnum.ReadType].Clone() as ReaderCommand;
        }

        public void VisitAbsorbance(AbsorbanceReadMode absorbance)
        {
            // Plate settings append " ABSPLA" and any other type appends " ABSCUV"; both expect
            // two terminators.
            var cuvetteType = _settings.SettingsType == SettingsType.Plate ? "PLA" : "CUV";
            _readerCommand.CommandString += " ABS" + cuvetteType;
            _readerCommand.NumberOfTerminatingCharacters = 2;
        }

        public void VisitFluorescence(FlourescenceReadMode fluorescence)
        {
            _readerCommand.CommandString += " FLU";
            _readerCommand.NumberOfTerminatingCharacters = 1;
            // For cuvettes, " FLU" becomes " FLUCUV" and the expected terminator count rises from
            // 1 to 2; luminescence below follows the same rule.
            if (_settings.SettingsType == SettingsType.Cuvette)
            {
                _readerCommand.CommandString += "CUV";
                _readerCommand.NumberOfTerminatingCharacters = 2;
            }
        }

        public void VisitLuminescence(LuminescenceReadMode luminescence)
        {
            _readerCommand.CommandString += " LUM";
            _readerCommand.NumberOfTerminatingCharacters = 1;
            if (_settings.SettingsType == SettingsType.Cuvette)
            {
                _readerCommand.CommandString += "CUV";
                _readerCommand.NumberOfTerminatingCharacters = 2;
            }
        }

        public void VisitTimeResolved(TimeResolveReadMode timeresolved)
        {
            MaxlineTimeResolvedSettings settings;
            // The cast depends on ReadType, so if WavelengthSettings is of another type an
            // InvalidCastException is thrown.
            if (_settings.ReadType == ReadType.TimeResolvedSpectrum)
            {
                settings = ((MaxlineTimeResolvedSpectrumWavelengthSettings)_settings.WavelengthSettings).TimeResolvedSettings;
            }
            else
            {
                settings = ((MaxlineTimeResolvedWavelengthSettings)_settings.WavelengthSettings).TimeResolvedSettings;
            }
            // The invariant culture keeps number formatting the same on every machine; for
            // example, a start of 0 and an end of 100 append " TIME 0 100".
            var timeString = string.Format(CultureInfo.InvariantCulture, " {0} {1} {2}", "TIME", settings.TimeStart, settings.TimeEnd);
            _readerCommand.CommandString += timeString;
            _readerCommand.NumberOfTerminatingCharacters = 1;
        }

        public void VisitFluorescencePolarization(FluorescencePolarizationReadMode fluorescencepolarization)
        {
            _readerCommand.CommandString += " POLAR";
            _readerCommand.NumberOfTerminatingCharacters = 1;
        }

        public void VisitImaging(ImagingReadMode imagingReadMode)
        {
            throw new System.NotSupportedException();
        }

        public ReaderCommand GetCommand()
        {
            return _readerCommand;
        }
    }
}

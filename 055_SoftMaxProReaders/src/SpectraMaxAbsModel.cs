/*
 * Describes the SpectraMax ABS to the reader framework by overriding the 190 model: names, a
 * temperature range, status images, plate-only settings and conversion of older 5.x settings.
 * Detection on a port sends a blank and an options command, then takes the model name from the
 * options reply and reads the serial number, reusing the static parsing and NVRAM helpers of the
 * ABS Plus model. The simulated path uses SimulatedAbsComPort and reads the serial number through
 * it in the same way.
 */
namespace SoftMaxPro.Readers
{
    using System;
    using System.Collections.Generic;

    using GALRARIX.DeviceInterface;

    using SoftMaxPro.Logger;
    using SoftMaxPro.ReaderInterface;
    using SoftMaxPro.Readers.SettingsModel;

    /// <summary>
    /// Implements the SpectraMax ABS device model.
    /// </summary>
    internal class SpectraMaxAbsModel : SpectraMax190Model
    {
        /// <summary>
        /// The 3 character string representing the device on the
        /// NVRAM, Options, or !Reset command.
        /// </summary>
        internal const string FirmwareName = "Abs";

        /// <summary>
        /// Set by GetInstrumentInformation, both during detection and when a simulated port is
        /// created.
        /// </summary>
        private string InstrumentSerialNumber { get; set; }

        /// <summary>
        /// For example, "SpectraMax ABS Simulated" when running on the simulator.
        /// </summary>
        private string UsedInstrumentName => GetDisplayName() + (IsSimulated ? " Simulated" : "");

        protected override SimulatedComPort NewSimulatedComPort()
        {
            var port = new SimulatedAbsComPort();
            // The simulated port answers the "!NVRAM sernum" query, so this fills
            // InstrumentSerialNumber from its file-based or default serial.
            GetInstrumentInformation(port, "SpectraMaxAbsModel.Simulated");
            return port;
        }

        public override string GetName()
        {
            return FirmwareName;
        }

        public static string GetModelName()
        {
            return FirmwareName;
        }

        public override string DisplayName()
        {
            return GetDisplayName();
        }

        public static string GetDisplayName()
        {
            return "SpectraMax ABS";
        }

        public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
        {
            if (settingsType == SettingsType.Plate)
            {
                return new SpectraMaxAbsSettings();
            }

            // Only plate settings exist for this model; cuvette or any other type throws.
            throw new NotImplementedException();
        }

        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
        {
            // Adds the ABS plate settings factory after those of the base model.
            return new List<IReaderSettingsFactory>(base.GetSettingsFactories()) { new BasicReaderSettingsFactory<SpectraMaxAbsSettings>() };
        }

        public override string DetectDeviceOnPort(Communication communication)
        {
            // Verify we have a basically working reader on this port. Get some info for later use.
            // If we can't talk to it, then it isn't ours to worry about.
            var readerCommand = GetReaderCommand(ReaderCommandEnum.Blank);
            if (!(communication.SendCommand(readerCommand) is SerialCommandResponse versionResponse) || versionResponse.CommandResult != CommunicationResult.Ok)
            {
                return null;
            }

            readerCommand = GetReaderCommand(ReaderCommandEnum.Options);
            if (!(communication.SendCommand(readerCommand) is SerialCommandResponse optionResponse) || optionResponse.CommandResult != CommunicationResult.Ok)
            {
                return null;
            }

            // The name is the third line of the trimmed options reply.
            var foundName = SpectraMaxAbsPlusModel.ParseReaderModelName(optionResponse.ResponseString, nameof(SpectraMaxAbsModel));

            // get more info from reader
            GetInstrumentInformation(communication, nameof(SpectraMaxAbsModel));

            // Returns the mapped name rather than a yes or no; for example "VersaMax" becomes
            // "VersaMaxPLUS", a name containing "190" becomes "PLUS190PC", and "Abs" comes back
            // unchanged.
            return SpectraMaxAbsPlusModel.MapNameFromOptionCommandToModelName(foundName);
        }

        private void GetInstrumentInformation(Communication communication, string model)
        {
            // An empty string results when the reply lacks "serial number".
            InstrumentSerialNumber = SpectraMaxAbsPlusModel.GetInstrumentSerialNumber(communication);
            SmpLogger.Trace(TraceEventId.Readers, $"[{model}] Serial = {InstrumentSerialNumber}", "");
        }

        public override double GetMinimumTemperature()
        {
            return 15.0D;
        }

        public override double GetMaximumTemperature()
        {
            return 45.0D;
        }

        public override Uri GetReaderConnectedImageUri()
        {
            // Append resource relative path to this assemblies ReaderImages
            if (IsSimulated)
            {
                // The simulator image takes precedence over any status.
                return new Uri("/SoftMaxPro.ReadersABS;component/Resources/SpectraMax_ABS_simulator_80x80.png", UriKind.RelativeOrAbsolute);
            }

            // Idle, Error and Busy share the online image. NotConnected and the other
            // statuses fall to the offline image.
            switch (Status)
            {
                case ReaderStatus.Idle:
                case ReaderStatus.Error:
                case ReaderStatus.Busy:
                    return new Uri("/SoftMaxPro.ReadersABS;component/Resources/SpectraMax_ABS_online_80x80.png", UriKind.RelativeOrAbsolute);
                case ReaderStatus.NotConnected:
                default:
                    return new Uri("/SoftMaxPro.ReadersABS;component/Resources/SpectraMax_ABS_offline_80x80.png", UriKind.RelativeOrAbsolute);
            }
        }

        public override bool IsCuvetteSupported => false;

        /// <summary>
        /// Maps "!InstrumentSerial" and "!InstrumentName" to the serial number read last and to the
        /// display name with any simulator suffix.
        /// </summary>
        private Dictionary<string, string> GetRunTimeParameters()
        {
            return new Dictionary<string, string> { { "!InstrumentSerial", InstrumentSerialNumber }, { "!InstrumentName", UsedInstrumentName } };
        }

        public override ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
        {
            // ABS does not support cuvette reads
            if (settings5X.IsForCuvetteRead())
            {
                // Null signals that this model cannot take over the legacy settings.
                return null;
            }

            var legacy5XReaderSettings = new ReaderSettings5XConverter.Legacy5XReaderSettings(settings5X);

            var newSettings = new SpectraMaxAbsSettings();
            // A failed conversion also yields null, so callers see the same result as for a
            // cuvette read.
            return newSettings.ConvertFrom5XReaderSettings(legacy5XReaderSettings) ? newSettings : null;
        }
    }
}

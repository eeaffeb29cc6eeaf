/*
 * Describes the SpectraMax ABS Plus to the reader framework on top of the Plus384 model,
 * supporting both plate and cuvette settings. It also holds static helpers that the ABS model
 * reuses: parsing the model name from an options reply, mapping firmware names to model names, and
 * reading the serial number with a "!NVRAM sernum" command and parsing the value after "=".
 * Detection and the simulated port both end in GetInstrumentInformation, which stores the serial
 * number used by the run-time parameters.
 */
namespace SoftMaxPro.Readers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using GALRARIX.DeviceInterface;

    using SoftMaxPro.Logger;
    using SoftMaxPro.ReaderInterface;
    using SoftMaxPro.Readers.SettingsModel;

    /// <summary>
    /// Implements the SpectraMax ABS Plus device model.
    /// </summary>
    internal class SpectraMaxAbsPlusModel : SpectraMaxPlus384Model
    {
        /// <summary>
        /// The string representing the device on the
        /// NVRAM, Options, or !Reset command.
        /// </summary>
        internal const string FirmwareName = "AbsPlus";

        private string InstrumentSerialNumber { get; set; }

        private string UsedInstrumentName => GetDisplayName() + (IsSimulated ? " Simulated" : "");

        protected override SimulatedComPort NewSimulatedComPort()
        {
            var port = new SimulatedAbsPlusComPort();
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
            return "SpectraMax ABSPlus";
        }

        public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
        {
            // Plate gets plate settings; every other settings type gets the cuvette settings.
            return settingsType != SettingsType.Plate ? (ReaderSettingsBase)new SpectraMaxAbsPlusCuvetteSettings() : new SpectraMaxAbsPlusSettings();
        }

        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
        {
            // Extends the base factory list with factories for both ABS Plus settings classes.
            return new List<IReaderSettingsFactory>(base.GetSettingsFactories())
                       {
                           new BasicReaderSettingsFactory<SpectraMaxAbsPlusSettings>(),
                           new BasicReaderSettingsFactory<SpectraMaxAbsPlusCuvetteSettings>() // Needed to instantiate the list element types before reading.
                       };
        }

        public override string DetectDeviceOnPort(Communication communication)
        {
            // Verify we have a basically working reader on this port. Get some info for later use.
            // If we can't talk to it, then it isn't ours to worry about.
            var readerCommand = GetReaderCommand(ReaderCommandEnum.Blank);
            // A failed or non-serial reply to the blank command means no reader of this kind is on
            // the port.
            if (!(communication.SendCommand(readerCommand) is SerialCommandResponse versionResponse) || versionResponse.CommandResult != CommunicationResult.Ok)
            {
                return null;
            }

            readerCommand = GetReaderCommand(ReaderCommandEnum.Options);
            if (!(communication.SendCommand(readerCommand) is SerialCommandResponse optionResponse) || optionResponse.CommandResult != CommunicationResult.Ok)
            {
                return null;
            }

            var foundName = ParseReaderModelName(optionResponse.ResponseString, nameof(SpectraMaxAbsModel));

            // get more info from reader
            GetInstrumentInformation(communication, nameof(SpectraMaxAbsModel));

            // Detection reports the mapped name, not a fixed "AbsPlus".
            return MapNameFromOptionCommandToModelName(foundName);
        }

        private void GetInstrumentInformation(Communication communication, string model)
        {
            InstrumentSerialNumber = GetInstrumentSerialNumber(communication);
            SmpLogger.Trace(TraceEventId.Readers, $"[{model}] Serial = {InstrumentSerialNumber}", "");
        }

        public static string ParseReaderModelName(string response, string model)
        {
            // Because the reply is trimmed first, leading blank lines do not count, so index 2 is
            // the third line of the reply body.
            var tokens = response.Trim().Split('\n');
            var foundName = tokens[2].Trim();
            SmpLogger.Trace(TraceEventId.DeviceDetection, $"[{model}.OptionResponse] " + response, "");
            SmpLogger.Trace(TraceEventId.DeviceDetection, $"[{model}.NameFound] " + foundName, "");
            return foundName;
        }

        /// <summary>
        /// Keys are upper-case so lookups match the upper-cased firmware name, and all three
        /// firmware names map to one model name.
        /// </summary>
        private static readonly Dictionary<string, string> FirmwareModelNameMapping = new Dictionary<string, string>
                                                                                         {
                                                                                             { "VERSAMAXPLUS", "VersaMaxPLUS" },
                                                                                             { "OPTIMAX", "VersaMaxPLUS" },
                                                                                             { "VERSAMAX", "VersaMaxPLUS" }
                                                                                         };

        public static string MapNameFromOptionCommandToModelName(string name)
        {
            // Upper-casing uses the invariant culture so the lookup does not depend on the
            // machine's locale.
            var nameToFind = name.ToUpper(CultureInfo.InvariantCulture);
            if (FirmwareModelNameMapping.ContainsKey(nameToFind))
            {
                return FirmwareModelNameMapping[nameToFind];
            }
            // Unmatched names come back in their original casing; for example "SpectraMax 190"
            // becomes "PLUS190PC", while "AbsPlus" is returned as is.
            return name.Contains("190") ? "PLUS190PC" : name;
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
                // The simulator image is chosen before status; otherwise Idle, Error and Busy show
                // the online image and all other statuses the offline one.
                return new Uri("/SoftMaxPro.ReadersABS;component/Resources/SpectraMax_ABS_Plus_simulator_80x80.png", UriKind.RelativeOrAbsolute);
            }

            switch (Status)
            {
                case ReaderStatus.Idle:
                case ReaderStatus.Error:
                case ReaderStatus.Busy:
                    return new Uri("/SoftMaxPro.ReadersABS;component/Resources/SpectraMax_ABS_Plus_online_80x80.png", UriKind.RelativeOrAbsolute);
                case ReaderStatus.NotConnected:
                default:
                    return new Uri("/SoftMaxPro.ReadersABS;component/Resources/SpectraMax_ABS_Plus_offline_80x80.png", UriKind.RelativeOrAbsolute);
            }
        }

        /// <summary>
        /// Pairs "!InstrumentSerial" with the last serial number read and "!InstrumentName" with
        /// the display name, plus " Simulated" on the simulator.
        /// </summary>
        private Dictionary<string, string> GetRunTimeParameters()
        {
            return new Dictionary<string, string> { { "!InstrumentSerial", InstrumentSerialNumber }, { "!InstrumentName", UsedInstrumentName } };
        }

        public override ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
        {
            var legacy5XReaderSettings = new ReaderSettings5XConverter.Legacy5XReaderSettings(settings5X);

            // Unlike the ABS, this model accepts a cuvette read and converts it into cuvette
            // settings.
            MaxlineSettings maxlineSettings =
                settings5X.IsForCuvetteRead() ? (MaxlineSettings)new SpectraMaxAbsPlusCuvetteSettings() : new SpectraMaxAbsPlusSettings();

            // Null means the legacy settings could not be converted.
            return maxlineSettings.ConvertFrom5XReaderSettings(legacy5XReaderSettings) ? maxlineSettings : null;
        }

        public static string GetInstrumentSerialNumber(Communication comPort)
        {
            // The reply is expected to contain "serial number"; otherwise the result is an empty
            // string.
            return GetNvramParameter("sernum", "serial number", comPort);
        }

        private static string GetNvramParameter(string nvramName, string paramName, Communication comPort)
        {
            var nvramCommand = new ReaderCommand("!NVRAM", 10000, new[] { '>' }, 2);
            // Produces "!NVRAM sernum" for the serial number, the form the simulated ports
            // recognise by its prefix and second token.
            nvramCommand.CommandString += string.Format(CultureInfo.InvariantCulture, " {0}", nvramName);

            // A reply that is not a SerialCommandResponse gives null, which the parser turns into
            // an empty string.
            string response = (comPort.SendCommand(nvramCommand) as SerialCommandResponse)?.ResponseString;
            return ParseNvramResponse(response, paramName);
        }

        private static string ParseNvramResponse(string nvramResponse, string paramName)
        {
            // Both an empty reply and one lacking the parameter name, checked without regard to
            // case, give an empty string.
            if (string.IsNullOrEmpty(nvramResponse) || nvramResponse.IndexOf(paramName, StringComparison.OrdinalIgnoreCase) == -1)
            {
                return "";
            }

            var value = "";
            var length = nvramResponse.Length;
            // Only the first "=" in the reply is used, so any text before it, including the
            // parameter name, is skipped.
            var index = nvramResponse.IndexOf("=", StringComparison.OrdinalIgnoreCase);

            // Parse the output. handle format changes simply.
            if (index != -1 && length > index + 2)
            {
                // Takes the text after "=" without the final character, then trims; for example
                // "serial number = AbsPlus00001\r\n>" has "=" at 14 and length 31, so
                // Substring(15, 15) gives " AbsPlus00001\r\n", trimmed to "AbsPlus00001".
                value = nvramResponse.Substring(index + 1, length - index - 2).Trim();
            }

            // An empty string results when there is no "=" or fewer than two characters follow it.
            return value;
        }
    }
}

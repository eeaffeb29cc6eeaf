/*
 * Moves NVRAM parameter values between a reader's serial connection and an XML settings file. The
 * static methods send one '!NVRAM' command per parameter and read or write each NvramValue in a
 * caller's dictionary in place. Each value gets one retry, and the loop stops at the first
 * failure. The instance methods share one settings object: LoadSettingsFromFile fills it from
 * disk, GetNvramValuesFromFile copies matching entries out, SaveNvramValuesToFile copies
 * dictionaries in, and SaveSettingsToFile writes it back.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using GALRARIX.DeviceInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.ReadersSpecL.Parsers;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.ReadersSpecL
{
    public class NvramHelper
    {
        /// <summary>
        /// Keyed by CommandParam and replaced whole when a file is loaded; entries from different
        /// dictionaries with an equal CommandParam overwrite each other.
        /// </summary>
        private SerializableSmpAppSettings _mSpecLNvramSettings;

        public NvramHelper()
        {
            _mSpecLNvramSettings = new SerializableSmpAppSettings();
        }

        public static double GetNvramValue(Communication mComPort, string nvramParam)
        {
            // The read command is '!NVRAM' plus the parameter, e.g. '!NVRAM xalign'.
            var command = new ReaderCommand(string.Format("!NVRAM {0}", nvramParam), 10000, TerminatingChars);
            // A null port, a response of another type or a non-Ok result all return NaN, which
            // callers treat as failure.
            var response = (mComPort?.SendCommand(command) as SerialCommandResponse);
            if (response == null || response.CommandResult != CommunicationResult.Ok)
            {
                return double.NaN;
            }
            return SpecLModelParser.ParseNvramResponse(response.ResponseString);
        }

        public static bool SaveNvramValue(Communication mComPort, string nvramParam, double value, bool readBack = false)
        {
            // Invariant culture keeps the decimal point a '.', so 1.5 goes out as '!NVRAM xalign
            // 1.5' on any locale.
            var command = new ReaderCommand(string.Format(CultureInfo.InvariantCulture, "!NVRAM {0} {1}", nvramParam, value), 10000, TerminatingChars);
            var response = (mComPort?.SendCommand(command) as SerialCommandResponse);
            if (response == null || response.CommandResult != CommunicationResult.Ok)
            {
                return false;
            }
            if (!readBack)
            {
                return true;
            }
            // The value read back must differ by less than double.Epsilon, so only an identical
            // value passes; a NaN read-back gives false.
            return Math.Abs(GetNvramValue(mComPort, nvramParam) - value) < double.Epsilon;
        }

        /// <summary>
        /// An empty dictionary returns true. The loop stops at the first entry that is still NaN
        /// after a second read, leaving it NaN and later entries unchanged.
        /// </summary>
        public static bool GetNvramValuesFromInstrument(Communication mComPort, System.Collections.Generic.Dictionary<SpecLNvramEnum, NvramValue> properties)
        {
            var updated = true;
            foreach (NvramValue nvramValue in properties.Values)
            {
                Thread.Sleep(1);
                nvramValue.Value = GetNvramValue(mComPort, nvramValue.CommandParam);
                if (double.IsNaN(nvramValue.Value))
                {
                    nvramValue.Value = GetNvramValue(mComPort, nvramValue.CommandParam);
                }
                if (double.IsNaN(nvramValue.Value))
                {
                    updated = false;
                    break;
                }
            }
            return updated;
        }

        /// <summary>
        /// Writes without read-back; the first entry failing both attempts ends the loop, so later
        /// entries are not sent.
        /// </summary>
        public static bool SaveNvramValuesToInstrument(Communication mComPort, System.Collections.Generic.Dictionary<SpecLNvramEnum, NvramValue> properties)
        {
            var successfullyUpdated = true;
            foreach (NvramValue value in properties.Values)
            {
                if (!SaveNvramValueToInstrument(mComPort, value.CommandParam, value.Value))
                {
                    successfullyUpdated = false;
                    break;
                }
            }
            return successfullyUpdated;
        }

        public static bool SaveNvramValueToInstrument(Communication comPort, string commandParam, double value)
        {
            // The second attempt runs only if the first fails; true if either succeeded.
            return ((SaveNvramValue(comPort, commandParam, value) || SaveNvramValue(comPort, commandParam, value))
                    || false);
        }

        /// <summary>
        /// A missing file leaves the current settings in place, for a new instance the empty object
        /// made by the constructor.
        /// </summary>
        public void LoadSettingsFromFile()
        {
            string filename = GetConfigFileName();
            if (File.Exists(filename))
            {
                DeserializeControlSettings(filename);
            }
        }

        /// <summary>
        /// Needs LoadSettingsFromFile first to see the file's contents. Entries with no setting, a
        /// blank one or text that is not an invariant-culture number keep their Value; '0.25' is
        /// taken, '0,25' is not.
        /// </summary>
        public void GetNvramValuesFromFile(System.Collections.Generic.Dictionary<SpecLNvramEnum, NvramValue> properties)
        {
            if (_mSpecLNvramSettings == null)
            {
                return;
            }
            foreach (NvramValue nvramValue in properties.Values)
            {
                string appSetting = _mSpecLNvramSettings.GetAppSetting(nvramValue.CommandParam);
                double value;
                if (!string.IsNullOrWhiteSpace(appSetting))
                {
                    if (double.TryParse(appSetting, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    {
                        nvramValue.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Changes only the in-memory settings; disk is written by SaveSettingsToFile.
        /// </summary>
        public void SaveNvramValuesToFile(System.Collections.Generic.Dictionary<SpecLNvramEnum, NvramValue> properties)
        {
            if (_mSpecLNvramSettings == null)
            {
                _mSpecLNvramSettings = new SerializableSmpAppSettings();
            }
            foreach (NvramValue nvramValue in properties.Values)
            {
                string value = nvramValue.Value.ToString(CultureInfo.InvariantCulture);
                _mSpecLNvramSettings.AddOrUpdateAppSetting(nvramValue.CommandParam, value);
            }
        }

        public void SaveSettingsToFile()
        {
            string filename = GetConfigFileName();
            SerializeControlSettings(filename);
        }

        private void SerializeControlSettings(string filename)
        {
            var serializer = new XmlSerializer(typeof(SerializableSmpAppSettings));
            using (var streamWriter = new StreamWriter(filename))
            {
                serializer.Serialize(streamWriter, _mSpecLNvramSettings);
            }
        }

        private void DeserializeControlSettings(string filename)
        {
            var serializer = new XmlSerializer(typeof(SerializableSmpAppSettings));
            // FileMode.Open needs an existing file, which LoadSettingsFromFile checks first; read
            // and XML errors reach the caller.
            using (var fileStream = new FileStream(filename, FileMode.Open))
            {
                _mSpecLNvramSettings = (SerializableSmpAppSettings)serializer.Deserialize(fileStream);
            }
        }

        private static string GetSpectraMaxLConfigurationFileName()
        {
            return "SpectraMaxL.cfg";
        }

        public static string GetConfigFileName()
        {
            return Path.Combine(SettingsPersistence.GetProgramDataFolder(), GetSpectraMaxLConfigurationFileName());
        }

        /// <summary>
        /// Passed as the terminating characters of every ReaderCommand built here.
        /// </summary>
        private static readonly char[] TerminatingChars = new[] { '>' };
    }
}

namespace BelleRo.Acquisition
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Text.RegularExpressions;
    using BelleRo.ErrorHandling;
    using BelleRo.Hardware;
    using BelleRo.StatusOutput;
    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// Provides method to help import MM7 configuration file
    /// </summary>
    public static partial class ConfigurationImporter
    {
        /// <summary>
        /// Message used when a device is found but does not have the expected type.
        /// </summary>
        private const string _foundTheDeviceButItIsNotOfTheRightType = "Found the device but it is not of the right type";

        /// <summary>
        /// Header of an illumination settings file.
        /// </summary>
        private const string IlluminationFileHeader = "\"Illumination Settings\"";

        /// <summary>
        /// Header of a magnification settings file.
        /// </summary>
        private const string MagnificationFileHeader = "\"Magnification Settings\"";

        /// <summary>
        /// Header of the line holding the number of settings.
        /// </summary>
        private const string StateSettingsHeader = "\"nStateSettings\"";

        /// <summary>
        /// Marker of the end of a settings file.
        /// </summary>
        private const string EndOfFileString = "\"EndFile\"";

        /// <summary>
        /// Key of the device setting version.
        /// </summary>
        private const string DeviceSettingVersionString = "MMDeviceSetting Version";

        /// <summary>
        /// Key of the setting name.
        /// </summary>
        private const string DeviceSettingNameString = "stSettingName";

        /// <summary>
        /// Key of the setting usage.
        /// </summary>
        private const string SettingUsageString = "dwSettingUsage";

        /// <summary>
        /// Key of a component setting.
        /// </summary>
        private const string ComponentNameString = "ComponentName";

        /// <summary>
        /// Key of the red color component.
        /// </summary>
        private const string RgbRedString = "rgbColor.rgbRed";

        /// <summary>
        /// Key of the green color component.
        /// </summary>
        private const string RgbGreenString = "rgbColor.rgbGreen";

        /// <summary>
        /// Key of the blue color component.
        /// </summary>
        private const string RgbBlueString = "rgbColor.rgbBlue";

        /// <summary>
        /// Key of the wavelength.
        /// </summary>
        private const string WavelengthString = "dWavelength";

        /// <summary>
        /// Key of the run journal on toggle shutters flag.
        /// </summary>
        private const string RunJournalOnToggleShuttersString = "bRunJnlOnToggleShutters";

        /// <summary>
        /// Key of the journal on toggle shutters.
        /// </summary>
        private const string JournalOnToggleShuttersString = "stJnlOnToggleShutters";

        /// <summary>
        /// Key of the run journal on select flag.
        /// </summary>
        private const string RunJournalOnSelectString = "bRunJnlOnSelect";

        /// <summary>
        /// Key of the journal on select.
        /// </summary>
        private const string JournalOnSelectString = "stJnlOnSelect";

        /// <summary>
        /// Key of the select condition.
        /// </summary>
        private const string SelectConditionString = "SelectCondition";

        /// <summary>
        /// Key of the display on touch panel flag.
        /// </summary>
        private const string DisplayOnTouchPanelString = "bDisplayOnTouchPanel";

        /// <summary>
        /// Marker of the end of a device setting illumination setting.
        /// </summary>
        private const string EndOfDeviceSettingIlluminationSettingString = "EndDeviceSettingIllumSetting Version";

        /// <summary>
        /// Marker of the end of an illumination setting.
        /// </summary>
        private const string EndOfIlluminationSettingString = "EndIllumSetting";

        /// <summary>
        /// Key of the X offset.
        /// </summary>
        private const string XOffsetString = "dXOffset";

        /// <summary>
        /// Key of the Y offset.
        /// </summary>
        private const string YOffsetString = "dYOffset";

        /// <summary>
        /// Key of the Z offset.
        /// </summary>
        private const string ZOffsetString = "dZOffset";

        /// <summary>
        /// Key of the objective numerical aperture.
        /// </summary>
        private const string ObjectiveNAString = "dObjectiveNA";

        /// <summary>
        /// Key of the objective refraction index.
        /// </summary>
        private const string ObjectiveRefractionIndexString = "dObjectiveRefractionIndex";

        /// <summary>
        /// Marker of the end of a device setting magnification setting.
        /// </summary>
        private const string EndOfDeviceSettingMagnificationSettingString = "EndDeviceSettingMagSetting Version";

        /// <summary>
        /// Marker of the end of a magnification setting.
        /// </summary>
        private const string EndOfMagnificationSettingString = "EndMagSetting";

        /// <summary>
        /// Key of the manual mode flag.
        /// </summary>
        private const string InManualModeString = "bManual";

        /// <summary>
        /// Component type of a continuous device.
        /// </summary>
        private const string ComponentTypeContinuous = "1";

        /// <summary>
        /// Component type of a discrete device.
        /// </summary>
        private const string ComponentTypeDiscrete = "2";

        /// <summary>
        /// Component type of a shutter.
        /// </summary>
        private const string ComponentTypeShutter = "4";

        /// <summary>
        /// Closed shutter state.
        /// </summary>
        private const int MMShutterStateClose = 0;

        /// <summary>
        /// Active shutter state.
        /// </summary>
        private const int MMShutterStateActive = 1;

        /// <summary>
        /// Open shutter state.
        /// </summary>
        private const int MMShutterStateOpen = 2;

        /// <summary>
        /// Header of the version setting in a shell file.
        /// </summary>
        private const string MMVersionHeader = "Version|MMVersion";

        /// <summary>
        /// Header of the Z escape distance.
        /// </summary>
        private const string ZEscapeDistanceHeader = "dZEscapeDist";

        /// <summary>
        /// Application groups supported when parsing the admin file.
        /// </summary>
        private static readonly List<string> s_supportedGroups = new List<string>() { "BelleRo", "MetaVue", "BelleRo Basic", "Alrinor MM AF" };

        /// <summary>
        /// Logger of this class.
        /// </summary>
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(ConfigurationImporter));

        /// <summary>
        /// This method parses the lost of illumination setting from a SYLEDOR file.
        /// </summary>
        /// <param name="illuminationsFile">SYLEDOR file to open.</param>
        /// <returns>IList of IlluminationSetting found</returns>
        public static IList<IlluminationSetting> ProcessIlluminationSettings(string illuminationsFile)
        {
            // Throws ArgumentException for a null or empty path, and
            // ConfigurationImporterException when the file is missing or cannot be opened.
            using (StreamReader streamReader = _OpenTextWrapper(illuminationsFile))
            {

            string line = streamReader.ReadLine();
            // The first line must have the illumination header as its first comma-separated field;
            // anything after the first comma is ignored.
            if (line == null || line.Split(',')[0].Trim() != IlluminationFileHeader)
            {
                throw new ConfigurationImporterException("Imported file is not an MM7 illumination file");
            }

            line = streamReader.ReadLine();
            if (line == null)
            {
                throw new ConfigurationImporterException("Imported file is not an MM7 illumination file");
            }

            string[] tokens = line.Split(',');
            if (tokens[0].Trim() != StateSettingsHeader)
            {
                throw new ConfigurationImporterException("Imported file is not an MM7 illumination file");
            }

            int numberOfSettings;
            // The second line has the form "nStateSettings", count; the count must parse as an
            // integer or the file is rejected.
            if (!int.TryParse(tokens[1].Trim(), out numberOfSettings))
            {
                throw new ConfigurationImporterException("Imported file is not an MM7 illumination file");
            }

            // The count only sets the initial capacity and the zero case; the loop below reads
            // until the end marker, not until that many settings have been read.
            List<IlluminationSetting> result = new List<IlluminationSetting>(numberOfSettings);
            if (numberOfSettings == 0)
            {
                return result;
            }

            // Reading stops at the "EndFile" line or at the end of the stream, whichever comes
            // first.
            while ((!streamReader.EndOfStream) && (line = streamReader.ReadLine()) != EndOfFileString)
            {
                tokens = line.Split(',');
                // The setting itself is the third comma-separated field, with surrounding spaces
                // and double quotes stripped.
                string settingString = tokens[2].Trim(new[] { ' ', '"' });

                // A setting that fails to parse is reported and logged, then skipped, so one bad
                // line does not stop the rest of the file from importing.
                try
                {
                    IlluminationSetting illuminationSetting = _ParseIlluminationSettingString(settingString);
                    result.Add(illuminationSetting);
                }
                catch (ConfigurationImporterException e)
                {
                    ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Normal);
                    s_log.Warn("While importing MM7 Illumination setting: Failed parsing illumination setting", e);
                }
            }

            return result;
            }
        }

        /// <summary>
        /// Parses a device setting string
        /// </summary>
        /// <param name="settingString">Setting string to parse</param>
        /// <returns>Parsed <see cref="IlluminationSetting"/> object.</returns>
        /// <exception cref="ConfigurationImporterException">Thrown when the string doesn't parse correctly.</exception>
        private static IlluminationSetting _ParseIlluminationSettingString(string settingString)
        {
            // Keys are separated by '*', and each key is split from its value by '^', for example
            // "dWavelength^488" gives the key "dWavelength" and the value "488".
            string[] keys = settingString.Split('*');
            IlluminationSetting result = new IlluminationSetting();
            for (int i = 0; i < keys.Length; i++)
            {
                string[] value = keys[i].Split('^');
                switch (value[0])
                {
                    // These keys are recognised but have no matching property on the result, so
                    // they are skipped.
                    case DeviceSettingVersionString:
                    case SettingUsageString:
                    case EndOfDeviceSettingIlluminationSettingString:
                    case EndOfIlluminationSettingString:
                    case RgbRedString:
                    case RgbGreenString:
                    case RgbBlueString:
                    case RunJournalOnToggleShuttersString:
                    case JournalOnToggleShuttersString:
                    case RunJournalOnSelectString:
                    case JournalOnSelectString:
                    case SelectConditionString:
                    case DisplayOnTouchPanelString:
                        {
                            // Header or known but ignored setting
                        }

                        break;

                    case DeviceSettingNameString:
                        {
                            // A name key with no '^' part is a parse error for the whole setting.
                            if (value.Length < 2)
                            {
                                _RaiseParsingException(value[0]);
                            }

                            result.Name.SetValue(value[1]);
                        }

                        break;

                    case WavelengthString:
                        {
                            // Throws when the value is missing or not an integer, which fails the
                            // whole setting.
                            int k = _ParseIntSettingKey(value);
                            result.Wavelength.SetValue(k);
                            break;
                        }

                    case ComponentNameString:
                        {
                            // A bad component only drops that component; the rest of the setting
                            // is still kept.
                            try
                            {
                                IlluminationSettingItem item = _ParseComponentSetting<IlluminationSettingItem>(value);
                                result.AddSettingItem(item);
                            }
                            catch (ConfigurationImporterException e)
                            {
                                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Normal);
                                s_log.Info("Ignoring component setting");
                            }
                        }

                        break;

                    default:
                        {
                            // An unknown key is tolerated only as the last element, such as the
                            // empty text after a trailing '*'. Anywhere else it fails the whole
                            // setting.
                            if (i != keys.Length - 1)
                            {
                                _RaiseParsingException(value[0]);
                            }
                        }

                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns a DeviceSettingItem for a given device of a given type
        /// </summary>
        /// <typeparam name="T">Type of the DeviceSettingItem to return</typeparam>
        /// <param name="deviceName">deviceName of the wanted device</param>
        /// <returns>A DeviceSettingItem instance.</returns>
        private static T _GetSettingItem<T>(string deviceName) where T : class
        {
            // Dispatches on the exact type argument; any type other than these two throws
            // NotSupportedException.
            if (typeof(T) == typeof(IlluminationSettingItem))
            {
                return IlluminationSettingItem.Create(deviceName) as T;
            }
            else if (typeof(T) == typeof(MagnificationSettingItem))
            {
                return MagnificationSettingItem.Create(deviceName) as T;
            }

            throw new NotSupportedException("Bad type");
        }

        /// <summary>
        /// Parses a device setting string
        /// </summary>
        /// <param name="keys">Setting string to parse</param>
        /// <param name="deviceName">Device Name of this setting</param>
        /// <returns>Parsed value integer.</returns>
        /// <exception cref="ConfigurationImporterException">Thrown when the string doesn't parse correctly.</exception>
        private static int _ParseComponentKey(IList<string> keys, string deviceName)
        {
            int key;
            // Field 7 of the component key holds the position or state value.
            if (!int.TryParse(keys[7], out key))
            {
                throw new ConfigurationImporterException(
                    string.Format(
                    CultureInfo.CurrentCulture,
                    "Error while parsing component setting for {0}",
                    deviceName));
            }

            return key;
        }

        /// <summary>
        /// Retrieves the minimum position range for a discrete device
        /// </summary>
        /// <param name="deviceName">The name of the device to query</param>
        /// <returns>The minimum position range for this device</returns>
        /// <exception cref="ConfigurationImporterException">Thrown when there is no corresponding device in the <see cref="AcquisitionManager"/></exception>
        public static int GetDiscreteDeviceMinimumPosition(string deviceName)
        {
            DiscreteDevice device = _FindDeviceWithType<DiscreteDevice>(deviceName);
            return device.MinimumPositionRange;
        }

        /// <summary>
        /// Retrieves the minimum position range for a continuous device
        /// </summary>
        /// <param name="deviceName">The name of the device to query</param>
        /// <returns>The minimum position range for this device</returns>
        /// <exception cref="ConfigurationImporterException">Thrown when there is no corresponding device in the <see cref="AcquisitionManager"/></exception>
        public static double GetContinuousDeviceMinimumPosition(string deviceName)
        {
            ContinuousBasicDevice device = _FindDeviceWithType<ContinuousBasicDevice>(deviceName);
            return device.MinimumPositionRange;
        }

        /// <summary>
        /// Finds the loaded device of the given name and type.
        /// </summary>
        /// <exception cref="ConfigurationImporterException">Thrown when no loaded device of that name and type exists.</exception>
        private static T _FindDeviceWithType<T>(string deviceName) where T : class, IDevice
        {
            foreach (IDevice loadedDevice in HardwareManager.LoadedDevices)
            {
                T device = loadedDevice as T;
                if (device != null && device.Name == deviceName)
                {
                    return device;
                }
            }

            throw new ConfigurationImporterException(
                    string.Format(
                    CultureInfo.CurrentCulture,
                    "No device named {0} is loaded",
                    deviceName));
        }

        /// <summary>
        /// Parses a device setting string
        /// </summary>
        /// <param name="keys">Setting string to parse as an array</param>
        /// <typeparam name="T">Type of DeviceSetting expressed in the keys</typeparam>
        /// <returns>Parsed <see cref="DeviceSettingItem"/> object.</returns>
        /// <exception cref="ConfigurationImporterException">Thrown when the string doesn't parse correctly.</exception>
        private static T _ParseComponentSetting<T>(IList<string> keys) where T : PositionSettingItem
        {
            // A component key needs at least 8 '^' fields: field 1 is the device name, field 5 the
            // component type and field 7 the value.
            if (keys.Count < 8)
            {
                _RaiseParsingException(keys[0]);
            }

            string deviceName = keys[1];
            Collection<string> allDeviceNames = AcquisitionManager.Manager.GetAllDeviceNames();
            // Components whose device is not installed are rejected here, before any device lookup
            // by type.
            if (!allDeviceNames.Contains(deviceName))
            {
                throw new ConfigurationImporterException(
                    string.Format(
                    CultureInfo.CurrentCulture,
                    "Error while parsing component setting for {0} - Component isn't installed",
                    deviceName));
            }

            T item = _GetSettingItem<T>(deviceName);

            string componentTypeKey = keys[5];
            double continuousKey;
            double previousContinuousKey;
            int discreteKey;
            int componentKey;
            int minimumPositionRange;

            switch (componentTypeKey)
            {
                case ComponentTypeContinuous:
                    if (!double.TryParse(keys[7], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out continuousKey))
                    {
                        throw new ConfigurationImporterException(
                            string.Format(
                            CultureInfo.CurrentCulture,
                            "Error while parsing component setting for {0}",
                            deviceName));
                    }

                    // Continuous values are clamped up to the device minimum; for example, 1.5
                    // with a minimum of 2.0 is stored as 2.0.
                    previousContinuousKey = GetContinuousDeviceMinimumPosition(deviceName);
                    if (continuousKey < previousContinuousKey)
                    {
                        continuousKey = previousContinuousKey;
                    }

                    item.Value.SetValueAsObject(continuousKey);
                    break;

                case ComponentTypeDiscrete:
                    discreteKey = _ParseComponentKey(keys, deviceName);
                    minimumPositionRange = GetDiscreteDeviceMinimumPosition(deviceName);
                    // Discrete positions are stored relative to the device minimum; for example,
                    // position 3 with a minimum of 1 is stored as 2.
                    item.Value.SetValueAsObject(discreteKey - minimumPositionRange);
                    break;

                case ComponentTypeShutter:
                    {
                        componentKey = _ParseComponentKey(keys, deviceName);
                        // Shutter states map as 0 to Close, 1 to automatic open/close and 2 to
                        // Open; any other state is a parse error.
                        switch (componentKey)
                        {
                            case MMShutterStateClose:
                                item.Value.SetValueAsObject(ShutterState.Close);
                                break;
                            case MMShutterStateActive:
                                item.Value.SetValueAsObject(ShutterState.Active);
                                break;
                            case MMShutterStateOpen:
                                item.Value.SetValueAsObject(ShutterState.Open);
                                break;
                            default:
                                _RaiseParsingException(keys[0]);
                                break;
                        }
                    }

                    break;

                default:
                    _RaiseParsingException(keys[0]);
                    break;
            }

            return item;
        }

        /// <summary>
        /// Raises a parsing exception
        /// </summary>
        /// <param name="key">Key used to raise exception.</param>
        /// <exception cref="ConfigurationImporterException">Thrown when the string doesn't parse correctly.</exception>
        private static void _RaiseParsingException(string key)
        {
            // Always throws; callers rely on this to leave the method, so code after a call to it
            // is reached only on valid input.
            throw new ConfigurationImporterException(
                string.Format(
                CultureInfo.CurrentCulture,
                "Error while parsing device setting, in key {0}",
                key));
        }

        /// <summary>
        /// Parses a SYLEDOR file for magnification settings
        /// </summary>
        /// <param name="magnificationFile">SYLEDOR file to parse.</param>
        /// <returns>IList of MagnificationSetting found in the file.</returns>
        public static IList<MagnificationSetting> ProcessMagnificationSettings(string magnificationFile)
        {
            // Same file layout and header checks as the illumination import, with the
            // magnification header instead.
            using (StreamReader streamReader = _OpenTextWrapper(magnificationFile))
            {

            string line = streamReader.ReadLine();
            if (line == null || line.Split(',')[0].Trim() != MagnificationFileHeader)
            {
                throw new ConfigurationImporterException("Imported file is not an MM7 magnification file");
            }

            line = streamReader.ReadLine();
            if (line == null)
            {
                throw new ConfigurationImporterException("Imported file is not an MM7 magnification file");
            }

            string[] tokens = line.Split(',');
            if (tokens[0].Trim() != StateSettingsHeader)
            {
                throw new ConfigurationImporterException("Imported file is not an MM7 magnification file");
            }

            int numberOfSettings;
            if (!int.TryParse(tokens[1].Trim(), out numberOfSettings))
            {
                throw new ConfigurationImporterException("Imported file is not an MM7 magnification file");
            }

            List<MagnificationSetting> result = new List<MagnificationSetting>(numberOfSettings);
            if (numberOfSettings == 0)
            {
                return result;
            }

            // Stops at the "EndFile" line or at the end of the stream; each failing setting is
            // reported and skipped.
            while ((!streamReader.EndOfStream) && (line = streamReader.ReadLine()) != EndOfFileString)
            {
                tokens = line.Split(',');
                string settingString = tokens[2].Trim(new[] { ' ', '"' });
                try
                {
                    MagnificationSetting magnificationSetting = _ParseMagnificationSettingString(settingString);
                    result.Add(magnificationSetting);
                }
                catch (ConfigurationImporterException e)
                {
                    ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Normal);
                    s_log.Warn("While importing MM7 magnification setting: Failed parsing magnification setting", e);
                }
            }

            return result;
            }
        }

        /// <summary>
        /// Parses a setting string that has a double key
        /// </summary>
        /// <param name="keys">Setting key to parse.</param>
        /// <returns>The double parsed.</returns>
        private static double _ParseDoubleSettingKey(IList<string> keys)
        {
            double key = 0.0;
            // Missing or unparsable values raise a parse error; the 0.0 start value is never
            // returned in that case.
            if (keys.Count < 2 || !double.TryParse(keys[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out key))
            {
                _RaiseParsingException(keys[0]);
            }

            return key;
        }

        /// <summary>
        /// Parses a setting string that has a integer key
        /// </summary>
        /// <param name="keys">Setting key to parse.</param>
        /// <returns>The integer parsed.</returns>
        private static int _ParseIntSettingKey(IList<string> keys)
        {
            // Same rule as the double version: a missing or non-integer value raises a parse
            // error.
            int key = 0;
            if (keys.Count < 2 || !int.TryParse(keys[1], out key))
            {
                _RaiseParsingException(keys[0]);
            }

            return key;
        }

        /// <summary>
        /// Parses a magnification setting string
        /// </summary>
        /// <param name="settingString">Setting string to parse.</param>
        /// <returns><see cref="MagnificationSetting"/> object parsed.</returns>
        /// <exception cref="ConfigurationImporterException">Thrown when the string doesn't parse correctly.</exception>
        private static MagnificationSetting _ParseMagnificationSettingString(string settingString)
        {
            string[] keys = settingString.Split('*');
            MagnificationSetting result = new MagnificationSetting();
            foreach (string key in keys)
            {
                string[] value = key.Split('^');

                // Unlike the illumination parser, any unknown key here fails the whole setting,
                // even when it is the last element.
                switch (value[0])
                {
                    case EndOfMagnificationSettingString:
                    case EndOfDeviceSettingMagnificationSettingString:
                    case DeviceSettingVersionString:
                    case SettingUsageString:
                    case RunJournalOnSelectString:
                    case JournalOnSelectString:
                        {
                            // Header or known but ignored setting
                        }

                        break;

                    case DeviceSettingNameString:
                        {
                            if (value.Length < 2)
                            {
                                _RaiseParsingException(value[0]);
                            }

                            result.Name.SetValue(value[1]);
                        }

                        break;

                    case ComponentNameString:
                        try
                        {
                            MagnificationSettingItem item = _ParseComponentSetting<MagnificationSettingItem>(value);
                            result.AddSettingItem(item);
                        }
                        catch (ConfigurationImporterException e)
                        {
                            ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Normal);
                            s_log.Info("Ignoring component setting");
                        }

                        break;
                    case XOffsetString:
                        {
                            double k = _ParseDoubleSettingKey(value);
                            result.XOffset.SetValue(k);
                            break;
                        }

                    case YOffsetString:
                        {
                            double k = _ParseDoubleSettingKey(value);
                            result.YOffset.SetValue(k);
                            break;
                        }

                    case ZOffsetString:
                        {
                            double k = _ParseDoubleSettingKey(value);
                            result.ZOffset.SetValue(k);
                            break;
                        }

                    case ObjectiveNAString:
                        {
                            double k = _ParseDoubleSettingKey(value);
                            result.ManualNumericalAperture.SetValue(k);
                            break;
                        }

                    case ObjectiveRefractionIndexString:
                        {
                            double k = _ParseDoubleSettingKey(value);
                            result.ManualRefractionIndex.SetValue(k);
                            break;
                        }

                    case InManualModeString:
                        {
                            int k = _ParseIntSettingKey(value);
                            // Any non-zero integer means manual mode.
                            result.IsInManualMode.SetValue(k != 0);
                            break;
                        }

                    default:
                        {
                            _RaiseParsingException(value[0]);
                        }

                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the first matching regex group from a string
        /// </summary>
        /// <param name="line">String where to find the group.</param>
        /// <param name="r">Regular expressions to match.</param>
        /// <param name="str">Parameter to return the value found.</param>
        /// <returns>A flag indicating if a match was found.</returns>
        private static bool _GetFirstMatchGroup(string line, Regex r, out string str)
        {
            Match match = r.Match(line);
            if (match.Success)
            {
                // Returns only the first capture group; when there is no match, str is null.
                str = match.Groups[1].Value;
                return true;
            }

            str = null;
            return false;
        }

        /// <summary>
        /// This methods is a wrapper for the StreamReader constructor that knows about the exceptions thrown by it.
        /// </summary>
        /// <param name="path">SYLEDOR file path.</param>
        /// <returns> A new StreamReader initialized.</returns>
        /// <exception cref="ConfigurationImporterException">Thrown when there is an issue with the file specified.</exception>
        private static StreamReader _OpenTextWrapper(string path)
        {
            // This is the only failure not wrapped in ConfigurationImporterException; file errors
            // are reported as recoverable and then wrapped.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("Path can't be null or empty", "path");
            }

            if (!File.Exists(path))
            {
                throw new ConfigurationImporterException("File doesn't exist");
            }

            try
            {
                return File.OpenText(path);
            }
            catch (UnauthorizedAccessException uaEx)
            {
                ExceptionReporter.Reporter.HandleException(uaEx, ExceptionStatus.Recoverable);
                throw new ConfigurationImporterException("Error accessing SYLEDOR file", uaEx);
            }
            catch (IOException ioEx)
            {
                ExceptionReporter.Reporter.HandleException(ioEx, ExceptionStatus.Recoverable);
                throw new ConfigurationImporterException("Error accessing SYLEDOR file", ioEx);
            }
            catch (NotSupportedException nsEx)
            {
                ExceptionReporter.Reporter.HandleException(nsEx, ExceptionStatus.Recoverable);
                throw new ConfigurationImporterException("Error accessing SYLEDOR file", nsEx);
            }
        }

        /// <summary>
        /// Parses a Shell file to get MM version setting
        /// </summary>
        /// <param name="path">Path to Shell file.</param>
        /// <returns>MM version setting.</returns>
        public static int ParseSyledorShellFile(string path)
        {
            int result = 0;

            using (StreamReader streamReader = _OpenTextWrapper(path))
            {

            // The '|' in the header acts as regex alternation, so lines starting with "Version="
            // or "MMVersion=" both match. Only one digit is captured: "Version=7" gives 7.
            Regex regex = new Regex(string.Format(CultureInfo.InvariantCulture, "^({0})=(\\d)", MMVersionHeader));

            string line;
            // The first matching line decides the result; when no line matches, 0 is returned.
            while ((line = streamReader.ReadLine()) != null)
            {
                Match match = regex.Match(line);
                if (match.Success)
                {
                    if (int.TryParse(match.Groups[2].Value, out result))
                    {
                        break;
                    }
                    else
                    {
                        result = 0;
                        break;
                    }
                }
            }
            }

            return result;
        }

        /// <summary>
        /// Retrieves the directory of the hardware
        /// </summary>
        /// <param name="path">Path to the Hardware.Devices.ini file</param>
        /// <returns>The hardware directory</returns>
        public static string ParseDevicesIniFile(string path)
        {
            using (StreamReader streamReader = _OpenTextWrapper(path))
            {
            string result = null;

            // The pattern is not anchored, so the first line that contains "1=" anywhere is used.
            Regex regex = new Regex("1=(.+)");

            string line;
            while ((line = streamReader.ReadLine()) != null)
            {
                string str;
                if (_GetFirstMatchGroup(line, regex, out str))
                {
                    // Keeps only the directory part; for example, "1=C:\Hw\Dev.dll" gives "C:\Hw".
                    // Null is returned when no line matches.
                    result = Path.GetDirectoryName(str);
                    break;
                }
            }

            return result;
            }
        }

        /// <summary>
        /// Parses a Mm Proc file to Lst parameter suites (illumination and magnification parameter suites)
        /// </summary>
        /// <param name="path">Path to the Mmproc file to parse.</param>
        /// <returns>A list of parameter suites parsed from the SYLEDOR file.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Proc")]
        public static ICollection<ParameterSuite> ParseMMProcFile(string path)
        {
            List<ParameterSuite> suites = new List<ParameterSuite>();
            using (StreamReader streamReader = _OpenTextWrapper(path))
            {

            // The lazy match runs from the version key to the nearest end marker, and group 1
            // tells an illumination setting from a magnification setting.
            Regex settingHeaderRegex = new Regex(string.Format(CultureInfo.InvariantCulture, "{0}.*?({1}|{2})", DeviceSettingVersionString, EndOfIlluminationSettingString, EndOfMagnificationSettingString));
            // The distance is read as invariant-culture text made of digits, '.' and '-'.
            Regex zEscapeDistanceRegex = new Regex(string.Format(CultureInfo.InvariantCulture, ".*?{0} ([-.\\d]+)", ZEscapeDistanceHeader));
            double zEscapeDistance = 0.0;

            Match match;
            string remainingLine = streamReader.ReadLine();
            while (remainingLine != null)
            {
                match = settingHeaderRegex.Match(remainingLine);
                if (match.Success)
                {
                    if (match.Groups[1].Value == EndOfIlluminationSettingString)
                    {
                        IlluminationSetting setting = _ParseIlluminationSettingString(match.Value);
                        if (setting != null)
                        {
                            suites.Add(setting);
                        }
                    }
                    else
                    {
                        MagnificationSetting setting = _ParseMagnificationSettingString(match.Value);
                        if (setting != null)
                        {
                            suites.Add(setting);
                        }
                    }

                    // One line can hold several settings, so the same line is scanned again after
                    // the current match before the next line is read.
                    remainingLine = remainingLine.Substring(match.Index + match.Length);
                }
                else if ((match = zEscapeDistanceRegex.Match(remainingLine)).Success)
                {
                    // Only the last escape distance found in the file is kept.
                    zEscapeDistance = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
                    remainingLine = streamReader.ReadLine();
                }
                else
                {
                    // A version key with no end marker on the line is parsed as illumination from
                    // that key to the end of the line; a parse error here is not caught and ends
                    // the whole import.
                    if (remainingLine.Contains(DeviceSettingVersionString))
                    {
                        IlluminationSetting setting = _ParseIlluminationSettingString(remainingLine.Substring(remainingLine.IndexOf(DeviceSettingVersionString, StringComparison.OrdinalIgnoreCase)));
                        if (setting != null)
                        {
                            suites.Add(setting);
                        }
                    }

                    remainingLine = streamReader.ReadLine();
                }
            }

            // Applied only after the whole file has been read, so the distance reaches every
            // magnification setting no matmatter where it appears. A value of zero leaves them
            // untouched.
            if (zEscapeDistance != 0)
            {
                foreach (ParameterSuite suite in suites)
                {
                    MagnificationSetting magSetting = suite as MagnificationSetting;
                    if (magSetting != null)
                    {
                        magSetting.ZEscapeDistance.SetValue(zEscapeDistance);
                    }
                }
            }

            return suites;
            }
        }

        /// <summary>
        /// Parses the MM Admin file.
        /// </summary>
        /// <param name="path">Path to the MM Admin file.</param>
        /// <returns>List of varibale names and saved values</returns>
        public static Dictionary<string, string> ParseMMAdminFile(string path)
        {
            using (StreamReader streamReader = _OpenTextWrapper(path))
            {

            Dictionary<string, string> settings = new Dictionary<string, string>();
            Regex groupsRegex = new Regex("Groups=(.*)");
            List<string> groups = null;
            string line;
            while ((line = streamReader.ReadLine()) != null)
            {
                string str;
                // Only the first "Groups=" line is used, and every section before it is skipped.
                if (_GetFirstMatchGroup(line, groupsRegex, out str))
                {
                    groups = new List<string>(str.Split(','));
                    break;
                }
            }

            if (groups != null && groups.Count > 0)
            {
                groupsRegex = new Regex(@"\[(.*)\]");
                while ((line = streamReader.ReadLine()) != null)
                {
                    string str;
                    // A section counts only when its bracketed name is one of the listed groups.
                    if (_GetFirstMatchGroup(line, groupsRegex, out str) && groups.Contains(str))
                    {
                        // The Application line must come directly after the section header, and
                        // the Hardware line directly after that; other layouts are skipped.
                        line = streamReader.ReadLine();
                        if (line == null)
                        {
                            break;
                        }

                        Regex applicationRegex = new Regex("Application=(.*)");
                        Match applicationmatch = applicationRegex.Match(line);
                        if (applicationmatch.Success && s_supportedGroups.Contains(applicationmatch.Groups[1].Value))
                        {
                            line = streamReader.ReadLine();
                            if (line == null)
                            {
                                break;
                            }

                            Regex hardwareRegex = new Regex("Hardware=(.*)");
                            Match hardwarematch = hardwareRegex.Match(line);
                            if (hardwarematch.Success)
                            {
                                // A group that appears in more than one section keeps the hardware
                                // value from its last valid section.
                                settings[str] = hardwarematch.Groups[1].Value;
                            }
                        }
                    }
                }
            }

            // The result is empty when there is no Groups line or no section matches.
            return settings;
            }
        }
    }
}

/*
 * Keeps application-wide reader defaults (shake/mix parameters and default reader components) in
 * an XML-serialized key/value file in the program data folder. The constructor loads that file
 * when it exists and parses each stored string into a typed field. Otherwise it creates an empty
 * settings object and runs both setters with built-in defaults, and each setter saves the file.
 * The getters return the cached fields through out parameters. The setters update those fields,
 * store them as strings ("Yes"/"No" for flags, numbers as text) and rewrite the whole file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using SoftMaxPro.Logger;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.ReadersSpecL
{
	/// <summary>
	/// Control Settings class. These are settings not specific to an instrument, but to the software application.
	/// </summary>
	public class SpecLControlSettings
	{
		/// <summary>
		/// Holds the string key/value pairs that are serialized to disk. It is created either by
		/// deserialization or in InitializeDefaultSettings, and both setters write into it, so it
		/// must exist before either setter runs.
		/// </summary>
		SerializableSmpAppSettings _mSpecLControlSettings;

		private int _numberOfPmts;
		private bool _hasInjectors;
		private bool _noLumiFInjector;
		private bool _hasBarcode;
		private bool _dualWavelength;
		private string _wavelength1;
		private string _wavelength2;

		public SpecLControlSettings()
		{
            // Load and save both use this same path, so a settings file written by a setter is the
            // one read back on the next construction.
            string fileName = SpecLControlSettings.GetConfigFileName();
			if (File.Exists(fileName))
			{
                DeserializeControlSettings(fileName);
			}
			else
			{
				InitializeDefaultSettings();
			}
		}

		/// <summary>
		/// The shake settings are private and are reached from outside only through
		/// GetShakeSettings and SetShakeSettings.
		/// </summary>
		private bool ShakeWithDrawerClosed { get; set; }
        private AutomixType MixType { get; set; }
		private double MixDuration { get; set; }
		private int MixDiameter { get; set; }
		private int MixSpeed { get; set; }

        /// <summary>
        /// Returns the cached values and never rereads the file; the result is always true.
        /// </summary>
        public bool GetShakeSettings(out bool shakeWithDrawerClosed, out AutomixType mixType, out double duration, out int diameter, out int speed)
		{
            shakeWithDrawerClosed = ShakeWithDrawerClosed;
			mixType = MixType;
			duration = MixDuration;
			diameter = MixDiameter;
			speed = MixSpeed;
            return true;
		}

        public bool GetDefaultReaderComponents(out int numberPmts, out bool hasInjectors, out bool dualWavelength,
            out string wave1, out string wave2, out bool barcode, out bool noLumiFInj)
		{
			// _noLumiFInjector is assigned only on the load path. SetDefaultReaderComponents takes
			// no value for it, saves whatever it currently holds and leaves it out of the trace
			// message.
			numberPmts = _numberOfPmts ;
			hasInjectors = _hasInjectors;
			noLumiFInj = _noLumiFInjector;
			dualWavelength = _dualWavelength;
			wave1 = _wavelength1;
			wave2 = _wavelength2;
			barcode = _hasBarcode;
			
            string msg = string.Format("ControlSettings, Default Components Retrieved: {0}, {1}, {2}, {3}, {4}, {5}", 
                numberPmts, hasInjectors, dualWavelength, wave1, wave2, barcode);
			SmpLogger.Trace(TraceEventId.Toolbar, msg, "");
            return true;
		}

        public bool SetDefaultReaderComponents(int numberPmts, bool hasInjectors, bool dualWavelength, 
            string wave1, string wave2, bool hasBarcode)
		{
			_numberOfPmts = numberPmts;
			_hasInjectors = hasInjectors;
			_hasBarcode = hasBarcode;
			_dualWavelength = dualWavelength;
			_wavelength1 = wave1;
			_wavelength2 = wave2;
			// Flags are stored as "Yes"/"No", and the load path compares with Equals("Yes"), so
			// any other text reads back as false.
			_mSpecLControlSettings.AddOrUpdateAppSetting("DefaultComponentNumberOfPmts", _numberOfPmts.ToString());
			_mSpecLControlSettings.AddOrUpdateAppSetting("DefaultComponentHasInjectors", _hasInjectors ? "Yes" : "No");
			_mSpecLControlSettings.AddOrUpdateAppSetting("DefaultComponentNoLumiFInjector", _noLumiFInjector ? "Yes" : "No");
			_mSpecLControlSettings.AddOrUpdateAppSetting("DefaultComponentDualWavelengths", _dualWavelength ? "Yes" : "No");
			_mSpecLControlSettings.AddOrUpdateAppSetting("DefaultComponentWavelength1", _wavelength1);
			_mSpecLControlSettings.AddOrUpdateAppSetting("DefaultComponentWavelength2", _wavelength2);
			_mSpecLControlSettings.AddOrUpdateAppSetting("DefaultComponentBarcode", _hasBarcode ? "Yes" : "No");
			// Serializes the entire settings object, so shake keys already present are rewritten
			// along with these component keys.
			SaveSettings();

			string msg = string.Format("ControlSettings, Default Components Saved: {0}, {1}, {2}, {3}, {4}, {5}",
				_numberOfPmts, _hasInjectors, _dualWavelength, _wavelength1, _wavelength2, _hasBarcode);
			SmpLogger.Trace(TraceEventId.Toolbar, msg, "");
            return true;
		}

        public bool SetShakeSettings(bool shakeWithDrawerClosed, AutomixType mixType, double duration, int diameter, int speed)
		{
            ShakeWithDrawerClosed = shakeWithDrawerClosed;
            MixType = mixType;
			MixDuration = duration;
			MixDiameter = diameter;
			MixSpeed = speed;
            _mSpecLControlSettings.AddOrUpdateAppSetting("MixWithDrawerClosed", ShakeWithDrawerClosed ? "Yes" : "No");
            _mSpecLControlSettings.AddOrUpdateAppSetting("MixType", MixType.ToString());
            // Duration is written with one decimal in invariant culture, for example 30.0 → "30.0"
            // and 12.34 → "12.3". This matches the invariant parse on load whatever the machine
            // locale is.
            _mSpecLControlSettings.AddOrUpdateAppSetting("MixDuration", MixDuration.ToString("#0.0", CultureInfo.InvariantCulture));
			_mSpecLControlSettings.AddOrUpdateAppSetting("MixDiameter", MixDiameter.ToString());
			_mSpecLControlSettings.AddOrUpdateAppSetting("MixSpeed", MixSpeed.ToString());
            SaveSettings();
            return true;
		}

		private void InitializeDefaultSettings()
		{
			// The object must be created before the setters below, because they write into it and
			// save it.
			_mSpecLControlSettings = new SerializableSmpAppSettings();
            // Defaults are drawer closed, orbital mix, duration 30.0, diameter 10 and speed 30,
            // then 2 PMTs, injectors, dual wavelength, empty wavelength strings and a barcode
            // reader. Each setter saves, so the file is written twice on first run.
            SetShakeSettings(true, AutomixType.Orbital, 30.0, 10, 30);
            SetDefaultReaderComponents(2, true, true, "", "", true);
		}

		private void SaveSettings()
		{
			string fileName = SpecLControlSettings.GetConfigFileName();
			SerializeControlSettings(fileName);
		}

		private static string GetSpectraMaxLConfigurationFileName()
		{
			const string defSpecLConfigFileName = "SpectraMaxL.cfg";
			return defSpecLConfigFileName;
		}

		public static string GetConfigFileName()
		{
			return Path.Combine(SettingsPersistence.GetProgramDataFolder(), GetSpectraMaxLConfigurationFileName());
		}

		private void SerializeControlSettings(string filename)
		{
			var serializer = new XmlSerializer(typeof(SerializableSmpAppSettings));
			// StreamWriter creates the file or overwrites an existing one, so the file always
			// holds just the current settings object.
			using (var sw = new StreamWriter(filename))
			{
				serializer.Serialize(sw, _mSpecLControlSettings);
			}
		}

		private void DeserializeControlSettings(string filename)
		{
			var serializer = new XmlSerializer(typeof(SerializableSmpAppSettings));
			// No exception is caught here, so a missing file or malformed XML propagates out of
			// the constructor.
			using (var fs = new FileStream(filename, FileMode.Open))
			{
				_mSpecLControlSettings = (SerializableSmpAppSettings)serializer.Deserialize(fs);
				// Both readers pull from _mSpecLControlSettings, so they must run after the
				// assignment above.
				GetDeserializedShakeSettings();
				GetDeserializedDefaultComponents();
			}
		}

		private void GetDeserializedShakeSettings()
		{
            // Only the exact text "Yes" gives true.
            ShakeWithDrawerClosed = _mSpecLControlSettings.GetAppSetting("MixWithDrawerClosed").Equals("Yes");

            AutomixType mixType;
            // If parsing fails the property keeps its current value, which on the load path is
            // AutomixType's default because nothing assigned it earlier.
            if (Enum.TryParse(_mSpecLControlSettings.GetAppSetting("MixType"), out mixType))
			{
                MixType = mixType;
			}

            double duration;
            // Invariant culture matches the format used by SetShakeSettings, so "30.0" reads back
            // as 30.0 on any locale.
            if (double.TryParse(_mSpecLControlSettings.GetAppSetting("MixDuration"), NumberStyles.Float, CultureInfo.InvariantCulture, out duration))
            {
				MixDuration = duration;
			}
			string tmpStrDiameter = _mSpecLControlSettings.GetAppSetting("MixDiameter");
			string tmpStrSpeed = _mSpecLControlSettings.GetAppSetting("MixSpeed");

			int val;
			// An unparseable diameter or speed leaves the property at its prior value, which is 0
			// on the load path.
			if (int.TryParse(tmpStrDiameter, out val))
			{
				MixDiameter = val;
			}
			if (int.TryParse(tmpStrSpeed, out val))
			{
				MixSpeed = val;
			}
		}

		private void GetDeserializedDefaultComponents()
		{
			int val;
			if (int.TryParse(_mSpecLControlSettings.GetAppSetting("DefaultComponentNumberOfPmts"), out val))
			{
				_numberOfPmts = val;
			}
			_hasInjectors = _mSpecLControlSettings.GetAppSetting("DefaultComponentHasInjectors").Equals("Yes");
			_noLumiFInjector = _mSpecLControlSettings.GetAppSetting("DefaultComponentNoLumiFInjector").Equals("Yes");
			_dualWavelength = _mSpecLControlSettings.GetAppSetting("DefaultComponentDualWavelengths").Equals("Yes");
			_hasBarcode = _mSpecLControlSettings.GetAppSetting("DefaultComponentBarcode").Equals("Yes");
			// Wavelengths are copied as stored text; the defaults write empty strings.
			_wavelength1 = _mSpecLControlSettings.GetAppSetting("DefaultComponentWavelength1");
			_wavelength2 = _mSpecLControlSettings.GetAppSetting("DefaultComponentWavelength2");
		}
	}
}

// DO NOT MODIFY THIS FILE

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GALRARIX.CommonComponents.Logging;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    // ReSharper disable InconsistentNaming
    internal class SmmCalibrationV10 : ISmmCalibration, ISmmWavelengths, ISmmShadingCorrection, ISmmCalibrationUpgrade
    {
        /// <summary>
        /// Excitation and emission IDs are built from center, passband and part number, with at
        /// most one decimal for each number. For example, an LED centred at "470.26" with passband
        /// 24 gives "ex-470.3-24-" followed by its part number. These IDs key every lookup table
        /// below, so two entries with the same three values collide.
        /// </summary>
        private const string ExcitationWavelengthIdFormat = "ex-{0:0.#}-{1:0.#}-{2}";
        private const string EmissionWavelengthIdFormat = "em-{0:0.#}-{1:0.#}-{2}";

        private static readonly ISoftwareLog _logger = LoggerFactory.Logger;

        /// <summary>
        /// Backing XML model: every ISmmCalibration property reads through it, and Serialize writes
        /// it out. When the constructor accepts the caller's object, it keeps that same reference.
        /// </summary>
        private readonly MiniMaxCalXMLv0 _miniMaxCal;

        /// <summary>
        /// Starts from MiniMaxCalXMLv0.CreateDefaultEmpty and uses the process-wide directory
        /// finder.
        /// </summary>
        public SmmCalibrationV10()
            : this(MiniMaxCalXMLv0.CreateDefaultEmpty())
        {
        }

        /// <summary>
        /// Checks, in this order, that there is at least one emission filter and one excitation
        /// LED. It then checks that every LED center parses as an invariant-culture number and
        /// passes ExcitationChannel.IsValid, and that every filter has a valid position and at
        /// least one passband. The first failure is logged and returns false.
        /// </summary>
        internal static bool IsValidMiniMaxCalXML(MiniMaxCalXMLv0 miniMaxCal)
        {
            if (miniMaxCal.EmissionFilters.Count < 1)
            {
                _logger.Error(string.Format("No emission filters specified in calibration file"));
                return false;
            }
            if (miniMaxCal.ExcitationLEDs.Count < 1)
            {
                _logger.Error(string.Format("No excitation sources specified in calibration file"));
                return false;
            }

            foreach (var led in miniMaxCal.ExcitationLEDs)
            {
                try
                {
                    // The parsed value is discarded; the call only proves that the string is a
                    // number. A null string also lands in the catch.
                    double.Parse(led.CenterWavelengthNM, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Invalid excitation LED center wavelength in calibration file: {0}", e.Message));
                    return false;
                }
                if (!ExcitationChannel.IsValid(led.CenterWavelengthNM))
                {
                    _logger.Error(string.Format("Invalid excitation LED channel in calibration file: {0}", led.CenterWavelengthNM));
                    return false;
                }
            }

            foreach (var filter in miniMaxCal.EmissionFilters)
            {
                if (!FilterPosition.IsValid(filter.Position))
                {
                    _logger.Error(string.Format("Invalid filter position in calibration file: {0}", filter.Position));
                    return false;
                }
                if (filter.Passbands.Count < 1)
                {
                    _logger.Error(string.Format("No passband specified for filter at position {0}", filter.Position));
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Lookup tables filled by the constructor and not changed by any other member of this
        /// class. The two lists keep the XML order of LEDs and passbands, and the dictionaries are
        /// keyed by wavelength ID.
        /// </summary>
        private readonly List<ISmmWavelength> _excitationWavelengths = new List<ISmmWavelength>();
        private readonly List<ISmmWavelength> _emissionWavelengths = new List<ISmmWavelength>();

        private readonly Dictionary<string, SmmExcitationLED> _excitationLEDs = new Dictionary<string, SmmExcitationLED>();

        private readonly List<ISmmEmissionFilter> _emissionFilters = new List<ISmmEmissionFilter>();
        /// <summary>
        /// Keyed by the SmmEmissionFilter instance, which has no Equals override. Only the
        /// instances handed out by GetAllEmissionFilters or GetEmissionFilter are found.
        /// </summary>
        private readonly Dictionary<ISmmEmissionFilter, IEnumerable<ISmmWavelength>> _emissionFilterToWavelengths =
            new Dictionary<ISmmEmissionFilter, IEnumerable<ISmmWavelength>>();
        private readonly Dictionary<string, SmmEmissionFilter> _wavelengthToEmissionFilter = new Dictionary<string, SmmEmissionFilter>();
        private readonly Dictionary<string, SmmEmissionPassband> _wavelengthToEmissionPassband = new Dictionary<string, SmmEmissionPassband>();

        /// <summary>
        /// Precondition for every constructor: this initializer runs before the constructor body
        /// and calls SmmDirectoryFinder.Get. That call throws InvalidOperationException until a
        /// finder has been initialized, even when one is passed in.
        /// </summary>
        private readonly ISmmDirectoryFinder _smmCalDirFinder = SmmDirectoryFinder.Get();

        /// <summary>
        /// A null or invalid model is replaced by an empty default, so construction from bad data
        /// still succeeds and only the validation error is logged. The model is then turned into
        /// wavelengths and lookup entries: one per LED and one per filter passband.
        /// </summary>
        internal SmmCalibrationV10(MiniMaxCalXMLv0 miniMaxCal, ISmmDirectoryFinder smmDirFinder = null)
        {
            _smmCalDirFinder = smmDirFinder ?? SmmDirectoryFinder.Get();

            _miniMaxCal = (miniMaxCal == null || !IsValidMiniMaxCalXML(miniMaxCal)) ? MiniMaxCalXMLv0.CreateDefaultEmpty() : miniMaxCal;

            // The LED from CreateExcitationLEDForTL is appended when HasTransmittedLightLED is
            // false. Because _miniMaxCal may be the caller's object, the caller's model gains the
            // entry too, and Serialize writes it.
            if (!_miniMaxCal.HasTransmittedLightLED())
            {
                _miniMaxCal.ExcitationLEDs.Add(MiniMaxCalXMLv0.CreateExcitationLEDForTL());
            }

            foreach (var led in _miniMaxCal.ExcitationLEDs)
            {
                var wavelength = CreateExcitationWavelength(led);
                _excitationWavelengths.Add(wavelength);
                // Dictionary.Add throws ArgumentException on a repeated ID, so two LEDs with equal
                // center, passband and part number make construction fail.
                _excitationLEDs.Add(wavelength.ID, SmmExcitationLED.Create(led));
            }

            foreach (var filter in _miniMaxCal.EmissionFilters)
            {
                var emFilter = SmmEmissionFilter.Create(filter);
                var emWavelengths = new List<ISmmWavelength>();

                // Each passband becomes one emission wavelength, mapped to both its filter and its
                // passband; a repeated ID throws here as well. The filter's wavelength list keeps
                // passband order.
                foreach (var passband in filter.Passbands)
                {
                    var wavelength = CreateEmissionWavelength(passband, filter);
                    _emissionWavelengths.Add(wavelength);
                    _wavelengthToEmissionFilter.Add(wavelength.ID, emFilter);
                    _wavelengthToEmissionPassband.Add(wavelength.ID, SmmEmissionPassband.Create(passband));
                    emWavelengths.Add(wavelength);
                }
                _emissionFilters.Add(emFilter);
                _emissionFilterToWavelengths.Add(emFilter, emWavelengths);
            }
        }



        /// <summary>
        /// Reads the file as the XML model and returns null unless its Version is exactly "1.0". A
        /// match builds a new calibration that uses the given directory finder.
        /// </summary>
        public ISmmCalibrationUpgrade Deserialize(FileInfo calFileInfo, ISmmDirectoryFinder smmCalDirFinder)
        {
            MiniMaxCalXMLv0 cal = SmmXMLSerializerDeserializer.Deserialize<MiniMaxCalXMLv0>(calFileInfo);

            if (cal.Version == null)
            {
                return null;
            }

            if (!cal.Version.Equals("1.0"))
            {
                return null;
            }

            return new SmmCalibrationV10(cal, smmCalDirFinder);
        }


        public bool Serialize(FileInfo calFileInfo)
        {
            // serialize MiniMaxCalXML
            return SmmXMLSerializerDeserializer.Serialize<MiniMaxCalXMLv0>(_miniMaxCal, calFileInfo);
        }


        /// <summary>
        /// Converts a "0.0" calibration to this version through
        /// MiniMaxCalXMLv0.CreateFromPreviousVersion, and the result uses the process-wide
        /// directory finder. Null input gives null, any other version is returned unchanged, and a
        /// "0.0" object that is not an SmmCalibrationV00 gives null.
        /// </summary>
        public ISmmCalibrationUpgrade UpgradeFromOtherCalVersion(ISmmCalibrationUpgrade otherCal)
        {
            if (otherCal == null)
            {
                return null;
            }

            if (!otherCal.Version.Equals("0.0"))
            {
                return otherCal;
            }

            var prevCal = otherCal as SmmCalibrationV00;
            if (prevCal == null)
            {
                return null;
            }

            var miniMaxCal = MiniMaxCalXMLv0.CreateFromPreviousVersion(prevCal);

            return new SmmCalibrationV10(miniMaxCal);
        }


        /*========================================================
		* ISmmCalibration
		* ======================================================*/

        public string Version
        {
            get { return _miniMaxCal.Version; }
        }

        public double A1XOffsetUM
        {
            get { return _miniMaxCal.A1XOffsetUM; }
        }

        public double A1YOffsetUM
        {
            get { return _miniMaxCal.A1YOffsetUM; }
        }

        public int MaximumTLExposureMS
        {
            get { return _miniMaxCal.MaximumTLExposureMS; }
        }

        /*========================================================
		* ISmmWavelengths
		* ======================================================*/


        public ISmmExcitationLED GetExcitationLED(ISmmWavelength exWavelength)
        {
            // Returns null for a null wavelength, a null ID or an ID not built from this
            // calibration's LEDs. Lookup is by ID string, so any wavelength with a matching ID
            // works, not only the instances from ExcitationWavelengths.
            if (exWavelength == null)
            {
                return null;
            }

            if (exWavelength.ID == null)
            {
                return null;
            }

            if (!_excitationLEDs.ContainsKey(exWavelength.ID))
            {
                return null;
            }

            return _excitationLEDs[exWavelength.ID];
        }

        public ISmmEmissionFilter GetEmissionFilter(ISmmWavelength emWavelength)
        {
            // Same null rules as GetExcitationLED, keyed by emission wavelength ID; every passband
            // of one filter maps to the same filter instance.
            if (emWavelength == null)
            {
                return null;
            }

            if (emWavelength.ID == null)
            {
                return null;
            }

            if (!_wavelengthToEmissionFilter.ContainsKey(emWavelength.ID))
            {
                return null;
            }

            return _wavelengthToEmissionFilter[emWavelength.ID];
        }

        public IEnumerable<ISmmEmissionFilter> GetAllEmissionFilters()
        {
            // Returns the internal list itself, not a copy, in XML order.
            return _emissionFilters;
        }

        public IEnumerable<ISmmWavelength> GetEmissionWavelengths(ISmmEmissionFilter emissionFilter)
        {
            // Only filter instances from this calibration are found; any other instance, even one
            // with the same position, gives null.
            if (emissionFilter == null)
            {
                return null;
            }

            if (!_emissionFilterToWavelengths.ContainsKey(emissionFilter))
            {
                return null;
            }

            return _emissionFilterToWavelengths[emissionFilter];
        }

        public double FocusOffsetWellBottomThicknessUM
        {
            get { return _miniMaxCal.FocusOffsetWellBottomThicknessUM; }
        }

        public double GetFocusOffsetUM(ISmmWavelength emWavelength)
        {
            // Null input, a null ID and an unknown ID all give 0, which a caller cannot tell apart
            // from a stored offset of 0.
            if (emWavelength == null)
            {
                return 0;
            }
            if (emWavelength.ID == null)
            {
                return 0;
            }

            double offset = 0;
            if (_wavelengthToEmissionPassband.ContainsKey(emWavelength.ID))
            {
                offset = _wavelengthToEmissionPassband[emWavelength.ID].FocusOffsetUM;
            }
            return offset;
        }

        public double GetFocusOffsetTemperatureC(ISmmWavelength emWavelength)
        {
            // Same fallback of 0 as GetFocusOffsetUM, read from the same passband entry.
            if (emWavelength == null)
            {
                return 0;
            }
            if (emWavelength.ID == null)
            {
                return 0;
            }

            double offsetTempC = 0;
            if (_wavelengthToEmissionPassband.ContainsKey(emWavelength.ID))
            {
                offsetTempC = _wavelengthToEmissionPassband[emWavelength.ID].FocusOffsetTemperatureC;
            }
            return offsetTempC;
        }

        public IEnumerable<ISmmWavelength> ExcitationWavelengths
        {
            get
            {
                // don't include the TL
                var wavelengths = _excitationWavelengths.Where(
                    excitationWavlength => Math.Abs(excitationWavlength.CenterWavelengthNM - 0) > double.Epsilon);
                // The filter keeps centers whose magnitude exceeds double.Epsilon, which in effect
                // means every nonzero center. A fresh list is built on each call, so callers
                // cannot alter the stored one.
                return new List<ISmmWavelength>(wavelengths);
            }
        }

        public IEnumerable<ISmmWavelength> EmissionWavelengths
        {
            get
            {
                // Returns the stored list itself, unlike ExcitationWavelengths, and it holds the
                // passbands of every filter.
                return _emissionWavelengths;
            }
        }

        public ISmmWavelength ExcitationWavelengthTL
        {
            get
            {
                // Gives the first excitation wavelength whose center is exactly 0, or null when
                // there is none.
                return _excitationWavelengths.FirstOrDefault(ex => ex.CenterWavelengthNM.Equals(0));
            }
        }

        /// <remarks>
        /// Tuple.Item1 = excitation wavelength,
        /// Tuple.Item2 = emission wavelength.
        /// </remarks>
        public Tuple<ISmmWavelength, ISmmWavelength> ExcitationEmissionWavelengthsForTL
        {
            // The emission half depends on the filter count. With one filter, it is that filter's
            // first passband. With several, it is the first passband of the filter whose part
            // number matches the first filter of the default SMM300 model. With no filters, or no
            // part-number match, it stays null.
            get
            {
                ISmmWavelength exWavelength = _excitationWavelengths.FirstOrDefault(ex => ex.CenterWavelengthNM.Equals(0));
                ISmmWavelength emWavelength = null;
                if (_miniMaxCal.EmissionFilters.Count == 1)
                {
                    // there is only one emission filter, therefore provide its first emission wavelength
                    // this would be the case for MiniMax 50 and MiniMax 30
                    emWavelength = _emissionWavelengths[0];
                }
                else if (_miniMaxCal.EmissionFilters.Count > 1)
                {
                    // we need to get the 'default' emssion filter for the MMX 300 
                    var defaultSystemCal = MiniMaxCalXMLv0.CreateDefaultSMM300();
                    EmissionFilterXMLv0 defaultEmissionFilter = defaultSystemCal.EmissionFilters[0];

                    foreach (var emFilter in _miniMaxCal.EmissionFilters)
                    {
                        // search through the found inventory 
                        if (defaultEmissionFilter.PartNumber.Equals(emFilter.PartNumber))
                        {
                            // This builds a new SmmWavelength rather than reusing the stored one,
                            // but the ID is the same. It therefore compares equal to the stored
                            // wavelength and works with the ID-keyed lookups.
                            emWavelength = CreateEmissionWavelength(emFilter.Passbands[0], emFilter);
                            break;
                        }
                    }
                }
                return Tuple.Create(exWavelength, emWavelength);
            }
        }


        /*========================================================
		* ISmmShadingCorrection
		* ======================================================*/

        public string GetShadingCorrectionFilePath(double exWavelengthNM)
        {
            // Finds the LED whose center matches exWavelengthNM within double.Epsilon, in effect
            // exactly. It returns the trimmed shading file name joined to the absolute current
            // calibration directory, so " Shading470.tif " becomes that directory plus
            // "Shading470.tif". A null or blank name on the matched LED returns null without
            // checking later LEDs, and no match also gives null.
            foreach (var kv in _excitationLEDs)
            {
                if (Math.Abs(kv.Value.CenterWavelengthNM - exWavelengthNM) > double.Epsilon)
                {
                    continue;
                }

                if (kv.Value.ShadingCorrectionFileName == null)
                {
                    return null;
                }

                string shadingCorrectionFileName = kv.Value.ShadingCorrectionFileName.Trim();
                if (shadingCorrectionFileName.Length < 1)
                {
                    return null;
                }

                var curMiniMaxCalDir = new DirectoryInfo(_smmCalDirFinder.CurrentMiniMaxCalDirectory);
                return Path.Combine(curMiniMaxCalDir.FullName, shadingCorrectionFileName);
            }
            return null;
        }

        public string DarkImageFilePath
        {
            get
            {
                // A null or whitespace-only name gives null. Otherwise the trimmed name is joined
                // to the absolute current calibration directory, as for shading files.
                if (_miniMaxCal.DarkImageFileName == null)
                {
                    return null;
                }

                string darkImageFileName = _miniMaxCal.DarkImageFileName.Trim();
                if (darkImageFileName.Length < 1)
                {
                    return null;
                }

                var smmCalDir = new DirectoryInfo(_smmCalDirFinder.CurrentMiniMaxCalDirectory);
                return Path.Combine(smmCalDir.FullName, darkImageFileName);
            }
        }

        /*========================================================
         * Comparison
		* ======================================================*/
        #region Equality comparison

        public override bool Equals(object obj)
        {
            // Compares Version, both A1 offsets within double.Epsilon, and the maximum TL
            // exposure. It then compares both wavelength lists element by element in order, so the
            // same wavelengths in a different order compare unequal. LEDs, filters, focus offsets
            // and file names take no part.
            if (obj == null)
            {
                return false;
            }

            var cal = obj as SmmCalibrationV10;
            if (cal == null)
            {
                return false;
            }

            // all fields must be equal
            if (!Version.Equals(cal.Version))
            {
                return false;
            }
            if (Math.Abs(A1XOffsetUM - cal.A1XOffsetUM) > double.Epsilon)
            {
                return false;
            }
            if (Math.Abs(A1YOffsetUM - cal.A1YOffsetUM) > double.Epsilon)
            {
                return false;
            }

            if (!MaximumTLExposureMS.Equals(cal.MaximumTLExposureMS))
            {
                return false;
            }

            // excitation wavelengths
            if (_excitationWavelengths.Count != cal._excitationWavelengths.Count)
            {
                return false;
            }
            // emission wavelengths
            if (_emissionWavelengths.Count != cal._emissionWavelengths.Count)
            {
                return false;
            }

            for (int i = 0; i < _excitationWavelengths.Count; i++)
            {
                // Element equality is SmmWavelength.Equals: same ID, and both numbers within
                // 0.0001.
                if (!_excitationWavelengths[i].Equals(cal._excitationWavelengths[i]))
                {
                    return false;
                }
            }

            for (int i = 0; i < _emissionWavelengths.Count; i++)
            {
                if (!_emissionWavelengths[i].Equals(cal._emissionWavelengths[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Unlike the override above, this overload compares the two backing models through the
        /// static object.Equals, so its result depends on MiniMaxCalXMLv0's own Equals.
        /// </summary>
        public bool Equals(SmmCalibrationV10 other)
        {
            // check if input object is null
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            // check if the same object
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // both objects use the same xml so just compare the xml
            return Equals(other._miniMaxCal, _miniMaxCal);
        }

        /// <summary>
        /// Uses the backing model's hash, or 0 when there is no model.
        /// </summary>
        public override int GetHashCode()
        {
            if (_miniMaxCal == null)
            {
                return 0;
            }
            return _miniMaxCal.GetHashCode();
        }

        #endregion





        /*========================================================
		* Statics
		* ======================================================*/
        #region Statics

        private static string CreateWavelengthID(ExcitationLEDXMLv0 led)
        {
            // Parses the LED's center string with the invariant culture before formatting, so the
            // ID shows the rounded number rather than the raw text; "470.0" and "470" both give
            // the prefix "ex-470-".
            return string.Format(ExcitationWavelengthIdFormat, double.Parse(led.CenterWavelengthNM, CultureInfo.InvariantCulture), led.FilterPassbandNM, led.PartNumber);
        }

        private static SmmWavelength CreateExcitationWavelength(ExcitationLEDXMLv0 led)
        {
            return new SmmWavelength(CreateWavelengthID(led), double.Parse(led.CenterWavelengthNM, CultureInfo.InvariantCulture), led.FilterPassbandNM);
        }

        private static string CreateWavelengthID(EmissionPassbandXMLv0 passband, EmissionFilterXMLv0 filter)
        {
            // Emission centers and passbands are already numeric in the XML model and are
            // formatted directly.
            return string.Format(EmissionWavelengthIdFormat, passband.CenterWavelengthNM, passband.PassbandNM, filter.PartNumber);
        }

        private static SmmWavelength CreateEmissionWavelength(EmissionPassbandXMLv0 passband, EmissionFilterXMLv0 filter)
        {
            return new SmmWavelength(CreateWavelengthID(passband, filter), passband.CenterWavelengthNM, passband.PassbandNM);
        }

        #endregion Statics
    }
}

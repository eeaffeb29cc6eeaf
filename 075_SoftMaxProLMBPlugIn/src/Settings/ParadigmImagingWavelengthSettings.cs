using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using SoftMaxPro.LMBPlugIn.Utilities;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    public class ParadigmImagingWavelengthSettings : ParadigmWavelengthSettings, IParadigmImagingWavelengthSettings
    {
        private List<ExcitationEmissionWavelengthPair> _selectedWavelengthPairs;
        private bool _isSelectedWavelengthPairsCorrected;

        public IEnumerable<ExcitationEmissionWavelengthPair> SelectedWavelengthPairs => _selectedWavelengthPairs;

        /// <summary>
        /// Default constructor Can call different overloaded constructors defined in the base class.
        /// </summary>
        public ParadigmImagingWavelengthSettings()
        {
            // The list is created first so a missing default pair still leaves an empty, non-null
            // selection.
            _selectedWavelengthPairs = new List<ExcitationEmissionWavelengthPair>();

            ExcitationEmissionWavelengthPair defaultPair = GetDefaultExcitaionEmissionPair();

            if (defaultPair != null)
            {
                _selectedWavelengthPairs.Add(defaultPair);
            }
        }

        private static ExcitationEmissionWavelengthPair GetDefaultExcitaionEmissionPair()
        {
            ExcitationEmissionWavelengthPair result = null;
            ISmmWavelengths wavelengths = SmmCalibrationFactory.Instance.GetWavelengths();

            IEnumerable<IWavelengthChoice> supportedWavelengths = WavelengthChoiceFactoryFactory.GetWavelengthChoiceFactory().GetWavelengthChoice(wavelengths);
            if (supportedWavelengths != null)
            {
                // Transmitted-light choices are skipped; the default is the first fluorescence
                // choice the instrument offers.
                IWavelengthChoice choice = supportedWavelengths.FirstOrDefault(wavelengthChoice => !ExcitationEmissionWavelengthPair.IsWavelengthChoiceForTL(wavelengthChoice));
                if (choice != null)
                {
                    IImagingWavelength excitation = choice.ExcitationWavelength();
                    IImagingWavelength emission = choice.EmissionWavelength();
                    // A choice lacking either wavelength yields no default, and the constructor
                    // then starts with an empty selection.
                    if (excitation != null && emission != null)
                    {
                        // A selection-aware subclass is stored, with the flag set to false.
                        result = new ExcitationEmissionWavelengthPairWithSelection(excitation.WavelengthNM, emission.WavelengthNM, false);
                    }
                }
            }
            return result;
        }

        public ParadigmImagingWavelengthSettings(ParadigmImagingWavelengthSettings originalObject) : base(originalObject)
        {
            // Copy list to a new list.
            var sourceList = originalObject._selectedWavelengthPairs.Select(item => new ExcitationEmissionWavelengthPair(item.ExcitationWavelength, item.EmissionWavelength));
            _selectedWavelengthPairs = new List<ExcitationEmissionWavelengthPair>(sourceList);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Handled in UI only.")]
        public void SetSelectedWavelengths(IEnumerable<ExcitationEmissionWavelengthPair> wavelengthPairs)
        {
            // The list is copied, so later changes to the caller's sequence do not affect this
            // selection.
            _selectedWavelengthPairs = new List<ExcitationEmissionWavelengthPair>(wavelengthPairs);
        }

        public bool IsTransmittedLightSelected => _selectedWavelengthPairs.Any(excitationEmissionPair => ExcitationEmissionWavelengthPair.IsWavelengthPairForTL(excitationEmissionPair));
        public bool IsFlouroChannelSelected => _selectedWavelengthPairs.Any(excitationEmissionPair => !ExcitationEmissionWavelengthPair.IsWavelengthPairForTL(excitationEmissionPair));

        private static string ReadModeDisplayTitle => Resources.WavelengthSectionName;

        public override int NumberOfSpectralSamples => _selectedWavelengthPairs.Count;

        public override Collection<double> GetWavelengthValuesList()
        {
            // Only emission wavelengths are listed; two pairs sharing an emission give duplicate
            // values.
            return new Collection<double>(_selectedWavelengthPairs.Select(wl => wl.EmissionWavelength).ToList());
        }

        /// <summary>
        /// Gets the parameter summary listing the selected excitation/emission wavelength pairs.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                ParameterSuite parameterSuite = new ParameterSuite(Resources.ReadModeTitle);
                parameterSuite.DisplayName = ReadModeDisplayTitle;

                string wavelengthDisplayTitle = ReadersCommonResourceHelper.GetString("WavelengthDisplayTitle");
                string wavelengthDisplayDescription = ReadersCommonResourceHelper.GetString("WavelengthDisplayDescription");

                int index = 0;
                foreach (var item in _selectedWavelengthPairs)
                {
                    index++;
                    string ID = wavelengthDisplayTitle + index.ToString(CultureInfo.CurrentCulture);
                    string description = wavelengthDisplayDescription + index.ToString(CultureInfo.CurrentCulture);

                    // Both current and legacy transmitted-light pairs are shown as text instead of
                    // numbers.
                    if (ExcitationEmissionWavelengthPair.IsWavelengthPairForTL(item) || ExcitationEmissionWavelengthPair.IsWavelengthPairForV0TL(item))
                    {
                        string displayValue = Resources.TransmittedLightText;
                        parameterSuite.AddParameter(new ValueParameter(null, ID, ID, displayValue, description));
                    }
                    else
                    {
                        var displayValue = string.Empty;
                        // A zero excitation is left out; for example 485 and 0 would show as the
                        // excitation, a comma, then the "All" text.
                        if (Math.Abs(item.ExcitationWavelength - 0) > double.Epsilon)
                        {
                            displayValue = StringUtils.WavelengthToString(item.ExcitationWavelength) + mComma;
                        }

                        if (Math.Abs(item.EmissionWavelength - 0) > double.Epsilon)
                        {
                            displayValue += StringUtils.WavelengthToString(item.EmissionWavelength);
                        }
                        else
                        {
                            displayValue += SoftMaxPro.ParadigmPlugIn.Properties.Resources.All;
                        }
                        parameterSuite.AddParameter(new ValueParameter(null, ID, ID, displayValue, description));
                    }
                }

                return parameterSuite;
            }
        }

        /// <summary>
        /// Method to indicate whether the wavelength pair selections were corrected due to instrument
        /// incompatibility. This is valid after running VerifyAndUpdateSelectedWavelengths.
        /// </summary>
        /// <returns>whether the wavelength pair selections were corrected</returns>
        public bool IsSelectedWavelengthPairsCorrected => _isSelectedWavelengthPairsCorrected;

        /// <summary>
        /// Method to verify that the selected wavelengths are supported on the current instrument.
        /// </summary>
        /// <param name="wavelengthPairSupport">the accessor for sustained wavelength settings</param>
        /// <returns>true if the selected wavelengths are supported; false if any one of the selected wavelengths are not supported.</returns>
        public bool IsSelectedWavelengthsSupported(IWavelengthPairSupport wavelengthPairSupport)
        {
            // Only an exact match counts; a pair the instrument could substitute still makes this
            // false.
            return SelectedWavelengthPairs.All((pair) => (wavelengthPairSupport.IsWavelengthPairSupportedOnCurrentInstrument(pair).CompatibilityResult == CompatibilityResult.ExactMatch));
        }

        /// <summary>
        /// Method to verify that the selected wavelengths are supported on the current instrument.
        /// If the wavelengths are not supported on the instrument, then the method will automatically
        /// correct the wavelengths to supported ones.  IsSelectedWavelengthPairsCorrected can be
        /// used to verify whether the correction was applied.
        /// </summary>
        /// <param name="wavelengthPairSupport">the accessor for sustained wavelength settings</param>
        public void VerifyAndUpdateSelectedWavelengths(IWavelengthPairSupport wavelengthPairSupport)
        {
            var originalPairs = SelectedWavelengthPairs.ToArray();

            // Validate selected Wavelengths. If not supported - update them to supported ones.
            var pairsArray = originalPairs.Select(wavelengthPairSupport.IsWavelengthPairSupportedOnCurrentInstrument)
                .Where(checkResult => checkResult.CompatibilityResult != CompatibilityResult.NotSupported)
                .Select(checkResult => new ExcitationEmissionWavelengthPair(checkResult.CompatibleWavelengthPair.ExcitationWavelength, checkResult.CompatibleWavelengthPair.EmissionWavelength, checkResult.Message))
                .ToArray();

            // The list is replaced whenever pairs differ, but the corrected flag is set only when
            // the sequences are not equivalent by WavelengthCalculator.
            if (!originalPairs.SequenceEqual(pairsArray))
            {
                _isSelectedWavelengthPairsCorrected = !WavelengthCalculator.AreWavelengthPairSequencesEquivalent(originalPairs, pairsArray);

                SetSelectedWavelengths(pairsArray);
            }
            else
            {
                _isSelectedWavelengthPairsCorrected = false;
            }
        }

        /// <summary>
        /// Compares the base settings and the selected wavelength pairs with those of another object.
        /// </summary>
        /// <param name="obj">Object to be compared with the Paradigm Imaging Wavelength Settings.</param>
        /// <returns>If true then object is equal else not.</returns>
        [ExcludeFromCodeCoverage]
        public override bool Equals(object obj)
        {
            //First compare the member variables of the base class
            if (!base.Equals(obj))
            {
                return false;
            }

            // Check for invalid case.
            if (obj == null)
            {
                return false;
            }

            // If both objects are the same they are equal.
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            ParadigmImagingWavelengthSettings objectInContext = obj as ParadigmImagingWavelengthSettings;
            // A null list on either side makes the objects unequal, even when both are null.
            return objectInContext != null && _selectedWavelengthPairs != null && objectInContext._selectedWavelengthPairs != null && _selectedWavelengthPairs.SequenceEqual(objectInContext._selectedWavelengthPairs);       
        }

        /// <summary>
        /// Get Hash code of the Paradigm Imaging Wavelength Settings.
        /// </summary>
        /// <returns>the hashcode of the paradigm imaging wavelength settings</returns>
        [ExcludeFromCodeCoverage]
        public override int GetHashCode()
        {
            // 397 is a multiplier that spreads the combined fields; the list contributes its
            // count, which agrees with the content comparison made by Equals.
            return (base.GetHashCode() * 397) ^ (_selectedWavelengthPairs != null ? _selectedWavelengthPairs.Count : 0);
        }

        /// <summary>
        /// Method to serialize this plug-in element to report. This will only be serialized if it is part of a method.
        /// </summary>
        /// <param name="sectionWriter">Item handle to serialize a method.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            //Add Selected Channels
            SerializableObjectUtilities.WriteList(sectionWriter, _selectedWavelengthPairs, "Selected Channels");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // Cleared before reading so a reused object never mixes old and loaded pairs.
            _selectedWavelengthPairs = new List<ExcitationEmissionWavelengthPair>();
            bool result = base.Deserialize(sectionReader);

            // Old structure reading  
            if (sectionReader.GetSectionObject().Version < 60400)
            {
                // BackLight Location domain of data created in plugin 5.3. - Needs to be deserailized for backward compatibility.
                var tl = result ? sectionReader.GetNext() : sectionReader.GetFirst();
                var tlSettings = tl.ReadItem<bool>();

                var fl = sectionReader.GetNext();
                var flSettings = fl.ReadItem<bool>();

                var reader = SmmCalibrationFactory.Instance.GetV0SMM200Wavelengths();
                // Add default lagacy wavelength
                if (tlSettings)
                {
                    var tlExcitation = reader.ExcitationWavelengthTL;
                    var filter = TLEmissionFilterSelectionStrategyFactory.CreateDefaultForV0SMM200();
                    var tlEmission = filter.GetEmissionWavelengthForTL();

                    _selectedWavelengthPairs.Add(new ExcitationEmissionWavelengthPair(tlExcitation.CenterWavelengthNM, tlEmission.CenterWavelengthNM));
                }
                // Fluorescence maps to the first legacy excitation and emission; if either list is
                // empty no pair is added.
                if (flSettings && reader.ExcitationWavelengths.Any() && reader.EmissionWavelengths.Any())
                {
                    var excitation = reader.ExcitationWavelengths.First();
                    var emission = reader.EmissionWavelengths.First();
                    _selectedWavelengthPairs.Add(new ExcitationEmissionWavelengthPair(excitation.CenterWavelengthNM, emission.CenterWavelengthNM));
                }
            }
            else
            {
                // As in the legacy branch, the list sits after the base data when that was read,
                // or first otherwise.
                var item = result ? sectionReader.GetNext() : sectionReader.GetFirst();

                item.ReadList(_selectedWavelengthPairs);
            } 
            return true;
        }

        /// <summary>
        /// Property that builds XML elements for the report.
        /// </summary>
        public override Collection<XElement> XElements
        {
            get
            {
                int numberOfWavelengths = NumberOfSpectralSamples;

                Collection<XElement> result = new Collection<XElement>();
                var paradigm = new XElement("WavelengthSettings");
                paradigm.Add(new XAttribute("NumberOfWavelengths", numberOfWavelengths));
                // Report indices are one-based, so the first pair is written with Index 1.
                for (var i = 0; i < _selectedWavelengthPairs.Count; i++)
                {
                    var excitationEmission = _selectedWavelengthPairs[i];

                    XElement wavelength = new XElement("Wavelength");
                    wavelength.Add(new XAttribute("Index", i + 1));

                    wavelength.Add(new XElement("Excitation", StringUtils.WavelengthToString(excitationEmission.ExcitationWavelength)));

                    wavelength.Add(new XElement("Emission", StringUtils.WavelengthToString(excitationEmission.EmissionWavelength)));
                    wavelength.Add(new XElement("EmissionCutoff", "None"));
                    paradigm.Add(wavelength);
                }

                result.Add(paradigm);

                return result;
            }
        }

        /// <summary>
        /// Gets user interface type associated with this object
        /// </summary>
        /// <returns>UI object type.</returns>
        public override Type GetUIClassType() => typeof(ParadigmImagingWavelengthSettingsUI);
    }
}

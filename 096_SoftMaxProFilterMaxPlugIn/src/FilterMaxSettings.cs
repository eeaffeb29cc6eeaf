/*
 * Holds the reader settings for one plate-reader family. It packs an instrument version, a
 * G-factor and a cartridge serial into one pipe-separated string. It builds the wavelength
 * settings object that fits the selected measurement technique and corrects filter choices against
 * the legal values of the current detect method. Settings from another reader are either cloned
 * and checked, or copied step by step: method, then detect method, then wavelength settings, then
 * the rest. Compatibility checks write corrected slides and wavelengths back in place and record
 * import failures in mConvertErrorOccured and mConvertError. The packed string is used for XML,
 * section serialization, copying and equality.
 */
namespace SoftMaxPro.FilterMaxPlugIn
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Linq;

    using Apex.Extensibility.Device;
    using Apex.Extensibility.Interfaces;

    using GALRARIX.Utilities;
    using static Nordanix.ResourceReader.Resources;

    using DocumentModelInterface;
    using SoftMaxPro.ParadigmPlugIn;
    using SoftMaxPro.ParadigmPlugIn.Utilities;
    using SoftMaxPro.ParadigmPlugIn.Settings;
    using SoftMaxPro.Readers.SettingsModel;
    using SoftMaxPro.ReaderFramework;
    using SoftMaxPro.ReaderInterface;
    using Readers;


    public class FilterMaxSettings : ParadigmFilterMaxReaderSetting
    {
        /// <summary>
        /// Instrument version. Only ReaderParameters reads or writes it, and
        /// CheckSensitivitySettingsCompatible tests it for F5. A failed parse in the setter leaves
        /// it at the enum default.
        /// </summary>
        private FilterMaxVersion _fMaxVersion;

        /// <summary>
        /// The feature flags are set after the base constructor runs, so they replace whatever the
        /// base assigned.
        /// </summary>
        public FilterMaxSettings()
        {
            this.mFamilyName = "FilterMax";
            this.InitializeReaderFeatures();
        }

        /// <summary>
        /// ReaderParameters is copied as text, so the setter parses it again and rebuilds the
        /// version, G-factor and serial. This also resets a NaN G-factor to 0.65.
        /// </summary>
        public FilterMaxSettings(FilterMaxSettings originalSettings)
            : base(originalSettings)
        {
            this.ReaderParameters = originalSettings.ReaderParameters;
            this.mFamilyName = "FilterMax";
            this.InitializeReaderFeatures();
        }

        private void InitializeReaderFeatures()
        {
            this.IsPathCheckSupported = true;
            this.IsCuvetteSupported = false;
            this.IsCustomPlatesSupported = true;
            this.IsSpeedReadSupported = false;
        }

        /// <summary>
        /// The version, G-factor and cartridge serial are stored as one string, for example
        /// "F5|GFactor:0.65|SerialNr:123", rather than as separate elements.
        /// </summary>
        [XmlElement(Order = 11)]
        public string ReaderParameters
        {
            get
            {
                // Each part is added only when it has a value: a NaN G-factor or an empty serial
                // leaves its segment out. If an exception occurs, the text built so far is
                // returned.
                var result = string.Empty;
                try
                {
                    result = _fMaxVersion.ToString();
                    if (!double.IsNaN(this._mInstrumentGFactor))
                        result += "|GFactor:" + this._mInstrumentGFactor.ToString(CultureInfo.InvariantCulture);
                    if (!string.IsNullOrEmpty(this._mUsedCartridgeSerial))
                        result += "|SerialNr:" + this._mUsedCartridgeSerial;
                }
                catch { }
                return result;
            }

            set
            {
                // Segment 0 must be the version name. The other segments are found by key prefix,
                // so their order does not matter.
                var splitted = value.Split('|');
                if (splitted.Length == 0) return;

                // On a failed parse, Enum.TryParse sets the version to the enum's default value.
                // No exception is raised.
                Enum.TryParse(splitted[0], out _fMaxVersion);

                // A missing or unparsable GFactor segment comes back as NaN and is then replaced
                // by 0.65. A missing serial becomes an empty string.
                _mInstrumentGFactor = GetAdditionalInfo(splitted, "GFactor");
                _mUsedCartridgeSerial = GetValueFromArray(splitted, "SerialNr");
                if (double.IsNaN(_mInstrumentGFactor))
                    _mInstrumentGFactor = 0.65;
            }
        }

        #region ParadigmSettings Implementation
        /// <summary>
        /// Replaces WavelengthSettings with a fresh object chosen by SelectedMethod, then corrects
        /// its filters against the detect method in place. The boolean result of the check is
        /// ignored; only the corrections matter here. An exception in any step is swallowed, and
        /// the steps after it are skipped.
        /// </summary>
        protected override void UpdateWavelengthSettings()
        {
            try
            {
                switch (this.SelectedMethod)
                {
                    case MeasureTech.Absorbance:
                        this.WavelengthSettings = new Settings.FilterMaxAbsorbanceWavelengthSettings();
                        break;
                    case MeasureTech.AlphaScreen:
                    case MeasureTech.TimeResolvedFluorescenceDual:
                    case MeasureTech.FluorescenceRET:
                    case MeasureTech.ALPHALISA:
                    case MeasureTech.FluorescenceIntensityDual:
                    case MeasureTech.FluorescenceIntensity:
                    case MeasureTech.FluorescenceIntensityBottom:
                    case MeasureTech.FluorescencePolarization:
                    case MeasureTech.BioLuminescenceRET:
                    case MeasureTech.LuminescenceDual:
                    case MeasureTech.TimeResolvedFluorescence:
                    case MeasureTech.AlphaScreenCounts:
                    case MeasureTech.TimeResolvedFRET:
                        // Every non-absorbance technique listed shares one wavelength-settings
                        // type. ReadModeTitle comes from the resource key made of the method name
                        // plus "Short".
                        this.WavelengthSettings = new Settings.FilterMaxWavelengthSettings();
                        ((Settings.FilterMaxWavelengthSettings)this.WavelengthSettings).ReadModeTitle = Text.GetText(this.SelectedMethod.ToString() + "Short");
                        // Emission2 keeps its value only when a detect method exists and is
                        // TimeResolvedFRET or ALPHALISA. Otherwise it is set to -1, which keeps it
                        // out of the "> 0" tests in GetWavelengths and GetExcitationWavelength.
                        if (this.DetectMethod == null || this.DetectMethod.MeasTech == MeasureTech.AlphaScreen
                            || (this.DetectMethod.MeasTech != MeasureTech.TimeResolvedFRET
                            && this.DetectMethod.MeasTech != MeasureTech.ALPHALISA))
                            ((Settings.FilterMaxWavelengthSettings)this.WavelengthSettings).Emission2 = -1;
                        break;
                    default:
                        base.UpdateWavelengthSettings();
                        break;
                }
                CheckWavelengthsCompatible(WavelengthSettings);

                // For bottom reads, absorbance settings are limited to a single wavelength. This
                // step acts on mWavelengthSettings.
                if (ReadType == ReadType.Bottom)
                {
                    var absSettings = mWavelengthSettings as ParadigmAbsorbanceWavelengthSettings;
                    if (absSettings != null)
                    {
                        absSettings.MaximumWavelengths = 1;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Routes by runtime type. Any object that is not the absorbance type is passed on with an
        /// "as" cast to the non-absorbance check. Both checks return true only when no correction
        /// was made.
        /// </summary>
        private bool CheckWavelengthsCompatible(WavelengthSettings wavelengthSettings)
        {
            return wavelengthSettings is Settings.FilterMaxAbsorbanceWavelengthSettings
                       ? this.CheckAbsorbanceWavelengthsCompatible(wavelengthSettings as
                                                                   Settings.FilterMaxAbsorbanceWavelengthSettings)
                       : this.CheckNonAbsorbanceWavelenghtsCompatible(
                           wavelengthSettings as Settings.FilterMaxWavelengthSettings);
        }

        /// <summary>
        /// Absorbance uses DetectMethod.Parameters[0] as its filter parameter. The slide may move,
        /// and index 0 is the fallback choice. Without a detect method, nothing is changed and the
        /// result is false.
        /// </summary>
        private bool CheckAbsorbanceWavelengthsCompatible(Settings.FilterMaxAbsorbanceWavelengthSettings wavelengthSettings)
        {
            if (this.DetectMethod == null)
                return false;

            var slide = wavelengthSettings.FilterSlide;
            var wl = wavelengthSettings.Wavelength;
            if (!this.IsWavelengthCompatibleWithCurrentConfig(this.DetectMethod.Parameters[0], ref slide, ref wl, 0, false))
            {
                wavelengthSettings.FilterSlide = slide;
                wavelengthSettings.Wavelength = wl;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the exact wavelength/slide pair is a legal value. Otherwise it
        /// corrects the ref arguments and returns false, even when no substitute is found.
        /// Correction is tried in this order: move to another slide that carries the wavelength,
        /// then take the default filter at index indxOfDesiredFilter, then index 0. When slideIsFix
        /// is set, only filters on the given slide are considered.
        /// </summary>
        private bool IsWavelengthCompatibleWithCurrentConfig(MethodParameter filterParameter, ref int filterSlide, ref double wavelength, int indxOfDesiredFilter, bool slideIsFix)
        {
            if (filterParameter.LegalValues.Contains(FilterUtil.CreateFilterParam(wavelength, filterSlide)))
                return true;

            if (!slideIsFix)
            {
                var foundSlide = FilterUtil.GetSlideWithFilter(wavelength, filterParameter);
                // A slide number of 0 or less means no slide carries this wavelength, so the code
                // falls through to the default choice.
                if (foundSlide > 0)
                {
                    filterSlide = foundSlide;
                    return false;
                }
            }

            if (!slideIsFix)
            {
                // Example: with indxOfDesiredFilter 1 and a single legal value, that value at
                // index 0 is used. With no legal values at all, slide and wavelength are left
                // unchanged.
                if (filterParameter.LegalValues.Count > indxOfDesiredFilter)
                    SetToDefaultFilter(filterParameter, ref filterSlide, ref wavelength, indxOfDesiredFilter);
                else if (filterParameter.LegalValues.Count > 0)
                    SetToDefaultFilter(filterParameter, ref filterSlide, ref wavelength, 0);
            }
            else
            {
                // With a fixed slide, only the wavelength changes. It becomes the filter at the
                // desired index on that slide, or the first filter if there are fewer.
                var filters = FilterUtil.GetAllFiltersOnSlide(filterParameter, filterSlide);
                if (filters.Count > indxOfDesiredFilter)
                    wavelength = filters[indxOfDesiredFilter];
                else if (filters.Count > 0)
                    wavelength = filters[0];
            }

            return false;
        }

        /// <summary>
        /// Callers guarantee the index is within LegalValues. The slide and the wavelength are both
        /// parsed back from the same filter string.
        /// </summary>
        private static void SetToDefaultFilter(MethodParameter filterParameter, ref int filterSlide, ref double wavelength, int indxOfDesiredFilter)
        {
            filterSlide = FilterUtil.GetSlideIdFromFilterString(filterParameter.LegalValues[indxOfDesiredFilter].ToString());
            wavelength = FilterUtil.GetWLFromFilterString(filterParameter.LegalValues[indxOfDesiredFilter].ToString());
        }

        /// <summary>
        /// Checks each excitation and emission filter parameter of the detect method. Corrections
        /// are written into the settings, and the result is false if any check failed. A missing
        /// detect method or an absorbance method returns false with no changes.
        /// </summary>
        private bool CheckNonAbsorbanceWavelenghtsCompatible(Settings.FilterMaxWavelengthSettings wavelengthSettings)
        {
            if (this.DetectMethod == null || DetectMethod.MeasTech == MeasureTech.Absorbance)
                return false;

            // For the two Alpha techniques, the excitation slide is reset to 0 before checking, so
            // the excitation check starts from slide 0.
            if (DetectMethod.MeasTech == MeasureTech.ALPHALISA ||
                DetectMethod.MeasTech == MeasureTech.AlphaScreen)
                wavelengthSettings.ExFilterSlide = 0;
            bool res = true;
            // The loop uses the _mDetectMethod field, while the guard above tests the DetectMethod
            // property.
            foreach (MethodParameter methodParameter in _mDetectMethod.Parameters)
            {
                double wl;
                int slide;
                if (methodParameter.Name == "ExcitationFilter" || methodParameter.Name == "ExcitationFilter1")
                {
                    slide = wavelengthSettings.ExFilterSlide;
                    wl = wavelengthSettings.Excitation;
                    if (!this.IsWavelengthCompatibleWithCurrentConfig(methodParameter, ref slide, ref wl, 0, false))
                    {
                        wavelengthSettings.ExFilterSlide = slide;
                        wavelengthSettings.Excitation = wl;
                        res = false;
                    }
                }
                else if (methodParameter.Name == "ExcitationFilter2")
                {
                    // The second excitation filter keeps the slide of the first (slideIsFix) and
                    // prefers the second filter on it. If ExcitationFilter comes earlier in
                    // Parameters, this reads the slide that check has already corrected.
                    slide = wavelengthSettings.ExFilterSlide;
                    wl = wavelengthSettings.Excitation2;
                    if (!IsWavelengthCompatibleWithCurrentConfig(methodParameter, ref slide, ref wl, 1, true))
                    {
                        wavelengthSettings.Excitation2 = wl;
                        res = false;
                    }
                }
                else if (methodParameter.Name == "EmissionFilter" || methodParameter.Name == "EmissionFilter1")
                {
                    slide = wavelengthSettings.EmFilterSlide;
                    wl = wavelengthSettings.Emission;
                    if (!IsWavelengthCompatibleWithCurrentConfig(methodParameter, ref slide, ref wl, 0, false))
                    {
                        wavelengthSettings.EmFilterSlide = slide;
                        wavelengthSettings.Emission = wl;
                        res = false;
                    }
                }
                else if (methodParameter.Name == "EmissionFilter2")
                {
                    // Emission2 follows the same rule as Excitation2: the emission slide stays
                    // fixed and the filter at index 1 on it is preferred.
                    slide = wavelengthSettings.EmFilterSlide;
                    wl = wavelengthSettings.Emission2;
                    if (!IsWavelengthCompatibleWithCurrentConfig(methodParameter, ref slide, ref wl, 1, true))
                    {
                        wavelengthSettings.Emission2 = wl;
                        res = false;
                    }
                }
            }
            // IsFP is only ever set to true here, never cleared.
            if (this.SelectedMethod == MeasureTech.FluorescencePolarization)
                wavelengthSettings.IsFP = true;
            return res;
        }
        #endregion

        #region GUI
        /// <summary>
        /// gets the settings as IParameter
        /// </summary>
        /// <returns>the settings as IParameter</returns>
        public override ParameterSuite GetSettingsParameters()
        {
            // Parameters are added in this order: timing, wavelengths, plate (if any), read area,
            // an optional path check, a nested "more settings" suite with the automix and
            // more-settings summaries, and finally sensitivity.
            var parameterSuite = new ParameterSuite(ReadersCommonResourceHelper.GetString("ReadSettingsID"));

            parameterSuite.AddParameter(this.TimeBasedSettings.ParameterSummary);
            parameterSuite.AddParameter(this.WavelengthSettings.ParameterSummary);
            if (this.mPlate != null)
                parameterSuite.AddParameter(this.mPlate.ParameterSummary);
            parameterSuite.AddParameter(this.ReadAreaSettings.ParameterSummary);

            // The path-check summary appears only for top reads in kinetic mode, and only when it
            // is not null.
            if (this.PathCheckSettings != null && this.ReadType == ReadType.Top && ReadMode == ReadMode.Kinetic)
            {
                if (this.PathCheckSettings.ParameterSummary != null)
                    parameterSuite.AddParameter(this.PathCheckSettings.ParameterSummary);
            }

            var parameterSuite2 = new ParameterSuite(ReadersCommonResourceHelper.GetString("MoreSettingsID"));
            parameterSuite2.DisplayName = ReadersCommonResourceHelper.GetString("MoreSettingsDisplay");

            AddParametersToSuite(parameterSuite2, this.AutomixSettings.ParameterSummary);
            AddParametersToSuite(parameterSuite2, this.MoreSettings.ParameterSummary);
            parameterSuite.AddParameter(parameterSuite2);

            // Sensitivity, with the read-height parameter added, is left out in kinetic mode. The
            // "as" cast assumes its summary is a ParameterSuite.
            if ((this.SensitivitySettings != null) && !(ReadMode == ReadMode.Kinetic))
            {
                var paramList = this.SensitivitySettings.ParameterSummary as ParameterSuite;
                AddReadHeightParameter(paramList);
                parameterSuite.AddParameter(paramList);
            }
            return parameterSuite;
        }

        /// <summary>
        /// Relies on base.Equals to reject other types before the cast. On top of that, it compares
        /// the packed ReaderParameters string, so a different G-factor or serial makes two settings
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
                return false;

            var settings = (FilterMaxSettings)obj;

            if (this.ReaderParameters != settings.ReaderParameters)
                return false;
            if (SelectedMethod != settings.SelectedMethod)
                return false;

            return true;
        }
        #endregion

        #region Plate Settings
        /// <summary>
        /// Fills the two caller-owned lists from the current wavelength settings, depending on
        /// ReadMode. Read modes other than those handled here add nothing. It returns true only in
        /// Spectrum mode when Emission is 0.
        /// </summary>
        public override bool SetWavelengthList(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess, Collection<double> emWavelengthList, Collection<double> exWavelengthList)
        {
            var exFixIsRequired = false;
            if (ReadMode == ReadMode.Spectrum)
            {
                if (mWavelengthSettings is Settings.FilterMaxWavelengthSettings)
                {
                    var wlSettings = mWavelengthSettings as Settings.FilterMaxWavelengthSettings;
                    // When Emission is 0 in Spectrum mode, both lists stay untouched and the
                    // caller is told an excitation fix is needed. Otherwise, ALPHALISA also adds
                    // Emission2.
                    if (wlSettings.Emission == 0)
                        exFixIsRequired = true;
                    else
                    {
                        emWavelengthList.Add(wlSettings.Emission);
                        if (SelectedMethod == MeasureTech.ALPHALISA)
                            emWavelengthList.Add(wlSettings.Emission2);
                    }
                }
            }
            else if (((ReadMode == ReadMode.Normal) || (ReadMode == ReadMode.WLScan)) || (ReadMode == ReadMode.Automix))
            {
                try
                {
                    // This property is set before the lists are filled. If a later step throws,
                    // the exception is swallowed, and the property and any list entries already
                    // added remain.
                    plateOrCuvetteDataAccess.SetProperty("!ExFixedOn", true);

                    // This branch is taken when the method is FluorescenceIntensity,
                    // FluorescenceIntensityBottom, FluorescenceIntensityDual, BioLuminescenceRET,
                    // TimeResolvedFRET, LuminescenceDual or TimeResolvedFluorescence. Each of
                    // these adds one emission/excitation pair.
                    if (!((SelectedMethod != MeasureTech.FluorescenceIntensity) &&
                         (SelectedMethod != MeasureTech.FluorescenceIntensityBottom) && (SelectedMethod != MeasureTech.FluorescenceIntensityDual) &&
                         (SelectedMethod != MeasureTech.BioLuminescenceRET) &&
                         (SelectedMethod != MeasureTech.TimeResolvedFRET) && (SelectedMethod != MeasureTech.LuminescenceDual))
                        || SelectedMethod == MeasureTech.TimeResolvedFluorescence)
                    {
                        var settings = mWavelengthSettings as Settings.FilterMaxWavelengthSettings;
                        emWavelengthList.Add(settings.Emission);
                        exWavelengthList.Add(settings.Excitation);
                        if ((SelectedMethod == MeasureTech.FluorescenceIntensityDual) || (SelectedMethod == MeasureTech.LuminescenceDual))
                        {
                            // Example for the dual methods: Excitation 485, Excitation2 0,
                            // Emission 520 and Emission2 590 give excitation [485, 485] and
                            // emission [520, 590].
                            exWavelengthList.Add(settings.Excitation2 == 0 ? settings.Excitation : settings.Excitation2);
                            emWavelengthList.Add(settings.Emission2);
                        }
                    }
                    else if (SelectedMethod == MeasureTech.FluorescencePolarization)
                    {
                        // Fluorescence polarization adds one pair and marks both the settings and
                        // the plate data as FP.
                        var settings = mWavelengthSettings as Settings.FilterMaxWavelengthSettings;
                        emWavelengthList.Add(settings.Emission);
                        exWavelengthList.Add(settings.Excitation);
                        settings.IsFP = true;
                        plateOrCuvetteDataAccess.SetDataIsFP(true);
                    }
                }
                catch { }
            }
            return exFixIsRequired;
        }

        /// <summary>
        /// Imports settings from another reader. For the same type, it returns a corrected clone,
        /// or null when the read type or plate fails. For a supported foreign type, it copies
        /// values into this instance and returns it. It returns null for types it rejects.
        /// </summary>
        public override ReaderSettingsBase ExtractValuesFromExistingReaderSettings(ReaderSettingsBase settingsToClone)
        {
            if (settingsToClone.GetType() == this.GetType())
            {
                var clone = (IMaxlineSettings)settingsToClone.Clone();
                ((FilterMaxSettings)clone).IsLoadedFromDisk = true;

                // DetectMethod is set on this instance before the checks below, because they read
                // it while they correct the clone's settings.
                DetectMethod = (ReaderManager.Instance.GetCurrentReaderObject().ReaderModel as FilterMaxReaderModel).FilterMax.GetDetectMethod(((FilterMaxSettings)settingsToClone).SelectedMethod);

                CheckWavelengthsCompatible(clone.WavelengthSettings);
                CheckSensitivitySettingsCompatible(((FilterMaxSettings)clone).SensitivitySettings as ParadigmPMTSettings);
                
                // When the plate or read-type check fails, null is returned and the reason is left
                // in mConvertError.
                return !CheckReadTypeAndPlateSettingsCompatible(clone as FilterMaxSettings) ? null : (ReaderSettingsBase)clone;
            }

            // Only settings implementing IMaxlineSettings are accepted. Type names containing
            // "LMB" or "MaxlineConverter" are rejected.
            if (!(settingsToClone is IMaxlineSettings && !settingsToClone.GetType().Name.Contains("LMB")) ||
                settingsToClone.GetType().Name.Contains("MaxlineConverter"))
                return null;

            var maxlineSettings = settingsToClone as IMaxlineSettings;
            if (maxlineSettings == null)
                return this;

            // Nothing is copied unless the read mode is supported. The read type is copied only if
            // it is also supported. Values from ParadigmSettings are extracted only after ReadMode
            // and ReadType are set.
            if (this.GetSupportedReadModes().Contains(maxlineSettings.ReadMode))
            {
                ReadMode = maxlineSettings.ReadMode;
                if (this.GetSupportedReadTypes().Contains(maxlineSettings.ReadType))
                    this.ReadType = maxlineSettings.ReadType;
                if (settingsToClone is ParadigmSettings)
                    this.ExtractValuesFromParadigmSettings(settingsToClone as ParadigmSettings);
            }
            return this;
        }

        #region Helper for ExtractValuesFromExistingReaderSettings
        /// <summary>
        /// Bottom reading is allowed only on version F5 with FluorescenceIntensity or
        /// FluorescenceIntensityBottom. In every other case, support and the current choice are
        /// both cleared. Requires DetectMethod to be set whenever sensSettings is not null.
        /// </summary>
        void CheckSensitivitySettingsCompatible(ParadigmPMTSettings sensSettings)
        {
            if (sensSettings == null) return;

            if(this._fMaxVersion == FilterMaxVersion.F5 && (DetectMethod.MeasTech == MeasureTech.FluorescenceIntensityBottom || DetectMethod.MeasTech == MeasureTech.FluorescenceIntensity))
            {
                sensSettings.IsReadFromBottomSupported = true;
            }
            else
            {
                sensSettings.IsReadFromBottomSupported = false;
                sensSettings.IsReadFromBottom = false;
            }
        }

        /// <summary>
        /// Returns false and records the reason when the labware notification throws, or when
        /// WellScan is requested and the method cannot scan. Error messages are appended to
        /// mConvertError. A null argument counts as compatible.
        /// </summary>
        private bool CheckReadTypeAndPlateSettingsCompatible(FilterMaxSettings settings)
        {
            if (settings == null)
                return true;
            try
            {
                if (DetectMethod is ILabwareConsumer)
                    DetectionMethodUtil.NotifyMethodOnLabwareChange(this.DetectMethod, (settings.Plate as ParadigmPlateDescriptorSettings));
            }
            catch (System.Exception exc)
            {
                mConvertErrorOccured = true;
                mConvertError += exc.Message;
                return false;
            }

            if (!DetectMethod.CanScan
                && (settings.ReadType == ReadType.WellScan))
            {
                mConvertErrorOccured = true;
                mConvertError += Text.GetText("DetectTechNotSupported");
                return false;
            }            
            return true;
        }
        #endregion

        /// <summary>
        /// The order matters. The detect method depends on the method that was just set, and the
        /// wavelength extraction needs both the method and the detect method.
        /// </summary>
        private void ExtractValuesFromParadigmSettings(ParadigmSettings pdmSettings)
        {
            this.SetMethod(pdmSettings.SelectedMethod);
            this.DetectMethod = (ReaderManager.Instance.GetCurrentReaderObject().ReaderModel as FilterMaxReaderModel).FilterMax.GetDetectMethod(this.SelectedMethod);

            this.ExtractWavelengthSettings(pdmSettings);
            this.ExtractNonWavelengthSettings(pdmSettings);

            this.IsLoadedFromDisk = true;
        }

        private void ExtractNonWavelengthSettings(ParadigmSettings pdmSettings)
        {
            // A plate that is not a ParadigmPlateDescriptorSettings is replaced by a new default
            // descriptor.
            this.Plate = pdmSettings.Plate is ParadigmPlateDescriptorSettings
                             ? pdmSettings.Plate
                             : new ParadigmPlateDescriptorSettings();

            var sens = pdmSettings.SensitivitySettings as ParadigmPMTSettings;
            if (sens != null)
            {
                // Sensitivity is rebuilt for the current method before values are copied from the
                // source. SupportsFlyMode is forced to false afterwards, so it overrides whatever
                // the copy brought in.
                this.UpdateSensitivitySettings();
                this.SensitivitySettings.IsReadFromBottomSupported = this.DetectMethod.MeasTech == MeasureTech.FluorescenceIntensityBottom || this.DetectMethod.MeasTech == MeasureTech.FluorescenceIntensity;
                 ((ParadigmPMTSettings)SensitivitySettings).ExtractFromOtherSettings(sens);
                ((ParadigmPMTSettings)SensitivitySettings).SupportsFlyMode = false;
            }
            // These sub-settings are cloned and not shared with the source. The source's
            // ReadAreaSettings, TimeBasedSettings, AutomixSettings and MoreSettings must be
            // non-null.
            this.ReadAreaSettings = (ReadAreaSettings)pdmSettings.ReadAreaSettings.Clone();
            this.TimeBasedSettings = (TimeBasedSettings)pdmSettings.TimeBasedSettings.Clone();
            // The kinetic interval settings are updated only after TimeBasedSettings has been
            // replaced.
            this.UpdateKineticIntervalSettings();

            this.AutomixSettings = (AutomixSettings)pdmSettings.AutomixSettings.Clone();

            this.MoreSettings = (ParadigmMoreSettings)pdmSettings.MoreSettings.Clone();
        }

        private void ExtractWavelengthSettings(ParadigmSettings pdmSettings)
        {
            // Builds fresh wavelength settings for SelectedMethod and then overwrites their
            // values. The casts below assume the new object matches the kind of source settings.
            this.UpdateWavelengthSettings();

            if (pdmSettings.WavelengthSettings is ParadigmWavelengthSettings)
            {
                var sourceWl = pdmSettings.WavelengthSettings as ParadigmWavelengthSettings;
                ((Settings.FilterMaxWavelengthSettings)WavelengthSettings).Excitation = sourceWl.Excitation;
                ((Settings.FilterMaxWavelengthSettings)WavelengthSettings).Emission = sourceWl.Emission;
                // Tune settings pass only the first excitation/emission pair. Otherwise, an
                // Emission2 of 0 becomes -1, which means there is no second emission.
                if (!(pdmSettings.WavelengthSettings is ParadigmTuneWavelengthSettings))
                {
                    ((Settings.FilterMaxWavelengthSettings)WavelengthSettings).Excitation2 = sourceWl.Excitation2;
                    ((Settings.FilterMaxWavelengthSettings)WavelengthSettings).Emission2 = sourceWl.Emission2 == 0 ? -1 : sourceWl.Emission2;
                }
            }
            else if (pdmSettings.WavelengthSettings is ParadigmAbsorbanceWavelengthSettings)
            {
                // Only the first source wavelength is taken; the source list must not be empty.
                var sourceWl = pdmSettings.WavelengthSettings as ParadigmAbsorbanceWavelengthSettings;
                ((Settings.FilterMaxAbsorbanceWavelengthSettings)WavelengthSettings).Wavelength = sourceWl.WavelengthList[0].Wavelength;
            }
            // Corrects the imported filters against the detect method. A pair that is not legal is
            // moved to another slide or replaced by a default filter.
            CheckWavelengthsCompatible(WavelengthSettings);
        }

        /// <summary>
        /// Returns NaN when the key is missing or its value fails an invariant-culture number
        /// parse. For example, "GFactor:0,7" fails because "," is a group separator in the
        /// invariant culture, which does not fit that position.
        /// </summary>
        private static double GetAdditionalInfo(IEnumerable<string> selcartInfoArray, string key)
        {
            double val = double.NaN;
            if (double.TryParse(GetValueFromArray(selcartInfoArray, key), NumberStyles.Number, CultureInfo.InvariantCulture, out val))
                return val;
            return double.NaN;
        }

        /// <summary>
        /// Returns the text between the first and second ':' of the first segment that starts with
        /// key. For example, "SerialNr:12:34" gives "12". It returns "" if no segment matches or an
        /// exception occurs.
        /// </summary>
        private static string GetValueFromArray(IEnumerable<string> selcartInfoArray, string key)
        {
            try
            {
                foreach (var item in selcartInfoArray)
                {
                    if (item.StartsWith(key))
                    {
                        var found = item.Split(':');
                        if (found.Length > 1)
                            return found[1];
                    }
                }
            }
            catch { }
            return "";
        }

        /// <summary>
        /// A well size of 1536 allows only top reads; any other size uses the general supported
        /// list.
        /// </summary>
        public Collection<ReadType> GetSupportedReadTypesForWellSize(int wellSize)
        {
            var supportedReadTypes = new Collection<ReadType>();
            switch (wellSize)
            {
                case 1536:
                    supportedReadTypes.Add(ReadType.Top);
                    break;
                default:
                    supportedReadTypes = this.GetSupportedReadTypes();
                    break;
            }
            return supportedReadTypes;
        }
        #endregion

        #region Measurements
        /// <summary>
        /// Returns the rounded excitation wavelengths as text, each followed by a space. The second
        /// one appears only when Excitation2 or Emission2 is above 0, and an Excitation2 of 0
        /// repeats the first. For example, 485, 0 and 590 give "485 485 ".
        /// </summary>
        public override string GetExcitationWavelength
        {
            get
            {
                string returnValue = string.Empty;
                if (mWavelengthSettings is Settings.FilterMaxWavelengthSettings)
                {
                    Settings.FilterMaxWavelengthSettings wavelengthSettings = mWavelengthSettings as Settings.FilterMaxWavelengthSettings;
                    returnValue = wavelengthSettings.Excitation.ToString("0") + " ";
                    if (wavelengthSettings.Excitation2 > 0 || wavelengthSettings.Emission2 > 0)
                        returnValue += wavelengthSettings.Excitation2 == 0 ? wavelengthSettings.Excitation.ToString("0") + " " : wavelengthSettings.Excitation2.ToString("0") + " ";
                    return returnValue;
                }
                return returnValue;
            }
        }

        /// <summary>
        /// No path-check filters are reported; a new empty collection is returned.
        /// </summary>
        public override Collection<double> GetInstalledPathCheckFilters()
        {
            return new Collection<double>();
        }

        /// <summary>
        /// Returns the emission wavelengths for the non-absorbance settings, or every absorbance
        /// wavelength for non-cuvette reads. Automix mode and any other settings type give an empty
        /// list.
        /// </summary>
        public override Collection<double> GetWavelengths()
        {
            Collection<double> wavelengthList = new Collection<double>();
            if (ReadMode == ReadMode.Automix)
                return wavelengthList;

            if (mWavelengthSettings is Settings.FilterMaxWavelengthSettings)
            {
                var wavelengthSettings = mWavelengthSettings as Settings.FilterMaxWavelengthSettings;
                wavelengthList.Add(wavelengthSettings.Emission);
                // The second entry is present whenever the second excitation or emission is in
                // use. An Emission2 of 0 repeats Emission, and an Emission2 of -1 with no
                // Excitation2 adds nothing.
                if (wavelengthSettings.Emission2 > 0 || wavelengthSettings.Excitation2 > 0)
                    wavelengthList.Add(wavelengthSettings.Emission2 == 0 ? wavelengthSettings.Emission : wavelengthSettings.Emission2);
            }
            else if (mWavelengthSettings is ParadigmAbsorbanceWavelengthSettings && !(ReadType == ReadType.CuvetteRead))
            {
                foreach (WavelengthObject wavelength in (mWavelengthSettings as ParadigmAbsorbanceWavelengthSettings).WavelengthList)
                {
                    wavelengthList.Add(wavelength.Wavelength);
                }
            }
            return wavelengthList;
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Reads the special items of a derived class
        /// </summary>
        /// <param name="sectionReader">The object used to read the special items</param>
        public override void DeserializeSpecialReaderItems(GALRARIX.CommonComponents.ReaderWriter.ISectionReader sectionReader)
        {
            // Reads exactly one string item and routes it through the ReaderParameters setter.
            // This must match the single item SerializeSpecialReaderItems writes.
            this.ReaderParameters = GALRARIX.CommonComponents.ReaderWriter.SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
        }

        /// <summary>
        /// Writes to the special items of a derived class
        /// </summary>
        /// <remarks>If there are no special items to be written, simply leave this
        /// method empty</remarks>
        /// <param name="sectionWriter">The object used to write the special items</param>
        public override void SerializeSpecialReaderItems(GALRARIX.CommonComponents.ReaderWriter.ISectionWriter sectionWriter)
        {
            // Writes the packed version, G-factor and serial string as one item under the name
            // "SelectedCartridge".
            GALRARIX.CommonComponents.ReaderWriter.SerializableObjectUtilities.WriteItem(sectionWriter, this.ReaderParameters, "SelectedCartridge");
        }

        #endregion
    }
}

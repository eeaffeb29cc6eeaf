/*
 * Holds the settings for a Maxline fluorescence spectral sweep, which runs either as an excitation
 * sweep or as an emission sweep depending on mExcitationEmissionType. In an excitation sweep the
 * range is ExcitationStart/Stop/Step, EmissionValue is the fixed wavelength and
 * EmissionCutoffFilter is the cutoff. In an emission sweep the inherited
 * StartWavelength/StopWavelength/Step hold the range, ExcitationValue is fixed and CutoffFilter is
 * the cutoff. The sample count, compatibility check, parameter summary, XML output,
 * CreateWavelengths and the fixed-wavelength getter all branch on that flag, so set it before
 * using them. Serialize and Deserialize handle the base data first, then this class's fields in
 * one fixed order.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.SoftMaxPro.CommonWpfLibrary.Converters;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersCommon.Properties;
using SoftMaxPro.Readers.SettingsViewController;



namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Maxline FL: Instead of having separate classes for maxline absorbance and fluorescence, we have only FL-specific class.
    /// Very similar to the FLUORESCENCE_WAVELENGTH_SETTINGS.
    /// </summary>
    /// <seealso cref="MaxlineSpectrumWavelengthSettings" />
    /// <seealso cref="ISpectralSweepSettings" />
    public class MaxlineFluorescenceSpectrumWavelengthSettings : MaxlineSpectrumWavelengthSettings, ISpectralSweepSettings
    {
        /// <summary>
        /// Defaults applied only by the parameterless constructor; defaultCutoff goes into both
        /// CutoffFilter and EmissionCutoffFilter.
        /// </summary>
        const int defaultEmission = 800;
        const int defaultExcitation = 350;
        const int defaultCutoff = -1;

        //This will be the default values for the excitation sweep
        const int defaultExcitationStart = 350;
        /// <summary>
        /// The default excitation sweep runs from 350 to 750 in steps of 10.
        /// </summary>
        const int defaultExcitationStop = 750;
        const int defaultExcitationStep = 10;
        /// <summary>
        /// The sweep mode decides which field set the mode-dependent members read. Most of them
        /// treat every value other than ExcitationSweep as an emission sweep. IsCompatibleWith
        /// tests each mode by name instead, so any other value skips both of its range checks.
        /// </summary>
        public ExcitationEmission mExcitationEmissionType { get; set; }

        /// <summary>
        /// Excitation sweep range, read only when the mode is ExcitationSweep; the emission sweep
        /// range comes from the base class.
        /// </summary>
        public double ExcitationStart { get; set; }
        public double ExcitationStop { get; set; }
        public double ExcitationStep { get; set; }
        /// <summary>
        /// Fixed excitation wavelength for an emission sweep; ExcitationSweep mode reads
        /// EmissionValue instead.
        /// </summary>
        public double ExcitationValue { get; set; }
        /// <summary>
        /// Cutoff used for an excitation sweep; CutoffFilter plays the same part for an emission
        /// sweep.
        /// </summary>
        public double EmissionCutoffFilter { get; set; }
        public double EmissionValue { get; set; }
        public bool AutoCutoff { get; set; }
        public double CutoffFilter { get; set; }
        /// <summary>
        /// Only used for an excitation sweep, and there only as NoFilter versus anything else.
        /// </summary>
        public EmissionFilter EmissionFilter { get; set; }

        /// <summary>
        /// Starts as an emission sweep with excitation fixed at 350, emission at 800 and no
        /// emission filter. The inherited emission range keeps whatever the base constructor gives
        /// it.
        /// </summary>
        public MaxlineFluorescenceSpectrumWavelengthSettings()
        {
            ExcitationValue = defaultExcitation;
            EmissionValue = defaultEmission;
            CutoffFilter = defaultCutoff;
            EmissionCutoffFilter = defaultCutoff;

            ExcitationStart = defaultExcitationStart;
            ExcitationStop = defaultExcitationStop;
            ExcitationStep = defaultExcitationStep;

            mExcitationEmissionType = ExcitationEmission.EmissionSweep;
            AutoCutoff = false;
            EmissionFilter = EmissionFilter.NoFilter;

        }

        /// <summary>
        /// The base copy constructor copies the base data first. CopySettings then sets the fields
        /// of both modes and assigns the inherited StartWavelength, StopWavelength and Step again.
        /// </summary>
        public MaxlineFluorescenceSpectrumWavelengthSettings(MaxlineFluorescenceSpectrumWavelengthSettings originalObject)
            : base(originalObject)
        {
            CopySettings(originalObject);
        }

        #region ISpectralSweepSettings Members

        /// <summary>
        /// Counts the reads over the range of the active mode, using ExcitationStart/Stop/Step for
        /// an excitation sweep and the inherited range otherwise. The base CalculateNumberOfReads
        /// does the counting.
        /// </summary>
        public override int NumberOfSpectralSamples { get { return mExcitationEmissionType == ExcitationEmission.ExcitationSweep ? 
                    CalculateNumberOfReads(ExcitationStart, ExcitationStop, ExcitationStep) :
                    CalculateNumberOfReads(StartWavelength, StopWavelength, Step); } }

        #endregion

        /// <summary>
        /// This and the next three properties pass get and set straight to
        /// SupportedWavelengthRanges, so the limits are not stored on this object. Setting one, as
        /// Deserialize does, changes that object.
        /// </summary>
        public virtual int ExcitationMin
        {
            get { return SupportedWavelengthRanges.ExcitationMinimum; }
            set { SupportedWavelengthRanges.ExcitationMinimum = value; }
        }
        public virtual int ExcitationMax
        {
            get { return SupportedWavelengthRanges.ExcitationMaximum; }
            set { SupportedWavelengthRanges.ExcitationMaximum = value; }
        }
        public virtual int EmissionMin
        {
            get { return SupportedWavelengthRanges.EmissionMinimum; }
            set { SupportedWavelengthRanges.EmissionMinimum = value; }
        }
        public virtual int EmissionMax
        {
            get { return SupportedWavelengthRanges.EmissionMaximum; }
            set { SupportedWavelengthRanges.EmissionMaximum = value; }
        }
        /// <summary>
        /// Checks a candidate against this object's limits and this object's sweep mode, not the
        /// candidate's. It returns false for null or any other type. Values that are not checked
        /// are never compared.
        /// </summary>
        public override bool IsCompatibleWith(object inSettings)
        {
            MaxlineFluorescenceSpectrumWavelengthSettings newWavelength = inSettings as MaxlineFluorescenceSpectrumWavelengthSettings;

            if (newWavelength == null)
                return false;

            // The mapper is built from this object's inherited CutoffFilterType. A cutoff value
            // that maps to wheel position 0 rejects the candidate in either sweep mode.
            EmissionCutoff emcutoff = new EmissionCutoff(CutoffFilterType);

            if (mExcitationEmissionType == ExcitationEmission.ExcitationSweep)
            {
                // The swept range must lie inside the excitation limits with start not above stop,
                // so start equal to stop passes. Example: with limits 250 to 850, a start of 300
                // and a stop of 900 fails on the stop test.
                if (newWavelength.ExcitationStart < ExcitationMin ||
                    newWavelength.ExcitationStart > newWavelength.ExcitationStop ||
                    newWavelength.ExcitationStop > ExcitationMax)
                    return false;

                //If the nonsweep wave has 0 then just go fixed int
                if (newWavelength.EmissionValue != 0 && (newWavelength.EmissionValue < EmissionMin ||
                    newWavelength.EmissionValue > EmissionMax))
                    return false;

                //You can't have a 0 emission cutoff when running an excitation sweep
                if (emcutoff.MapCutoffFilterValueToFilterWheelPosition(newWavelength.EmissionCutoffFilter) == 0)
                    return false;
            }
            // Mirrors the excitation branch. The inherited range is checked against the emission
            // limits, and the fixed excitation against the excitation limits unless it is 0.
            // CutoffFilter, not EmissionCutoffFilter, must not map to position 0. The mode holds
            // only one value, so at most one of the two blocks runs.
            if (mExcitationEmissionType == ExcitationEmission.EmissionSweep)
            {
                if (newWavelength.StartWavelength < EmissionMin ||
                    newWavelength.StartWavelength > newWavelength.StopWavelength ||
                    newWavelength.StopWavelength > EmissionMax)
                    return false;

                //If the nonsweep wave has 0 then just go fixed int
                if (newWavelength.ExcitationValue != 0 && (newWavelength.ExcitationValue < ExcitationMin ||
                    newWavelength.ExcitationValue > ExcitationMax))
                    return false;

                //You can't have a 0 cutoff when running an emission sweep
                if (emcutoff.MapCutoffFilterValueToFilterWheelPosition(newWavelength.CutoffFilter) == 0)
                    return false;
            }
        
  
            return true;
        }

        /// <summary>
        /// Copies from.
        /// </summary>
        /// <param name="inSettings">The in settings.</param>
        public override void CopyFrom(object inSettings)
        {
            // Null or another type leaves this object unchanged. Unlike the copy constructor, the
            // base copy is not invoked, so only the fields assigned in CopySettings change.
            MaxlineFluorescenceSpectrumWavelengthSettings faSettings = inSettings as MaxlineFluorescenceSpectrumWavelengthSettings;

            if (faSettings == null)
                return;

            CopySettings(faSettings);
        }

        /// <summary>
        /// otherObject is used without a null check, so this relies on base.Equals returning false
        /// for null and for other types. The fields of both modes are compared, so two settings
        /// that differ only in the inactive mode's fields are unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
                return false;

            MaxlineFluorescenceSpectrumWavelengthSettings otherObject = obj as MaxlineFluorescenceSpectrumWavelengthSettings;

            if ((ExcitationValue != otherObject.ExcitationValue) ||
                (EmissionValue != otherObject.EmissionValue) ||
                (CutoffFilter != otherObject.CutoffFilter) ||
                (mExcitationEmissionType != otherObject.mExcitationEmissionType) ||
                (AutoCutoff != otherObject.AutoCutoff) ||
                (EmissionFilter != otherObject.EmissionFilter) ||
                (ExcitationStart != otherObject.ExcitationStart) ||
                (ExcitationStop != otherObject.ExcitationStop) ||
                (ExcitationStep != otherObject.ExcitationStep) ||
                (EmissionCutoffFilter != otherObject.EmissionCutoffFilter))
                return false;

            return true;
        }

        /// <summary>
        /// XORs the integer truncations of the numeric fields, so 350.2 and 350.7 contribute the
        /// same bits. Equal values cancel each other: ExcitationStart 350 and ExcitationValue 350
        /// add nothing together. The mode and AutoCutoff are left out, which keeps equal objects
        /// hashing alike but makes more collisions.
        /// </summary>
        public override int GetHashCode()
        {
            return 1 ^
               (int)StartWavelength ^
               (int)StopWavelength ^
               (int)Step ^
               (int)ExcitationValue ^
               (int)EmissionValue ^
               (int)CutoffFilter ^
               (int)EmissionFilter ^
               (int)ExcitationStart ^
               (int)ExcitationStop ^
               (int)ExcitationStep ^
               (int)EmissionCutoffFilter;
        }


        /// <summary>
        /// Builds the display rows in this order: sweep type, start, stop, step, fixed wavelength,
        /// cutoff. An excitation sweep adds one more row for the excitation filter. All numbers are
        /// formatted with the current culture.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                ParameterSuite paramSuite = new ParameterSuite(Resources.ReadModeTitle);
                paramSuite.DisplayName = ReadMode.Fluorescence.ToString();

                string emFilterValueString;

                if (mExcitationEmissionType == ExcitationEmission.ExcitationSweep)
                {
                    // The cutoff is turned into text by DoubleOrNoneToStringConverter, passing no
                    // target type, parameter or culture.
                    emFilterValueString = Convert.ToString(new DoubleOrNoneToStringConverter().Convert(EmissionCutoffFilter, null, null, null));

                    paramSuite.AddParameter(new ValueParameter(null, Resources.SweepTypeID, Resources.Excite, "", ""));
                    paramSuite.AddParameter(new ValueParameter(null, Resources.SweepStartID, Resources.Start, ExcitationStart.ToString(System.Globalization.CultureInfo.CurrentCulture), ""));
                    paramSuite.AddParameter(new ValueParameter(null, Resources.SweepStopID, Resources.Stop, ExcitationStop.ToString(System.Globalization.CultureInfo.CurrentCulture), ""));
                    paramSuite.AddParameter(new ValueParameter(null, Resources.SweepStepID, Resources.Step, ExcitationStep.ToString(System.Globalization.CultureInfo.CurrentCulture), ""));
                    paramSuite.AddParameter(new ValueParameter(null, Resources.SweepFixedID, Resources.Emission, EmissionValue.ToString(System.Globalization.CultureInfo.CurrentCulture), ""));

                    string cutoffdisplay = Resources.EmissionDisplaytitle + " " + Resources.CutoffDisplayTitle + ":";
                    paramSuite.AddParameter(new ValueParameter(null, Resources.SweepCutoffID, cutoffdisplay, emFilterValueString.ToString(System.Globalization.CultureInfo.CurrentCulture), ""));

                    string filterdisplay = Resources.ExcitationDisplayTitle + " " + Resources.Filter;
                    // Only NoFilter shows Off; every other EmissionFilter value shows Auto.
                    string filterswitch = EmissionFilter == SettingsModel.EmissionFilter.NoFilter ? Resources.Off : Resources.Auto;
                    paramSuite.AddParameter(new ValueParameter(null, Resources.SweepFilterID, filterdisplay, filterswitch.ToString(System.Globalization.CultureInfo.CurrentCulture), ""));
                }
                else
                {
                    // The emission branch shows the inherited range, ExcitationValue as the fixed
                    // wavelength and CutoffFilter as the cutoff, with no filter row.
                    emFilterValueString = Convert.ToString(new DoubleOrNoneToStringConverter().Convert(CutoffFilter, null, null, null));

                    paramSuite.AddParameter(new ValueParameter(null, Resources.SweepTypeID, Resources.Emiss, "", ""));
                    paramSuite.AddParameter(new ValueParameter(null, Resources.SweepStartID, Resources.Start, StartWavelength.ToString(System.Globalization.CultureInfo.CurrentCulture), ""));
                    paramSuite.AddParameter(new ValueParameter(null, Resources.SweepStopID, Resources.Stop, StopWavelength.ToString(System.Globalization.CultureInfo.CurrentCulture), ""));
                    paramSuite.AddParameter(new ValueParameter(null, Resources.SweepStepID, Resources.Step, Step.ToString(System.Globalization.CultureInfo.CurrentCulture), ""));
                    paramSuite.AddParameter(new ValueParameter(null, Resources.SweepFixedID, Resources.Excitation, ExcitationValue.ToString(System.Globalization.CultureInfo.CurrentCulture), ""));
                    paramSuite.AddParameter(new ValueParameter(null, Resources.SweepCutoffID, Resources.CutoffDisplayTitle + ":", emFilterValueString.ToString(System.Globalization.CultureInfo.CurrentCulture), ""));
                }

                return paramSuite;
            }
        }

        /// <summary>
        /// Reports the start and step of the active mode. Example: an excitation sweep with the
        /// defaults gives start 350 and step 10, with the step count taken from
        /// NumberOfSpectralSamples.
        /// </summary>
        public override void GetSpectralWavelengthRange(out double startWavelength, out double spectralStep, out int spectralSteps)
        {
            startWavelength = mExcitationEmissionType == ExcitationEmission.ExcitationSweep ? ExcitationStart : StartWavelength;
            spectralStep = mExcitationEmissionType == ExcitationEmission.ExcitationSweep ? ExcitationStep : Step;
            spectralSteps = NumberOfSpectralSamples;
        }

        /// <summary>
        /// Returns one SpectrumSettings element. A child named after the mode holds the fixed
        /// wavelength, the cutoff and, for an excitation sweep only, ExFilter. Start, Stop and Step
        /// follow as siblings of that child. ExFilter holds the localized Off or Auto resource
        /// text, so that value depends on the resources in use.
        /// </summary>
        public override Collection<System.Xml.Linq.XElement> XElements
        {
            get
            {
                System.Xml.Linq.XElement element = new System.Xml.Linq.XElement("SpectrumSettings");
                if (mExcitationEmissionType == ExcitationEmission.ExcitationSweep)
                {
                    string emfiltervalue = Convert.ToString(new DoubleOrNoneToStringConverter().Convert(EmissionCutoffFilter, null, null, null));
                    string filter_status = EmissionFilter == SettingsModel.EmissionFilter.NoFilter ? Resources.Off : Resources.Auto;
                    System.Xml.Linq.XElement spectrumElement = new System.Xml.Linq.XElement("ExcitationSweep");
                    spectrumElement.Add(new System.Xml.Linq.XElement("Emission", EmissionValue));
                    spectrumElement.Add(new System.Xml.Linq.XElement("EmCutOff", emfiltervalue));
                    spectrumElement.Add(new System.Xml.Linq.XElement("ExFilter", filter_status));
                    element.Add(spectrumElement);
                    element.Add(new System.Xml.Linq.XElement("Start", ExcitationStart));
                    element.Add(new System.Xml.Linq.XElement("Stop", ExcitationStop));
                    element.Add(new System.Xml.Linq.XElement("Step", ExcitationStep));
                }
                else
                {
                    //Emission sweep is default
                    string exfiltervalue = Convert.ToString(new DoubleOrNoneToStringConverter().Convert(CutoffFilter, null, null, null));
                    System.Xml.Linq.XElement spectrumElement = new System.Xml.Linq.XElement("EmissionSweep");
                    spectrumElement.Add(new System.Xml.Linq.XElement("Excitation", ExcitationValue));
                    // The element is named EmCutOff in this mode too, though here it holds
                    // CutoffFilter.
                    spectrumElement.Add(new System.Xml.Linq.XElement("EmCutOff", exfiltervalue));
                    element.Add(spectrumElement);
                    element.Add(new System.Xml.Linq.XElement("Start", StartWavelength));
                    element.Add(new System.Xml.Linq.XElement("Stop", StopWavelength));
                    element.Add(new System.Xml.Linq.XElement("Step", Step));
                }
                // Each read builds a new collection with the single element.
                return new Collection<System.Xml.Linq.XElement>() { element };
            }
        }

        /// <summary>
        /// Only the first entry is read. An empty collection makes the Collection indexer throw
        /// ArgumentOutOfRangeException. The fields it fills depend on the current mode, so set the
        /// mode first. ExWavelength becomes the start of an excitation sweep, and EmWavelength the
        /// start of an emission sweep.
        /// </summary>
        public override void CreateWavelengths(Collection<WavelengthValues> wavelengthValues)
        {
            WavelengthValues obj = wavelengthValues[0];
            if(mExcitationEmissionType == ExcitationEmission.ExcitationSweep)
            {
                EmissionCutoffFilter = obj.FilterWavelength;
                EmissionValue = obj.EmWavelength;
                ExcitationStart = obj.ExWavelength;
                ExcitationStop = obj.Stop;
                ExcitationStep = obj.Step;
            }
            else
            {
                CutoffFilter = obj.FilterWavelength;
                ExcitationValue = obj.ExWavelength;
                StartWavelength = obj.EmWavelength;
                StopWavelength = obj.Stop;
                Step = obj.Step;
            }            
        }

        /// <summary>
        /// Copies the fields of both modes, so the inactive mode's values survive a copy and are
        /// still there if the mode is switched later. The Min/Max limits are not copied here.
        /// </summary>
        private void CopySettings(MaxlineFluorescenceSpectrumWavelengthSettings originalObject)
        {
            mExcitationEmissionType = originalObject.mExcitationEmissionType;
            AutoCutoff = originalObject.AutoCutoff;
            EmissionFilter = originalObject.EmissionFilter;
            EmissionCutoffFilter = originalObject.EmissionCutoffFilter;
            EmissionValue = originalObject.EmissionValue; 
            ExcitationStart = originalObject.ExcitationStart;
            ExcitationStop = originalObject.ExcitationStop;
            ExcitationStep = originalObject.ExcitationStep;

            CutoffFilter = originalObject.CutoffFilter;
            ExcitationValue = originalObject.ExcitationValue;
            StartWavelength = originalObject.StartWavelength;
            StopWavelength = originalObject.StopWavelength;
            Step = originalObject.Step;
        }

        #region ISERIALIZABLE members

        /// <summary>
        /// Serializes the specified section writer.
        /// </summary>
        /// <param name="sectionWriter">The section writer.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // The write order must match the read order in Deserialize. The names are passed
            // along, but Deserialize reads the items by position only.
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, mExcitationEmissionType, "mExcitationEmissionType");
            SerializableObjectUtilities.WriteItem(sectionWriter, ExcitationStart, "ExcitationStart");
            SerializableObjectUtilities.WriteItem(sectionWriter, ExcitationStop, "ExcitationStop");
            SerializableObjectUtilities.WriteItem(sectionWriter, ExcitationStep, "ExcitationStep");
            SerializableObjectUtilities.WriteItem(sectionWriter, ExcitationValue, "ExcitationValue");
            SerializableObjectUtilities.WriteItem(sectionWriter, EmissionCutoffFilter, "EmissionCutoffFilter");
            SerializableObjectUtilities.WriteItem(sectionWriter, EmissionValue, "EmissionValue");
            SerializableObjectUtilities.WriteItem(sectionWriter, AutoCutoff, "AutoCutoff");
            SerializableObjectUtilities.WriteItem(sectionWriter, CutoffFilter, "CutoffFilter");
            SerializableObjectUtilities.WriteItem(sectionWriter, EmissionFilter, "EmissionFilter");
            // The limits are read through the properties that forward to
            // SupportedWavelengthRanges.
            SerializableObjectUtilities.WriteItem(sectionWriter, ExcitationMin, "ExcitationMin");
            SerializableObjectUtilities.WriteItem(sectionWriter, ExcitationMax, "ExcitationMax");
            SerializableObjectUtilities.WriteItem(sectionWriter, EmissionMin, "EmissionMin");
            SerializableObjectUtilities.WriteItem(sectionWriter, EmissionMax, "EmissionMax");
        }

        /// <summary>
        /// Deserializes the specified section reader.
        /// </summary>
        /// <param name="sectionReader">The section reader.</param>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // If the base read succeeds, this class's items continue after it. Otherwise reading
            // restarts at the first element, as if the section held only this class's items. The
            // method then returns true either way.
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();

            mExcitationEmissionType = SerializableObjectUtilities.ReadItem<ExcitationEmission>(element);

            ExcitationStart = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            ExcitationStop = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            ExcitationStep = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            ExcitationValue = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            EmissionCutoffFilter = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            EmissionValue = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            AutoCutoff = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            CutoffFilter = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            EmissionFilter = SerializableObjectUtilities.ReadItem<EmissionFilter>(sectionReader.GetNext());
            // These setters write into SupportedWavelengthRanges.
            ExcitationMin = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            ExcitationMax = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            EmissionMin = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            EmissionMax = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            return true;
        }
        #endregion
        /// <summary>
        /// Gets the spectral sweep fixed wavelength.
        /// </summary>
        public double GetSpectralSweepFixedWavelength()
        {
            // Gives EmissionValue for an excitation sweep and ExcitationValue for every other
            // mode, matching the fixed row shown in ParameterSummary.
            return mExcitationEmissionType == ExcitationEmission.ExcitationSweep ? EmissionValue : ExcitationValue;
        }
    }
}

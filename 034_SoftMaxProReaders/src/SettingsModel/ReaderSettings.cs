using System;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// This class defines start up settings for the reader that are common to all readers.
    /// It is an abstract class because concrete implementations define the type of reader and contain appropriate reader constraints that allow vaildation of the input data.
    /// </summary>
    public abstract class ReaderSettings : ReaderSettingsBaseAbstract, ISMPReaderSettings
    {
        /// <summary>
        /// List of Wavelengths it has to read for a measurement
        /// </summary>
        protected WavelengthSettings mWavelengthSettings;

        /// <summary>
        /// number of readings and interval between readings it has to take in the measurement
        /// </summary>
        protected TimeBasedSettings mTimeBasedSettings;

        protected PlateDescriptor mPlate;

        /// <summary>
        /// the readmode being read, like absorbance, fluorescence, luminescence
        /// </summary>
        [XmlAttribute]
        public abstract ReadMode ReadMode { get; set; }

        /// <summary>
        /// the microplate group used in the read
        /// </summary>
        [XmlIgnore]
        public abstract string MicroplateGroup { get; }

        /// <summary>
        /// Only used in fluorescence reads.
        /// <para> false denotes predefined wavelengths</para>
        /// <para>true denotes manual wavelengths, here the filters are installed automatically, depending upon the wavlengths selected.</para>
        /// </summary>
        public abstract bool IsAutoCutoff { get; }

        /// <summary>
        /// This is applicable only to fluorescence
        /// </summary>
        public abstract string EmissionType { get; }

        /// <summary>
        /// Determine type of PMT gain setting for these settings.
        /// </summary>
        public abstract PmtSettingType PmtGainSetting { get; }

        /// <summary>
        /// Only used for time resolved reads. Instrument integration start time in micro seconds.
        /// </summary>
        public abstract int IntegrationStartTime { get; }

        /// <summary>
        /// Only used for time resolved reads. Instrument integration end time in micro seconds.
        /// </summary>
        public abstract int IntegrationStopTime { get; }

        /// <summary>
        /// gets an array of wavelengths needed for Cutoff filter
        /// </summary>
        public abstract Collection<double> GetCutoffFilter();

        /// <summary>
        /// gets an  array of wavelengths needed for Installed Path Check filter.
        /// </summary>
        public abstract Collection<double> GetInstalledPathCheckFilters();

        /// <summary>
        /// converts the settings to an object that can be serialized and exported to a spreadsheet.
        /// </summary>
        public abstract object GetSettingsHeader();

        /// <summary>
        /// Flashpulse for the reader.
        /// </summary>
        /// <returns></returns>
        public abstract int FlashPerRead();

        /// <summary>
        /// Gets the supported ranges for SMAX mode (if any), Flash mode, FP excitation & emission, and installed filter wavelengths for the current read mode.
        /// </summary>
        /// <returns></returns>
        protected abstract WavelengthRanges GetSupportedWavelengthRanges();

        /// <summary>
        /// updates the Minimum samples, intervals for an Attached plate with the microplate group.
        /// </summary>
        protected abstract void UpdatePlateTypeBasedSettings();

        /// <summary>
        /// Updates the path check settings for falcon reader
        /// </summary>
        /// <returns></returns>
        protected abstract void UpdatePathCheckSettings();

        /// <summary>
        /// returns a element which represents settings header
        /// </summary>
        /// <returns>XElement representing settings header</returns>
        public abstract XElement GetSettingsHeaderForXmlExport();

        /// <summary>
        /// returns a string which represents settings header (for Text format)
        /// </summary>
        /// <returns>tab delimited string representing settings header</returns>
        public abstract string GetTabDelimitedSettingsHeaderForTextExport();

        /// <summary>
        /// whether wavelength calibration between reads is supported
        /// </summary>
        /// <returns>true or false</returns>
        public abstract bool IsCalibrateBetweenReadsSupported();

        protected ReaderSettings()
        {
        }

        /// <summary>
        /// copies originalObject info to this
        /// </summary>
        protected ReaderSettings(ISMPReaderSettings originalObject)
        {
            // A null source leaves all three fields null, which the Plate, wavelength and time
            // accessors below then dereference without a check.
            if (originalObject != null)
            {
                if (originalObject.WavelengthSettings != null)
                {
                    // Each part is cloned rather than shared, so editing the copy never changes
                    // the settings it was made from.
                    mWavelengthSettings = (WavelengthSettings)originalObject.WavelengthSettings.Clone();
                }

                if (originalObject.TimeBasedSettings != null)
                {
                    mTimeBasedSettings = (TimeBasedSettings)originalObject.TimeBasedSettings.Clone();
                }

                if (originalObject.Plate != null)
                {
                    // Writes the field directly instead of the Plate property, so
                    // UpdatePlateTypeBasedSettings does not run while the derived part of the
                    // object is still unbuilt.
                    mPlate = (PlateDescriptor)originalObject.Plate.Clone();
                }
            }
        }

        #region Properties

        /// <summary>
        /// A Plate descriptor for plate being read.
        /// </summary>
        [XmlElement(Order = 3)]
        public PlateDescriptor Plate
        {
            get
            {
                return mPlate;
            }

            set
            {
                mPlate = value;
                // Every plate assignment, including SetNumberOfWellsInPlate and Deserialize,
                // recomputes the plate-dependent settings right after the field changes.
                UpdatePlateTypeBasedSettings();
            }
        }

        /// <summary>
        /// List of Wavelengths it has to read for a measurement
        /// </summary>
        [XmlElement(Order = 2)]
        public WavelengthSettings WavelengthSettings
        {
            get
            {
                return mWavelengthSettings;
            }

            set
            {
                // The previous value is kept so that OnWavelengthSettingsChanged can move state
                // from the old settings to the new ones.
                WavelengthSettings tempSetting = mWavelengthSettings;
                mWavelengthSettings = value;

                // Assigning null clears the field but skips the path check and time resolved
                // updates.
                if (mWavelengthSettings != null)
                {
                    // Just in case there is an original object that has to be transfer.
                    OnWavelengthSettingsChanged(tempSetting, value);
                }
            }
        }

        /// <summary>
        /// Path check settings are refreshed first; time resolved settings follow only in
        /// TimeResolvedFluorescence mode, and that step does nothing unless a subclass overrides
        /// it.
        /// </summary>
        protected virtual void OnWavelengthSettingsChanged(WavelengthSettings oldValue, WavelengthSettings newValue)
        {
            UpdatePathCheckSettings();
            if (ReadMode == ReadMode.TimeResolved)
            {
                UpdateTimeResolvedSettings();
            }
        }

        /// <summary>
        /// number of readings and interval between readings it has to take in the measurement
        /// </summary>
        [XmlElement(Order = 1)]
        public TimeBasedSettings TimeBasedSettings
        {
            get
            {
                return mTimeBasedSettings;
            }

            set { mTimeBasedSettings = value; }
        }
        #endregion

        #region Implementing ReaderSettingsBaseAbstract
        /// <summary>
        /// sets the current read mode to the reader settings
        /// </summary>
        /// <param name="readMode">the readmode to be set</param>
        public override void SetReadMode(ReadMode readMode)
        {
            ReadMode = readMode;
        }

        /// <summary>
        /// Number of wells in the microtiter plate in the Y direction.
        /// </summary>
        public override int PlateNumberOfRows
        {
            // Throws if no plate has been set; the same holds for the wavelength and time
            // accessors that follow.
            get { return mPlate.NumberOfRows; }
        }

        /// <summary>
        /// Number of wells in the microtiter plate in the X direction
        /// </summary>
        public override int PlateNumberOfColumns
        {
            get { return mPlate.NumberOfCols; }
        }

        /// <summary>
        /// Number of spectral samples of the wavelength settings.
        /// </summary>
        public override int NumberOfSpectralSamples
        {
            get
            {
                return mWavelengthSettings.NumberOfSpectralSamples;
            }
        }

        /// <summary>
        /// gets the starting wavelength, spectral step and the number of steps for a Spectral read mode
        /// </summary>
        public override void GetSpectralWavelengthRange(out double startWavelength, out double spectralStep, out int spectralSteps)
        {
            mWavelengthSettings.GetSpectralWavelengthRange(out startWavelength, out spectralStep, out spectralSteps);
        }

        /// <summary>
        /// Number of Kinetic reads to be performed.
        /// </summary>
        public override int NumberOfTimeSamples
        {
            get { return mTimeBasedSettings.NumberOfTimeSamples; }
        }

        /// <summary>
        /// Interval between two Kinetic reads
        /// </summary>
        public override double TimeIntervalInSeconds
        {
            get { return mTimeBasedSettings.TimeIntervalInSeconds; }
        }

        /// <summary>
        /// for Max line readers the total runtime for kinetic read.
        /// </summary>
        public override double RunTimeInSeconds
        {
            get
            {
                // Only MaxlineKineticSettings carries a run time; any other time based settings
                // report 0.0 seconds.
                MaxlineKineticSettings kineticSettings = mTimeBasedSettings as MaxlineKineticSettings;
                if (kineticSettings != null)
                    return kineticSettings.RunTimeInSeconds;

                return 0.0;
            }
        }
        /// <summary>
        /// Sets the number of wells in the microtiter plate.
        /// </summary>
        public override void SetNumberOfWellsInPlate(int plateSize)
        {
            // Goes through the Plate setter so the plate-dependent settings are recomputed for the
            // new well count.
            Plate = new PlateDescriptor(plateSize);
        }

        public virtual string GetExcitationWavelength
        {
            get
            {
                string wavelength = string.Empty;
                // Non-fluorescence modes and fluorescence spectra give an empty string.
                if (ReadMode == ReadMode.Fluorescence || ReadMode == ReadMode.FluorescencePolarization || ReadMode == ReadMode.TimeResolved)
                {
                    if (ReadType != ReadType.Spectrum)
                    {
                        // Assumes the wavelength settings are
                        // MaxlineFluorescenceWavelengthSettings whenever a fluorescence mode is
                        // not a spectrum read; any other type makes the cast give null and the
                        // loop throw.
                        foreach (FluorescenceWavelength fluorescenceWavelength in (mWavelengthSettings as MaxlineFluorescenceWavelengthSettings).WavelengthList)
                        {
                            // Each value is followed by a space, so wavelengths 485 and 520 give
                            // "485 520 " with a trailing space.
                            wavelength += fluorescenceWavelength.ExcitationWavelength + " ";
                        }
                        return wavelength;
                    }
                }
                return wavelength;
            }
        }

        /// <summary>
        /// Whether this read mode is fluorescence polarization.
        /// </summary>
        public override bool IsFluorescencePolarization
        {
            get { return ReadMode == ReadMode.FluorescencePolarization; }
        }

        /// <summary>
        /// gets the start wavelength for the spectras read.
        /// <para>if excitation or emission sweep is selected. This returns the start value depending on the selection</para>
        /// </summary>
        public override double GetSpectrumStartWavelength()
        {
            MaxlineSpectrumWavelengthSettings maxlineSpectrumWavelengthSettings = mWavelengthSettings as MaxlineSpectrumWavelengthSettings;
            if (maxlineSpectrumWavelengthSettings != null)
            {
                // For a fluorescence excitation sweep the excitation range is reported; otherwise
                // the start of the base spectrum range is used.
                if (IsExcitationSweep())
                {
                    return ((MaxlineFluorescenceSpectrumWavelengthSettings)maxlineSpectrumWavelengthSettings).ExcitationStart;
                }
                return maxlineSpectrumWavelengthSettings.StartWavelength;
            }
            // 0.0 means the wavelength settings are not spectrum settings, and the two methods
            // below do the same.
            return 0.0;
        }

        private bool IsExcitationSweep()
        {
            MaxlineFluorescenceSpectrumWavelengthSettings maxlineSpectrumWavelengthSettings = mWavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings;
            // The type test doubles as a guard: settings that are not fluorescence spectrum
            // settings never count as an excitation sweep.
            return maxlineSpectrumWavelengthSettings != null && maxlineSpectrumWavelengthSettings.mExcitationEmissionType == ExcitationEmission.ExcitationSweep;
        }

        /// <summary>
        /// gets the end wavelength for the spectras read.
        /// <para>if excitation or emission sweep is selected. This returns the end value depending on the selection</para>
        /// </summary>
        public override double GetSpectrumEndWavelength()
        {
            MaxlineSpectrumWavelengthSettings maxlineSpectrumWavelengthSettings = mWavelengthSettings as MaxlineSpectrumWavelengthSettings;
            if (maxlineSpectrumWavelengthSettings != null)
            {
                if (IsExcitationSweep())
                {
                    return ((MaxlineFluorescenceSpectrumWavelengthSettings)maxlineSpectrumWavelengthSettings).ExcitationStop;
                }
                return maxlineSpectrumWavelengthSettings.StopWavelength;
            }
            return 0.0;
        }


        /// <summary>
        /// gets the step wavelength for the spectras read.
        /// <para>if excitation or emission sweep is selected. This returns the step value depending on the selection</para>
        /// </summary>
        public override double GetSpectrumStepWavelength()
        {
            MaxlineSpectrumWavelengthSettings maxlineSpectrumWavelengthSettings = mWavelengthSettings as MaxlineSpectrumWavelengthSettings;
            if (maxlineSpectrumWavelengthSettings != null)
            {
                if (IsExcitationSweep())
                {
                    return ((MaxlineFluorescenceSpectrumWavelengthSettings)maxlineSpectrumWavelengthSettings).ExcitationStep;
                }
                return maxlineSpectrumWavelengthSettings.Step;
            }
            return 0.0;
        }
        #endregion

        /// <summary>
        /// Updates the settings specific to time resolved reads.
        /// </summary>
        protected virtual void UpdateTimeResolvedSettings()
        {
        }

        public override bool Equals(object obj)
        {
            // Objects of different concrete types are never equal, so a derived instance never
            // equals a base instance.
            if (!BasicEquality.AreSameTypeCompare(this, obj))
            {
                return false;
            }

            ISMPReaderSettings otherReaderSettings = obj as ISMPReaderSettings;
            // Should never happen because we have already checked to make sure they are from the same class
            // but will prevent a compiler warning
            if (otherReaderSettings == null)
            {
                return false;
            }

            // The null checks come before the value checks so that two nulls count as equal and
            // one null counts as a mismatch.
            if (!BasicEquality.AreBothNullOrBothNotNull(mWavelengthSettings, otherReaderSettings.WavelengthSettings))
            {
                return false;
            }

            if (!BasicEquality.AreBothNullOrBothNotNull(mTimeBasedSettings, otherReaderSettings.TimeBasedSettings))
            {
                return false;
            }

            if (!BasicEquality.AreBothNullOrBothNotNull(mPlate, otherReaderSettings.Plate))
            {
                return false;
            }

            if (mWavelengthSettings != null && (mWavelengthSettings.Equals(otherReaderSettings.WavelengthSettings) == false))
            {
                return false;
            }

            if (mTimeBasedSettings != null && (mTimeBasedSettings.Equals(otherReaderSettings.TimeBasedSettings) == false))
            {
                return false;
            }

            if (mPlate != null && (mPlate.Equals(otherReaderSettings.Plate) == false))
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // Throws if any of the three parts is null, even though Equals accepts nulls.
            return mTimeBasedSettings.GetHashCode() ^ mWavelengthSettings.GetHashCode() ^ mPlate.GetHashCode();
        }

        /// <summary>
        /// Returns whether inSettings are equal in values to this instance.
        /// </summary>
        /// <param name="inSettings">input Settings instance</param>
        /// <returns>True or false</returns>
        public virtual bool IsCompatibleWith(object inSettings)
        {
            ISMPReaderSettings otherReaderSettings = inSettings as ISMPReaderSettings;
            if (otherReaderSettings == null)
            {
                return false;
            }

            // Fails with an exception when this instance has no wavelength or time based settings.
            if (!mWavelengthSettings.IsCompatibleWith(otherReaderSettings.WavelengthSettings))
            {
                return false;
            }

            // The time based check is given the whole reader settings, not just the other
            // TimeBasedSettings.
            if (!mTimeBasedSettings.IsCompatibleWith(otherReaderSettings))
            {
                return false;
            }

            string errorMessage;
            // The plate is compared only when SettingsType is ReaderSettings, and the error
            // message is thrown away here.
            if (SettingsType == SettingsType.Plate && !IsPlateCompatible(otherReaderSettings.Plate, out errorMessage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// chceks if plateBeingChekced is compatible with the current plate and current microplate group
        /// </summary>
        /// <param name="plateToCheck">platedescriptor for the new plate</param>
        /// <param name="error">returns the error message when the plate is not compatible</param>
        /// <returns>true or false</returns>
        public virtual bool IsPlateCompatible(PlateDescriptor plateToCheck, out string error)
        {
            error = string.Empty;
            // Not a match if we don't know the well count.
            if (!mPlate.IsCompatibleWith(plateToCheck)
                || !plateToCheck.IsExistingMicroplateCompatible(MicroplateGroup))
            {
                error = ReadersCommon.Properties.Resources.SelectedPlateNotSupportedMessage;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Copies the current instance's values to inSettings
        /// </summary>
        /// <param name="inSettings">input Settings instance</param>
        public virtual void CopyFrom(object inSettings)
        {
            // The check is against ReaderSettings rather than the interface so the other object's
            // private fields can be read directly.
            ReaderSettings otherReaderSettings = inSettings as ReaderSettings;

            //Ignoring the properties because must be pertaining to single instance of the reader only
            if (otherReaderSettings == null)
            {
                return;
            }

            // Copies values into the existing parts rather than swapping references, so those
            // objects must already exist on this instance.
            mWavelengthSettings.CopyFrom(otherReaderSettings.mWavelengthSettings);
            mTimeBasedSettings.CopyFrom(otherReaderSettings.mTimeBasedSettings);
            mPlate.CopyFrom(otherReaderSettings.mPlate);
        }

        /// <summary>
        /// returns a clone of the current object.
        /// </summary>
        /// <returns>a clone of this instance</returns>
        public override object Clone()
        {
            // Depends on the concrete type having a public constructor that takes a single
            // ISMPReaderSettings; without one this throws at run time.
            return Activator.CreateInstance(GetType(), this);
        }

        /// <summary>
        /// converts all the settings into a binary stream so that it can be stored in the asset of the SMP file
        /// </summary>
        /// <param name="removeRuntimeInfo">whether runtime information should be removed during serialization</param>
        /// <returns>binary byte</returns>
        public override byte[] GetSerializedSettings(bool removeRuntimeInfo)
        {
            byte[] serialized = null;
            var writer = new BinaryDataWriter();
            // Returns null when the memory writer cannot be created.
            if (writer.CreateMemoryWriter() == CommonError.c_errorCodeSuccess)
            {
                // The version stored with the section comes from the assembly of the concrete
                // type, not from this base class.
                SectionObject sectionObject = new SectionObject("ReaderSettings") {Version = Version};
                ISectionWriter sectionWriter = writer.GetSectionWriter(sectionObject);
                sectionWriter.RemoveRuntimeInfo = removeRuntimeInfo;
                Serialize(sectionWriter);
                // The bytes are read only after the section and the writer are finished, so that
                // both can write out everything they hold.
                var memoryStream = writer.GetWriter().GetStream() as System.IO.MemoryStream;
                memoryStream.Flush();
                sectionWriter.Done();
                writer.Done();
                serialized = memoryStream.ToArray();
            }
            return serialized;
        }

        /// <summary>
        /// Set the serialized byte array as the this instance.
        /// </summary>
        /// <param name="serializedSettings">byte array from serializedSettings</param>
        public override void SetSerializedSettings(byte[] serializedSettings)
        {
            IComponentError error;

            // The error from creating the reader is not checked before the section is read.
            var reader = (BinaryDataReader.CreateBinaryReader(new System.IO.MemoryStream(serializedSettings), out error, true));
            ISectionReader sectionReader = reader.GetSectionReader("ReaderSettings");
            Deserialize(sectionReader);
            reader.Done();
        }

        public int Version
        {
            get
            {
                return SerializationUtilities.VersionNumber(GetType().Assembly);
            }
        }

        /// <summary>
        /// Serializes the current instance
        /// </summary>
        public virtual void Serialize(ISectionWriter sectionWriter)
        {
            // The order written here must match the order read in Deserialize, since fields are
            // read back by position with GetFirst and GetNext.
            sectionWriter.WriteItem(ReadType, "ReadType");
            sectionWriter.WriteItem(ReadMode, "ReadMode");
            sectionWriter.WriteItem(TimeBasedSettings, "TimeBasedSettings");
            sectionWriter.WriteItem(WavelengthSettings, "WavelengthSettings");
            sectionWriter.WriteItem(Plate, "Plate");
        }

        /// <summary>
        /// Deserializes the current instance
        /// </summary>
        /// <param name="sectionReader">ISectionReader</param>
        /// <returns>true or false</returns>
        public virtual bool Deserialize(ISectionReader sectionReader)
        {
            ReadType = sectionReader.GetFirst().ReadItem<ReadType>();
            ReadMode = sectionReader.GetNext().ReadItem<ReadMode>();
            // Needs TimeBasedSettings to be set already, because its runtime type decides the type
            // that is read back.
            TimeBasedSettings = SerializableObjectUtilities.ReadItemOfParticularType<TimeBasedSettings>(sectionReader.GetNext(), TimeBasedSettings.GetType());
            // Wavelength settings are filled in place rather than replaced, so the setter and its
            // path check update do not run here.
            WavelengthSettings.Deserialize(sectionReader.GetNext().ReadSection());
            // The plate is read last, so UpdatePlateTypeBasedSettings runs with the new time and
            // wavelength settings already in place.
            Plate = sectionReader.GetNext().ReadItem<PlateDescriptor>();
            return true;
        }
    }
}

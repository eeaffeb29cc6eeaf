/*
 * Holds the kinetic read settings for a Paradigm reader: a read interval, stored as whole seconds
 * plus a millisecond part, and a total run time, from which the number of reads is derived. The
 * constructor that takes reader settings and the RefreshSettings setter both look up the detection
 * method through reflection on a "DetectMethod" property and store it in mMethod.
 * CalculateNumberOfReads then writes the interval and read count into that method's kinetic
 * parameters, but only when each value lies within the method's range. ParameterSummary and
 * XElement render the same values for display and export. Serialize and Deserialize handle four
 * items in an order that must match.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Apex.Extensibility.Interfaces;
using Apex.Device.Methods;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.ParadigmPlugIn.UserInterface;
using SoftMaxPro.ParadigmPlugIn.Properties;
using System.Windows;
using System.Windows.Controls;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    /// <summary>
    /// Kinetic Settings
    /// </summary>
    public class ParadigmKineticSettings : TimeBasedSettings
    {
        #region Constructor(s)

        /// <summary>For XML deserialization. Do not use.</summary>
        public ParadigmKineticSettings()
        {
            // Used by the XML serializer, so the millisecond option starts off and every other
            // field keeps its default of zero or null until attributes are applied.
            AllowMilliSecondsInterval = false;
        }

        /// <summary>Initializes a new instance of the <see cref="ParadigmKineticSettings"/> class.</summary>
        public ParadigmKineticSettings(ISMPReaderSettings settings)
        {
            // Defaults for a new kinetic read are a 30 s interval with no millisecond part and a
            // 600 s run time.
            _totalWholeSecondsInTimeInterval = 30;
            _millisecondPartOfTimeInterval = 0;
            mRunTimeInSeconds = 600d;
            mReaderSettings = settings;

            // The method lookup reads mReaderSettings, so the assignment above must come first or
            // mMethod stays null. Only luminescence on a DetectionMethodV2 with the "MULTI"
            // cartridge raises the default interval to 60 s.
            mMethod = GetDetectionMethod;

            // Increase default interval between reads to 60 for luminescence with the multi cartridge
            if (mMethod != null && mMethod is DetectionMethodV2
                && mMethod.MeasTech == MeasureTech.Luminescence && ((ParadigmSettings)settings).SelectedCartridge == "MULTI")
                _totalWholeSecondsInTimeInterval = 60;

            // Kinetic settings already held by the reader settings override every default above,
            // including the 60 s luminescence value. The whole-seconds part is truncated, so 45.25
            // s is stored as 45, and the millisecond part is copied on its own.
            var ktbs = settings?.TimeBasedSettings as ParadigmKineticSettings;
            
            if (ktbs != null)
            {
                _totalWholeSecondsInTimeInterval = (int)Math.Truncate(ktbs.TimeIntervalInSeconds);
                _millisecondPartOfTimeInterval = ktbs.MillisecondPartOfTimeInterval;
                mRunTimeInSeconds = ktbs.RunTimeInSeconds;
                AllowMilliSecondsInterval = ktbs.AllowMilliSecondsInterval;
            }

            // Both notifications dereference mReaderSettings, so this constructor needs a non-null
            // settings object even though the line above tolerates null.
            DetectionMethodUtil.NotifyMethodOnLabwareChange(GetDetectionMethod, (ParadigmPlateDescriptorSettings)mReaderSettings.Plate);
            DetectionMethodUtil.NotifyMethodOnLayoutChange(mReaderSettings);
        }

        /// <summary>Initializes a new instance of the <see cref="ParadigmKineticSettings"/> class.</summary>
        public ParadigmKineticSettings(ParadigmKineticSettings originalObject)
            : base(originalObject)
        {
            // Copy constructor used by Clone. The reader settings and detection method are shared
            // by reference with the original, so changes made through CalculateNumberOfReads on
            // either copy reach the same method object.
            TotalWholeSecondsInTimeInterval = originalObject.TotalWholeSecondsInTimeInterval;
            mRunTimeInSeconds = originalObject.mRunTimeInSeconds;
            _millisecondPartOfTimeInterval = originalObject._millisecondPartOfTimeInterval;
            mReaderSettings = originalObject.mReaderSettings;
            mMethod = originalObject.mMethod;
            AllowMilliSecondsInterval = originalObject.AllowMilliSecondsInterval;

        }
        #endregion // Constructor(s)

        #region Properties

        /// <summary>Sets a ISMPReaderSettings</summary>
        /// <value>A ISMPReaderSettings</value>
        public ISMPReaderSettings RefreshSettings
        {
            set
            {
                // The setter replaces the reader settings and re-fetches the method. An absorbance
                // method is switched to absorbance plus wavelength scan when there is more than
                // one spectral sample or the scan flag is already set, and the sample count is
                // written into its seventh parameter. The layout notification is sent both before
                // and after the labware notification.
                mReaderSettings = value;
                mMethod = GetDetectionMethod;

                if (mMethod is AbsMethodV2 && (mReaderSettings.WavelengthSettings.NumberOfSpectralSamples > 1 || (mMethod.MeasType & MeasureTypes.WavelengthScan) != 0))
                {
                    mMethod.MeasType = MeasureTypes.Absorbance | MeasureTypes.WavelengthScan;
                    mMethod.Parameters[6].Value = mReaderSettings.NumberOfSpectralSamples;
                }

                DetectionMethodUtil.NotifyMethodOnLayoutChange(mReaderSettings);

                DetectionMethodUtil.NotifyMethodOnLabwareChange(mMethod, (ParadigmPlateDescriptorSettings)mReaderSettings.Plate);

                DetectionMethodUtil.NotifyMethodOnLayoutChange(mReaderSettings);
            }
        }

        /// <summary>
        /// Gets the total number of time samples.
        /// </summary>
        public override int NumberOfTimeSamples
        {
            // Reading this property calls CalculateNumberOfReads, which can also update mMethod's
            // interval and cycle values as a side effect.
            get { return CalculateNumberOfReads(mRunTimeInSeconds, TimeIntervalInSeconds); }
        }

        /// <summary>
        /// Gets the time interval string.
        /// </summary>
        /// <value>The time interval string.</value>
        public string GetTimeIntervalString => new TimeSpan(0, 0, 0, _totalWholeSecondsInTimeInterval, _millisecondPartOfTimeInterval).ToString(
            sMillisecondFormatString);

        /// <summary>
        /// Gets the millisecond part of the time interval.
        /// </summary>
        /// <value>The millisecond part of the time interval.</value>
        public override int MillisecondPartOfTimeInterval => _millisecondPartOfTimeInterval;

        /// <summary>
        /// Flag that allow millisecs interval for kinetic test with total time less than 30 seconds
        /// </summary>
        public bool AllowMilliSecondsInterval { get; private set; }

        /// <summary>
        /// Set AllowMilliSecondsInterval flag
        /// </summary>
        /// <param name="useMillisecondsInterval">flag</param>
        public void SetAllowMilliSecondsOptionFlag(bool useMillisecondsInterval)
        {
            // Turning the option off clears the millisecond part. Turning it on keeps whatever
            // millisecond part is already stored.
            AllowMilliSecondsInterval = useMillisecondsInterval;
            _millisecondPartOfTimeInterval = AllowMilliSecondsInterval ? _millisecondPartOfTimeInterval : 0;
        }

        /// <summary>
        /// Gets or sets the time delay in seconds.
        /// </summary>
        /// <value>The time delay in seconds.</value>
        public override double TimeIntervalInSeconds
        {
            get
            {
                // Joins the two stored parts, so 2 s and 500 ms gives 2.5.
                return _totalWholeSecondsInTimeInterval + _millisecondPartOfTimeInterval / 1000.0;
            }

            set
            {
                // The value is truncated for the whole seconds, so 2.75 gives 2. The millisecond
                // part comes from MaxlineKineticSettings.GetMillisecondsPart only when the option
                // is on; otherwise 2.75 is stored as exactly 2.0.
                _totalWholeSecondsInTimeInterval = (int)Math.Truncate(value);
                _millisecondPartOfTimeInterval = AllowMilliSecondsInterval ?
                    MaxlineKineticSettings.GetMillisecondsPart(value) : 0;
            }
        }
      
        /// <summary>Gets or sets the count in seconds part of time interval</summary>
        /// <value>The count in seconds part of time delay</value>
        [XmlAttribute]
        public int TotalWholeSecondsInTimeInterval
        {
            // Writes only the whole-seconds part and leaves the millisecond part and the option
            // flag untouched.
            get { return _totalWholeSecondsInTimeInterval; }
            set { _totalWholeSecondsInTimeInterval = value; }
        }

        /// <summary>Gets the run time string in hh:mm:ss format</summary>
        /// <value>The run time string</value>
        public string GetRunTimeString => StringFormatter.FormatDateTimeStringForDisplay(new TimeSpan(0, 0, 0, (int)mRunTimeInSeconds));

#endregion Properties

        #region XML Serialization Properties

        /// <summary>
        /// Gets or sets the run time in seconds.
        /// </summary>
        /// <value>The run time in seconds.</value>
        [XmlAttribute]
        public double RunTimeInSeconds
        {
            get { return mRunTimeInSeconds; }
            set { mRunTimeInSeconds = value; }
        }

        #endregion // XML Serialization Properties

        #region Public Methods

        /// <summary>
        /// Clone Timed parameter
        /// </summary>
        /// <returns>new Timed parameter object with old data</returns>
        public object Clone()
        {
            // Passing this to Activator.CreateInstance selects the constructor that takes an
            // instance of the runtime type, so any subclass needs a matching copy constructor.
            return Activator.CreateInstance(GetType(), this);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>True or false</returns>
        public override bool Equals(object obj)
        {
            // The base comparison must pass first. After that only the run time and the two
            // interval parts are compared; the millisecond flag, the reader settings and the
            // method play no part in equality.
            if (!base.Equals(obj))
            {
                return false;
            }

            var rhs = obj as ParadigmKineticSettings;
            if (mRunTimeInSeconds != rhs.RunTimeInSeconds || _totalWholeSecondsInTimeInterval != rhs._totalWholeSecondsInTimeInterval ||
                _millisecondPartOfTimeInterval != rhs._millisecondPartOfTimeInterval)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the hash code of the object.
        /// </summary>
        /// <returns>The hash code</returns>
        public override int GetHashCode()
        {
            // Combines the truncated run time with the whole seconds. For 600 s and 30 s this
            // gives 600 ^ 30 = 582. Instances that compare equal share both values and so share a
            // hash.
            return (int)mRunTimeInSeconds ^ (int)_totalWholeSecondsInTimeInterval;
        }

        /// <summary>
        /// Calculates the number of reads.
        /// </summary>
        /// <param name="runtime">The runtime.</param>
        /// <param name="readInterval">The read interval.</param>
        /// <returns>The number of reads.</returns>
        public int CalculateNumberOfReads(TimeSpan runtime, TimeSpan readInterval)
        {
            // Converts both spans to total seconds and defers to the double overload, so it has
            // the same side effects on mMethod.
            return CalculateNumberOfReads(runtime.TotalSeconds, readInterval.TotalSeconds);
        }
        #endregion // Public Methods

        /// <summary>
        /// Get MinimumIntervalCalibrateBeginning
        /// </summary>
        /// <returns>long value</returns>
        public long GetMinimumIntervalCalibrateBeginning()
        {
            // Forwards to GetMinimumInterval with no calibration-specific adjustment.
            return GetMinimumInterval();
        }

        /// <summary>
        /// Get MinimumIntervalCalibrateBeginning in millisecs
        /// </summary>
        /// <returns>long value</returns>
        public long GetMinimumIntervalCalibrateBeginningInMilliseconds()
        {
            return GetMinimumIntervalInMilliseconds();
        }

        public long GetMaximumInterval()
        {
            // The method's maximum is truncated to a long; without a method the result is 1.
            if (mMethod != null)
                return (long)mMethod.Kinetic.Interval.Max;

            return 1;
        }

        /// <summary>
        /// Get MinimumInterval
        /// </summary>
        /// <returns>long</returns>
        public long GetMinimumInterval()
        {
            if (mMethod != null)
            {
                // Rounded down but never below 1 s, so a minimum of 0.2 gives 1 and 2.7 gives 2.
                return (long)Math.Max(1.0d, mMethod.Kinetic.Interval.Min);
            }

            return 1L;
        }

        /// <summary>
        /// Get MinimumInterval
        /// </summary>
        /// <returns></returns>
        public long GetMinimumIntervalInMilliseconds()
        {
            if (mMethod != null)
            {
                // Rounded up to whole milliseconds with a floor of 10 ms, so a minimum of 0.0015 s
                // gives 2 and then 10, while 0.25 s gives 250.
                return (long)Math.Max(10.0d, Math.Ceiling(mMethod.Kinetic.Interval.Min * 1000));
            }
            return 10L;
        }

        /// <summary>
        /// Calculates the number of reads.
        /// </summary>
        /// <param name="runtimeInSeconds">Run Time in seconds</param>
        /// <param name="readInterval">Read Interval value</param>
        /// <returns>Number of Reads</returns>
        public int CalculateNumberOfReads(double runtimeInSeconds, double readInterval)
        {
            // The base count is taken from the runtimeInSeconds argument.
            int numberOfReads = TimeBasedSettings.CalculateNumberOfReads(runtimeInSeconds, readInterval);

            // Each value is written to the method only if it lies inside that parameter's min..max
            // range; otherwise the method keeps its previous value. The computed count is returned
            // either way, for example when an interval of 0.5 s falls below a 1 s minimum.
            if (mMethod != null)
            {
                if (readInterval <= mMethod.Kinetic.Interval.Max && readInterval >= mMethod.Kinetic.Interval.Min)
                    mMethod.Kinetic.Interval.Value = readInterval;

                if (numberOfReads <= mMethod.Kinetic.NrCycles.Max && numberOfReads >= mMethod.Kinetic.NrCycles.Min)
                    mMethod.Kinetic.NrCycles.Value = numberOfReads;

                return numberOfReads;
            }

            return numberOfReads;
        }

        /// <summary>
        /// Returns a Parameter detailing the Kinetic Settings.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                // The run time is cut to whole seconds and passed as the seconds argument of an
                // hours, minutes, seconds span.
                var runTimeInSeconds = new TimeSpan(0, 0, (int)RunTimeInSeconds);
                var timeInterval = new TimeSpan(0, 0, 0, _totalWholeSecondsInTimeInterval, _millisecondPartOfTimeInterval);
                TimeSpan minimumInterval;

                // Both branches end in GetMinimumIntervalInMilliseconds, because the
                // calibrate-beginning variant only forwards to it, so they yield the same span.
                if (mReaderSettings != null
                    && mReaderSettings.SettingsType == SoftMaxPro.ReaderInterface.SettingsType.Absorbance)
                {
                    var minimumIntervalCalibrateBeginning = (int)GetMinimumIntervalCalibrateBeginningInMilliseconds();
                    minimumInterval = new TimeSpan(0, 0, 0, 0, minimumIntervalCalibrateBeginning);
                }
                else
                {
                    minimumInterval = new TimeSpan(0, 0, 0, 0, (int)GetMinimumIntervalInMilliseconds());
                }

                ParameterSuite summary = new ParameterSuite(ReadersCommonResourceHelper.GetString("ReadTypeTitle"));
                summary.DisplayName = ReadType.Kinetic.ToString();

                // Milliseconds are shown when reads go well by well or when a non-zero millisecond
                // part is stored. In that case the run-time row uses the WellTime label instead of
                // the generic time label. GetMoreSettings is only reached once mReaderSettings is
                // known to be non-null.
                var displayMilliseconds = (mReaderSettings != null && GetMoreSettings.ReadOrder == ProcModes.Well)
                                          || MillisecondPartOfTimeInterval > 0;

                if (displayMilliseconds)
                    summary.AddParameter(new ValueParameter(
                                            null,
                                            ReadersCommonResourceHelper.GetString("TimePlusColon"),
                                            Resources.WellTime, 
                                            StringFormatter.FormatDateTimeStringForDisplay(runTimeInSeconds.ToString())));
                else
                    summary.AddParameter(new ValueParameter(
                                             null,
                                             ReadersCommonResourceHelper.GetString("TimePlusColon"),
                                             ReadersCommonResourceHelper.GetString("TimePlusColon"),
                                             StringFormatter.FormatDateTimeStringForDisplay(runTimeInSeconds.ToString())));

                summary.AddParameter(new ValueParameter(
                                         null,
                                         ReadersCommonResourceHelper.GetString("IntervalPlusColon"),
                                         ReadersCommonResourceHelper.GetString("IntervalPlusColon"),
                                         timeInterval.ToString(displayMilliseconds ? sMillisecondFormatString : sFormatString)));

                // Building the summary recomputes the read count, which can also update mMethod's
                // kinetic values.
                summary.AddParameter(new ValueParameter(
                                         null,
                                         ReadersCommonResourceHelper.GetString("ReadsPlusColon"),
                                         ReadersCommonResourceHelper.GetString("ReadsPlusColon"),
                                         CalculateNumberOfReads(RunTimeInSeconds, TimeIntervalInSeconds).ToString(CultureInfo.CurrentCulture)));

                // The minimum interval is added but hidden, and its format has no hours field.
                var minimumIntervalParameter = new ValueParameter(
                                         null,
                                         ReadersCommonResourceHelper.GetString("MinimumIntervalPlusColon"),
                                         ReadersCommonResourceHelper.GetString("MinimumIntervalPlusColon"),
                                         minimumInterval.ToString(displayMilliseconds ? @"mm\:ss\.fff" : @"mm\:ss"));
                minimumIntervalParameter.IsVisible = false;
                summary.AddParameter(minimumIntervalParameter);                
                return summary;
            }
        }

        /// <summary>
        /// Returns the settings XElement.
        /// </summary>
        public override XElement XElement
        {
            get
            {
                // Unlike the summary, the exported interval always uses the millisecond format,
                // whatever the option flag is set to.
                var runTimeInSeconds = new TimeSpan(0, 0, (int)RunTimeInSeconds);
                var timeInterval = new TimeSpan(0, 0, 0, _totalWholeSecondsInTimeInterval, _millisecondPartOfTimeInterval);

                var settingsElement = new XElement("KineticSettings");
                settingsElement.Add(new XElement("RunTime", StringFormatter.FormatDateTimeStringForDisplay(runTimeInSeconds.ToString())));
                settingsElement.Add(new XElement("KineticInterval", StringFormatter.FormatDateTimeStringForDisplay(timeInterval.ToString(sMillisecondFormatString))));
                settingsElement.Add(new XElement("Reads", CalculateNumberOfReads(RunTimeInSeconds, TimeIntervalInSeconds)));

                return settingsElement;
            }
        }
        /// <summary>
        /// The base items come first, followed by four items in a fixed order that Deserialize
        /// reads back by position.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, TotalWholeSecondsInTimeInterval, "TotalWholeSecondsInTimeInterval");
            SerializableObjectUtilities.WriteItem(sectionWriter, RunTimeInSeconds, "RunTimeInSeconds");
            SerializableObjectUtilities.WriteItem(sectionWriter, _millisecondPartOfTimeInterval, "MillisecondPartOfTimeInterval");
            SerializableObjectUtilities.WriteItem(sectionWriter, AllowMilliSecondsInterval, "AllowMilliSecondsInterval");
        }

        #region Deserialized methods

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // When the base read its own items, reading continues with the next element; otherwise
            // it starts from the first. The option flag is read only for section versions above
            // 60501. For older sections the flag keeps its current value, and the millisecond part
            // read just before is left as it is.
            var element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            TotalWholeSecondsInTimeInterval = (SerializableObjectUtilities.ReadItem<int>(element));
            RunTimeInSeconds = (SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext()));
            _millisecondPartOfTimeInterval = (SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext()));

            //Allow Milliseconds reads only if version > 6.05.01 for test with time less than 30 secs
            if (sectionReader.GetSectionObject().Version > 60501)
            {
                AllowMilliSecondsInterval = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
                _millisecondPartOfTimeInterval = AllowMilliSecondsInterval ? _millisecondPartOfTimeInterval : 0;                
            }

            return true;
        }
        #endregion //Deserialized methods

        /// <summary>
        /// Returns the runtime type of this instance, so a subclass reports its own type.
        /// </summary>
        public override Type GetUIClassType()
        {
            return GetType();
        }

        /// <summary>
        /// Reads the "MoreSettings" property by reflection and casts it, so it needs non-null
        /// reader settings that expose a ParadigmMoreSettings under that name.
        /// </summary>
        private ParadigmMoreSettings GetMoreSettings => (ParadigmMoreSettings)mReaderSettings.GetType().GetProperty("MoreSettings").GetValue(mReaderSettings, null);

        /// <summary>
        /// Custom TimeSpan formats escape the separators; ".fff" adds three millisecond digits.
        /// </summary>
        private static string sMillisecondFormatString = @"hh\:mm\:ss\.fff";
        private static string sFormatString = @"hh\:mm\:ss";

        /// <summary>
        /// Returns null when there are no reader settings, no "DetectMethod" property, or a null
        /// value; any other value is cast to IDetectMethod.
        /// </summary>
        private IDetectMethod GetDetectionMethod
        {
            get
            {
                if (mReaderSettings != null)
                {
                    var pi = mReaderSettings.GetType().GetProperty("DetectMethod");
                    if (pi != null)
                    {
                        object value = pi.GetValue(mReaderSettings, null);
                        return (IDetectMethod)value;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Whole-seconds part of the interval, kept separately from the millisecond part so the
        /// interval can be read and written without floating-point rounding.
        /// </summary>
        private int _totalWholeSecondsInTimeInterval;

        /// <summary>
        /// Null when the reader settings expose no detection method; every member that reads it
        /// checks for null and falls back to fixed defaults.
        /// </summary>
        private Apex.Extensibility.Interfaces.IDetectMethod mMethod = null;
        /// <summary>
        /// Kept at zero by the interval setter and SetAllowMilliSecondsOptionFlag whenever
        /// milliseconds are not allowed.
        /// </summary>
        private int _millisecondPartOfTimeInterval;
        /// <summary>
        /// Total run time in seconds; every display and export path truncates it to whole seconds.
        /// </summary>
        private double mRunTimeInSeconds;

        /// <summary>
        /// Reader Settings
        /// </summary>
        private ISMPReaderSettings mReaderSettings;
    }
}

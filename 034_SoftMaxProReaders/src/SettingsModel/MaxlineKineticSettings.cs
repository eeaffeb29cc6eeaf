namespace SoftMaxPro.Readers.SettingsModel
{
    using System;
    using System.Globalization;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using GALRARIX.CommonComponents.ReaderWriter;
    using GALRARIX.Utilities;
    using SoftMaxPro.ReaderInterface;
    using SoftMaxPro.Readers.SettingsViewController;
    using Properties = SoftMaxPro.ReadersCommon.Properties;

    /// <summary>
    /// A class that defines kinetic settings for plate readers. Designed to be used by Plate readers.
    /// </summary>
    public class MaxlineKineticSettings : TimeBasedSettings
    {
        /// <summary>
        ///  The time interval in seconds
        /// </summary>
        public double mTimeIntervalInSeconds;

        /// <summary>
        /// The run time in seconds
        /// </summary>
        private double mRunTimeInSeconds;

        /// <summary>
        /// The Maxline reader settings
        /// </summary>
        protected IMaxlineSettings mReaderSettings;

        /// <summary>
        /// The kinetic plate interval model details
        /// </summary>
        private KineticPlateIntervalModel mKineticPlateIntervalModel = new KineticPlateIntervalModel();

        /// <summary>
        /// The kinetic cuvette interval model details
        /// </summary>
        private KineticCuvetteIntervalModel mKineticCuvetteIntervalModel = new KineticCuvetteIntervalModel();

        /// <summary>
        /// Initializes a new instance of the <see cref="MaxlineKineticSettings" /> class.
        /// </summary>
        public MaxlineKineticSettings()
        {
            // The defaults are a 30 s interval, a 600 s run, limits of 362439 s run time and 9900
            // s interval, and whole seconds only.
            this.mTimeIntervalInSeconds = 30L;
            this.mRunTimeInSeconds = 600L;
            this.MaximumKineticRunTimeInSeconds = 362439L;
            this.MaximumKineticIntervalInSeconds = 9900L;
            this.MinimumKineticRunTimeInSeconds = 0L;
            this.AllowMilliSecondsInterval = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaxlineKineticSettings" /> class.
        /// </summary>
        /// <param name="originalObject">Original settings</param>
        public MaxlineKineticSettings(MaxlineKineticSettings originalObject)
            : base(originalObject)
        {
            // The interval field is set directly, so the copy neither truncates milliseconds nor
            // triggers a calibration update. The reader settings and interval models are not
            // copied.
            this.mRunTimeInSeconds = originalObject.mRunTimeInSeconds;
            this.MaximumKineticRunTimeInSeconds = originalObject.MaximumKineticRunTimeInSeconds;
            this.MaximumKineticIntervalInSeconds = originalObject.MaximumKineticIntervalInSeconds;
            this.MinimumKineticRunTimeInSeconds = originalObject.MinimumKineticRunTimeInSeconds;
            this.AllowMilliSecondsInterval = originalObject.AllowMilliSecondsInterval;
            this.mTimeIntervalInSeconds = originalObject.mTimeIntervalInSeconds;
        }

        /// <summary>
        /// Gets or sets the minimum kinetic run time in seconds
        /// </summary>
        public double MinimumKineticRunTimeInSeconds { get; set; }

        /// <summary>
        /// Gets or sets the maximum kinetic run time in seconds
        /// </summary>
        [XmlIgnore]
        public double MaximumKineticRunTimeInSeconds { get; set; }

        /// <summary>
        /// Gets or sets the maximum kinetic interval in seconds
        /// </summary>
        [XmlIgnore]
        public double MaximumKineticIntervalInSeconds { get; set; }

        /// <summary>
        /// Gets or sets the kinetic plate interval model
        /// </summary>
        [XmlIgnore]
        public KineticPlateIntervalModel PlateMinimumInterval
        {
            get
            {
                return this.mKineticPlateIntervalModel;
            }

            set
            {
                this.mKineticPlateIntervalModel = value;
            }
        }

        /// <summary>
        /// Gets or sets the kinetic cuvette interval model
        /// </summary>
        [XmlIgnore]
        public KineticCuvetteIntervalModel CuvetteMinimumInterval
        {
            get
            {
                return this.mKineticCuvetteIntervalModel;
            }

            set
            {
                this.mKineticCuvetteIntervalModel = value;
            }
        }

        /// <summary>
        /// Gets or sets the reader settings
        /// </summary>
        [XmlIgnore]
        public IMaxlineSettings KineticReaderSettings
        {
            get
            {
                return this.mReaderSettings;
            }

            set
            {
                this.mReaderSettings = value;
                // The match is on the exact type, so the interval models are shared only when the
                // reader's kinetic settings are MaxlineKineticSettings and not a subclass. The
                // value must not be null, because its TimeBasedSettings is read.
                if (this.mReaderSettings.TimeBasedSettings.GetType() == typeof(MaxlineKineticSettings))
                {
                    MaxlineKineticSettings maxlineKineticSettings = (MaxlineKineticSettings)this.mReaderSettings.TimeBasedSettings;
                    this.mKineticPlateIntervalModel = maxlineKineticSettings.PlateMinimumInterval;
                    this.mKineticCuvetteIntervalModel = maxlineKineticSettings.CuvetteMinimumInterval;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether milliseconds are allowed for the minimum interval
        /// </summary>
        public bool AllowMilliSecondsInterval { get; private set; }

        /// <summary>
        /// Sets a value indicating whether milliseconds are allowed for the minimum interval
        /// </summary>
        /// <param name="useMillisecondsInterval">A value indicating whether milliseconds are supported</param>
        public void SetAllowMilliSecondsOptionFlag(bool useMillisecondsInterval)
        {
            this.AllowMilliSecondsInterval = useMillisecondsInterval;
            if (this.AllowMilliSecondsInterval)
            {
                // When milliseconds are allowed, the stored interval is left as it is.
                this.mTimeIntervalInSeconds = this.mTimeIntervalInSeconds;
            }
            else
            {
                // Turning milliseconds off drops the fraction at once, for example 2.75 s becomes
                // 2 s.
                this.mTimeIntervalInSeconds = (int)Math.Truncate(this.mTimeIntervalInSeconds);
            }
        }

        /// <summary>
        /// Gets the number of time samples as calculated from the RunTimeInSeconds divided by TimeIntervalMsec
        /// </summary>
        public override int NumberOfTimeSamples
        {
            get
            {
                return TimeBasedSettings.CalculateNumberOfReads(this.mRunTimeInSeconds, this.TimeIntervalInSeconds);
            }
        }

        /// <summary>
        /// Gets the millisecond part of the time interval
        /// </summary>
        public override int MillisecondPartOfTimeInterval
        {
            get
            {
                return MaxlineKineticSettings.GetMillisecondsPart(this.mTimeIntervalInSeconds);
            }
        }

        /// <summary>
        /// Converts the specified fractional seconds HH:MM:SS.ms into the milliseconds portion of the fractional seconds
        /// </summary>
        /// <param name="fractionalSeconds">The fractional seconds (the seconds portion is ignored, for example 12:45:05.123 would automatically be turned into .123)</param>
        /// <returns>The amount of milliseconds</returns>
        public static int GetMillisecondsPart(double fractionalSeconds)
        {
            double seconds = Math.Truncate(fractionalSeconds);
            // A decimal is used for the subtraction so that values like 5.123 give 123 ms rather
            // than 122 from binary rounding.
            int ms = (int)Math.Truncate(((decimal)fractionalSeconds - (decimal)seconds) * new decimal(1000));
            return ms;
        }

        /// <summary>
        /// Takes the interval, including milliseconds, and converts it into a display string
        /// </summary>
        /// <param name="fractionalSeconds">The fractional seconds of an interval</param>
        /// <returns>A display-friendly (in HH:MM:SS.ms format) string</returns>
        public static string GetSecondsDisplayText(double fractionalSeconds)
        {
            int seconds = (int)Math.Truncate(fractionalSeconds);
            // Only the milliseconds are kept past the whole seconds, so 65.25 becomes
            // 00:01:05.250.
            TimeSpan span = new TimeSpan(0, 0, 0, seconds, GetMillisecondsPart(fractionalSeconds));
            string textValue = StringFormatter.FormatDateTimeStringForDisplay(span.ToString(), false);
            return textValue;
        }

        /// <summary>
        /// Gets or sets the time interval in seconds
        /// </summary>
        public override double TimeIntervalInSeconds
        {
            get
            {
                return this.mTimeIntervalInSeconds;
            }

            set
            {
                // Without millisecond support the fraction is dropped on every set, for example
                // 1.9 is stored as 1.
                this.mTimeIntervalInSeconds = this.AllowMilliSecondsInterval ? value : Math.Truncate(value);

                // Any attached reader settings are assumed to be a MaxlineSettings; another
                // implementation would make the cast yield null.
                if (this.mReaderSettings != null)
                {
                    (this.mReaderSettings as MaxlineSettings).UpdateCalibrationSettings();
                }
            }
        }

        /// <summary>
        /// Gets the run time, in HH:MM:SS format
        /// </summary>
        public string GetRunTimeString
        {
            get
            {
                // The run time is shown in whole seconds, and any fraction is dropped.
                TimeSpan displayRunTime = new TimeSpan(0, 0, (int)this.mRunTimeInSeconds);
                return StringFormatter.FormatDateTimeStringForDisplay(displayRunTime);
            }
        }

        /// <summary>
        /// Gets or sets the run time, in seconds
        /// </summary>
        [XmlAttribute]
        public double RunTimeInSeconds
        {
            get
            {
                return this.mRunTimeInSeconds;
            }

            set
            {
                this.mRunTimeInSeconds = value;

                if (this.mReaderSettings != null)
                {
                    (this.mReaderSettings as MaxlineSettings).UpdateCalibrationSettings();
                }
            }
        }

        /// <summary>
        /// Determines whether the instrument is compatible with kinetic settings passed in
        /// </summary>
        /// <param name="inSettings">The settings object to check for compatibility</param>
        /// <returns>True if the instrument is compatible with inSettings, false otherwise</returns>
        public override bool IsCompatibleWith(object inSettings)
        {
            IMaxlineSettings inMaxlineSettings = inSettings as IMaxlineSettings;
            if (inMaxlineSettings == null)
            {
                return false;
            }

            MaxlineKineticSettings incomingKineticSettings = inMaxlineSettings.TimeBasedSettings as MaxlineKineticSettings;
            if (incomingKineticSettings == null)
            {
                return false;
            }

            // This check attaches the incoming reader settings to this instance while the minimum
            // is computed, and the previous settings are put back afterwards.
            IMaxlineSettings previousReaderSettings = this.mReaderSettings;
            long minInterval;
            try
            {
                this.mReaderSettings = inMaxlineSettings;
                // The minimum is cut to whole seconds before the comparison.
                minInterval = (long)GetMinimumIntervalCalibrateBeginning();
            }
            finally
            {
                this.mReaderSettings = previousReaderSettings;
            }
            if (incomingKineticSettings.mTimeIntervalInSeconds < minInterval)
            {
                return false;
            }

            // The fraction test uses this instance's AllowMilliSecondsInterval, not the incoming
            // settings' flag.
            if (!this.AllowMilliSecondsInterval && Math.Abs(incomingKineticSettings.TimeIntervalInSeconds - Math.Truncate(incomingKineticSettings.TimeIntervalInSeconds)) > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the kinetic settings from the passed in settings. Notice you can only copy kinetic settings.
        /// </summary>
        /// <param name="inSettings">The settings to copy from</param>
        public override void CopyFrom(object inSettings)
        {
            ISMPReaderSettings inReaderSettings = inSettings as ISMPReaderSettings;

            if (inReaderSettings == null)
            {
                return;
            }

            MaxlineKineticSettings kineticSettings = inReaderSettings.TimeBasedSettings as MaxlineKineticSettings;
            if (kineticSettings == null)
            {
                return;
            }

            // The run time is set through the field, but the interval goes through the property so
            // that it is truncated and calibration is updated.
            this.mRunTimeInSeconds = kineticSettings.mRunTimeInSeconds;
            this.TimeIntervalInSeconds = kineticSettings.mTimeIntervalInSeconds;
        }

        /// <summary>
        /// Sets the kinetic reader settings
        /// </summary>
        /// <param name="kineticReaderSettings">The kinetic reader settings</param>
        public void SetKineticReaderSettings(IMaxlineSettings kineticReaderSettings)
        {
            this.mReaderSettings = kineticReaderSettings;
        }

        /// <summary>
        /// Determines whether the specified object is equal to this one
        /// </summary>
        /// <param name="obj">The other object to compare against</param>
        /// <returns>True if the objects are considered equal, false otherwise</returns>
        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
            {
                return false;
            }

            MaxlineKineticSettings compareObj = obj as MaxlineKineticSettings;
            if (this.mRunTimeInSeconds != compareObj.RunTimeInSeconds ||
                this.mTimeIntervalInSeconds != compareObj.mTimeIntervalInSeconds)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets a hash code of the settings
        /// </summary>
        /// <returns>The hash code</returns>
        public override int GetHashCode()
        {
            // Both values are truncated to int, so settings that differ only in fractions can
            // share a hash code, which Equals still allows.
            return (int)this.mRunTimeInSeconds ^ (int)this.mTimeIntervalInSeconds;
        }

        /// <summary>
        /// Calculates the reads according to a runtime and a read time
        /// </summary>
        /// <param name="runtime">The run time</param>
        /// <param name="readInterval">The read time</param>
        /// <returns>The total number of time based samples for this run</returns>
        public int CalculateNumberOfReads(TimeSpan runtime, TimeSpan readInterval)
        {
            // The interval is taken from milliseconds so that a fractional interval such as 1.5 s
            // is kept.
            return TimeBasedSettings.CalculateNumberOfReads(runtime.TotalSeconds, readInterval.TotalMilliseconds / 1000);
        }

        /// <summary>
        /// Gets the minimum time interval that will allow the device to calibrate at the beginning, including priming
        /// </summary>
        /// <returns>The minimum given the current settings</returns>
        public virtual double GetMinimumIntervalCalibrateBeginning()
        {
            if (this.mReaderSettings != null && this.mReaderSettings.SettingsType == SettingsType.Plate && this.PlateMinimumInterval != null)
            {
                long minInterval = Convert.ToInt64(this.PlateMinimumInterval.GetMinimumPlateIntervalCalibrateBeginning(this.mReaderSettings));
                // The result is never below one second, and the model's value is converted to a
                // whole number.
                return minInterval < 1 ? 1 : minInterval;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Gets the minimum time interval for the current settings
        /// </summary>
        /// <returns>The minimum given the current settings</returns>
        public virtual double GetMinimumInterval()
        {
            if (this.mReaderSettings != null)
            {
                if (this.mReaderSettings.SettingsType == SettingsType.Plate)
                {
                    if (this.PlateMinimumInterval != null)
                    {
                        long minInterval = Convert.ToInt64(this.PlateMinimumInterval.GetMinimumPlateInterval(this.mReaderSettings));
                        return minInterval < 1 ? 1 : minInterval;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (this.CuvetteMinimumInterval != null)
                    {
                        long minCuvetteInterval = this.CuvetteMinimumInterval.GetCuvetteMinimumInterval(this.mReaderSettings);
                        return minCuvetteInterval < 1 ? 1 : minCuvetteInterval;
                    }
                    else
                    {
                        return 1;
                    }
                }
            }
            else
            {
                // With no reader settings, a fresh cuvette model is asked with null settings.
                KineticCuvetteIntervalModel kineticIntModel = new KineticCuvetteIntervalModel();
                long minCuvetteInterval = kineticIntModel.GetCuvetteMinimumInterval(this.mReaderSettings);
                return minCuvetteInterval < 1 ? 1 : minCuvetteInterval;
            }
        }

        /// <summary>
        /// Gets a display friendly version of the settings
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                TimeSpan runtime = new TimeSpan(0, 0, (int)this.RunTimeInSeconds);

                double durationSeconds;
                // Plate reads show the minimum that includes calibration at the start; cuvette
                // reads show the plain minimum.
                if (this.mReaderSettings != null && this.mReaderSettings.SettingsType == SettingsType.Plate)
                {
                    durationSeconds = this.GetMinimumIntervalCalibrateBeginning();
                }
                else
                {
                    durationSeconds = this.GetMinimumInterval();
                }

                TimeSpan intervalDuration = new TimeSpan(0, 0, 0, (int)Math.Truncate(durationSeconds), GetMillisecondsPart(durationSeconds));

                ParameterSuite kineticsSettingsSuite = new ParameterSuite(Properties.Resources.ReadTypeTitle);
                kineticsSettingsSuite.DisplayName = ReadType.Kinetic.ToString();
                kineticsSettingsSuite.AddParameter(new ValueParameter(null, Properties.Resources.TimePlusColon, Properties.Resources.TimePlusColon, StringFormatter.FormatDateTimeStringForDisplay(runtime.ToString()), string.Empty));

                kineticsSettingsSuite.AddParameter(new ValueParameter(null, Properties.Resources.IntervalPlusColon, Properties.Resources.IntervalPlusColon, StringFormatter.FormatDateTimeStringForDisplay(new TimeSpan(0, 0, 0, (int)this.TimeIntervalInSeconds, this.MillisecondPartOfTimeInterval), false), string.Empty));

                kineticsSettingsSuite.AddParameter(new ValueParameter(null, Properties.Resources.ReadsPlusColon, Properties.Resources.ReadsPlusColon, MaxlineKineticSettings.CalculateNumberOfReads(this.RunTimeInSeconds, this.TimeIntervalInSeconds).ToString(CultureInfo.CurrentCulture), string.Empty));

                ValueParameter minimumInterval = new ValueParameter(null, Properties.Resources.MinimumIntervalPlusColon, Properties.Resources.MinimumIntervalPlusColon, StringFormatter.FormatDateTimeStringForDisplay(intervalDuration, false), string.Empty);
                // The minimum interval is computed and added but stays hidden in the summary.
                minimumInterval.IsVisible = false;
                kineticsSettingsSuite.AddParameter(minimumInterval);

                return kineticsSettingsSuite;
            }
        }

        /// <summary>
        /// Gets the XML representation of the settings
        /// </summary>
        public override XElement XElement
        {
            get
            {
                TimeSpan runtime = new TimeSpan(0, 0, (int)this.RunTimeInSeconds);

                XElement kineticElement = new XElement("KineticSettings");

                kineticElement.Add(new XElement("RunTime", StringFormatter.FormatDateTimeStringForDisplay(runtime.ToString())));
                kineticElement.Add(new XElement("KineticInterval", StringFormatter.FormatDateTimeStringForDisplay(new TimeSpan(0, 0, 0, (int)this.TimeIntervalInSeconds, this.MillisecondPartOfTimeInterval), false)));
                kineticElement.Add(new XElement("Reads", TimeBasedSettings.CalculateNumberOfReads(this.RunTimeInSeconds, this.TimeIntervalInSeconds)));

                return kineticElement;
            }
        }

        /// <summary>
        /// Serializes this class' data
        /// </summary>
        /// <param name="sectionWriter"> section writer to which we should serialize</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            // The write order must match Deserialize: interval, run time, then the milliseconds
            // flag.
            SerializableObjectUtilities.WriteItem(sectionWriter, this.TimeIntervalInSeconds, "TimeIntervalInSeconds");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.RunTimeInSeconds, "RunTimeInSeconds");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.AllowMilliSecondsInterval, "AllowMilliSecondsInterval");
        }

        /// <summary>
        /// Deserializes the data for this class
        /// </summary>
        /// <param name="sectionReader">The SectionReader</param>
        /// <returns>True if success, false otherwise</returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            double seconds;

            // Documents at version 60500 or below stored the interval as an int; only newer ones
            // hold a double.
            if (sectionReader.GetSectionObject().Version > 60500)
            {
                seconds = SerializableObjectUtilities.ReadItem<double>(element);
            }
            else
            {
                seconds = SerializableObjectUtilities.ReadItem<int>(element);
            }

            this.RunTimeInSeconds = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());

            if (sectionReader.GetSectionObject().Version > 60501)
            {
                // The flag is written only by versions above 60501; older documents keep the
                // current value of AllowMilliSecondsInterval.
                this.AllowMilliSecondsInterval = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            }

            // The interval is set last so that its setter truncates it using the flag just loaded.
            this.TimeIntervalInSeconds = seconds;

            return true;
        }
    }
}

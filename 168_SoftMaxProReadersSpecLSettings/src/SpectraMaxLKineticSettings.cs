/*
 * Holds the kinetic read settings (integration time, total run time and interval between reads).
 * It derives the number of reads and the minimum run time from these values together with the
 * overhead and baseline counts held by MinimumIntervalCalculator. NumberOfTimeSamples removes the
 * kinetic overhead from the run time and divides what remains by the whole-second interval.
 * GetMinimumRunTime then multiplies that read count, plus the baseline reads, by the interval.
 * IsCompatibleWith combines the read count with the rounded-up minimum interval, and serialization
 * appends the three time values after the base data.
 */
using System;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController;
using SoftMaxPro.Readers.SettingsModel;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;

namespace SoftMaxPro.ReadersSpecLSettings
{
    public class SpectraMaxLKineticSettings : SpectraMaxLTimeBasedSettings, IKineticSettings
    {
        public SpectraMaxLKineticSettings()
        {
            InitializeDefaultValues();
        }

        /// <summary>
        /// The base constructor copies its part first and then the defaults are set. Only a kinetic
        /// original overwrites those defaults through CopyFrom; any other original leaves the
        /// kinetic values at their defaults.
        /// </summary>
        public SpectraMaxLKineticSettings(TimeBasedSettings originalObject)
            : base(originalObject)
        {
            InitializeDefaultValues();
            var kineticOriginal = originalObject as SpectraMaxLKineticSettings;
            if (kineticOriginal != null)
                CopyFrom(kineticOriginal);
        }

        /// <summary>
        /// Both the main and the pre-measurement time of one read equal the integration time.
        /// </summary>
        public override double MainMeasurementTimeInSeconds
        {
            get
            {
                return IntegrateTimeInSeconds;
            }
        }

        public override double PreMeasurementTimeInSeconds => MainMeasurementTimeInSeconds;

        public double IntegrateTimeInSeconds { get; set; }

        public double RunTimeInSeconds { get; set; }

        public override double TimeIntervalInSeconds { get; set; }

        /// <summary>
        /// Get-only and never assigned in this class, so it reads 0; intervals are therefore whole
        /// seconds plus a 0 millisecond part.
        /// </summary>
        public override int MillisecondPartOfTimeInterval { get; }

        public bool AllowMilliSecondsInterval { get; set; }

        public double MinimumKineticRunTimeInSeconds
        {
            get
            {
                return GetMinimumRunTime();
            }
        }

        public override int NumberOfTimeSamples
        {
            get
            {
                return CalcSpecLNumberOfReads( RunTimeInSeconds, TimeIntervalInSeconds);
            }
        }

        /// <summary>
        /// Rounds the calculator's interval up to whole seconds, so 2.3 becomes 3.
        /// </summary>
        public override double GetMinimumInterval()
        {
            return Math.Ceiling(MinimumIntervalCalculator.GetMinimumInterval());
        }
        
        /// <summary>
        /// Adds the P and M baseline reads to the kinetic read count, multiplies by the interval
        /// and adds the overhead. Because NumberOfTimeSamples depends on RunTimeInSeconds, this
        /// minimum moves whenever the run time changes.
        /// </summary>
        public double GetMinimumRunTime()
        {
            int numberOfReads = NumberOfTimeSamples + MinimumIntervalCalculator.NumberBaselinePReads + MinimumIntervalCalculator.NumberBaselineMReads;
            return MinimumIntervalCalculator.KineticOverhead + (numberOfReads * TimeIntervalInSeconds);
        }

        /// <summary>
        /// Returns 1 for a non-positive interval or run time, or when the overhead uses up the
        /// whole run time. Otherwise both the remaining run time and the interval are truncated to
        /// whole seconds, and the +1 counts the first read. With an overhead of 10 s, a 300 s run
        /// and a 20 s interval give 290 / 20 + 1 = 15 reads.
        /// </summary>
        private int CalcSpecLNumberOfReads(double runtimeInSeconds, double timeIntervalInSeconds)
        {
            if ((timeIntervalInSeconds <= 0.0) || (runtimeInSeconds <= 0.0))
            {
                return 1;
            }

            // recalc effective total time
            MinimumIntervalCalculator.GetMinimumInterval();
            int effRuntimeInSeconds = (int)(runtimeInSeconds - MinimumIntervalCalculator.KineticOverhead);
            if (effRuntimeInSeconds <= 0)
            {
                return 1;
            }
            int intTimeIntervalInSeconds = (int)timeIntervalInSeconds;

            // An interval below 1 s truncates to 0 and yields a single read instead of a division
            // by zero.
            if (intTimeIntervalInSeconds <= 0)
            {
                return 1;
            }

            int reads = effRuntimeInSeconds / intTimeIntervalInSeconds + 1;
            return reads;
        }

        private void InitializeDefaultValues()
        {
            IntegrateTimeInSeconds = 1;
            RunTimeInSeconds = 300;
            TimeIntervalInSeconds = 20;
            AllowMilliSecondsInterval = false;
        }

        /// <summary>
        /// Compares the three time values and the millisecond part; AllowMilliSecondsInterval and
        /// base-class state are not compared here.
        /// </summary>
        public override bool Equals(object obj)
        {
            var settings = obj as SpectraMaxLKineticSettings;
            if (settings == null)
            {
                return false;
            }

            return (IntegrateTimeInSeconds.Equals(settings.IntegrateTimeInSeconds))
                && (RunTimeInSeconds.Equals(settings.RunTimeInSeconds))
                && (TimeIntervalInSeconds.Equals(settings.TimeIntervalInSeconds))
                && (MillisecondPartOfTimeInterval == settings.MillisecondPartOfTimeInterval);
        }

        public override int GetHashCode()
        {
            return (((IntegrateTimeInSeconds.GetHashCode()*397) ^ RunTimeInSeconds.GetHashCode()) * 397 ^ TimeIntervalInSeconds.GetHashCode()) * 397 ^ MillisecondPartOfTimeInterval;
        }

        /// <summary>
        /// The read count and interval come from the argument, but the minimum interval comes from
        /// this instance's calculator. A setting that produces only one read is rejected.
        /// </summary>
        public override bool IsCompatibleWith(object inSettings)
        {
            var settings = inSettings as SpectraMaxLKineticSettings;
            if (settings == null)
            {
                return false;
            }

            if (settings.NumberOfTimeSamples <= 1)
            {
                return false;
            }

            double minInterval = GetMinimumInterval();
            if (settings.TimeIntervalInSeconds < minInterval)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A kinetic source copies the three time values. Another time-based source supplies only
        /// its main measurement time, which becomes the integration time. Anything else changes
        /// nothing.
        /// </summary>
        public override void CopyFrom(object inSettings)
        {
            var kineticSettings = inSettings as SpectraMaxLKineticSettings;
            if (kineticSettings == null)
            {
                var timedSettings = inSettings as SpectraMaxLTimeBasedSettings;
                if (timedSettings != null)
                {
                    IntegrateTimeInSeconds = timedSettings.MainMeasurementTimeInSeconds;
                }
                return;
            }
            IntegrateTimeInSeconds = kineticSettings.IntegrateTimeInSeconds;
            RunTimeInSeconds = kineticSettings.RunTimeInSeconds;
            TimeIntervalInSeconds = kineticSettings.TimeIntervalInSeconds;
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                var result = new ParameterSuite("ReadTypeID") { DisplayName = SoftMaxPro.ReadersSpecLSettings.Properties.Resources.Kinetic};

                string integrateValue = string.Format("{0} ", IntegrateTimeInSeconds) + SoftMaxPro.ReadersSpecLSettings.Properties.Resources.Sec;
                result.AddParameter(new ValueParameter(null, "IntegrateID", SoftMaxPro.ReadersSpecLSettings.Properties.Resources.LabelIntegrate, integrateValue));
                
                // The casts to int drop fractional seconds from the run time and the interval, so
                // 20.7 s is shown as 20 s.
                var runTimeSpan = new TimeSpan(0, 0, (int)RunTimeInSeconds);
                string runTimeValue = StringFormatter.FormatDateTimeStringForDisplay(runTimeSpan.ToString());
                result.AddParameter(new ValueParameter(null, "TimeID", SoftMaxPro.ReadersSpecLSettings.Properties.Resources.LabelTime, runTimeValue));

                string timeIntervalValue = StringFormatter.FormatDateTimeStringForDisplay(new TimeSpan(0, 0, 0, (int)TimeIntervalInSeconds, MillisecondPartOfTimeInterval));
                result.AddParameter(new ValueParameter(null, "IntervalID", SoftMaxPro.ReadersSpecLSettings.Properties.Resources.LabelInterval, timeIntervalValue));
                string readsValue = string.Format("{0}", NumberOfTimeSamples);
                result.AddParameter(new ValueParameter(null, "ReadsID", SoftMaxPro.ReadersSpecLSettings.Properties.Resources.LabelReads, readsValue));
                return result;
            }
        }

        /// <summary>
        /// The three values follow the base data in this order, and Deserialize reads them back by
        /// position in the same order.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            sectionWriter.WriteItem(IntegrateTimeInSeconds, "IntegrateTimeInSeconds");
            sectionWriter.WriteItem(RunTimeInSeconds, "RunTimeInSeconds");
            sectionWriter.WriteItem(TimeIntervalInSeconds, "InjecTimeIntervalInSecondstorVolume");
        }
        public override bool Deserialize(ISectionReader sectionReader)
        {
            IElement element = (base.Deserialize(sectionReader)) ? sectionReader.GetNext() : sectionReader.GetFirst();
            IntegrateTimeInSeconds = element.ReadItem<double>();
            RunTimeInSeconds = sectionReader.GetNext().ReadItem<double>();
            TimeIntervalInSeconds = sectionReader.GetNext().ReadItem<double>();
            return true;
        }
    }
}

/*
 * Flex3KineticSettings is the kinetic timing model used when Flex3Settings selects a kinetic read.
 * It copies the interval from incoming settings. It works out the smallest allowed interval from
 * the attached plate-interval model and the owning reader settings, never going below a
 * 0.05-second floor. IsCompatibleWith first points mReaderSettings at the incoming settings and
 * then checks their interval against that minimum, so the reader reference it holds afterwards is
 * the last one checked.
 */
using System;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersFlex3SettingComponents.View;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;

namespace SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel
{
    /// <summary>
    ///  Represents a kinetic setting for Flexstation
    /// </summary>
    public class Flex3KineticSettings : MaxlineKineticSettings
    {
        /// <summary>
        /// The 0.05 s floor: both minimum-interval methods return this whenever no plate model
        /// applies or the computed value is not larger.
        /// </summary>
        private double _defaultMinimumInterval = 1d / 20;

        /// <summary>
        /// New Flex Kinetic Settings
        /// </summary>
        public Flex3KineticSettings()
            : base()
        {
        }

        /// <summary>
        /// Create a new Maxline settings instance that is the same as the supplied instance.
        /// </summary>
        /// <param name="originalObject">Settings instance to use as the basis for this new one.</param>
        public Flex3KineticSettings(Flex3KineticSettings originalObject)
          : base(originalObject)
        {
        }

        public override void CopyFrom(object inSettings)
        {
            // The base copy runs first, so the interval assigned below overrides whatever the base
            // copied.
            base.CopyFrom(inSettings);
            ISMPReaderSettings settings = inSettings as ISMPReaderSettings;
            if (settings == null) return;
            MaxlineKineticSettings kineticSetting = settings.TimeBasedSettings as MaxlineKineticSettings;
            if (kineticSetting == null) return;
            // The interval is taken only when the source is ISMPReaderSettings whose
            // TimeBasedSettings is a MaxlineKineticSettings; otherwise it keeps the base-copied
            // value.
            this.TimeIntervalInSeconds = kineticSetting.TimeIntervalInSeconds;
        }

        /// <summary>
        /// Milliseconds part of T Interval.Flex allows for 0.05 sec ie,50 milliseconds
        /// </summary>
        public override int MillisecondPartOfTimeInterval
        {
            get
            {
                // Computed on each read from TimeIntervalInSeconds rather than stored, so it
                // always follows the current interval.
                return GetMillisecondsPart(TimeIntervalInSeconds);
            }
        }

        public override double GetMinimumIntervalCalibrateBeginning()
        {
            // The plate model is used only for plate settings that have a PlateMinimumInterval
            // model attached; cuvette or unattached settings fall through to the floor.
            if (mReaderSettings != null && mReaderSettings.SettingsType == SettingsType.Plate && PlateMinimumInterval != null)
            {
                Double minimumTimeInterval = PlateMinimumInterval.GetMinimumPlateIntervalCalibrateBeginning(mReaderSettings);
                Flex3Settings settings = mReaderSettings as Flex3Settings;
                if (settings == null || !settings.IsForFlexRead)
                {
                    // Non-Flex reads are rounded to whole seconds; Convert.ToInt64 rounds to
                    // nearest with ties to even, e.g. 1.6 becomes 2 and 0.4 becomes 0 (then raised
                    // to 0.05).
                    minimumTimeInterval = Convert.ToInt64(minimumTimeInterval);
                }

                // Acts as a max with the floor: 0.03 yields 0.05, 1.2 yields 1.2.
                if (minimumTimeInterval > _defaultMinimumInterval)
                    return minimumTimeInterval;
                else
                    return _defaultMinimumInterval;
            }
            return _defaultMinimumInterval;
        }

        public override double GetMinimumInterval()
        {
            if (mReaderSettings != null && mReaderSettings.SettingsType == SettingsType.Plate && PlateMinimumInterval != null)
            {
                Double minimumTimeInterval = PlateMinimumInterval.GetMinimumPlateInterval(mReaderSettings);
                Flex3Settings settings = mReaderSettings as Flex3Settings;
                if (settings == null || !settings.IsForFlexRead)
                {
                    minimumTimeInterval = Convert.ToInt64(minimumTimeInterval);
                }

                if (minimumTimeInterval > _defaultMinimumInterval)
                    return minimumTimeInterval;
                else
                    return _defaultMinimumInterval;
            }
            return _defaultMinimumInterval;
        }

        public override bool IsCompatibleWith(object inSettings)
        {
            IMaxlineSettings readerSettings = inSettings as IMaxlineSettings;
            MaxlineKineticSettings kineticSetting = readerSettings?.TimeBasedSettings as MaxlineKineticSettings;

            if (kineticSetting == null) { return false; }

            // Side effect: this instance now refers to the incoming settings, so the minimum below
            // is worked out for them and not for the previous owner.
            mReaderSettings = readerSettings;

            double minimumTimeInterval = GetMinimumIntervalCalibrateBeginning();

            // Example: incoming interval 0.03 s against a 0.05 s minimum fails; exactly 0.05
            // passes, because only a strictly smaller value fails.
            if (kineticSetting.mTimeIntervalInSeconds < minimumTimeInterval) // If the settings aren't compatible with one another, transfer fails
            {
                return false;
            }
            return true;
        }

        public override Type GetUIClassType()
        {
            return typeof(MaxlineKineticSettingsUI);
        }
    }
}

/*
 * Abstract base for SpectraMax L time-based settings that gives every instance its own minimum
 * interval calculator, fixed integration time limits and a rounded minimum interval; subclasses
 * supply the main and pre measurement times.
 */
using System;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ReadersSpecLSettings
{
    /// <summary>
    /// Time-based settings
    /// </summary>
    public abstract class SpectraMaxLTimeBasedSettings : TimeBasedSettings
    {

        #region Constructor
        /// <summary>
        /// Time-based settings default constructor
        /// </summary>
        protected SpectraMaxLTimeBasedSettings()
        {
            // Both constructors create a new calculator; its Settings and NumberOfPmts must be
            // assigned before GetMinimumInterval returns a number.
            MinimumIntervalCalculator = new SpectraMaxLMinimumIntervalCalculator();
        }

        /// <summary>
        /// Time-based settings copy constructor
        /// </summary>
        /// <param name="originalObject">Spectramax settings</param>
        protected SpectraMaxLTimeBasedSettings(TimeBasedSettings originalObject)
            : base(originalObject)
        {
            MinimumIntervalCalculator = new SpectraMaxLMinimumIntervalCalculator();
        }

        #endregion Constructor

        #region Properties
        public SpectraMaxLMinimumIntervalCalculator MinimumIntervalCalculator { get; protected set; }

        /// <summary>
        /// Integration time limits of 0.01 to 3600.0, which subclasses may override.
        /// </summary>
        public virtual double MinimumIntegrationTime
        {
            get { return 0.01; }
        }

        public virtual double MaximumIntegrationTime
        {
            get { return 3600.0; }
        }

        /// <summary>
        /// The calculator reads this as t, the per-well read time in every estimate.
        /// </summary>
        public abstract double MainMeasurementTimeInSeconds
        {
            get;
        }

        public abstract double PreMeasurementTimeInSeconds
        {
            get;
        }

        public virtual double GetMinimumInterval()
        {
            // Convert.ToInt64 rounds to the nearest whole number with ties going to the even
            // value, so 12.97 gives 13 and 2.5 gives 2; the result is returned as a double.
            return Convert.ToInt64(MinimumIntervalCalculator.GetMinimumInterval());
        }

        #endregion Properties

        #region Serialization
        /// <summary>
        /// Adds no fields of its own; both directions defer to TimeBasedSettings.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            return base.Deserialize(sectionReader);
        }
        #endregion Serialization

    }

}

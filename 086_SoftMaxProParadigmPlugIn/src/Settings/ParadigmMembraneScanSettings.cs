using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    /// <summary>
    /// Stake Scanning: There is no prep (Optical) settings for Stake scanning. Stake scanning is a time scan over
    /// the membrane.
    /// </summary>
    public class ParadigmMembraneScanSettings : TimeBasedSettings
    {
        #region Instance Construction
        /// <summary>
        /// Initializes a new instance of the ParadigmMembraneScanSettings class.
        /// </summary>
        public ParadigmMembraneScanSettings()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ParadigmMembraneScanSettings class based on the specified instance.
        /// </summary>
        /// <param name="originalObject">The original object.</param>
        public ParadigmMembraneScanSettings(ParadigmMembraneScanSettings originalObject)
            : base(originalObject)
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the number of time points in the membrane scan.
        /// For the 1x9 and 2x6 membrane predefined scans, the total scan time is 18 minutes and the scan interval
        /// is 15 milliseconds. The total number of time points is (18 x 60 x 1000) / 15 = 72,000. Subtract 3,000,
        /// for the required no of second for closing the shutter at end of the measurement Therefore, the total time
        /// points for the 1x9 and 2x6 membrane scans is 69,000.
        /// </summary>
        public override int NumberOfTimeSamples
        {
            get
            {
                // 18 minutes at 15 ms intervals gives 72,000 points; 3,000 are taken off for
                // closing the shutter, which leaves 69,000. This value is used whatever membrane
                // is selected.
                return 69000;
            }
        }

        /// <summary>
        /// Returns the parameter summary for this settings object.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                // The suite holds only a title and has no parameters.
                ParameterSuite paramSuite = new ParameterSuite(SoftMaxPro.Readers.ReadersCommonResourceHelper.GetString("ReadTypeTitle"))
                {
                    DisplayName = Properties.Resources.ParadigmSettingsPaneViewModel_Membrane_Scan
                };
                return paramSuite;
            }
        }
        #endregion
    }
}

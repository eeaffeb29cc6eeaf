/*
 * Wavelength settings for inject reads, built on the tune-luminescence wavelength settings; they
 * add only a copy of the read mode title and an empty summary.
 */
using GALRARIX.Utilities;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public class ParadigmWavelengthInjectSettings : ParadigmTuneLumiWavelengthSettings
    {
        #region Constructors
        /// <summary>
        /// Default Constructor
        /// </summary>
        public ParadigmWavelengthInjectSettings() { }

        /// <summary>
        /// The base copy runs first, then the title is copied from the source object.
        /// </summary>
        public ParadigmWavelengthInjectSettings(ParadigmWavelengthInjectSettings originalObject)
            :base(originalObject)
        {
            ReadModeTitle = originalObject.ReadModeTitle;
        }
        
        public ParadigmWavelengthInjectSettings(int nrOfWavelengths)
            :base(nrOfWavelengths)
        {
        }
        #endregion

        /// <summary>
        /// The summary suite has no parameters. Its name comes from the shared resource title, and
        /// its display name from this object's ReadModeTitle.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                var suite = new ParameterSuite(Resources.ReadModeTitle) { DisplayName = ReadModeTitle };
                return suite;
            }
        }
    }
}

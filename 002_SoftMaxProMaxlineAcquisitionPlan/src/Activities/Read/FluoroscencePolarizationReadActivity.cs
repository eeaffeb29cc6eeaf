using System.Activities;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Read
{
    /// <summary>
	/// Activity Wrapper for the Fluorescence Polarization Read Mode of Max Line
	/// </summary>
    public class FluoroscencePolarizationReadActivity : BaseReadActivity 
    {
        /// <summary>
        /// Read type stays null here, so validation reports a missing selection until one is
        /// picked.
        /// </summary>
        public FluoroscencePolarizationReadActivity()
        {
            ReadModeArg = ReadMode.FluorescencePolarization;
            ReadTypeArg = null;
        }

        /// <summary>
        /// Preselects the read type, skipping the picker in the designer.
        /// </summary>
        public FluoroscencePolarizationReadActivity(ReadType readType)
        {
            ReadModeArg = ReadMode.FluorescencePolarization;
            ReadTypeArg = readType;
        }

	}
}

using System.Activities;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Read
{
    /// <summary>
	/// Activity Wrapper for the TRF Read Mode of Max Line
	/// </summary>
    public class TRFReadActivity: BaseReadActivity 
    {
        /// <summary>
        /// With no read type set, validation fails until the user picks one in the designer.
        /// </summary>
        public TRFReadActivity()
        {
            ReadModeArg = ReadMode.TimeResolved;
            ReadTypeArg = null;
        }

        /// <summary>
        /// Preselects the read type, so the step is ready without the picker.
        /// </summary>
        public TRFReadActivity(ReadType readType)
        {
            ReadModeArg = ReadMode.TimeResolved;
            ReadTypeArg = readType;
        }
	}
}

/*
 * Fluorescence read activity: both constructors set ReadModeArg to Fluorescence. The parameterless
 * one leaves ReadTypeArg null, while the other stores the given read type.
 */
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Read
{
    public class FluoroscenceReadActivity : BaseReadActivity
    {
        public FluoroscenceReadActivity()
        {
            ReadModeArg = ReadMode.Fluorescence;
            ReadTypeArg = null;
        }

        public FluoroscenceReadActivity(ReadType readType)
        {
            ReadModeArg = ReadMode.Fluorescence;
            ReadTypeArg = readType;
        }
    }
}

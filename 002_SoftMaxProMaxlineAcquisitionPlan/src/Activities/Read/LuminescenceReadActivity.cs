/*
 * Luminescence read activity: both constructors set ReadModeArg to Luminescence. The parameterless
 * one leaves ReadTypeArg null, while the other stores the given read type.
 */
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Read
{
    public class LuminescenceReadActivity : BaseReadActivity
    {
        public LuminescenceReadActivity()
        {
            ReadModeArg = ReadMode.Luminescence;
            ReadTypeArg = null;
        }

        public LuminescenceReadActivity(ReadType readType)
        {
            ReadModeArg = ReadMode.Luminescence;
            ReadTypeArg = readType;
        }
    }
}

/*
 * Absorbance read activity: both constructors set ReadModeArg to Absorbance. The parameterless one
 * leaves ReadTypeArg null, while the other stores the given read type.
 */
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Read
{
    public class AbsorbanceReadActivity : BaseReadActivity
    {
        public AbsorbanceReadActivity()
        {
            ReadModeArg = ReadMode.Absorbance;
            ReadTypeArg = null;
        }

        public AbsorbanceReadActivity(ReadType readType)
        {
            ReadModeArg = ReadMode.Absorbance;
            ReadTypeArg = readType;
        }
    }
}

/*
 * Combo-box entry that wraps a ReductionOptions value and supplies its localized display text. The
 * text is looked up again from the stored option on every read, so it always matches the current
 * Option. The class raises no change notification, so a binding sees a new Option's text only when
 * it reads DisplayText again. The static lookup method can also be called on its own to get the
 * display name of any option without creating an item.
 */
using DocumentModelWrapper;

namespace SoftMaxPro.Reduction.ViewModel
{
    public class ReductionOptionComboItem
    {

        private ReductionOptions mOption;

        public ReductionOptions Option
        {
            get
            {
                return mOption;
            }
            set
            {
                mOption = value;
            }
        }

        public string DisplayText
        {
            get
            {
                return GetDisplayStringForReductionOption(mOption);
            }
        }

        /// <summary>
        /// Maps each listed ReductionOptions value to its resource string through a switch.
        /// Seventeen values have their own case, and each returns the localized name for that
        /// option, for example TimeToVmax returns Resources.TimeToVmax.
        /// </summary>
        public static string GetDisplayStringForReductionOption(ReductionOptions reductionOption)
        {
            switch (reductionOption)
            {
                case ReductionOptions.AreaUnderCurve:
                    return Properties.Resources.AreaUnderCurve;
                case ReductionOptions.Average:
                    return Properties.Resources.Average;
                case ReductionOptions.Custom:
                    return Properties.Resources.Custom;
                case ReductionOptions.LambdaAtMinimum:
                    return Properties.Resources.LambdaAtMinimum;
                case ReductionOptions.LambdaAtMaximum:
                    return Properties.Resources.LambdaAtMaximum;
                case ReductionOptions.Maximum:
                    return  Properties.Resources.Maximum;
                case ReductionOptions.Minimum:
                    return Properties.Resources.Minimum;
                case ReductionOptions.Mean:
                    return Properties.Resources.Mean;
                case ReductionOptions.MaxMin:
                    return Properties.Resources.MaxMin;
                case ReductionOptions.OnsetTime:
                    return Properties.Resources.OnsetTime;
                case ReductionOptions.Slope:
                    return Properties.Resources.Slope;
                case ReductionOptions.TimeAtMinimum:
                    return Properties.Resources.TimeAtMinimum;
                case ReductionOptions.TimeAtMaximum:
                    return Properties.Resources.TimeAtMaximum;
                case ReductionOptions.TimeAtHalfMaximum:
                    return Properties.Resources.TimeAtHalfMaximum;
                case ReductionOptions.VmaxUnitsPerSec:
                    return Properties.Resources.VmaxUnitsPerSec;
                case ReductionOptions.VmaxMilliUnitsPerMin:
                    return Properties.Resources.VmaxMilliUnitsPerMin;
                case ReductionOptions.TimeToVmax:
                    return Properties.Resources.TimeToVmax;
                // Any option without a case gets an empty string instead of an exception, so a
                // combo would show a blank entry for it.
                default:
                    return string.Empty;
            }
        }
    }
}

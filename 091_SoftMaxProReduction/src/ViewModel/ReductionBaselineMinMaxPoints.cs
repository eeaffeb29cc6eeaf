/*
 * Holds inclusive lower and upper limits for a baseline point count and a baseline multiplier. It
 * clamps the matching values of a DataReductionSettings object into those limits, changing that
 * object in place. The limits are public and settable, so a clamp always uses the limits current
 * at the time of the call.
 */
using DocumentModelWrapper;
using SoftMaxPro.Reduction.Properties;

namespace SoftMaxPro.Reduction.ViewModel
{
    public class ReductionBaselineMinMaxPoints
    {
        public ReductionBaselineMinMaxPoints(
            int minBaselinePoints,
            int maxBaselinePoints,
            double minBaselineMultiplier,
            double maxBaselineMultiplier)
        {
            MinBaselinePoints = minBaselinePoints;
            MaxBaselinePoints = maxBaselinePoints;
            MinBaselineMultiplier = minBaselineMultiplier;
            MaxBaselineMultiplier = maxBaselineMultiplier;
        }

        public int MinBaselinePoints { get; set; }
        public int MaxBaselinePoints { get; set; }

        public double MinBaselineMultiplier { get; set; }
        public double MaxBaselineMultiplier { get; set; }

        /// <summary>
        /// A value below MinBaselinePoints becomes the minimum and a value above MaxBaselinePoints
        /// becomes the maximum; an in-range value is left alone. With limits 1 and 5, a stored 0
        /// becomes 1 and 8 becomes 5. The limit is cast to ushort when it is written back.
        /// </summary>
        public void AdjustBaselinePoints(DataReductionSettings reductionSettings)
        {
            if (reductionSettings.BaselinePoints < MinBaselinePoints)
            {
                reductionSettings.BaselinePoints = (ushort)MinBaselinePoints;
            }
            else if (reductionSettings.BaselinePoints > MaxBaselinePoints)
            {
                reductionSettings.BaselinePoints = (ushort)MaxBaselinePoints;
            }
        }

        /// <summary>
        /// The same clamp applies to the multiplier: with limits 0.001 and 9999.0, a stored 0
        /// becomes 0.001 and 12000 becomes 9999.0. A NaN multiplier fails both comparisons, so it
        /// is left unchanged.
        /// </summary>
        public void AdjustBaselineMultiplier(DataReductionSettings reductionSettings)
        {
            if (reductionSettings.BaselineMultiplier < MinBaselineMultiplier)
            {
                reductionSettings.BaselineMultiplier = MinBaselineMultiplier;
            }
            else if (reductionSettings.BaselineMultiplier > MaxBaselineMultiplier)
            {
                reductionSettings.BaselineMultiplier = MaxBaselineMultiplier;
            }
        }
    }
}

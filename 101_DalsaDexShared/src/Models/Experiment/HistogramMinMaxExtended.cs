/*
 * Adds a UserId to the per-channel histogram limits. Copying from a plain HistogramMinMax takes
 * the base limits only.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class HistogramMinMaxExtended : HistogramMinMax
    {
        public HistogramMinMaxExtended()
        {
        }

        public HistogramMinMaxExtended(HistogramMinMax histogramMinMax)
            : base(histogramMinMax)
        {
            // UserId is copied only from an extended source; otherwise it stays null.
            var ex = histogramMinMax as HistogramMinMaxExtended;
            if (ex != null)
            {
                UserId = ex.UserId;
            }
        }

        public string UserId { get; set; }
    }
}

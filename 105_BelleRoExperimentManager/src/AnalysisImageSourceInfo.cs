/*
 * Pairs a dataset name with a channel step index; the experiment's lookup map stores one of these
 * under each source channel name.
 */
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.ExperimentManager
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Reviewed. Suppression is OK here.")]
    public class AnalysisImageSourceInfo
    {
        /// <summary>
        /// Compared exactly with dataset names when mappings are refreshed or removed.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "Dataset")]
        public string DatasetName { get; set; }

        public int ChannelIndex { get; set; }
    }
}

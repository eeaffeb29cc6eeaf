/*
 * Selected Ex and Em bandwidths as integers, each with a read-only collection of all supported
 * values.
 */
using System.Collections.ObjectModel;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public interface IBandwidthSettings
    {
        int SelectedExBandwidth { get; set; }
        int SelectedEmBandwidth { get; set; }
        Collection<int> AllSupportedExBandwidths { get; }
        Collection<int> AllSupportedEmBandwidths { get; }
    }
}

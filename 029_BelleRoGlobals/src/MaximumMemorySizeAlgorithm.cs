/*
 * Scriptable choice among greedy, nice and specified maximum memory sizing.
 */
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Globals
{
    [Scriptable]
    public enum MaximumMemorySizeAlgorithm
    {
        Greedy,
        Nice,
        Specified
    }
}

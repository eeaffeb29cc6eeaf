/*
 * FilmstripMode without Z, so the numbers differ: Stage is 1 here but 2 there.
 */
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Globals
{
    [Scriptable]
    public enum ThreeDFilmstripMode
    {
        Time,
        Stage,
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        Dataset,
    }
}

/*
 * Declares a parameter over an indexed set of names: a Count, a settable Index, lookups from
 * position to name and from name to position, and name lists.
 */
using System.Collections.Generic;

namespace BelleRo.Utilities.Parameters
{
  public interface IEnumParameter
  {
    int Count { get; }
    int Index { get; set; }
    string this[int position] { get; }
    int this[string lookupName] { get; }
    IList<string> EnumNames { get; }
    IList<string> EnumDisplayNames { get; }
  }
}

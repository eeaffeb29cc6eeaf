/*
 * A top-level menu: a header plus the groups of items shown under it.
 */
using System.Collections.Generic;

namespace SoftMaxPro.Services.ApplicationMenu
{
    public interface IRootMenuItem
    {
        string Header { get; }
        IEnumerable<IMenuGroup> MenuGroups { get; }
    }
}

/*
 * A menu item that also carries status messages and a maximum message length.
 */
using System.Collections.Generic;

namespace SoftMaxPro.Services.ApplicationMenu
{
    public interface IStatusMenuItem : IMenuItem
    {
        IEnumerable<IStatusItem> StatusItems { get;}
        int MaxMessageLength { get; }
    }
}

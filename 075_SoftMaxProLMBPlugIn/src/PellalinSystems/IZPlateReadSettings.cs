/*
 * Plate-level read settings: a boolean map over the wells, the site grid row and column counts,
 * and the plate row and column counts.
 */
#region Using Directives

using System.Collections.Generic;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IZPlateReadSettings : IZReadSettings
    {
        IEnumerable<bool> WellPlateMap { get; }

        int SiteRowCount { get; }

        int SiteColumnCount { get; }

        int PlateRowCount { get; }

        int PlateColumnCount { get; }
    }
}

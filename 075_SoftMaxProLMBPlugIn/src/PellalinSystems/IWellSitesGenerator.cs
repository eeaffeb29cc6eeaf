/*
 * Produces the sequence of well sites to image.
 */
#region Using Directives

using System.Collections.Generic;
using GALRARIX.ImagingDeviceInterface;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IWellSitesGenerator
    {
        IEnumerable<WellSite> GetWellSites();
    }
}

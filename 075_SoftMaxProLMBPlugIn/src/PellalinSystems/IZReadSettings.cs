/*
 * Core read settings: acquisition parameters per channel, images per site, well bottom thickness
 * in micrometres, and site count.
 */
#region Using Directives

using System.Collections.Generic;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IZReadSettings
    {
        IList<IImageAcquisitionParameters> ImageAcquisitionParametersList { get; }
        int NumberOfImagesPerSite { get; }
        int WellBottomThickness_um { get; }

        int SitesCount { get; }
    }
}

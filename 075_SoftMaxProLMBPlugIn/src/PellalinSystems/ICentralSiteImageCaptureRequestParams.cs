/*
 * Capture request that also carries acquisition parameters and returns a Sites layout through
 * SiteConfiguration.
 */
#region Using Directives

using SoftMaxPro.LMBPlugIn.Settings.WellSites;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface ICentralSiteImageCaptureRequestParams : IImageCaptureRequestParams, IImageAcquisitionParameters
    {
        Sites SiteConfiguration();
    }
}

/*
 * Acquisition parameters tied to one well and the set of sites to image in it.
 */
#region Using Directives

using SoftMaxPro.LMBPlugIn.Settings.WellSites;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IImageCaptureRequestParams : IImageAcquisitionParameters
    {
        IGetWell Well { get; }

        Sites WellSites { get; }
    }
}

/*
 * Creates an imaging application from its launch parameters.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IImagingApplicationFactory
    {
        IImagingApplication GetImagingApplication(IApplicationParameters applicationParameters);
    }
}

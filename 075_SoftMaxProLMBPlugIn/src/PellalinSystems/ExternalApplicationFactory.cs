/*
 * Caches a single external application across calls. A new ExternalApplicationImpl is built on the
 * first call, or when the given parameters are not IsSameAs the cached ones; otherwise the cached
 * instance is returned.
 */
using GALRARIX.ImagingDeviceInterface;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    static class ExternalApplicationFactory
    {
		static IApplicationParameters s_applicationParameters;
		static IExternalApplication s_ExternalApplication;
        internal static IExternalApplication GetExternalApplication(IApplicationParameters applicationParameters)
        {
	        if (s_applicationParameters == null || s_ExternalApplication == null || !(s_applicationParameters.IsSameAs(applicationParameters)))
	        {
		        s_ExternalApplication = new ExternalApplicationImpl(applicationParameters);
		        s_applicationParameters = applicationParameters;
	        }
			return s_ExternalApplication;
		}
    }
}

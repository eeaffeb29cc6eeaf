using GALRARIX.ImagingDeviceInterface;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
	/// <summary>
	/// Imaging Application factory. The implementation should only be called at a single point.
	/// </summary>
	internal class ImagingApplicationFactory : IImagingApplicationFactory
	{
		/// <summary>
		/// Per-instance cache: a new PellalinImagingApplication is created only when the external
		/// application differs from the cached one.
		/// </summary>
		private IExternalApplication s_externalApplication;
		private IImagingApplication s_imagingApplication;

		internal static ImagingApplicationFactory s_Instance;

		internal static ImagingApplicationFactory Instance
		{
			get { return s_Instance ?? (s_Instance = new ImagingApplicationFactory()); }
		}

		public IImagingApplication GetImagingApplication(IApplicationParameters applicationParameters)
		{
		    var externalApplication = ExternalApplicationFactory.GetExternalApplication(applicationParameters);
            if (s_externalApplication == null || s_imagingApplication == null || !s_externalApplication.IsSameAs(externalApplication))
			{
                s_imagingApplication = new PellalinImagingApplication(externalApplication);
                s_externalApplication = externalApplication;
			}
			return s_imagingApplication;
		}
	}
}

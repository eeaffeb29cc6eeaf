using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using GALRARIX.LicensingInterface;
using GALRARIX.CommonComponents.ErrorHandling;

namespace GALRARIX.LicensingHASP
{
	[SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "Clients can not instantiate a hasp license farm object - it would do nothing.")]
	public static class LicensingFarm
	{
  	private static bool _errorsRegistered;

        /// <summary>
        /// Each call builds a new licensing graph, but driver objects from HASPDriverActivator are
        /// shared through its static cache.
        /// </summary>
        public static ILicensingWithErrorHandling GetLicensing()
        {
            return GetLicensing(new HASPDriverActivator());
        }

		// Because the object instance is passed by reference, we could
		// easily set the object to null, with the posible side-effect that
		// some other thread may be using the object
		// Therefore, we will allow the exposed licensing
		// to handle this portion of the code
		public static void Release(ref ILicensingWithErrorHandling licensing)
		{
			// Disposes the instance and clears the caller's reference; other references to the
			// same object stay valid but point to a disposed instance.
			if (licensing != null)
			{
				licensing.Dispose();
				licensing = null;
			}
		}

		internal static ILicensingWithErrorHandling GetLicensing(IDriverObjectActivator driverObject)
		{
			// Errors are registered once per process; the flag is not locked, so concurrent first
			// calls can register twice.
			RegisterErrors();
			var driver = new HASPDriverObjectStatic();
			var provider = new HaspHttpRequestProvider(VendorCodeFarm.VendorCode.URL, VendorCodeFarm.VendorCode.Port);
			var serverSettings = new HASPServerSettings(provider);
			var activation = new LicenseActivation(driver, serverSettings);
			// Init receives the activator for per-feature drivers and the activation object that
			// holds the static driver.
			var hasp = new LicensingHasp();
			hasp.Init(driverObject, activation);
			return hasp;
		}

  	private static void RegisterErrors()
		{
      if(_errorsRegistered)
        return;
	 
			var loactionAssembly = Assembly.GetAssembly(typeof(LicensingFarm));
			AssemblyErrorHelper.RegisterAssemblyErrors(loactionAssembly, true);
			ErrorManager.RegisterErrorsInFolder(ErrorRegistrations.ErrorFileFolder, "*.errxml");
      _errorsRegistered = true;
		}
	}
}

using GALRARIX.ImagingDeviceInterface;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
	/// <summary>
	/// Used to simulate the application running without using any physical hardware.
	/// </summary>
	static class ApplicationCallSimulatorParametersFactory
	{
		/// <summary>
		/// Both parameter objects are created once and shared, which keeps the IsSameAs caches in
		/// the factories stable.
		/// </summary>
		private static readonly IApplicationParameters s_simulatedParameters = new PellalinApplicationCallSimulatorParameters();
		private static readonly IApplicationParameters s_applicationParameters = new PellalinApplicationParameters();

		/// <summary>
		/// Gets the simulated or the regular application parameters.
		/// </summary>
		/// <param name="simulated">True to get the simulated application parameters.</param>
		/// <returns>The application parameters.</returns>
		internal static IApplicationParameters GetApplicationParameters(bool simulated)
		{
			return simulated ? s_simulatedParameters : s_applicationParameters;
		}

	}
}

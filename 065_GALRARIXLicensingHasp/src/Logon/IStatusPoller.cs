/*
 * Starts or stops periodic status polling against logon services.
 */
namespace GALRARIX.Licensing.Hasp.Logon
{
	public interface IStatusPoller
	{
		void StartPolling(int frequencyMs, ILicensingLogonServices logonServices);
		void StopPolling();
	}
}

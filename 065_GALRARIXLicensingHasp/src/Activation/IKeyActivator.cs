/*
 * Contract for online and offline key activation and for reading the machine fingerprint.
 */
namespace GALRARIX.Licensing.Hasp.Activation
{
	internal interface IKeyActivator
	{
		void Activate(string key);
		void ActivateOffline(string activationString);
		string GetMachineFingerprint();
	}
}

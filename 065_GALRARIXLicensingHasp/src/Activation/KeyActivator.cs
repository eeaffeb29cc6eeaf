/*
 * Activates HASP keys online or offline. Online, it reads the machine fingerprint, wraps it with
 * the product key in a SOAP envelope, and sends the envelope through the injected communicator. It
 * then applies the returned text to the key with StaticHaspWrapper.Update. Offline, it applies a
 * caller-supplied activation string directly. Each HASP status is passed through Validate().
 */
using System.Net;
using System.Net.Security;
using System.Security;
using GALRARIX.Licensing.Hasp.Utilities;

namespace GALRARIX.Licensing.Hasp.Activation
{
	internal class KeyActivator : IKeyActivator
	{
		/// <summary>
		/// {0} receives the product key as given. {1} receives the fingerprint after XML escaping.
		/// </summary>
		private const string ActivationRequestCommandFormat = @"<?xml version=""1.0"" encoding=""utf-8""?><soap:Envelope xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/""><soap:Body><Activate xmlns=""http://tempuri.org/""><ProductKey>{0}</ProductKey><C2V>{1}</C2V>     </Activate></soap:Body></soap:Envelope>";
		/// <summary>
		/// Limits the info query to the license manager on localhost.
		/// </summary>
		private const string MachineFingerprintScope = @"<?xml version=""1.0"" encoding=""UTF-8"" ?><haspscope>    <license_manager hostname=""localhost"" /></haspscope>";
		private const string MachineFingerprintFormat = @"<haspformat format=""updateinfo""/>";

		private readonly IActivationCommunication _communicator;

		public KeyActivator(IStaticHaspWrapper staticHaspWrapper, IActivationCommunication communicator)
		{
			StaticHaspWrapper = staticHaspWrapper;
			_communicator = communicator;
		}

		public IStaticHaspWrapper StaticHaspWrapper { get; set; }
		 
		public void Activate(string key)
		{
			// The callback is process-wide on ServicePointManager. It is only attached when no
			// other callback is registered, so an existing handler is left in place.
			if (ServicePointManager.ServerCertificateValidationCallback == null)
			{
				ServicePointManager.ServerCertificateValidationCallback += ValidateRemoteCertificate;
			}

			var fingerprint = GetMachineFingerprint();
			// The fingerprint is XML itself, so it must be escaped to sit as text inside the C2V
			// element rather than as nested markup.
			var escapedfp = SecurityElement.Escape(fingerprint);
			var haspActivateCommands = string.Format(ActivationRequestCommandFormat, key, escapedfp);

			// The server reply is fed straight to Update as an update string.
			var request = _communicator.SendActivationRequest(haspActivateCommands);

			string acknowledgement;
			// The acknowledgement XML returned by Update is not used here.
			StaticHaspWrapper.Update(request, out acknowledgement).Validate();
		}

		public void ActivateOffline(string activationString)
		{
			string acknowledge;
			StaticHaspWrapper.Update(activationString, out acknowledge).Validate();
		}

		public string GetMachineFingerprint()
		{
			string fingerprint;
			StaticHaspWrapper.GetInfo(MachineFingerprintScope, MachineFingerprintFormat, Vendor.Code, out fingerprint).Validate();
			return fingerprint;
		}

		private bool ValidateRemoteCertificate(
			object sender,
			System.Security.Cryptography.X509Certificates.X509Certificate certificate,
			System.Security.Cryptography.X509Certificates.X509Chain chain,
			SslPolicyErrors sslpolicyerrors)
		{
			// Accepts the certificate only when the SSL policy check reported no errors.
			return sslpolicyerrors == SslPolicyErrors.None;
		}
	}
}

using System.Globalization;
using System.Net;

namespace GALRARIX.Licensing.Hasp.Activation
{
	internal class HaspWebActivationRequestFactory : IWebActivationRequestFactory
	{
		private readonly int _serverPort;

		public HaspWebActivationRequestFactory(string serverAddress, int serverPort)
		{
			ActivationWebSite = serverAddress;
			_serverPort = serverPort;
		}

		public HttpWebRequest CreateRequest()
		{
			// Both parts are formatted with the invariant culture, so port 443 always renders as
			// "443" and never with locale-specific digit grouping.
			var hasrequestAddress = string.Format(CultureInfo.InvariantCulture, "https://{0}:{1}/HASPClient", ActivationWebSite, _serverPort.ToString(CultureInfo.InvariantCulture));
			var req = (HttpWebRequest)WebRequest.Create(hasrequestAddress);
			req.Headers.Add("SOAPAction", "\"http://www.aladdin.com/webservices/hasp/HaspActivation/Activate");
			req.ContentType = "text/xml;charset=\"utf-8\"";
			req.Accept = "text/xml";
			req.Method = "POST";
			return req;
		}

		public string ActivationWebSite { get; private set; }
	}
}

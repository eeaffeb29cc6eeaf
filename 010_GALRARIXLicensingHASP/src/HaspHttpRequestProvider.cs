/*
 * Builds a new POST request for each activation call. It targets the HASPClient path on the
 * configured host and port over HTTPS and sets the SOAP action and XML content headers. The caller
 * writes the body and reads the response.
 */
using System.Globalization;
using System.Net;

namespace GALRARIX.LicensingHASP
{
    internal class HaspHttpRequestProvider : IHttpRequestProvider
    {
        private readonly string _serverAddress;
        private readonly int _serverPort;

        public HaspHttpRequestProvider(string serverAddress, int serverPort)
        {
            _serverAddress = serverAddress;
            _serverPort = serverPort;
        }

        public HttpWebRequest CreateRequest()
        {
            // The port is formatted with the invariant culture so the address text does not depend
            // on the machine's locale.
            var server = string.Format(CultureInfo.InvariantCulture,
                "https://{0}:{1}/HASPClient", _serverAddress, _serverPort.ToString(CultureInfo.InvariantCulture));

            // For an https address, WebRequest.Create returns an HttpWebRequest, so the cast
            // holds.
            var request = (HttpWebRequest)WebRequest.Create(server);

            request.Headers.Add("SOAPAction",
                "\"http://www.aladdin.com/webservices/hasp/HaspActivation/Activate");

            request.ContentType = "text/xml;charset=\"utf-8\"";
            request.Accept = "text/xml";
            request.Method = "POST";
            return request;
        }
    }
}

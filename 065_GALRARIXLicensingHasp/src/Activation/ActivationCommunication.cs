/*
 * Posts an activation update string to the activation site and returns the V2C text taken from the
 * SOAP reply. SendRequest writes the body through a request built by the injected factory,
 * GetServerResponse reads the reply as text, and V2CResponseProcessor parses it. Only WebException
 * is wrapped into a LicensingException that names the site.
 */
namespace GALRARIX.Licensing.Hasp.Activation
{
    using System;
    using System.IO;
    using System.Net;

    internal class ActivationCommunication : IActivationCommunication
    {
        private readonly IWebActivationRequestFactory _factory;

        internal ActivationCommunication(IWebActivationRequestFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }

            _factory = factory;
        }

        public string SendActivationRequest(string updateString)
        {
            try
            {
                var request = SendRequest(updateString);
                var outcome = GetServerResponse(request);
                var processor = new V2CResponseProcessor();
                var v2C = processor.ExtractV2C(outcome);
                return v2C;
            }
            catch (WebException ex)
            {
                // GetResponse throws WebException for connection failures and for non-success HTTP
                // statuses. XML and status errors raised by the processor pass through unwrapped.
                throw new LicensingException(string.Format("Failed to communicate with activation site {0}", _factory.ActivationWebSite), ex);
            }
        }

        private string GetServerResponse(HttpWebRequest request)
        {
            var response = request.GetResponse();
            var responseStream = response.GetResponseStream();
            if (responseStream == null)
            {
                // A null body goes on to ExtractV2C, which rejects it as an empty response.
                return null;
            }

            using (var reader = new StreamReader(responseStream))
            {
                return reader.ReadToEnd();
            }
        }

        private HttpWebRequest SendRequest(string updateString)
        {
            var request = _factory.CreateRequest();
            // Disposing the writer closes the request stream, and that has to happen before
            // GetResponse is called.
            using (var writer = new StreamWriter(request.GetRequestStream()))
            {
                writer.Write(updateString);
            }

            return request;
        }
    }
}

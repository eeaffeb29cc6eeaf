using System;
using System.IO;
using System.Net;

namespace GALRARIX.LicensingHASP
{
    /// <summary>
    /// The HASP implementation of the IHASPServerSettings interface.  This class provides the
    /// mechanism for retrieving the client to vendor string, on successful online client
    /// activation.  This method will only be used, if a valid username and password is contained
    /// within the client to vendor string.
    /// </summary>
    internal class HASPServerSettings : IHASPServerSettings
    {
        private readonly IHttpRequestProvider _provider;

        internal HASPServerSettings(IHttpRequestProvider provider)
        {
            if (provider == null)
                throw new ArgumentNullException("provider");

            _provider = provider;
        }

        public string GetServerSettings(string updateString)
        {
            var request = UpdateRequest(updateString);
            return GetServerResponse(request);
        }

        private string GetServerResponse(HttpWebRequest request)
        {
            // CreateRequest returning null makes the request-stream write throw first, so in
            // practice this guard is reached only through that path.
            if (request == null)
            {
                throw new ArgumentNullException("request",
                                                "Cannot receive server settings until it has been first requested.");
            }

            // GetResponse throws WebException on HTTP error codes and network failures; the
            // response is not disposed here.
            var response = request.GetResponse();
            var responseStream = response.GetResponseStream();

            if (responseStream == null)
            {
                return null;
            }

            using (var react = new StreamReader(responseStream))
            {
                return react.ReadToEnd();
            }
        }

        private HttpWebRequest UpdateRequest(string updateString)
        {
            var request = _provider.CreateRequest();

            // The request stream has to be closed after writing, before GetResponse can send the
            // body.
            using (var stream = request.GetRequestStream())
            using (var writer = new StreamWriter(stream))
            {
                writer.Write(updateString);
            }

            return request;
        }
    }
}

using System.Xml;
using GALRARIX.LicensingInterface;

namespace GALRARIX.LicensingHASP
{
    /// <summary>
    /// HASP provides a vendor activation tool to activate licenses.  The activation tool can be
    /// run in online mode or offline mode.  Online mode involves a HTTP transaction between the 
    /// client and the license server, where the user name and password are passed in the 
    /// C2V string.  The vendor to client string is returned on valid username and password.
    /// 
    /// This class provides further processing after the transcation is complete, and generates
    /// the vendor to client string, from the response code received from the server.
    /// </summary>
    internal class V2CResponseProcessor
    {
        /// <summary>
        /// Server status 5014 means an invalid product key. It is reported as a successful parse
        /// with InvalidProductKey set, not as an error.
        /// </summary>
        private const int InvalidProductKeyStatusValue = 5014;
        private const int StatusOkValue = 0;
        private const string SchemaErrorFormat = "Invalid schema detected.  Expected {0} node is missing.";
        private static readonly ProcessingError OkResult = new ProcessingError
        {
            IsOk = true
        };

        /// <summary>
        /// Resets StatusValue, InvalidProductKey and V2C on every call, so the properties always
        /// describe the last response. Malformed XML makes LoadXml throw.
        /// </summary>
        public IResult Process(string responseHttp)
        {
            if (string.IsNullOrEmpty(responseHttp))
            {
                return new ProcessingError
                           {
                               IsOk = false,
                               ErrorMessage = "Cannot process empty or Null response string"
                           };
            }

            StatusValue = StatusOkValue;
            InvalidProductKey = false;
            V2C = string.Empty;
            var doc = new XmlDocument();
            // A null XmlResolver keeps external entities and DTDs in the response from being
            // fetched.
            doc.XmlResolver = null;
            doc.LoadXml(responseHttp);

            var nsManager = new XmlNamespaceManager(new NameTable());
            nsManager.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
            nsManager.AddNamespace("hasp", "http://www.aladdin.com/webservices/hasp/HaspActivation");
            var statusNode = doc.SelectSingleNode("/soap:Envelope/soap:Body/hasp:ActivateResponse/hasp:Status", nsManager);

            // This ProcessingError leaves IsOk at its default of false.
            if (statusNode == null)
            {
                return new ProcessingError
                           {
                               ErrorMessage = GenerateSchemaErrorMessage("Status")
                           };
            }

            // A status that is not an integer throws FormatException.
            StatusValue = int.Parse(statusNode.InnerText);
            return ProcessInternal(doc, nsManager);
        }

        private ProcessingError ProcessInternal(XmlDocument doc, XmlNamespaceManager nsManager)
        {
            switch (StatusValue)
            {
                // Only status 0 is expected to carry V2C data; a missing node is a schema error.
                case StatusOkValue:
                    var v2CData = doc.SelectSingleNode("/soap:Envelope/soap:Body/hasp:ActivateResponse/hasp:V2C", nsManager);

                    if (v2CData == null)
                    {
                        return new ProcessingError
                                   {
                                       ErrorMessage = GenerateSchemaErrorMessage("V2C")
                                   };
                    }

                    V2C = v2CData.InnerText;
                    return OkResult;

                case InvalidProductKeyStatusValue:
                    InvalidProductKey = true;
                    return OkResult;

                default:
                    // Any other status returns the server's IDLError text when present, else a
                    // schema error.
                    var errorNode = doc.SelectSingleNode("/soap:Envelope/soap:Body/hasp:ActivateResponse/hasp:ErrorHash/hasp:IDLError", nsManager);

                    return new ProcessingError
                                {
                                    IsOk = false,
                                    ErrorMessage = errorNode == null ? GenerateSchemaErrorMessage("IDLError") : errorNode.InnerText
                                };
            }
        }

        private string GenerateSchemaErrorMessage(string missingNodeName)
        {
            return string.Format(SchemaErrorFormat, missingNodeName);
        }

        public int StatusValue { get; private set; }
        public string V2C { get; private set; }
        public bool InvalidProductKey { get; private set; }

        private class ProcessingError : IResult
        {
            public bool IsOk { get; internal set; }

            public string ErrorMessage { get; internal set; }
        }
    }
}

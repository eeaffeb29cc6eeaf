/*
 * Parses the activation service's SOAP reply and turns its Status element into either the V2C
 * payload or a specific exception. ExtractV2C loads the XML and reads the status, then
 * ProcessInternal branches on that value. Both share the StatusValue and V2C properties, which are
 * reset at the start of every call.
 */
namespace GALRARIX.Licensing.Hasp.Activation
{
    using System;
    using System.Xml;

    internal class V2CResponseProcessor
    {
        private const int InvalidProductKeyStatusValue = 5014;
        private const int KeyExhaustedStatusValue = 179;
        private const int StatusOkValue = 0;
        /// <summary>
        /// Used when an expected node is missing; the whole reply is appended so the message shows
        /// what the server actually sent.
        /// </summary>
        private const string SchemaErrorFormat = "Invalid schema detected.  Expected {0} node is missing.\r\rReply Received ----- \r\r {1}";
        private int StatusValue { get; set; }
        private string V2C { get; set; }

        public string ExtractV2C(string responseHttp)
        {
            if (string.IsNullOrEmpty(responseHttp))
            {
                throw new LicensingException("Cannot process empty or Null response string");
            }

            StatusValue = StatusOkValue;
            V2C = String.Empty;

            var xmlResponse = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by the reply are not fetched
            // while parsing.
            xmlResponse.XmlResolver = null;
            // Malformed XML throws XmlException here, and it is not converted to
            // LicensingException.
            xmlResponse.LoadXml(responseHttp);

            // These prefixes exist only for the XPath queries below. They need to match the
            // namespace URIs of the reply, not the prefixes it uses.
            var nsmgr = new XmlNamespaceManager(new NameTable());
            nsmgr.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
            nsmgr.AddNamespace("hasp", "http://www.aladdin.com/webservices/hasp/HaspActivation");

            var status = xmlResponse.SelectSingleNode("/soap:Envelope/soap:Body/hasp:ActivateResponse/hasp:Status", nsmgr);

            if (status == null)
            {
                throw new LicensingException(GenerateSchemaErrorMessage("Status", xmlResponse));
            }

            // Ready to test StatusValue against known Status Values
            StatusValue = Int32.Parse(status.InnerText);

            // Int32.Parse above throws FormatException for status text that is not an integer, so
            // only integer codes reach this point.
            ProcessInternal(xmlResponse, nsmgr);

            return V2C;
        }

        private void ProcessInternal(XmlNode doc, XmlNamespaceManager nsManager)
        {
            // Status 0 yields the V2C text, and the two named failure codes map to dedicated
            // exceptions. Any other code requires an IDLError node: status 42 with IDLError "x"
            // gives "Activation failed with error code 42 - x".
            switch (StatusValue)
            {
                case StatusOkValue:
                    var v2C = doc.SelectSingleNode("/soap:Envelope/soap:Body/hasp:ActivateResponse/hasp:V2C", nsManager);
                    if (v2C == null)
                    {
                        throw new LicensingException(GenerateSchemaErrorMessage("V2C", doc));
                    }

                    V2C = v2C.InnerText;
                    break;
                case KeyExhaustedStatusValue:
                    throw new ExhaustedKeyException();
                case InvalidProductKeyStatusValue:
                    throw new InvalidKeyException();
                default:
                    var idlError = doc.SelectSingleNode("/soap:Envelope/soap:Body/hasp:ActivateResponse/hasp:ErrorHash/hasp:IDLError", nsManager);
                    if (idlError == null)
                    {
                        throw new LicensingException(GenerateSchemaErrorMessage("IDLError", doc));
                    }

                    throw new LicensingException(string.Format("Activation failed with error code {0} - {1}", StatusValue, idlError.InnerText));
            }
        }

        private string GenerateSchemaErrorMessage(string missingNodeName, XmlNode doc)
        {
            return string.Format(SchemaErrorFormat, missingNodeName, doc.InnerXml);
        }
    }
}

/*
 * Activates licenses in two ways. Online, it reads C2V data from the local license manager,
 * XML-escapes it, wraps it with the product key in a SOAP Activate envelope, posts it through
 * IHASPServerSettings, parses the reply with V2CResponseProcessor, and applies the returned V2C
 * through IDriverObjectStatic.Update. Offline, a V2C string from the caller is applied directly.
 * It also reports a feature's license state from the feature info XML. It attaches a certificate
 * validation callback to ServicePointManager for online activation and removes it on dispose.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using GALRARIX.LicensingHASP.ErrorHandling;
using GALRARIX.LicensingInterface;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;

#endregion

namespace GALRARIX.LicensingHASP
{
    /// <summary>
    /// This class provides the mechanism for activating licensing, by encapsulating all of the
    /// mechanisms available for activating, licensing.
    /// </summary>
    internal class LicenseActivation : ErrorHandlingImp, ILicenseActivation
    {
        /// <summary>
        /// SOAP body for the Activate call: {0} takes the product key and {1} the C2V text, which
        /// is escaped beforehand so its markup stays text inside the envelope.
        /// </summary>
        private const string c_commandFormatString =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" " +
            "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
            "<soap:Body>" +
            "<Activate xmlns=\"http://tempuri.org/\">" +
            "<ProductKey>{0}</ProductKey>" +
            "<C2V>{1}</C2V>" +
            "     </Activate></soap:Body></soap:Envelope>";

        private readonly IDriverObjectStatic _driverObject;
        private readonly IHASPServerSettings _serverSettings;
        /// <summary>
        /// One processor is reused for every reply; its V2C and InvalidProductKey properties hold
        /// the results of the last Process call, so they are read straight after it.
        /// </summary>
        private readonly V2CResponseProcessor _responseProcessor;

        private bool _disposed;

        private readonly object[] _mErrorString = new object[1];

        internal LicenseActivation(IDriverObjectStatic driverObject, IHASPServerSettings serverSettings)
        {
            IsThrowException = true;
            if (driverObject == null)
                throw new ArgumentNullException("driverObject");

            if (serverSettings == null)
                throw new ArgumentNullException("serverSettings");

            _driverObject = driverObject;
            _serverSettings = serverSettings;
            _responseProcessor = new V2CResponseProcessor();
        }

        /// <summary>
        /// Accepts a server certificate only when no SSL policy error of any kind was reported.
        /// </summary>
        private static bool ValidateRemoteCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors policyErrors)
        {
            return policyErrors == SslPolicyErrors.None;
        }

        public IResult Activate(string productKey)
        {
            // The handler is attached only when no callback is installed process-wide, so a
            // callback set elsewhere stays in place.
            if (ServicePointManager.ServerCertificateValidationCallback == null)
                ServicePointManager.ServerCertificateValidationCallback += ValidateRemoteCertificate;
            return ProcessRequestStream(productKey);
        }

        private IResult ProcessRequestStream(string productKey)
        {
            var c2vString = string.Empty;
            
            // If the C2V query fails, its result is returned as is and no request is sent to the
            // server.
            IResult result = _driverObject.GetC2VInfo(ref c2vString);

            if (result.IsOk == false)
            {
                return result;
            }

            c2vString = LicenseActivationUtility.ProcessC2V(c2vString);

            var updateString = string.Format(CultureInfo.InvariantCulture, c_commandFormatString, productKey, c2vString);
            var responseString = _serverSettings.GetServerSettings(updateString);

            // An empty reply is recorded as ActivationResponseEmpty, but processing continues, and
            // V2CResponseProcessor then reports the empty string as a failed result.
            if (string.IsNullOrEmpty(responseString))
                    SetLastError(LicenseError.ActivationResponseEmpty, false);

            return ProcessResponse(responseString);
        }

        public IResult ActivateOffline(string vendorToClient)
        {
            return UpdateWithVendorToClientData(vendorToClient);
        }

        private IResult ProcessResponse(string responseString)
        {
            // There are three outcomes. Status OK with V2C data applies the V2C locally. The
            // invalid-product-key status gives a failed result. Any other parse or status failure
            // is logged and reported as an invalid server response.
            var responseResult = _responseProcessor.Process(responseString);
            if (responseResult.IsOk)
            {
                if (_responseProcessor.InvalidProductKey == false)
                {
                    return UpdateWithVendorToClientData(_responseProcessor.V2C);
                }
                // IsOk keeps its default false, so the caller sees a failure even though the
                // server answered correctly.
                return new ActivationResult
                {
                    ErrorMessage = "Activation failed, invalid product key used."
                };
            }

            LoggerFactory.Logger.Error(responseResult.ErrorMessage);

            return new  ActivationResult
            {
                IsOk = false,
                ErrorMessage = "Activation failed due to invalid server response."
            };
        }

        private IResult UpdateWithVendorToClientData(string vendorToClient)
        {
            // Only the Update status is passed back; the acknowledge XML is not returned to the
            // caller.
            string acknowledgeXML = string.Empty;
            return _driverObject.Update(vendorToClient, ref acknowledgeXML);
        }

        public IResult GetCustomer2VendorString(out string result)
        {
            result = string.Empty;
            IResult status = _driverObject.GetC2VInfo(ref result);
            return status;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed == false)
            {
                // Removes only this class's handler, leaving others in place; because disposing is
                // not checked, this also runs from the finalizer.
                if (ServicePointManager.ServerCertificateValidationCallback != null)
                    ServicePointManager.ServerCertificateValidationCallback -= ValidateRemoteCertificate;
                _disposed = true;
            }
        }

        ~LicenseActivation()
        {
            Dispose(false);
        }

        public IResult GetFeatureState(int feature, out LicenseState state)
        {
            state = LicenseState.Unknown;
            var info = string.Empty;
            IResult result = _driverObject.GetFeatureInfo(feature, ref info);

            if (result.IsOk == false)
            {
                return result;
            }

            // Null here means the info held no feature marked usable.
            Feature license = LicenseActivationUtility.ProcessLicenseElementXml(info);

            if (license == null)
            {
                state = LicenseState.Unknown;

                return new ActivationResult
                {
                    IsOk = false,
                    ErrorMessage = string.Format("Could not extract any active features from feature id {0}.  Info returned by Hasp {1}.", feature, info)
                };
            }

            // Active means not disabled, not expired and days left not zero; for example, a usable
            // trial with 0 days left reports NoLicense.
            state = license.IsActive ? LicenseState.AcquiredLicense : LicenseState.NoLicense;

            return new ActivationResult
            {
                IsOk = true,
                ErrorMessage = string.Empty
            };
        }

        /// <summary>
        /// Mutable result for outcomes built in this class rather than from a HASP status.
        /// </summary>
        private class ActivationResult : IResult
        {
            public bool IsOk { get; set; }

            public string ErrorMessage { get; set; }
        }
    }
}

using System.Collections.Generic;
using GALRARIX.Licensing;
using SoftMaxPro.Services;
using SoftMaxPro.ViewController.ViewModel.Licensing;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Defined a default instance for the case when the document manager is unable to instantiate its main licensing object.
    /// No functionality here.
    /// Note: Per current requirements, if this failure occurs, we are not prepared to provide yet another behavior in this situation
    /// to any piece of main app calling to IDocumentLicense that is not already in place.
    /// </summary>
    class DefaultDocumentLicense : IDocumentLicense
    {
        public string GetCurrentCoreLicenseKey()
        {
            return string.Empty;
        }

        public bool TryLogon(int feature, out ILogonToken token)
        {
            token = null;
            return false;
        }

        public void AddAvailableEntitlements(IEnumerable<SmpLicensingMetadata> metadata)
        { 
            //Do nothing
        }

        /// <summary>
        /// Reports every feature as logged in, so feature checks do not block.
        /// </summary>
        public bool IsFeatureLoggedIn(int importFeatureId)
        {
            return true;
        }

        /// <summary>
        /// Callers receive null and must handle having no logon services.
        /// </summary>
        public ILicensingLogonServices GetLogonServices()
        {
            return null;
        }
    }
}

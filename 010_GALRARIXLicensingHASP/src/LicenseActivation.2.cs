/*
 * Interfaces for license activation (feature state, online activation by key, C2V retrieval and
 * offline activation), plus hooks for mapping an update string to server settings and for building
 * HTTP requests.
 */
using System.Net;
using GALRARIX.LicensingHASP.ErrorHandling;
using GALRARIX.LicensingInterface;

namespace GALRARIX.LicensingHASP
{
    internal interface ILicenseActivation : System.IDisposable
    {
        IResult GetFeatureState(int feature, out LicenseState state);
        IResult Activate(string key);
        IResult GetCustomer2VendorString(out string c2vString);
        IResult ActivateOffline(string vendorToClient);
    }

    internal interface IHASPServerSettings
    {
        string GetServerSettings(string updateString);
    }

    internal interface IHttpRequestProvider
    {
        HttpWebRequest CreateRequest();
    }
}

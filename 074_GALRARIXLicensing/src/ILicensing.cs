using System;

namespace GALRARIX.Licensing
{
#if !NORAAILOGIN
    /// <summary>
    /// The licensing service: logon to entitlements, the activation history and product-key
    /// activation, released with Dispose.
    /// </summary>
    public interface ILicensing : ILicensingLogonServices, IActivationHistory, ILicenseActivator, IDisposable
    {
    }
#endif
}

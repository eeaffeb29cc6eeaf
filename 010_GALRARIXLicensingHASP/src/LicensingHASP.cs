/*
 * Licensing front end that keeps a cache of per-feature command objects and routes activation and
 * state queries to an activation object. Init must run first, since every path reads the driver
 * activator or activation object it stores. LogOn reuses a cached logged-in entry or logs in a new
 * driver object and caches its wrapper; LogOff drops the entry and logs it out. Both activation
 * paths end by saving the product key in a feature 0 session, and failures are reported through
 * SetLastError with the IResult message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.LicensingHASP.ErrorHandling;
using GALRARIX.LicensingInterface;
using GALRARIX.CommonComponents;

namespace GALRARIX.LicensingHASP
{
    internal class LicensingHasp : ErrorHandlingImp, ILicensingWithErrorHandling
    {
        /// <summary>
        /// These IDs tie the two error enums to this component; IsLicensingError matches only the
        /// licensing one.
        /// </summary>
        internal const string GeneralErrorComponentId = "GALRARIX.LicensingHASP.GeneralErrors";
        internal const string LicensingErrorComponentId = "GALRARIX.LicensingHASP.LicensingErrors";

        private ILicenseActivation _actObj;
        private IDriverObjectActivator _driverObject;

        /// <summary>
        /// Holds the command objects LogOn added and LogOff has not yet removed; searched by
        /// FeatureID.
        /// </summary>
        private readonly List<IFeatureLicensingCommands> _featureObjects;

        private bool _disposed;

        internal LicensingHasp()
        {
            _featureObjects = new List<IFeatureLicensingCommands>();
            IsThrowException = true;
        }

        /// <summary>
        /// The constructor leaves both collaborators null, so this must be called before any other
        /// member.
        /// </summary>
        internal void Init(IDriverObjectActivator driverObject, ILicenseActivation activation)
        {
            _driverObject = driverObject;
            _actObj = activation;
        }

        /// <summary>
        /// An existing commands object is returned unchanged and featureObject is ignored;
        /// otherwise featureObject is wrapped with the static driver object and the new wrapper is
        /// cached, so the next LogOn for that feature finds it.
        /// </summary>
        private ILicensingCommands AddLicensingCommand(int feature, IFeatureLicensingCommands licensingCommands, IDriverObject featureObject)
        {
            if (licensingCommands != null)
            {
                return licensingCommands;
            }

            licensingCommands = LicensingCommands.GetFeatureLicensingCommands(featureObject, _driverObject.GetDriverObjectStatic(), feature);

            _featureObjects.Add(licensingCommands);

            return licensingCommands;
        }

        private void UpdateProductKey(string productKey)
        {
            // Feature 0 is the session in which the key is saved; LogOff in finally releases it
            // even if the update throws.
            var featureObject = LogOn(0);
            try
            {
                if (featureObject != null)
                {
                    featureObject.UpdateProductKey(productKey);
                }
            }
            finally
            {
                LogOff(ref featureObject);
            }
        }

        public LicenseState GetLicenseState(int feature)
        {
            LicenseState lstate;
            // lstate comes from the out parameter, so it is returned whatever the result; a
            // failure is also recorded with the driver message.
            IResult res = _actObj.GetFeatureState(feature, out lstate);
            if (!res.IsOk)
            {
                SetLastError(LicenseError.ActivateResponseStatus, new object[] { res.ErrorMessage }, true);
            }
            return lstate;
        }

        public ILicensingCommands LogOn(int feature)
        {
            IFeatureLicensingCommands licensingCommands = _featureObjects.FirstOrDefault(it => (it.FeatureID == feature));

            IDriverObject featureObject = null;
            // A cached entry still logged in is reused without touching the driver.
            if (licensingCommands != null && licensingCommands.IsLoggedIn())
            {
                return AddLicensingCommand(feature, licensingCommands, featureObject);
            }

            // Otherwise a fresh driver object is created and logged in; a failed login is recorded
            // as ActivationGetLicenseFailed with the driver message.
            featureObject = _driverObject.GetDriverObject(feature);
            IResult res = featureObject.Login();
            if (!res.IsOk)
            {
                SetLastError(LicenseError.ActivationGetLicenseFailed, new object[] { res.ErrorMessage }, false);
            }
            return AddLicensingCommand(feature, licensingCommands, featureObject);
        }

        public bool LogOff(ref ILicensingCommands commands)
        {
            // Null or commands of another type fail the cast, and the method returns false without
            // changes.
            var o = commands as IFeatureLicensingCommands;
            bool logoffOk = false;
            if (o != null)
            {
                // Removed from the cache before logout, so even a failed logout leaves it out of
                // later LogOn lookups.
                _featureObjects.Remove(o);
                // A session already logged out is not logged out again, and the method then
                // returns false.
                if (o.IsLoggedIn())
                {
                    IResult logoffResult = o.Logout();
                    if (!logoffResult.IsOk)
                    {
                        SetLastError(LicenseError.LogOffFailed, new object[] { logoffResult.ErrorMessage }, true);
                    }
                    logoffOk = logoffResult.IsOk;
                }
            }
            // The caller's reference is cleared only on a successful logout; otherwise it keeps
            // the object.
            if (logoffOk)
            {
                commands = null;
            }
            return logoffOk;
        }

        public void Activate(string productKey)
        {
            // A null or empty key records ActivateOnlineInvalidProduct before activation is
            // attempted.
            if (string.IsNullOrEmpty(productKey))
            {
                SetLastError(LicenseError.ActivateOnlineInvalidProduct, false);
            }

            IResult result = _actObj.Activate(productKey);
            if (!result.IsOk)
            {
                SetLastError(LicenseError.DeviceActivationFailed, new object[] { result.ErrorMessage }, false);
            }

            UpdateProductKey(productKey);
        }

        public void ActivateOffline(string productKey, string activationString)
        {
            // Only the key is checked; activationString goes to the activation object as it is.
            if (string.IsNullOrEmpty(productKey))
            {
                SetLastError(LicenseError.ActivateOnlineInvalidProduct, false);
            }

            IResult result = _actObj.ActivateOffline(activationString);
            if (!result.IsOk)
            {
                SetLastError(LicenseError.DeviceActivationFailed, new object[] { result.ErrorMessage }, false);
            }

            UpdateProductKey(productKey);
        }

        public string GetFingerprint()
        {
            string key;
            // The C2V string from the activation object serves as the fingerprint and is returned
            // even when the call reports failure.
            IResult result = _actObj.GetCustomer2VendorString(out key);

            if (!result.IsOk)
            {
                SetLastError(LicenseError.GettingCustomerToVendorKeyFailed, new object[] { result.ErrorMessage }, false);
            }

            return key;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the activation object.
        /// </summary>
        /// <param name="disposing">inidicate that this function is called from dispose</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing; only the activation object is
            // released, and only when called from Dispose().
            if (!_disposed)
            {
                if (disposing)
                {
                    _actObj.Dispose();
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// Determines whether the provided specified error has licensing component id.
        /// </summary>
        /// <param name="error">The error code to check.</param>
        /// <returns>
        /// 	<c>true</c> if the provided specified error has licensing component id; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">error is null.</exception>
        public bool IsLicensingError(IComponentError error)
        {
            if (error == null)
            {
                throw new ArgumentNullException("error");
            }
            // Only the licensing component ID matches, so errors from the general enum give false.
            return (error.ComponentID == LicensingErrorComponentId);
        }

        /// <summary>
        /// Determines whether the provided specified exception has licensing component id.
        /// </summary>
        /// <param name="errorException">The error exception to check.</param>
        /// <returns>
        /// 	<c>true</c> if the provided specified exception has licensing component id; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">error is null.</exception>
        public bool IsLicensingError(IComponentException errorException)
        {
            if (errorException == null)
            {
                throw new ArgumentNullException("errorException");
            }
            // Delegates to the overload above with the exception's last error; if GetLastError
            // returns null, that overload throws ArgumentNullException.
            return (IsLicensingError(errorException.GetLastError()));
        }
    }
}

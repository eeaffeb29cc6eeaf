using GALRARIX.CommonComponents.Logging;
using GALRARIX.LicensingHASP;
using LicICS = GALRARIX.LicensingInterface;
using System.Globalization;

namespace BelleRo.Licensing.Strategies.Hasp
{
    /// <summary>
    /// Provides support for concrete subclasses implementing the copy-protect 
    /// API portion of the licensing given and on-going status of the "keys" (if any)
    /// supported by the API
    /// </summary>
    /// <remarks>
    /// The API supports two types of keys: dongles and "cloud" (i.e. network enabled
    /// software licensing)
    /// </remarks>
    internal class LicensingHasp : LicensingBase
    {
        private LicICS.ILicensingWithErrorHandling _hasp;
        private LicICS.ILicensingCommands _logonObject;

        /// <summary>
        /// Perform resource and data allocation and analysis to allow licensing
        /// to be performed
        /// </summary>
        protected override void ConcreteInitialize()
        {
            ISoftwareLog log = LoggerFactory.Logger;
            try
            {
                log.Debug("License initialization started...");
                // The licensing handle is kept in a field so that _LogOff can release it, whether
                // it is called from here or from ConcreteShutdown.
                _hasp = LicensingFarm.GetLicensing();

                // Throws if none of the checked features is in the Ok state, so a logon is
                // attempted only with a feature that was reported Ok.
                int featureToUseForLogin = VerifyActivation();

                try
                {
                    LogOn(featureToUseForLogin);
                }
                finally
                {
                    // Always logs off and releases the handle, even when the logon succeeds.
                    // Initialization therefore only proves the key works and keeps no session open
                    // afterwards.
                    _LogOff();
                }

                log.Debug("License initialization complete.");
            } 
            catch (LicensingException exception)
            {
                log.Error("Licensing exception during initialization", exception);
                // A LicensingException is rethrown unchanged so that its message reaches the
                // caller.
                throw;
            }
            catch (System.Exception exception)
            {
                log.Error("Unknown exception during license initialization", exception);
                // Any other failure is wrapped, so Initialize only ever surfaces
                // LicensingException from this strategy.
                throw new LicensingException("Could not validate license", exception);
            }
        }

        /// <summary>
        /// Releases resources allocated by "ConcreteInitialize"
        /// </summary>
        protected override void ConcreteShutdown()
        {
            // Safe to reach after initialization has finished, because _LogOff does nothing once
            // the handle has been released.
            _LogOff();
        }

        /// <summary>
        /// Checks feature activation and throws exception if not activated. Otherwise returns first valid feature id 
        /// which could be used for hasp login.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="LicensingException">Product activation error</exception>
        private int VerifyActivation()
        {
            ISoftwareLog log = LoggerFactory.Logger;
            LicICS.LicenseState state = default(LicICS.LicenseState);
            // Supply the license feature to login for each license that is checked for 
            int licFeature = 0;
            // Check for validity of each license feature
            foreach (int testFeature in s_featuresToCheck)
            {
                log.Debug(string.Format(CultureInfo.InvariantCulture, "Checking state of license feature {0}", testFeature));
                state = _hasp.GetLicenseState(testFeature);
                _LogLicenseFeatureState(state, testFeature);
                if (state == LicICS.LicenseState.AcquiredLicense)
                {
                    licFeature = testFeature;
                    break;
                }
            }
            // If no feature is Ok, the state left here belongs to the last feature checked, so
            // 13's state alone decides the error message.
            switch (state)
            {
                case LicICS.LicenseState.Error:
                    throw new LicensingException("Error in product activation");
                case LicICS.LicenseState.Expired:
                    throw new LicensingException("Product license expired");
                // Any state other than Ok, Error or Expired falls here, so every non-Ok outcome
                // throws.
                default:
                    throw new LicensingException("Activation problem");
                case LicICS.LicenseState.AcquiredLicense:
                    break;
            }
            // Always a feature from the list; the initial value of 0 is never returned, because
            // every non-Ok path throws.
            return licFeature;
        }

        private void LogOn(int feature)
        {
            ISoftwareLog log = LoggerFactory.Logger;
            log.Debug(string.Format(CultureInfo.InvariantCulture, "Attempting HASP logon using feature {0}", feature));
            _logonObject = _hasp.LogOn(feature);
            // A logon object that reports it is not logged in is treated as failure, even though
            // LogOn itself did not throw.
            if (_logonObject.IsLoggedIn())
            {
                log.Debug(string.Format(CultureInfo.InvariantCulture, "HASP logon using feature {0} was successful.", feature));
            }
            else
            {
                log.Debug(string.Format(CultureInfo.InvariantCulture, "HASP logon using feature {0} failed.", feature));
                throw new LicensingException("Login failed");
            }
        }

        /// <summary>
        /// Log off and release HASP resources
        /// </summary>
        private void _LogOff()
        {
            ISoftwareLog log = LoggerFactory.Logger;
            log.Debug("Licensing logoff started...");
            // Nothing happens without a handle, which makes repeated calls harmless.
            if (null != _hasp)
            {
                try
                {
                    if (null != _logonObject)
                    {
                        log.Debug("HASP logoff");
                        try
                        {
                            _hasp.LogOff(ref _logonObject);
                        }
                        finally
                        {
                            // The logon object is cleared even if LogOff throws, so a later call
                            // never tries to log off a stale object.
                            _logonObject = null;
                        }
                    }
                    log.Debug("HASP Release");
                    // Release runs only after the logon object has been handled, and the finally
                    // clause below clears the handle even if Release throws.
                    LicensingFarm.Release(ref _hasp);
                }
                finally
                {
                    _hasp = null;
                }
            }
            log.Debug("Licensing logoff completed.");
        }

        private void _LogLicenseFeatureState(LicICS.LicenseState licenseState, int feature)
        {
            // A state not matched below is logged with this generic text rather than skipped.
            var message = "Unknown error activating feature {0}";
            switch (licenseState)
            {	
                // License feature is active. The license database contains an
                // entry for this feature and the hardware key (dongle) or
                // permission token has been activated for it.
                case LicICS.LicenseState.AcquiredLicense:
                    message = "License feature {0} is now active";
                    break;

                case LicICS.LicenseState.Error:
                    message = "An error occurred while attempting to activate feature {0}";
                    break;

                case LicICS.LicenseState.Expired:
                    message = "Failure while attempting to activate feature {0}. Product license expired.";
                    break;
            }

            LoggerFactory.Logger.Debug(string.Format(CultureInfo.InvariantCulture, message, feature));
        }

        /// <summary>
        /// Feature IDs to check
        /// </summary>
        static readonly int[] s_featuresToCheck = 
            new int[] { 
                12,
                15,
                13
            };
    }
}

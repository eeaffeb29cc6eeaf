/*
 * Builds a single HASP-based licensing engine and lets callers register more entitlement ids with
 * it later. The first Build call creates the engine from the core entitlement ids, a logger and an
 * activation history file path under the common application data folder. Every later call returns
 * that same instance and ignores its arguments. AddLicenseMetadataToEngine writes to the stored
 * engine, so it needs Build to have run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.Licensing;
using GALRARIX.Licensing.Hasp;

namespace SoftMaxPro.ApplicationController.Licensing
{
    internal class LicenseEngineFactory : ILicenseEngineFactory
    {
        private const string LicenseFileName = "LicenseHistory.xml";
        private const string LicenseFileLocation = @"IxleRix\Licensing Manager\";

        private HaspLicensing _haspLicensing;
        public ILicensing Build(EntitlementIdentification[] coreEntitlementIdentifications, ISoftwareLog logger = null)
        {
            if (_haspLicensing == null)
            {
                var location = GetFilePathForActivationHistory();

                // A null logger falls back to the shared LoggerFactory.Logger.
                var metadata = new HaspLicenseCreateMetadata(coreEntitlementIdentifications,logger ?? LoggerFactory.Logger)
                {
                    ActivationHistoryFileLocation = location,
                    TokensAutomaticallyRecoverLogin = true
                };

                _haspLicensing = new HaspLicensing(metadata);
            }

            return _haspLicensing;
        }

        public void AddLicenseMetadataToEngine(IEnumerable<EntitlementIdentification> identifications)
        {
            foreach (var identification in identifications)
            {
                _haspLicensing.AddEntitlementIdentification(identification);
            }
        }

        private static string GetFilePathForActivationHistory()
        {
            // The folder path is relative, so it is placed inside the machine-wide application
            // data folder and is created if missing so the history file has a directory.
            var location =
                           Path.Combine(
                               Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                               LicenseFileLocation);

            if (!Directory.Exists(location))
            {
                Directory.CreateDirectory(location);
            }

            var licenseFileLocation = Path.Combine(location, LicenseFileName);

            return licenseFileLocation;
        }
    }
}

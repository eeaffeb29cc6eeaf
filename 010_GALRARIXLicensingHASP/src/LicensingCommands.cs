/*
 * Exposes licensing operations for one feature id. It holds a per-feature driver for session and
 * HASP-file calls and the shared static driver for feature info. The factory builds the object and
 * immediately loads the feature's license details into _feature, which IsDemo refreshes and
 * LicenseExpirationDays reads. Driver failures go to SetLastError, with the driver's message as
 * the argument.
 */
using System.IO;
using System.Xml;
using GALRARIX.LicensingHASP.ErrorHandling;
using GALRARIX.LicensingInterface;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;

namespace GALRARIX.LicensingHASP
{
    /// <summary>
    /// This is the entire licensing object, which specifieds the name of the vendor, 
    /// the client activator, and which specifies the key, for the vendor. This 
    /// implementation specifics HASP, and supports a single feature only.
    /// One LicensingCommands object should be created for each feature desired.
    /// In addition, each LicensingCommands object could also specify a different
    /// vendor, (e.g. HASP Key, SecureStar) etc.
    /// 
    /// Temporarily, the vendor and activation tool are hard coded.
    /// </summary>
    internal class LicensingCommands : ErrorHandlingImp, IFeatureLicensingCommands
    {
        private const string c_currentlogins = "currentlogins";
        private readonly IDriverObject _driverObject;
        private readonly IDriverObjectStatic _driverObjectStatic;
        /// <summary>
        /// Latest parsed feature info; it stays null when the HASP reply held no usable feature.
        /// </summary>
        private Feature _feature;

        internal static IFeatureLicensingCommands GetFeatureLicensingCommands(IDriverObject driverObject, IDriverObjectStatic driverObjectStatic, int feature)
        {
            var command = new LicensingCommands(driverObject, driverObjectStatic, feature);
            // Loading the state here gives _feature a value before any caller reads it; a failed
            // lookup is logged and passed to SetLastError.
            command.RefreshLicenseState();
            return command;
        }

        private LicensingCommands(IDriverObject driverObject, IDriverObjectStatic driverObjectStatic, int feature)
        {
            _driverObject = driverObject;
            _driverObjectStatic = driverObjectStatic;
            FeatureID = feature;
            IsThrowException = true;
        }

        internal void RefreshLicenseState()
        {
            var legacyInfo = string.Empty;
            _driverObjectStatic.GetFeatureInfo(FeatureID, ref legacyInfo);
            _feature = LicenseActivationUtility.ProcessLicenseElementXml(legacyInfo);

            if (_feature != null)
                return;

            LoggerFactory.Logger.Error(string.Format("Failed to retrieve additional information for a feature id {0}, info received {1}", FeatureID, legacyInfo));
            SetLastError(LicenseError.GettingFeatureInformationFailed, false);
        }

        private IResult SaveProductKeyToHaspFile(string productKey)
        {
            var result = _driverObject.SaveProductKey(productKey);
            return result;
        }

        #region ILicensingCommands Members

        public void UpdateProductKey(string productKey)
        {
            var result = SaveProductKeyToHaspFile(productKey);

            if (result.IsOk == false)
            {
                SetLastError(LicenseError.WriteHASPFileFailed, new object[] { result.ErrorMessage });
            }
        }

        public string GetProductKey()
        {
            var result = string.Empty;
            var success = _driverObject.ReadProductKey(ref result);

            if (success.IsOk == false)
                SetLastError(LicenseError.ReadHASPFileFailed, new object[] { success.ErrorMessage });

            return result;
        }

        public bool IsDemo()
        {
            RefreshLicenseState();
            // Counts as a demo when the locked attribute is false; state is re-read first so the
            // answer reflects the key as it is now.
            return _feature.Locked == false;
        }

        public long LicenseExpirationDays()
        {
            // Uses the state from the last refresh rather than a new query, though DaysLeft itself
            // is recomputed from the clock.
            return _feature.DaysLeft;
        }

        public bool IsLoggedIn()
        {
            var info = string.Empty;

            // A failed session query counts as not logged in.
            if (_driverObject.GetSessionInfo(ref info).IsOk == false)
            {
                return false;
            }

            using (var stringReader = new StringReader(info))
            using (var xmlReader = new XmlTextReader(stringReader))
            {
                if (ProcessSessionInfo(xmlReader))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Scans the session XML for currentlogins elements. Any value other than "0" returns true,
        /// so 2 means logged in, while 0 continues the scan and ends with false.
        /// </summary>
        private static bool ProcessSessionInfo(XmlTextReader reader)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if(reader.Name == c_currentlogins)
                        {
                            // Steps onto the element's content so that Value holds the login count
                            // text.
                            reader.Read();
                            if(reader.Value != "0")
                            {
                                return true;
                            }
                        }
                        break;
                }
            }

            return false;
        }

        public int FeatureID { get; private set; }

        public IResult Logout()
        {
            return _driverObject.Logout();
        }

        #endregion
    }
}

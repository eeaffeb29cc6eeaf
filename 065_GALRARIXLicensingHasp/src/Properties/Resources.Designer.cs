namespace GALRARIX.Licensing.Hasp.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GALRARIX.Licensing.Hasp.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }

                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }

            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Disconnected Remote Key.
        /// </summary>
        internal static string EntitlementNotFoundState_Status_NotFoundOnServer
        {
            get
            {
                return ResourceManager.GetString("EntitlementNotFoundState_Status_NotFoundOnServer", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The instrument became disconnected from the remote key..
        /// </summary>
        internal static string EntitlementNotFoundState_WarningMessage
        {
            get
            {
                return ResourceManager.GetString("EntitlementNotFoundState_WarningMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ErrorDetectedRemoteConnectionProtectionOn.
        /// </summary>
        internal static string HaspLicensing_LogonInternal_ErrorDetectedRemoteConnectionProtectionOn
        {
            get
            {
                return ResourceManager.GetString("HaspLicensing_LogonInternal_ErrorDetectedRemoteConnectionProtectionOn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The license has not yet been activated..
        /// </summary>
        internal static string HaspLicensing_LogonInternal_ErrorEntitlementHasNotBeenActivatedYet
        {
            get
            {
                return ResourceManager.GetString("HaspLicensing_LogonInternal_ErrorEntitlementHasNotBeenActivatedYet", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to This license key expired on {0:d}..
        /// </summary>
        internal static string HaspLicensing_LogonInternal_ErrorExpiredEntitlement
        {
            get
            {
                return ResourceManager.GetString("HaspLicensing_LogonInternal_ErrorExpiredEntitlement", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Installation Error.
        /// </summary>
        internal static string HaspLicensing_LogonInternal_ErrorFailedToCommunicateWithLicensingManager
        {
            get
            {
                return ResourceManager.GetString("HaspLicensing_LogonInternal_ErrorFailedToCommunicateWithLicensingManager", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unidentified Category.
        /// </summary>
        internal static string HistoryProvider_GetActivatedKeys_UnidentifiedCategory
        {
            get
            {
                return ResourceManager.GetString("HistoryProvider_GetActivatedKeys_UnidentifiedCategory", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to SoftwareEntitlementId: {0} is not in the list of valid entitlement identifications..
        /// </summary>
        internal static string Login_UnableToLogin_BecauseEntitlementIsNotListedAsValid
        {
            get
            {
                return ResourceManager.GetString("Login_UnableToLogin_BecauseEntitlementIsNotListedAsValid", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Perpetual.
        /// </summary>
        internal static string PerpetualLicenseState_Status_Perpetual
        {
            get
            {
                return ResourceManager.GetString("PerpetualLicenseState_Status_Perpetual", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Remote.
        /// </summary>
        internal static string RemoteEntitlementTitle
        {
            get
            {
                return ResourceManager.GetString("RemoteEntitlementTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} days [~{1} hours] remaining.
        /// </summary>
        internal static string TimeBasedLicenseState_DatesLeftOnLicense__DaysRemainingBeforeExpires
        {
            get
            {
                return ResourceManager.GetString("TimeBasedLicenseState_DatesLeftOnLicense__DaysRemainingBeforeExpires", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ~{0} hours remaining.
        /// </summary>
        internal static string TimeBasedLicenseState_DatesLeftOnLicense__HoursRemainingBeforeExpires
        {
            get
            {
                return ResourceManager.GetString("TimeBasedLicenseState_DatesLeftOnLicense__HoursRemainingBeforeExpires", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Not Started.
        /// </summary>
        internal static string TimeBasedLicenseState_DatesLeftOnLicense__NotStarted
        {
            get
            {
                return ResourceManager.GetString("TimeBasedLicenseState_DatesLeftOnLicense__NotStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The license expires in {0} days [~{1} hours] on {2}..
        /// </summary>
        internal static string TimeBasedLicenseState_DatesLeftOnLicense__WarningMessageDaysRemainingBeforeLicenseExpires
        {
            get
            {
                return ResourceManager.GetString("TimeBasedLicenseState_DatesLeftOnLicense__WarningMessageDaysRemainingBeforeLicenseExp" +
                        "ires", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Expired.
        /// </summary>
        internal static string TimeBasedLicenseState_DatesLeftOnLicense_Expired
        {
            get
            {
                return ResourceManager.GetString("TimeBasedLicenseState_DatesLeftOnLicense_Expired", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Expired {0} days ago..
        /// </summary>
        internal static string TimeBasedLicenseState_DatesLeftOnLicense_ExpiredDaysAgo
        {
            get
            {
                return ResourceManager.GetString("TimeBasedLicenseState_DatesLeftOnLicense_ExpiredDaysAgo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Expired ~{0} hours ago..
        /// </summary>
        internal static string TimeBasedLicenseState_DatesLeftOnLicense_ExpiredHoursAgo
        {
            get
            {
                return ResourceManager.GetString("TimeBasedLicenseState_DatesLeftOnLicense_ExpiredHoursAgo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Expires..
        /// </summary>
        internal static string TimeBasedLicenseState_DatesLeftOnLicense_Expires
        {
            get
            {
                return ResourceManager.GetString("TimeBasedLicenseState_DatesLeftOnLicense_Expires", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Disconnected Error.
        /// </summary>
        internal static string UnknownState_WarningMessage
        {
            get
            {
                return ResourceManager.GetString("UnknownState_WarningMessage", resourceCulture);
            }
        }
    }
}

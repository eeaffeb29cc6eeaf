/*
 * Defines a scriptable suite of persisted user-interface settings: status-display toggles,
 * hardware acceleration, a hidden hardware-setup tab switch and its password, a hidden favorites
 * lock, and license-agreement state. The constructor creates every parameter through
 * ValueParameter.Create with this suite as owner, marks each one persistent, and hides those not
 * meant for the settings view. The one piece of logic ties DoNotDisplayLicenseOnStartup to
 * UserAgreedToLicenseAgreement. A dependency callback makes the former modifiable only while the
 * latter is true. UpdateDoNotDisplayLicenseOnStartup runs the same check on demand.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [Scriptable]
    public class UiComponentSettings : ParameterSuite
    {
        /// <summary>
        /// Identifiers under which the parameters are registered; the constant
        /// IsMicroscopeSetupTabEnabledId holds the string IsHardwareSetupTabEnabled, so that string
        /// is the parameter's key.
        /// </summary>
        private const string IsMicroscopeSetupTabEnabledId = "IsHardwareSetupTabEnabled";
        private const string HardwareSetupTabControlPasswordId = "HardwareSetupTabControlPassword";
        private const string IsImageStatusInformationDisplayedId = "IsImageStatusInformationDisplayed";
        private const string IsMemoryUsageInformationDisplayedId = "IsMemoryUsageInformationDisplayed";
        private const string IsHardwareAccelerationEnabledId = "IsHardwareAccelerationEnabled";
        private const string DoNotDisplayLicenseOnStartupId = "DoNotDisplayLicenseOnStartup";
        private const string UserAgreedToLicenseAgreementId = "UserAgreedToLicenseAgreement";
        private const string BetaLicenseVersionId = "BetaLicenseVersion";

        [Scriptable]
        public ValueParameter<bool> IsImageStatusInformationDisplayed
        {
            get;
            private set;
        }

        [Scriptable]
        public ValueParameter<bool> IsMemoryUsageInformationDisplayed
        {
            get;
            private set;
        }

        public ValueParameter<bool> IsHardwareSetupTabEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// Created with an empty display name, description and default, and hidden, so it exists
        /// only as a persisted value for code that reads it.
        /// </summary>
        public ValueParameter<string> HardwareSetupTabControlPassword
        {
            get;
            private set;
        }

        public ValueParameter<bool> IsFavoritesLocked
        {
            get;
            private set;
        }

        [Scriptable]
        public ValueParameter<bool> IsHardwareAccelerationEnabled
        {
            get;
            private set;
        }

        public ValueParameter<bool> DoNotDisplayLicenseOnStartup
        {
            get;
            private set;
        }

        public ValueParameter<bool> UserAgreedToLicenseAgreement
        {
            get;
            private set;
        }

        public ValueParameter<string> BetaLicenseVersion
        {
            get;
            private set;
        }

        /// <summary>
        /// The base receives the suite identifier and its localized title.
        /// </summary>
        public UiComponentSettings()
            : base("UiComponentSettings", UserStrings.AdministrationUiConfigurationTitle)
        {
            IsImageStatusInformationDisplayed = ValueParameter<bool>.Create(this, IsImageStatusInformationDisplayedId,
                UserStrings.IsImageStatusInformationDisplayedDisplayName,
                UserStrings.IsImageStatusInformationDisplayedDescription, false);
            IsImageStatusInformationDisplayed.SetIsPersistent(true);

            IsMemoryUsageInformationDisplayed = ValueParameter<bool>.Create(this, IsMemoryUsageInformationDisplayedId,
                UserStrings.IsMemoryUsageInformationDisplayedDisplayName,
                UserStrings.IsMemoryUsageInformationDisplayedDescription, false);
            IsMemoryUsageInformationDisplayed.SetIsPersistent(true);

            // Defaults to true, so the tab counts as enabled unless a stored value says otherwise;
            // it is hidden from the settings view.
            IsHardwareSetupTabEnabled = ValueParameter<bool>.Create(this, IsMicroscopeSetupTabEnabledId,
                UserStrings.IsHardwareSetupTabEnabledDisplayName,
                UserStrings.IsHardwareSetupTabEnabledDescription, true);
            IsHardwareSetupTabEnabled.SetIsPersistent(true);
            IsHardwareSetupTabEnabled.SetIsVisible(false);
            HardwareSetupTabControlPassword = ValueParameter<string>.Create(this, HardwareSetupTabControlPasswordId,
                String.Empty, String.Empty, String.Empty);
            HardwareSetupTabControlPassword.SetIsPersistent(true);
            HardwareSetupTabControlPassword.SetIsVisible(false);

            // Registered with a literal identifier instead of a constant, with empty display texts
            // and a false default.
            IsFavoritesLocked = ValueParameter<bool>.Create(this, "IsFavoritesLocked", String.Empty, String.Empty, false);
            IsFavoritesLocked.SetIsPersistent(true);
            IsFavoritesLocked.SetIsVisible(false);

            // Defaults to true, so acceleration is on unless it is turned off.
            IsHardwareAccelerationEnabled = ValueParameter<bool>.Create(this, IsHardwareAccelerationEnabledId,
                UserStrings.IsHardwareAccelerationEnabledDisplayName,
                UserStrings.IsHardwareAccelerationEnabledDescription, true);
            IsHardwareAccelerationEnabled.SetIsPersistent(true);

            DoNotDisplayLicenseOnStartup = ValueParameter<bool>.Create(this, DoNotDisplayLicenseOnStartupId,
                UserStrings.DoNotDisplayLicenseOnStartupDisplayName,
                UserStrings.DoNotDisplayLicenseOnStartupDescription, false);
            DoNotDisplayLicenseOnStartup.SetIsPersistent(true);
            // Starts locked with an explanatory message, which matches the false default of
            // UserAgreedToLicenseAgreement; the handler below unlocks it once the agreement
            // becomes true.
            DoNotDisplayLicenseOnStartup.SetIsModifiable(false, UserStrings.DoNotDisplayLicenseOnStartupNotModifiable);
            DoNotDisplayLicenseOnStartup.SetIsVisible(false);

            BetaLicenseVersion = ValueParameter<string>.Create(this, BetaLicenseVersionId, String.Empty, String.Empty,
                String.Empty);
            BetaLicenseVersion.SetIsPersistent(true);
            BetaLicenseVersion.SetIsVisible(false);

            string userAgreedToLicenseAgreementDisplayName =
                UserStrings.UserAgreedToLicenseAgreementDisplayName;
            // The localized name and description templates take the application name as a format
            // argument and are formatted with the current culture.
            string adjustedDisplayName = String.Format(CultureInfo.CurrentCulture, userAgreedToLicenseAgreementDisplayName,
                ApplicationData.ApplicationName);

            string userAgreedToLicenseAgreementDescription = UserStrings.UserAgreedToLicenseAgreementDescription;
            string adjustedDescription =
                String.Format(CultureInfo.CurrentCulture, userAgreedToLicenseAgreementDescription, ApplicationData.ApplicationName);

            // Created before the dependency at the end of the constructor, which needs this
            // instance to exist when it is registered.
            UserAgreedToLicenseAgreement = ValueParameter<bool>.Create(this, UserAgreedToLicenseAgreementId, adjustedDisplayName,
                adjustedDescription, false);
            UserAgreedToLicenseAgreement.SetIsPersistent(true);
            UserAgreedToLicenseAgreement.SetIsVisible(false);

            // the setting "do not display license on startup" should only be available if the user agreed the license agreement
            DoNotDisplayLicenseOnStartup.AddDependencyOn(UserAgreedToLicenseAgreement, _HandleUserAgreedToLicenseAgreementChanged);
        }

        /// <summary>
        /// Passes Facets.Value so the handler's filter lets the call through. This re-applies the
        /// lock rule from the current agreement value without waiting for a change notification.
        /// </summary>
        public void UpdateDoNotDisplayLicenseOnStartup()
        {
            _HandleUserAgreedToLicenseAgreementChanged(Facets.Value);
        }

        /// <summary>
        /// Dependency callback for UserAgreedToLicenseAgreement. Only the Value facet matters, and
        /// any other facet returns at once. When the agreement is true,
        /// DoNotDisplayLicenseOnStartup becomes modifiable. When it is false, the option is locked
        /// again with the same message the constructor uses. For example, a change to true followed
        /// by one to false leaves the option locked.
        /// </summary>
        void _HandleUserAgreedToLicenseAgreementChanged(Facets facets)
        {
            if (facets != Facets.Value)
            {
                return;
            }

            if (UserAgreedToLicenseAgreement.GetValue())
            {
                DoNotDisplayLicenseOnStartup.SetIsModifiable(true);
            }
            else
            {
                DoNotDisplayLicenseOnStartup.SetIsModifiable(false, UserStrings.DoNotDisplayLicenseOnStartupNotModifiable);
            }
        }
    }
}

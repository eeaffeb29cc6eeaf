/*
 * Handles the case where both GxP plugins are installed and the configurable feature is licensed,
 * so the user can pick which plugin and core feature to use. IsValid probes for this: it needs two
 * listed plugins, logs into the configurable feature and then the core feature, and logs both off
 * again. Login asks the user once through the callback and maps the chosen plugin name back to its
 * key. It then loads that plugin, sets the base-class feature ids and logs in, acquiring the
 * configurable token before the core one. Later Login calls reuse the stored choice, and losing
 * the configurable token logs off the primary token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRARIX.Licensing;
using GALRARIX.PluginManager;
using SoftMaxPro.ApplicationController.Licensing.Access;
using SoftMaxPro.ApplicationController.Properties;
using SoftMaxPro.ViewController.ViewModel.Licensing;

namespace SoftMaxPro.ApplicationController.Licensing.CoreLicense
{
    /// <summary>
    ///     Processes the attempt used identifying the user chose to use the Configurable License Setting
    /// </summary>
    internal class ConfigurableLicenseProcessor : CoreLicenseProcessorBase
    {
        /// <summary>
        /// GetAvailableGxPPlugins can only produce two distinct keys, so a count of two means both
        /// the database-based and the default plugin are present.
        /// </summary>
        private const int PluginCountForConfigurableLicense = 2;

        private readonly ILicensingCallBack _callback;

        /// <summary>
        /// Nuance to how this feature gets finally identified.
        /// </summary>
        private readonly EnumSoftMaxProLicensedFeature _configurableFeatureId =
            EnumSoftMaxProLicensedFeature.SmpGxPConfigurable;

        private ILogonToken _configurableToken;
        /// <summary>
        /// Field initializers bypass the property setters below, so these defaults reach the
        /// base-class ids only when a TempGxP property is assigned.
        /// </summary>
        private EnumSoftMaxProLicensedFeature _tempGxPCoreEnum = EnumSoftMaxProLicensedFeature.SmpGxPOnly;

        private EnumSoftMaxProLicensedFeature _tempGxPMaintenance = EnumSoftMaxProLicensedFeature.GxPMaintenance;

        private EnumSoftMaxProLicensedFeature _tempGxPCore7XEnum = EnumSoftMaxProLicensedFeature.SmpGxPOnly7X;
        private EnumSoftMaxProLicensedFeature _tempGxPPrioritySupport = EnumSoftMaxProLicensedFeature.GXPMaintenancePrioritySupport;
        /// <summary>
        /// Set once the user has picked a plugin; while it is null, Login shows the choice dialog.
        /// </summary>
        private int? _userChosenFeatureId;

        /// <summary>
        /// FirstOrDefault on a dictionary returns this null-keyed pair when nothing matches; no
        /// real entry can equal it because dictionary keys can't be null.
        /// </summary>
        private static readonly KeyValuePair<string, string> DefaultKvP = default(KeyValuePair<string, string>);

        public ConfigurableLicenseProcessor(IGxpPluginAccess gxpAccess, ILicensing licensingService,
            ILicensingCallBack callback, IEnumerable<SmpLicensingMetadata> metadataCollection)
            : base(gxpAccess, licensingService, metadataCollection)
        {
            _callback = callback;
        }

        public EnumSoftMaxProLicensedFeature TempCoreEnum { get; set; }

        public EnumSoftMaxProLicensedFeature TempCore7XEnum { get; set; }

        public EnumSoftMaxProLicensedFeature TempMaintenance { get; set; }

        public EnumSoftMaxProLicensedFeature TempGxPCoreEnum
        {
            get { return _tempGxPCoreEnum; }
            // Writing a GxP value also writes the matching base-class id, which lets the
            // database-based choice return CoreEnum directly.
            set { CoreEnum = _tempGxPCoreEnum = value; }
        }

        public EnumSoftMaxProLicensedFeature TempGxPCore7XEnum
        {
            get { return _tempGxPCore7XEnum; }
            set { Core7XEnum = _tempGxPCore7XEnum = value; }
        }

        public EnumSoftMaxProLicensedFeature TempGxPMaintenance
        {
            get { return _tempGxPMaintenance; }
            set { Maintenance = _tempGxPMaintenance = value; }
        }

        public EnumSoftMaxProLicensedFeature TempGxPPrioritySupport
        {
            get { return _tempGxPPrioritySupport; }
            set { PrioritySupport = _tempGxPPrioritySupport = value; }
        }

        /// <summary>
        ///     Responsible for determining if this licensing strategy should be used.
        /// </summary>
        /// <returns>true if this tactic is to be used, otw false</returns>
        public override bool IsValid()
        {
            // With fewer than two plugins the user has nothing to choose between.
            if (GxpAccess.GetAvailableGxPPlugins().Count < PluginCountForConfigurableLicense)
            {
                Logger.Info("[LicenseController] No Configurable license detected. Number of Plugins < 2");
                return false;
            }

            ILogonToken configurableToken = null;

            try
            {
                if (!LicensingService.TryToLogin((int) _configurableFeatureId, out configurableToken))
                {
                    return false;
                }

                Logger.Info("[LicenseController] Configurable license detected");

                // Logs into the core feature using the current CoreEnum; success is read from
                // PrimaryToken.
                TryToLogin();

                return PrimaryToken != null;
            }
            finally
            {
                // Both tokens are logged off whether the probe passed, failed or threw, so IsValid
                // does not keep a login.
                if (configurableToken != null)
                {
                    configurableToken.LogOff();
                }
                if (PrimaryToken != null)
                {
                    PrimaryToken.LogOff();
                }
            }
        }

        /// <summary>
        ///     Attempts to login to the core license feature based on the information provided by the user.
        /// </summary>
        public override void Login()
        {
            // The first call prompts the user; any later call skips the prompt and logs in with
            // the stored feature id.
            PrimaryToken = !_userChosenFeatureId.HasValue
                ? TryLoginUsingConfigurableGxPOption(GxpAccess.GetAvailableGxPPlugins())
                : LogIntoConfigurable();
        }

        /// <summary>
        /// Attempts to Login based on a Configurable Option
        /// </summary>
        /// <param name="pluginList"></param>
        /// <returns></returns>
        private ILogonToken TryLoginUsingConfigurableGxPOption(Dictionary<string, string> pluginList)
        {
            Logger.Info("[LicenseController] Configurable license choice presenting to user.");
            // The dialog receives only plugin names; the key is recovered from the chosen name
            // below.
            var choice = _callback.ConfigurableLicenseDecision(pluginList.Values);

            // A null or empty answer means cancel: the application is asked to exit and null is
            // returned.
            if (string.IsNullOrEmpty(choice))
            {
                Logger.Info("[LicenseController] User canceled, so exiting the application.");
                _callback.ExitApplication();
                return null;
            }

            Logger.Info(string.Format("[LicenseController] User chose {0}, from configurable choices.", choice));

            // If two plugins share a name, the first in dictionary order wins.
            var valuePair = pluginList.FirstOrDefault(pair => pair.Value == choice);

            if (!valuePair.Equals(DefaultKvP))
            {
                // Storing the id here makes later Login calls skip the dialog.
                _userChosenFeatureId = ProcessAndChooseConfigurableGxPChoice(valuePair.Key);
                return LogIntoConfigurable();
            }

            Logger.Info("[LicenseController] User canceled.");
            return null;
        }

        private ILogonToken LogIntoConfigurable()
        {
            // The configurable feature must be held before the chosen core feature is tried;
            // without it no core login happens.
            if (!LogIntoConfigurableId())
            {
                return null;
            }

            return LoginToUserChosenId();
        }

        private ILogonToken LoginToUserChosenId()
        {
            if (!_userChosenFeatureId.HasValue)
            {
                throw new InvalidOperationException("_userChosenFeatureId != null");
            }
            // The stored int round-trips the enum value returned by
            // ProcessAndChooseConfigurableGxPChoice.
            CoreEnum = (EnumSoftMaxProLicensedFeature) _userChosenFeatureId.Value;
            TryToLogin();
            return PrimaryToken;
        }

        private bool LogIntoConfigurableId()
        {
            // A token that is still logged in is reused, so repeated logins don't open a second
            // configurable session.
            if (_configurableToken != null && _configurableToken.IsLoggedIn())
            {
                return true;
            }

            if (_configurableToken != null)
            {
                // The handler is detached before the field is overwritten so the old token's
                // log-off can't end the new primary login.
                _configurableToken.LoggedOff -= ConfigurableTokenOnLoggedOff;
            }
            if (!LicensingService.TryToLogin((int) _configurableFeatureId, out _configurableToken))
            {
                Logger.Info("[LicenseController-ConfigurableLicenseProcessor] Failed to log into configurable feature");
                return false;
            }
            _configurableToken.LoggedOff += ConfigurableTokenOnLoggedOff;

            return true;
        }

        private void ConfigurableTokenOnLoggedOff(object sender, EventArgs eventArgs)
        {
            // Losing the configurable license ends the core login as well.
            if (PrimaryToken != null)
            {
                PrimaryToken.LogOff();
            }
        }

        /// <summary>
        /// Does the actual work, mapping the user's choice into a processed domain.
        /// </summary>
        /// <param name="userChoice"></param>
        /// <returns></returns>
        private int ProcessAndChooseConfigurableGxPChoice(string userChoice)
        {
            // Compared by enum name, the same strings GetAvailableGxPPlugins uses as keys.
            if (SoftMaxPlugin.GxPDatabaseBased.ToString() == userChoice)
            {
                if (!GxpAccess.SelectDatabaseBasedPlugin())
                {
                    throw new ApplicationException(Resources.UnexpectedErrorOccuredDatabaseBasedGxPPlugin);
                }
                // CoreEnum already holds the GxP id if TempGxPCoreEnum was assigned.
                return (int) CoreEnum;
            }

            if (SoftMaxPlugin.GxPDefault.ToString() == userChoice)
            {
                if (!GxpAccess.SelectDefaultPlugin())
                {
                    throw new ApplicationException(Resources.UnexpectedErrorOccuredDefaultGxPPlugin);
                }
                // The default plugin takes its core, 7X and maintenance ids from the non-GxP Temp
                // properties; priority support is taken from TempGxPPrioritySupport.
                CoreEnum = TempCoreEnum;
                Core7XEnum = TempCore7XEnum;
                Maintenance = TempMaintenance;
                PrioritySupport = TempGxPPrioritySupport;
                return (int) CoreEnum;
            }

            // Any key other than the two plugin kinds is rejected.
            throw new InvalidOperationException(Resources.UserChoiceMadeInvalid);
        }
    }
}

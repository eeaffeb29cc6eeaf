/*
 * Chooses one core license processor and then exposes login, login state and the license source
 * name through it. The constructor builds three processors in a fixed order: configurable, then
 * GxP, then standard. Initialize logs the available GxP plugins and, if there are any, keeps the
 * first processor whose IsValid returns true. For the GxP and standard processors IsValid tries to
 * load a plugin, so checking has side effects and the order decides which one loads. LogIntoCore,
 * GetCoreLicenseKey and IsLogedIn do nothing, return empty or return false until Initialize has
 * kept a processor.
 */
namespace SoftMaxPro.ApplicationController.Licensing.CoreLicense
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GALRARIX.CommonComponents.Logging;
    using GALRARIX.Licensing;
    using SoftMaxPro.ApplicationController.Licensing.Access;
    using SoftMaxPro.ViewController.ViewModel.Licensing;

    /// <summary>
    /// Core License controller
    /// </summary>
    internal class GxPAwareCoreLicenseController : ICoreLicenseController
    {
        private readonly ISoftwareLog _logger;
        private readonly ILicensing _licensing;
        private readonly IGxpPluginAccess _gxpAccess;
        private readonly ILicensingCallBack _callback;
        /// <summary>
        /// List order is the priority order Initialize checks them in.
        /// </summary>
        private readonly List<ICoreLicenseProcessor> _licenseProcessors;
        /// <summary>
        /// Stays null when no plugins are found or no processor is valid; every public method
        /// checks for this.
        /// </summary>
        private ICoreLicenseProcessor _coreLicenseProcessor;

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="gxpAccess">Gxp Access</param>
        /// <param name="licensing">licensing service</param>
        /// <param name="licensingCallBack">licensing call back</param>
        /// <param name="metadataCollection">core license metadata</param>
        /// <param name="logger">The logger</param>
        public GxPAwareCoreLicenseController(IGxpPluginAccess gxpAccess, ILicensing licensing,
            ILicensingCallBack licensingCallBack, IEnumerable<SmpLicensingMetadata> metadataCollection,
            ISoftwareLog logger = null)
        {
            if (gxpAccess == null)
                throw new ArgumentNullException(nameof(gxpAccess));

            if (licensing == null)
                throw new ArgumentNullException(nameof(licensing));

            if (licensingCallBack == null)
                throw new ArgumentNullException(nameof(licensingCallBack));

            if (metadataCollection == null)
                throw new ArgumentNullException(nameof(metadataCollection));

            _gxpAccess = gxpAccess;
            _callback = licensingCallBack;
            // Falls back to the shared factory logger when the caller passes none.
            _logger = logger ?? LoggerFactory.Logger;
            _licensing = licensing;

            // Each processor's constructor runs the base constructor, which reads the build number
            // by reflection. The standard processor sets no PrioritySupport, so its priority retry
            // logs in with the enum's default, None (0).
            _licenseProcessors =
                new List<ICoreLicenseProcessor>
                {
                    new ConfigurableLicenseProcessor(_gxpAccess, licensing, licensingCallBack, metadataCollection)
                    {
                        // Gets the logger argument as passed, not the fallback in _logger.
                        Logger = logger,
                        TempCoreEnum = EnumSoftMaxProLicensedFeature.Core7X,
                        TempCore7XEnum = EnumSoftMaxProLicensedFeature.Core7X,
                        TempMaintenance = EnumSoftMaxProLicensedFeature.SmpMaintenance,
                        TempGxPCoreEnum = EnumSoftMaxProLicensedFeature.SmpGxPOnly,
                        TempGxPCore7XEnum = EnumSoftMaxProLicensedFeature.SmpGxPOnly7X,
                        TempGxPMaintenance = EnumSoftMaxProLicensedFeature.GxPMaintenance,
                        TempGxPPrioritySupport = EnumSoftMaxProLicensedFeature.GXPMaintenancePrioritySupport
                    },
                    new GxpLicenseProcessor(_gxpAccess, licensing, metadataCollection)
                    {
                        Logger = logger,
                        CoreEnum = EnumSoftMaxProLicensedFeature.SmpGxPOnly,
                        Core7XEnum = EnumSoftMaxProLicensedFeature.SmpGxPOnly7X,
                        Maintenance = EnumSoftMaxProLicensedFeature.GxPMaintenance,
                        PrioritySupport = EnumSoftMaxProLicensedFeature.GXPMaintenancePrioritySupport
                    },
                    new StandardLicenseProcessor(_gxpAccess, licensing, metadataCollection)
                    {
                        Logger = logger,
                        CoreEnum = EnumSoftMaxProLicensedFeature.Core7X,
                        Core7XEnum = EnumSoftMaxProLicensedFeature.Core7X,
                        Maintenance = EnumSoftMaxProLicensedFeature.SmpMaintenance
                    }
                };
        }

        /// <summary>
        /// Logs into core
        /// </summary>
        public void LogIntoCore()
        {
            // Only logs in again when a processor was chosen and its token is missing or logged
            // off; the GxP and standard processors also hide the other product's metadata on a
            // successful login.
            if (_coreLicenseProcessor != null && !_coreLicenseProcessor.IsLoggedIn())
                _coreLicenseProcessor.Login();
        }

        /// <summary>
        /// initialize core license
        /// </summary>
        public void Initialize()
        {
            _logger.Info("[LicenseController] Detecting plugins");
            var availablePlugins = _gxpAccess.GetAvailableGxPPlugins();
            // Each plugin is written as "key - value" and the pairs are joined with commas, or the
            // message ends in "None".
            _logger.Info("[LicenseController] Plugins found : " +
                         (availablePlugins.Any()
                             ? string.Join(", ",
                                 availablePlugins.Select(pair => pair.Key + " - " + pair.Value))
                             : "None"));

            // With no plugins, no processor is chosen, so later calls on this controller have no
            // effect.
            if (availablePlugins.Count == 0)
            {
                _callback.GxPPluginNotLoaded();
                return;
            }

            // The first valid processor wins and the rest are not checked; if none is valid,
            // _coreLicenseProcessor keeps its earlier value.
            foreach (var licenseProcessor in _licenseProcessors)
                if (licenseProcessor.IsValid())
                {
                    _coreLicenseProcessor = licenseProcessor;
                    return;
                }
        }

        /// <summary>
        /// Gets Core license entitlement key
        /// </summary>
        public string GetCoreLicenseKey()
        {
            // Null when no processor is chosen or the processor has no primary token.
            var currentEntitlement = _coreLicenseProcessor?.GetCurrentEntitlement();

            // Looks through every source for an entitlement equal to the current one and returns
            // that source's name. For example, if sources A and B exist and the entitlement
            // belongs to B, the result is B's name. It returns empty when there is no entitlement
            // or no source matches.
            return currentEntitlement == null
                ? string.Empty
                : _licensing.GetAvailableEntitlements()
                .Select(key => new {key = key, source = key})
                .SelectMany(c => c.key.GetEntitlements(), (c, entitlement) => new {c, entitlement})
                .Where(c => c.entitlement.Equals(currentEntitlement))
                .Select(c => c.c.source.GetSourceName())
                .FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// Checks if currently logged into core
        /// </summary>
        public bool IsLogedIn()
        {
            // False before Initialize has chosen a processor, even if a license token exists
            // elsewhere.
            return (_coreLicenseProcessor != null && _coreLicenseProcessor.IsLoggedIn());
        }
    }
}

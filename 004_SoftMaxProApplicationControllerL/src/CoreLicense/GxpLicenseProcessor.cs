namespace SoftMaxPro.ApplicationController.Licensing.CoreLicense
{
    using System.Collections.Generic;
    using GALRARIX.Licensing;
    using SoftMaxPro.ApplicationController.Licensing.Access;
    using SoftMaxPro.ViewController.ViewModel.Licensing;

    /// <summary>
    /// Core license processor for Gxp specific features
    /// </summary>
    internal class GxpLicenseProcessor : CoreLicenseProcessorBase
    {
        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="gxpAccess">Gxp plugin access</param>
        /// <param name="licensingService">Licensing service</param>
        /// <param name="metadata">core license metadata</param>
        public GxpLicenseProcessor(IGxpPluginAccess gxpAccess, ILicensing licensingService,
            IEnumerable<SmpLicensingMetadata> metadata)
            : base(gxpAccess, licensingService, metadata)
        { }
        
        /// <summary>
        /// Is the license processor valid
        /// </summary>
        public override bool IsValid()
        {
            // Valid only when the database-based plugin loads, whereas the base class loads the
            // default plugin.
            return GxpAccess.TryToLoadGxPDatabaseBasedPlugin();
        }

        /// <summary>
        /// Login but hides stuff from the data in the admin screen
        /// </summary>
        public override void Login()
        {
            // After a GxP login, metadata entries listing the standard core ids are hidden, so the
            // admin screen shows only GxP entries.
            LoginWithHideList(new List<int>
            {
                (int) EnumSoftMaxProLicensedFeature.Core,
                (int) EnumSoftMaxProLicensedFeature.Core7X
            });
        }
    }
}

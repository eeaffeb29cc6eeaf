using System.Collections.Generic;
using GALRARIX.Licensing;
using SoftMaxPro.ApplicationController.Licensing.Access;
using SoftMaxPro.ViewController.ViewModel.Licensing;

namespace SoftMaxPro.ApplicationController.Licensing.CoreLicense
{
    /// <summary>
    /// A standard liecnse processor for SMP
    /// </summary>
    internal class StandardLicenseProcessor : CoreLicenseProcessorBase
    {
        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="gxpAccess">Gxp plugin access</param>
        /// <param name="licensingService">Licensing service</param>
        /// <param name="metadata">core license metadata</param>
        public StandardLicenseProcessor(IGxpPluginAccess gxpAccess, ILicensing licensingService,
            IEnumerable<SmpLicensingMetadata> metadata)
            : base(gxpAccess, licensingService, metadata)
        { }

        /// <summary>
        /// Login but hides stuff from the data in the admin screen
        /// </summary>
        public override void Login()
        {
            // After a standard login, every metadata entry listing any GxP core id is hidden,
            // including the configurable one, in the admin screen.
            LoginWithHideList(new List<int>
            {
                (int) EnumSoftMaxProLicensedFeature.SmpGxPOnly,
                (int) EnumSoftMaxProLicensedFeature.SmpGxPOnly7X,
                (int) EnumSoftMaxProLicensedFeature.SmpGxPConfigurable
            });
        }
    }
}

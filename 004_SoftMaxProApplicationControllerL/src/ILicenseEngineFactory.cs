namespace SoftMaxPro.ApplicationController.Licensing
{
    using System.Collections.Generic;
    using GALRARIX.CommonComponents.Logging;
    using GALRARIX.Licensing;

    /// <summary>
    /// Factory interface for creating a license engine
    /// </summary>
    internal interface ILicenseEngineFactory
    {
        /// <summary>
        /// Builds the specified core entitlement identifications.
        /// </summary>
        /// <param name="coreEntitlementIdentifications">The core entitlement identifications.</param>
        /// <param name="logger">The logger.</param>
        /// <returns></returns>
        ILicensing Build(EntitlementIdentification[] coreEntitlementIdentifications, ISoftwareLog logger = null);

        /// <summary>
        /// Adds the license metadata to engine.
        /// </summary>
        /// <param name="identifications">The identifications.</param>
        void AddLicenseMetadataToEngine(IEnumerable<EntitlementIdentification> identifications);
    }
}

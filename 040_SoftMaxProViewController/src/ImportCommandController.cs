/*
 * Passes each import query straight to the command controller it is given and adds no logic, so
 * every answer reflects that controller's state at the moment of the call.
 */
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController
{
    public class ImportCommandController : IImportCommandController
    {
        private readonly SmpCommandController _smpCommandController;
        /// <summary>
        /// The controller is stored without a null check, so a null argument only fails on the
        /// first member access.
        /// </summary>
        public ImportCommandController(SmpCommandController commandController)
        {
            _smpCommandController = commandController;
        }

        public bool IsImportCommandEnabled => _smpCommandController.IsImportCommandEnabled;
        public bool UserHasPermissionToReadEmptyPlateOrCuvette => _smpCommandController.UserHasPermissionToReadEmptyPlateOrCuvette;
        public bool HasUserPermissionToOverwritePlateCuvetteData => _smpCommandController.HasUserPermissionToOverwritePlateCuvetteData;

        /// <summary>
        /// The feature id goes through unchanged; the command controller alone decides what it maps
        /// to.
        /// </summary>
        public bool IsImportLicensed(int importFeatureId)
        {
            return _smpCommandController.IsImportLicensed(importFeatureId);
        }

        public IAuditObjectIdentifier GetAuditObjectIdentifier()
        {
            return _smpCommandController.GetAuditObjectIdentifier();
        }
    }
}

/*
 * Exported through MEF under its concrete type, it holds the services an import needs and hands
 * them out. One operation controller is built in the constructor and shared by every caller, and
 * the user-interaction service is returned as is. Each CreateSmpImportOperation call builds a new
 * operation bound to the given data source and to the same permission, target and interaction
 * services.
 */
using System.ComponentModel.Composition;
using GALRARIX.Import.Interfaces;
using SoftMaxPro.ImportFeature.Interfaces;
using SoftMaxPro.Services.Notification;

namespace SoftMaxPro.Import
{
    [Export(typeof(SmpImportOperationFactory))]
    internal class SmpImportOperationFactory : ISmpImportOperationFactory
    {
        private readonly ISmpImportCommandController _smpImportCommandController;
        private readonly IGxPImportPermission _gxpImportPermission;
        private readonly ISmpImportTargetManager _importTargetManager;
        private readonly IUserInteractivity _userInteractivity;
        private readonly IImportOperationController _importOperationController;

        [ImportingConstructor]
        internal SmpImportOperationFactory(ISmpImportCommandController smpImportCommandController, IGxPImportPermission smpGxPImportPermission, ISmpImportTargetManager smpImportTargetManager, IUserInteractivity smpUserInteractivity)
        {
            _smpImportCommandController = smpImportCommandController;
            _gxpImportPermission = smpGxPImportPermission;
            _importTargetManager = smpImportTargetManager;
            _userInteractivity = smpUserInteractivity;

            // Because the controller is created once here, every command built from this factory
            // uses the same permission and license checks.
            _importOperationController = new SmpImportOperationController(_smpImportCommandController, _gxpImportPermission);
        }

        public ISmpImportOperation CreateSmpImportOperation(IImportDataSource importDataSource)
        {
            return new SmpImportOperation(importDataSource, _gxpImportPermission, _importTargetManager, _userInteractivity);
        }

        public IImportOperationController GetSmpImportOperationController()
        {
            return _importOperationController;
        }

        public IUserInteractivity GetUserInteractivity()
        {
            return _userInteractivity;
        }
    }
}

/*
 * Decides whether an import command may run by checking three rules in order. The current user
 * must have a GxP import permission, the application must enable the import command, and the
 * source's license feature, if it has one, must be licensed. All three must pass.
 */
using GALRARIX.Import.Interfaces;
using SoftMaxPro.Import.Properties;
using SoftMaxPro.ImportFeature.Interfaces;

namespace SoftMaxPro.Import
{
    internal class SmpImportOperationController : IImportOperationController
    {
        private readonly ISmpImportCommandController _smpImportCommandController;
        private readonly IGxPImportPermission _gxpImportPermission;

        internal SmpImportOperationController(ISmpImportCommandController smpImportCommandController, IGxPImportPermission smpGxPImportPermission)
        {
            _smpImportCommandController = smpImportCommandController;
            _gxpImportPermission = smpGxPImportPermission;
        }

        public bool ImportCommandCanExecute(IImportDataSource importDataSource, out string canExecuteFailMessage)
        {
            canExecuteFailMessage = string.Empty;

            var gxPImportPermissions = _gxpImportPermission.IsImportIntoNewSectionPermittedForCurrentUser() || _gxpImportPermission.IsImportToOverwritePermittedForCurrentUser();

            // Each later failed check overwrites the message, so the user sees only the last
            // failing rule. An unlicensed source's message beats a disabled command, which beats
            // missing permission.
            canExecuteFailMessage = !gxPImportPermissions ? Resources.ImportCommand_NoGxPPermission_Message : canExecuteFailMessage;

            var isImportCommandEnabled = _smpImportCommandController.IsImportCommandEnabled();

            canExecuteFailMessage = !isImportCommandEnabled ? Resources.ImportCommand_NotPermitted_Message : canExecuteFailMessage;

            var featureLicenseId = importDataSource.GetFeatureId();

            // A source with no feature id needs no license.
            var isLicensed = !featureLicenseId.HasValue || _smpImportCommandController.IsImportLicensed(featureLicenseId.Value);

            canExecuteFailMessage = !isLicensed ? string.Format(Resources.ImportCommand_NotLicensed_Message, importDataSource.GetSourceName()) : canExecuteFailMessage;

            return isImportCommandEnabled && gxPImportPermissions && isLicensed;
        }
    }
}

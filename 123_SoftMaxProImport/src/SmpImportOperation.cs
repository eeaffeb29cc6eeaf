/*
 * Runs one import from a single data source and reports failures. The source creates a new import
 * operation, which produces the imported data. Each item that has metadata is offered to the
 * target manager, which may pick a plate and may return a failure message. Every per-item message
 * or exception is shown as an error box and written to the audit trail. An exception ends the
 * whole run, so items after it are not processed.
 */
using System;
using System.Windows;
using GALRARIX.Import.Interfaces;
using SoftMaxPro.Import.Properties;
using SoftMaxPro.ImportFeature.Interfaces;
using SoftMaxPro.Services.Notification;

namespace SoftMaxPro.Import
{
    internal class SmpImportOperation : ISmpImportOperation
    {
        private readonly IGxPImportPermission _gxpImportPermission;
        private readonly ISmpImportTargetManager _importTargetManager;
        private readonly IUserInteractivity _userInteractivity;
        private readonly IImportDataSource _importDataSource;

        internal SmpImportOperation(IImportDataSource importDataSource, IGxPImportPermission smpGxPImportPermission, ISmpImportTargetManager smpImportTargetManager, IUserInteractivity smpUserInteractivity)
        {
            _importDataSource = importDataSource;
            _gxpImportPermission = smpGxPImportPermission;
            _importTargetManager = smpImportTargetManager;
            _userInteractivity = smpUserInteractivity;
        }

        public void Import(string[] parameter)
        {
            IImportOperation importOperation = null;
            IImportData currentImportedData = null;

            try
            {
                importOperation = _importDataSource.CreateNewImportOperation();

                var importViewModels = importOperation.Import(parameter);

                // A null result ends the import silently, with no notification or audit entry.
                if (importViewModels == null) return;

                foreach (var importedData in importViewModels)
                {
                    currentImportedData = importedData;

                    // Items without metadata are skipped because both the target lookup and the
                    // audit text need it.
                    if (currentImportedData == null || currentImportedData.GetMetaData() == null) continue;

                    if (_importTargetManager == null) continue;

                    string importFailMessage;
                    var importTarget = _importTargetManager.GetPlateToImport(currentImportedData.GetMetaData(), out importFailMessage);

                    // A plate and a failure message can both come back; the data is still applied
                    // to the plate before the message is reported.
                    if (importTarget != null) importTarget.SetImportedData(currentImportedData);

                    if (string.IsNullOrEmpty(importFailMessage)) continue;

                    var importSourceInformation = currentImportedData.GetMetaData().GetSourceInformation();

                    // Audit arguments are always the pair: source information, then failure text.
                    var auditTrailArguments = new[]{importSourceInformation, importFailMessage};

                    NotifyAndAddAuditPoint(importFailMessage, importOperation, auditTrailArguments);
                }
            }
            catch (Exception e)
            {
                // currentImportedData still holds the item that was being processed when the
                // exception was thrown, or null if it came before the first item.
                var exceptionAuditTrailArguments = GetAuditTrailData(currentImportedData, e);

                var importFailMessage = e.Message;

                NotifyAndAddAuditPoint(importFailMessage, importOperation, exceptionAuditTrailArguments);
            }
        }

        private void NotifyAndAddAuditPoint(string importFailMessage, IImportOperation importOperation, string[] arguments)
        {
            var notificationParameters = new NotificationParameters(caption: Resources.SoftMaxProImportCaption, text: importFailMessage, confirmationOption: ConfirmationOption.Ok, messageBoxImage: MessageBoxImage.Hand);

            _userInteractivity.Notify(notificationParameters);

            //Add audit trail
            var operationName = (importOperation != null ? importOperation.GetOperationName() : Resources.SmpImportOperation_Text) + Resources.SmpImportOperationt_Failed_Text;

            // The audit entry name uses the operation's own name, or a generic one when the
            // exception came before the operation existed, followed by a failed suffix.
            _gxpImportPermission.AddAuditTrailMessage(operationName, arguments);
        }

        private static string[] GetAuditTrailData(IImportData firstImportedData, Exception exception)
        {
            var importException = exception as ImportException;

            // An ImportException's own source information wins. Otherwise the current item
            // supplies it, and an empty string is used when neither exists.
            var importSourceInformation = importException != null ? importException.ImportSourceInformation : string.Empty;
            
            if (String.IsNullOrEmpty(importSourceInformation))
            {
                importSourceInformation = firstImportedData != null ? firstImportedData.GetMetaData().GetSourceInformation() : string.Empty;
            }
            

            return new[]{importSourceInformation, exception.Message};
        }
    }
}

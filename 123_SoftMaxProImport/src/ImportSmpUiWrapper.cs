/*
 * Adapts the application's user-interaction service to the import library's interface and is
 * exported through MEF. File selection is forwarded, and its result is copied into the library's
 * own FileSelection type. Notifications become OK-only message boxes.
 */
using System.ComponentModel.Composition;
using GALRARIX.Import.Interfaces;
using SoftMaxPro.Services.Notification;

namespace SoftMaxPro.Import
{
    [Export(typeof(IImportUserInteractivity))]
    internal class ImportSmpUiWrapper : IImportUserInteractivity
    {
        private readonly IUserInteractivity _smpUserInteractivity;

        [ImportingConstructor]
        internal ImportSmpUiWrapper(IUserInteractivity smpUserInteractivity)
        {
            _smpUserInteractivity = smpUserInteractivity;
        }

        public GALRARIX.Import.Interfaces.FileSelection GetFileSelection(string initialDirectory, string filterString)
        {
            var fileSelection = _smpUserInteractivity.GetFileSelection(initialDirectory, filterString);
            
            // A null selection from the service is passed on as null rather than wrapped.
            return fileSelection == null ? null : new GALRARIX.Import.Interfaces.FileSelection(fileSelection.FilterIndex, fileSelection.FilePath);
        }

        public void Notify(string text)
        {
            _smpUserInteractivity.Notify(new NotificationParameters(ConfirmationOption.Ok, text));
        }
    }
}

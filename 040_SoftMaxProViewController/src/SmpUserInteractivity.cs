/*
 * Connects the import feature's user-interaction interface to the injected IUser service by
 * forwarding file selection and notification requests to it.
 */
using System.ComponentModel.Composition;
using DocumentModelInterface;
using SoftMaxPro.Services.Notification;


namespace SoftMaxPro.ViewController
{
    [Export(typeof (IUserInteractivity))]
    class SmpUserInteractivity : IUserInteractivity
    {
        private readonly IUser _smpUserInterface;

        [ImportingConstructor]
        internal SmpUserInteractivity(IUser user)
        {
            _smpUserInterface = user;
        }

        public FileSelection GetFileSelection(string initialDirectory, string filterString)
        {
            DocumentExtensions.FileSelection selection = _smpUserInterface.GetFileSelection(initialDirectory, filterString);

            // A null selection is returned as null; otherwise the filter index and file name are
            // copied into the import-side FileSelection type.
            return null != selection ? new FileSelection(selection.SelectedFilterIndex, selection.FileName) : null;
        }

        public ConfirmResponse Notify(NotificationParameters notificationParameters)
        {
            return _smpUserInterface.NotifyOrConfirm(notificationParameters);
        }
    }
}

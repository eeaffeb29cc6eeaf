namespace SoftMaxPro.Readers.SettingsUI
{
    using System;
    using System.Linq;
    using System.Windows;

    using GALRARIX.CommonComponents.ErrorHandling;
    using GALRARIX.Controls.ProgressDialogControl;

    using ReadersCommon.Properties;

    /// <summary>
    /// Class to launch a progress dialog.
    /// </summary>
    public class ProgressDialogUtility
    {
        #region Static Fields

        /// <summary>
        /// Reference to the crrently open progress dialog, or null if no dialog is open.
        /// </summary>
        private static ProgressDialog _progress;

        /// <summary>
        /// Action to execute when the user presses cancel.
        /// </summary>
        private static Action s_actionOnCancel;

        /// <summary>
        /// Default title for use with this class.
        /// </summary>
        private static string s_defaultTitle = "Application Error";

        #endregion

        #region Public Properties

        public static string DefaultDialogTitle
        {
            get
            {
                return s_defaultTitle;
            }

            set
            {
                s_defaultTitle = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Setup the internal dialog.
        /// </summary>
        /// <param name="message">Message shown in the status sub label.</param>
        /// <param name="onUserCancel">Action that is executed should the user click cancel.</param>
        /// <param name="ownerWindow">Parent window for the internal dialog. This tends to make it appear over the top of its parent. Can be null, in that case it will be AlwaysOnTop</param>
        private static void CreateProgressDialog(string message, Action onUserCancel, System.Windows.Window ownerWindow)
        {
            // A null title leaves the dialog's default title in place.
            CreateProgressDialog(null, message, onUserCancel, ownerWindow);
        }

        /// <summary>
        /// Setup the internal dialog.
        /// </summary>
        /// <param name="title">Title displayed in the title bar</param>
        /// <param name="message">Message shown in the status sub label.</param>
        /// <param name="onUserCancel">Action that is executed should the user click cancel.</param>
        /// <param name="ownerWindow">Parent window for the internal dialog. This tends to make it appear over the top of its parent. Can be null, in that case it will be AlwaysOnTop</param>
        private static void CreateProgressDialog(string title, string message, Action onUserCancel, System.Windows.Window ownerWindow)
        {
            if (onUserCancel == null)
            {
                // The cancel button is only shown when there is a cancel action to run.
                _progress = new ProgressDialog(ProgressDialogSettings.WithSubLabel);
            }
            else
            {
                _progress = new ProgressDialog(ProgressDialogSettings.WithSubLabelAndCancel);
            }

            if (title != null)
            {
                _progress.Title = title;
            }

            if (ownerWindow != null)
            {
                _progress.Owner = ownerWindow;
            }
            else
            {
                // Without an owner the dialog is made top-most so it stays above other windows.
                _progress.Topmost = true;
            }

            // Only one dialog is tracked at a time; creating a new one overwrites the stored
            // dialog and cancel action.
            s_actionOnCancel = onUserCancel;

            // Handle when method being executed signals it'll take further
            // attempts to cancel it won't work.
            _progress.Cancel += _OnProgressCancel;
            _progress.ErrorEvent += _progressErrorEvent;

            _progress.Label = message;
        }

        /// <summary>
        /// Show the progress dialog which takes up all screen area (modal)
        /// </summary>
        /// <param name="message">Message that appears in the status subtitle.</param>
        /// <param name="onUserCancel">Action to execute if the user presses cancel.</param>
        /// <param name="ownerWindow">Parent window for the internal dialog. This tends to make it appear over the top of its parent. Can be null, in that case it will be AlwaysOnTop</param>
        public static void ShowProgressDialog(string message, Action onUserCancel, System.Windows.Window ownerWindow)
        {
            ShowProgressDialog(null, message, onUserCancel, ownerWindow);
        }

        /// <summary>
        /// Show the progress dialog which takes up all screen area (modal)
        /// </summary>
        /// <param name="title">Title displayed in the title bar</param>
        /// <param name="message">Message that appears in the status subtitle.</param>
        /// <param name="onUserCancel">Action to execute if the user presses cancel.</param>
        /// <param name="ownerWindow">Parent window for the internal dialog. This tends to make it appear over the top of its parent. Can be null, in that case it will be AlwaysOnTop</param>
        public static void ShowProgressDialog(string title, string message, Action onUserCancel, System.Windows.Window ownerWindow)
        {
            CreateProgressDialog(title, message, onUserCancel, ownerWindow);
            // Blocks until the dialog is closed; CloseProgressDialog must be called from elsewhere
            // to end it.
            _progress.ShowDialog();
        }

        /// <summary>
        /// Close busy indicator. Call this directly after a try to stop the internal dialog if it hasn't stopped.
        /// </summary>
        public static void CloseProgressDialog()
        {
            if (_progress != null)
            {
                _progress.Close();
            }

            // Handlers are detached and the field cleared even when no dialog was open.
            _CleanUpProgressDialog();
        }

        /// <summary>
        /// Execute a task against a loading or notification dialog.
        /// </summary>
        /// <param name="message">Message to display below the progress bar.</param>
        /// <param name="method">Method to execute once the dialog is shown.</param>
        /// <param name="onUserCancel">Method to execute should the user attempt to cancel</param>
        /// <param name="ownerWindow">Parent window for the internal dialog. This tends to make it appear over the top of its parent. Can be null, in that case it will be AlwaysOnTop</param>
        public static void ShowNotificationDialog(string message, Action method, Action onUserCancel, System.Windows.Window ownerWindow)
        {
            CreateProgressDialog(message, onUserCancel, ownerWindow);

            try
            {
                // Failures from the method are reported in an error box with the owner window, and
                // the dialog state is always cleared afterwards.
                _progress.Execute(method);
            }
            catch (GALRARIX.CommonComponents.ErrorHandling.ComponentException ex)
            {
                // Component errors are shown with their registered description instead of the raw
                // exception text.
                ShowMessageErrorBoxModal(
                    ownerWindow,
                    GALRARIX.CommonComponents.ErrorHandling.ErrorManager.GetErrorDescription(ex.GetLastError(), true),
                    ProgressDialogUtility.DefaultDialogTitle,
                    MessageBoxButton.OK);
            }
            catch (Exception ex)
            {
                ShowMessageErrorBoxModal(ownerWindow, ex.ToString(), ProgressDialogUtility.DefaultDialogTitle, MessageBoxButton.OK);
            }
            finally
            {
                _CleanUpProgressDialog();
            }
        }

        /// <summary>
        /// Clean up the progress dialog.
        /// </summary>
        private static void _CleanUpProgressDialog()
        {
            if (_progress != null)
            {
                // Remove event handlers
                _progress.ErrorEvent -= _progressErrorEvent;
                _progress.Cancel -= _OnProgressCancel;
                _progress = null;
            }
        }

        /// <summary>
        /// On progress cancel.
        /// </summary>
        private static void _OnProgressCancel()
        {
            if (s_actionOnCancel != null)
            {
                s_actionOnCancel();
            }
        }

        /// <summary>
        /// From ProgressDialogControl.cs
        /// </summary>
        /// <param name="exception">the exception being sent from the method being executed.</param>
        /// <remarks>
        /// A progress dialog doesn't copy exception to our thread (an InvalidOperationException will be thrown, not the one that occurred)
        /// so userException is a way to pass it
        /// </remarks>
        private static void _progressErrorEvent(Exception exception)
        {
            // Message boxes must be shown on the UI thread; from a worker thread the call is
            // marshalled and waited on so the worker does not continue until the user has closed
            // the box.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                ShowMessageErrorBoxModal(
                    Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive), 
                    exception.Message, 
                    DefaultDialogTitle, 
                    MessageBoxButton.OK);
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(
                    new EventHandler(
                        delegate
                            {
                                ShowMessageErrorBoxModal(
                                    Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive),
                                    exception.Message,
                                    DefaultDialogTitle,
                                    MessageBoxButton.OK);
                            }),
                    null,
                    null).Wait();
            }
        }

        /// <summary>
        /// Shows a message box modally
        /// </summary>
        /// <param name="owner">Owner of modal dialog</param>
        /// <param name="description">Main description/content of the message box</param>
        /// <param name="caption">Caption of message box's title</param>
        /// <param name="button">buttons you want shown in the message box</param>
        /// <param name="messageBoxImage">Icon or warning image.</param>
        /// <returns>Result of the message box</returns>
        public static MessageBoxResult ShowMessageBoxModal(System.Windows.Window owner, string description, string caption, MessageBoxButton button, MessageBoxImage messageBoxImage)
        {
            return MessageBox.Show(
                owner,
                description,
                caption,
                button,
                messageBoxImage);
        }

        /// <summary>
        /// Show messagebox saying that there is some error
        /// </summary>
        /// <param name="owner">Owner window of the message box</param>
        /// <param name="description">Description of error</param>
        /// <param name="caption">caption of the message box</param>
        /// <param name="button">buttons shown in the message box</param>
        public static MessageBoxResult ShowMessageErrorBoxModal(System.Windows.Window owner, string description, string caption, MessageBoxButton button)
        {
            return ProgressDialogUtility.ShowMessageBoxModal(owner, description, caption, button, MessageBoxImage.Error);
        }
        #endregion
    }
}

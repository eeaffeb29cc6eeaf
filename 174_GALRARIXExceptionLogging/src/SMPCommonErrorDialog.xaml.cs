/*
 * Builds a modal WPF error dialog for an unhandled exception. The constructor logs the full
 * exception, unwraps one inner level, and picks the message and buttons. It decides whether the
 * app must close from the terminating flag and the exception type, and stores that decision in
 * ExitApp for the caller. The details box starts collapsed, and the show-detail button toggles it
 * while switching the window's maximum width. IsErrorFatal sets fatal status from
 * SMPCustomException severity and from a fixed list of exact runtime types.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using GALRARIX.ExceptionLogging.Properties;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using System.IO;

namespace GALRARIX.ExceptionLogging
{
    /// <summary>
	/// Interaction logic for SMPCommonErrorDialog.xaml
	/// </summary>
	public sealed partial class SMPCommonErrorDialog
	{
        #region Private Data Members
        /// <summary>
        /// These are the maximum window widths in device-independent pixels: 700 while details are
        /// hidden and 1200 while the stack-trace box is shown.
        /// </summary>
        private const int mMaxCollpasedWidth = 700;
        private const int mMaxExpandedWidth = 1200;
        #endregion

        #region Properties
        /// <summary>
        /// This is true when the message says the application must close. The dialog only sets it,
        /// so acting on it is left to whoever shows the dialog.
        /// </summary>
        public bool ExitApp { get; set; }        
        #endregion

        #region ConstructorAndDestructor

       
        /// <summary>
        /// Initializes a new instance of the <see cref="SMPCommonErrorDialog"/> class.
        /// </summary>
        /// <param name="e">The e.</param>
        public SMPCommonErrorDialog(UnhandledExceptionEventArgs e)
        {
            InitializeComponent();

            // Set Owner
            if (Application.Current.MainWindow.IsInitialized &&
                (Application.Current.MainWindow != this))
            {
                // The main window must be initialized and must not be this dialog, because WPF
                // rejects a window as its own owner.
                this.Owner = Application.Current.MainWindow;
            }
            this.ModifyWindow(SystemMenuMode.NoButtons);
            
            this.MaxWidth = mMaxCollpasedWidth;

            //fetch the exception
            Exception exception = e.ExceptionObject as Exception;
            // The outermost exception is logged before any unwrapping, so the log keeps the whole
            // chain while the dialog shows only one level down.
            ExceptionLogger.LogException(exception);
            if (exception.InnerException != null)
            {
                // Only one level is unwrapped. An Exception wrapping X wrapping Y is displayed and
                // judged as X.
                exception = exception.InnerException;
            }

            // Status is decided on the unwrapped exception, so a wrapped
            // TargetInvocationException, which is in the fatal list, makes the dialog say the app
            // must close.
            SetInitialStatusAndControlText(exception, e.IsTerminating);
            TargetInvocationException tie = exception as TargetInvocationException;
            if (tie != null) //Stack-trace shows too much of ReflectionTypeLoadException, hence extract it
            {
                // Example: an unwrapped TargetInvocationException holding a
                // ReflectionTypeLoadException shows the first loader exception's message with the
                // outer load exception's stack trace. If the loader list is empty, neither text is
                // set here.
                ReflectionTypeLoadException rtle = tie.InnerException as ReflectionTypeLoadException;
                if (rtle != null)
                {
                    var loaderExceptions = rtle.LoaderExceptions;
                    if (loaderExceptions != null && loaderExceptions.Length > 0)
                    {
                        SetErrorText(loaderExceptions[0].Message);
                        SetInformationText(rtle.StackTrace);
                    }
                }
                else
                {
                    // Any other TargetInvocationException is skipped, and its inner exception's
                    // message and stack trace are shown.
                    var innerException = tie.InnerException;
                    SetErrorText(innerException.Message);
                    SetInformationText(innerException.StackTrace);
                }
            }
            else
            {
                SetErrorText(exception.Message);
                SMPCustomException smpCustomException = exception as SMPCustomException;
                // A custom exception's EnvironmentStackTrace is shown when it has text, and the
                // ordinary stack trace is used otherwise. The type check comes first, so the cast
                // is non-null when its property is read.
                if (IsSMPCustomException(exception) && !String.IsNullOrEmpty(smpCustomException.EnvironmentStackTrace))
                    {
                        SetInformationText(smpCustomException.EnvironmentStackTrace);
                    }
                    else
                        SetInformationText(exception.StackTrace);
                
            }
        }
        #endregion

        #region EventHandlers
        /// <summary>
        /// Handles the Click event of the buttonClose control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            // This handler only sets Result, and it does not read ExitApp.
            this.Result = true;
        }

        /// <summary>
        /// Handles the Click event of the buttonShowDetail control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        void buttonShowDetail_Click(object sender, RoutedEventArgs e)
        {
            // Setting SizeToContent again in both branches makes the window re-measure after the
            // box's visibility changes, within the new MaxWidth.
            if (textBoxInformation.Visibility == Visibility.Visible)
            {
                buttonShowDetail.Content = Properties.Resources.ShowDetails;
                textBoxInformation.Visibility = Visibility.Collapsed;
                this.MaxWidth = mMaxCollpasedWidth;
                this.SizeToContent = SizeToContent.WidthAndHeight;
            }
            else
            {
                buttonShowDetail.Content = Properties.Resources.HideDetails;
                textBoxInformation.Visibility = Visibility.Visible;
                this.MaxWidth = mMaxExpandedWidth;
                this.SizeToContent = SizeToContent.WidthAndHeight;
            }
        }
        #endregion

        #region PrivateMethods
        /// <summary>
        /// Sets the initial status and control text.
        /// </summary>
        /// <param name="unhandledException">The unhandled exception.</param>
        /// <param name="isTerminating">if set to <c>true</c> [is terminating].</param>
        private void SetInitialStatusAndControlText(Exception unhandledException, bool isTerminating)
        {
            this.Title = Properties.Resources.UnhandledError;
            textBoxInformation.Visibility = Visibility.Collapsed;
            // A terminating runtime error always forces the close message. Otherwise the exception
            // type decides, so a non-terminating fatal exception still gives ExitApp true.
            if (isTerminating || IsErrorFatal(unhandledException))
            {
                labelHead.Text = Properties.Resources.SMPMustClose;
                buttonClose.Content = Properties.Resources.Close;
                ExitApp = true;
            }
            else
            {
                labelHead.Text = Properties.Resources.SMPContinueOnError;
                buttonClose.Content = Properties.Resources.ReturnToSMP;
                ExitApp = false;
            }
            buttonShowDetail.Content = Properties.Resources.ShowDetails;
        }

        /// <summary>
        /// Sets the error text.
        /// </summary>
        /// <param name="error">The error.</param>
        private void SetErrorText(string error)
        {
            // A null message is shown as "Unknown" inside the localized Error format, so the label
            // never holds an empty placeholder.
            if (null == error)
            {
                labelError.Text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.Error, "Unknown");
                return;
            }
            labelError.Text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.Error,error);
        }

        /// <summary>
        /// Sets the information text.
        /// </summary>
        /// <param name="information">The information.</param>
        private void SetInformationText(string information)
        {
            // A null stack trace, which an exception that was never thrown has, shows the
            // NoInformation resource instead.
            if (null == information)
            {
                textBoxInformation.Text = Properties.Resources.NoInformation;
                return;
            }
           
            textBoxInformation.Text = information;
        }

        /// <summary>
        /// Determines whether the specified unhandled exception is fatal.
        /// </summary>
        /// <param name="unhandledException">The unhandled exception.</param>
        /// <returns>
        /// 	<c>true</c> if [is error fatal] [the specified unhandled exception]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsErrorFatal(Exception unhandledException)
        {
            // Type checks use exact equality, so a subclass of a listed type is not fatal. Custom
            // exceptions are the exception, because IsSMPCustomException also accepts subclasses.
            Type type = unhandledException.GetType();
            if (IsSMPCustomException(unhandledException) &&
                       ((unhandledException as SMPCustomException).SeverityOfException == SeverityLevel.Fatal))
                {
                    return true;
                }
            if (
                type == typeof(InvalidProgramException)
                || type == typeof(DllNotFoundException)
                || type == typeof(EntryPointNotFoundException)
                || type == typeof(StackOverflowException)
                || type == typeof (FileNotFoundException)
                || type == typeof (FileLoadException)
                || type == typeof(TargetInvocationException)
                )
            {                
                return true;
            }
            return false;
        }

     private static bool IsSMPCustomException(Exception exception)
        {
            Type type = exception.GetType();
            // Accepts SMPCustomException itself and any derived type, which makes it equivalent to
            // an "is SMPCustomException" check.
            return type == typeof (SMPCustomException) || type.IsSubclassOf(typeof (SMPCustomException));
        }
        #endregion
    }
}

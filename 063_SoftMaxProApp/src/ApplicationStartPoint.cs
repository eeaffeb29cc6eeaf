using System;
using System.Diagnostics;

namespace SoftMaxProApp
{
    internal static class ApplicationStartPoint
    {
        /// <summary>
        /// This class is the starting point for the SMP application.
        /// It should keep all methods which is related to starting point of the SMP application.
        /// </summary>
        private static readonly object LockError = new object();

        /// <summary>
        /// Flag to check whether the critical error dialog is shown or not.
        /// </summary>
        private static bool _terminatingErrorDialogDisplayed = false;

        /// <summary>
        /// Flag to check whether there is an error in critical condition is being processed or not.
        /// </summary>
        private static bool _processingError = false;

        private static bool _exiting = false;

        /// <summary>
        /// This Method is the starting point for the SMP application.
        /// It Creates an instance of application class and subscribes to error events and start the application.
        /// </summary>
        [STAThread]
        [DebuggerNonUserCode]
        public static void Main()
        {
            // Handlers are subscribed before InitializeComponent and Run, so errors raised during
            // startup are also caught.
            try
            {
                // Creating an Instance of SoftMaxPro Application Class.
                var app = new SoftMaxProApplication();

                //Subscribe to Error handlers
                SubscribeToErrorHandlers(app);

                //Start the Application
                app.InitializeComponent();
                app.Run();
            }
            catch (Exception ex)
            {
                // This path only runs if startup or Run throws outside the subscribed handlers.
                // Logging may itself fail, so the trace write and the message box still follow.
                string message = string.Format("Unhandled error occured while initializing the application. {0}", ex);
                try
                {
                    GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Error(message, ex);
                }
                catch
                {
                    // If reporting is failed ignore this exception.
                }
                System.Diagnostics.Trace.WriteLine(message);
                System.Windows.MessageBox.Show(message, "Unhandled error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Method to Subscribe to various error handlers.
        /// </summary>
        /// <param name="app">Object of the SoftMaxProApplication.</param>
        private static void SubscribeToErrorHandlers(SoftMaxProApplication app)
        {
            app.DispatcherUnhandledException+= ApplicationDispatcherUnhandledException;

            // Subscribe to the unhandled exception handler, it will handle only critical unhandled exception.
            AppDomain.CurrentDomain.UnhandledException += SoftMaxProApplicationUnhandledException;

            // Subscribe to the Unobserved Task Error Handler
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
        }

        private static void ApplicationDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            var exception = e.Exception;

            // This one framework exception is matched by source, message and method and then
            // silently swallowed. A change to any of the three strings stops the match.
            if (exception.Source.Equals("PresentationFramework") &&
                exception.Message.Equals("'This TextNavigator' has no scoping text element.") &&
                exception.TargetSite.Name.Equals("MoveToElementEdge"))
            {
                e.Handled = true;
                return;
            }

                        
            var new_args = new UnhandledExceptionEventArgs(exception, false);
            // Out of memory closes the app after a single message. Other exceptions show the
            // common error dialog as non-terminating.
            if (exception.GetType() == typeof(OutOfMemoryException))
            {
                //Making sure the Error dialog is shown only once.
                if (!_terminatingErrorDialogDisplayed)
                {
                    _terminatingErrorDialogDisplayed = true;
                    //Show Out of memory message and close the application.
                    System.Windows.MessageBox.Show(Properties.Resources.OutOfMemoryMessageString,
                                                    Properties.Resources.AboutSoftMaxPro,
                                                    System.Windows.MessageBoxButton.OK,
                                                    System.Windows.MessageBoxImage.Hand);
                    Environment.Exit(Environment.ExitCode);
                }
            }
            else
            {
                ShowSmpCommonErrorDialog(new_args);
            }

            // Marking the exception handled keeps the dispatcher running unless Exit was called
            // above.
            e.Handled = true;
        }

        private static void TaskScheduler_UnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            // ignore exceptions in Helios framework
            if (e.Exception.ToString().Contains("Helios"))
            {
                return;
            }
            ShowCommonErrorDialog(e.Exception.ToString());
        }

        /// <summary>
        /// Event Handler for Unhandled Exception from Application Domain.
        /// </summary>
        private static void SoftMaxProApplicationUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Shares LockError and _processingError with ShowSmpCommonErrorDialog, so a second
            // error arriving while one is in progress is dropped.
            lock (LockError)
            {
                if (_processingError)
                {
                    return;
                }

                // In the non-terminating branch this flag is still set when
                // ShowSmpCommonErrorDialog runs, so that call returns without showing anything,
                // and the flag is not cleared afterward.
                _processingError = true;

                if (e.IsTerminating)
                {
                    if (!_terminatingErrorDialogDisplayed)
                    {
                        _terminatingErrorDialogDisplayed = true;
                        // ExceptionObject need not be an Exception, so the cast can give null and
                        // a generic message is shown.
                        var exception = e.ExceptionObject as Exception;
                        string messagebox_text;
                        if(exception == null)
                        {
                            GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Error ("[SoftMaxPro] Unhandled exception is null, cannot report error details");
                            messagebox_text = Properties.Resources.UnexpectedError;                             
                        }
                        else if (exception.GetType() == typeof (OutOfMemoryException))
                        {
                            messagebox_text = Properties.Resources.OutOfMemoryMessageString;
                        }
                        else
                        {
                            messagebox_text = exception.Message;
                        }
                        GALRARIX.ExceptionLogging.ExceptionLogger.LogException(exception);
                        ShowCommonErrorDialog(messagebox_text);
                        _processingError = false;
                        Environment.Exit(Environment.ExitCode);
                    }
                }
                else
                {
                    ShowSmpCommonErrorDialog(new UnhandledExceptionEventArgs((e.ExceptionObject as Exception), false));
                }
            }
        }

	    /// <summary>
		/// When there is a critical error in SMP, display following message in the dialog box.
		/// "SoftMax Pro is closing due to an unexpected problem." + error string passing as parameter
		/// </summary>
		private static void ShowCommonErrorDialog(string errorMessage)
		{
			// The "Error" resource is used as a format string with errorMessage as its argument.
			System.Windows.MessageBox.Show(ResourceHelper.GetString("SMPIsClosingMessage") + "\n" + string.Format(System.Globalization.CultureInfo.CurrentCulture, ResourceHelper.GetString("Error"), errorMessage), ResourceHelper.GetString("FatalErrorTitle"));		
        }

        /// <summary>
        /// Method to show the Critical Error Dialog.
        /// Avoid Multiple instances of Dialog while showing critical exception.
        /// </summary>
        private static void ShowSmpCommonErrorDialog(UnhandledExceptionEventArgs newArgs)
        {
            // The lock is re-entrant for the same thread, but the _processingError check still
            // stops nested dialogs.
            lock (LockError)
            {
                if (_processingError || _exiting)
                {
                    return;
                }
                _processingError = true;

                var exceptionLoggerDialog = new GALRARIX.ExceptionLogging.SMPCommonErrorDialog(newArgs);
                try
                {
                    exceptionLoggerDialog.Topmost = true;
                    exceptionLoggerDialog.ShowDialog();
                    // The dialog reports whether the user chose to quit. _exiting is set first so
                    // that later errors do not open another dialog.
                    if (exceptionLoggerDialog.ExitApp)
                    {
                        _exiting = true;
                        Environment.Exit(Environment.ExitCode);
                    }
                }
                catch (Exception ex)
                {
                    // If the dialog itself fails, the process always exits after a plain message
                    // box.
                    ShowCommonErrorDialog(ex.ToString());
                    _exiting = true;
                    Environment.Exit(Environment.ExitCode);
                }
                finally
                {
                    _processingError = false;
                    exceptionLoggerDialog.Dispose();
                }
            }
        }      
    }
}

namespace Pellalin.NX.WellViewer
{
    using Pellalin.Analysis.Logic;
    using GALRARIX.CommonComponents.Logging;
    using BelleRo.CacheManager;
    using BelleRo.Controls;
    using BelleRo.Globals;
    using BelleRo.Licensing;
    using BelleRo.NX.Logic;
    using BelleRo.SharedCode;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Core;
    using BelleRo.Utilities.Deployment;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Threading;
    using System.ComponentModel.Composition.Hosting;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Application entry point.
    /// </summary>
    internal static class MainEntryPoint
    {
        #region Constants
        /// <summary>
        /// This is both the mutex name and the channel name prefix, so it must be identical in
        /// every instance.
        /// </summary>
        private const string _UniqueName = "IxleRix_MiniMax_WellViewer";

        /// <summary>
        /// Used when CacheMemoryLimitMB is missing or not an integer.
        /// </summary>
        private const int _DefaultCacheMemoryLimitMB = 1000;

        #endregion

        private static Reporter s_reporter;
        private static Dispatcher s_dispatcher;
        private static ErrorDialog s_errorDisplay;
        private static CompositionContainer s_compositionContainer;

        [STAThread]
        public static void Main()
        {
            // These calls will handle any exceptions they find thrown when loading
            // bellero service assemblies that use unmanaged code.  It must be called
            // prior to any code that might load one of those assemblies.
            string[] subDirectories = new string[] { "ImageFormats" };
            // Must come before any type from the image format assemblies is touched, or their load
            // fails before the resolver exists.
            DeploymentHelper.SetupAssemblyResolutionPaths(subDirectories);
            DeploymentHelper.SetupUnmanagedSearchPaths();

            // Ensure only one instance of the application runs
            if (!SingleInstanceHelper.InitializeAsFirstInstance(_UniqueName))
            {
                // Forward the command line to the original instance of the application
                CommandLineForwardingHelper.ForwardCommandLine(_UniqueName);
                // A second instance exits right after forwarding; the finally below only runs for
                // the first instance.
                return;
            }

            try
            {
                // Start the remote process to accept and dispatch command line arguments sent from a seccond instance
                CommandLineForwardingHelper.Initialize(_UniqueName, _ReceiveRemoteCommandLineAction);

                // This is a singleton so we can call the static method to get the instance.
                License.Initialize();

                // Setup domain wide exception handlers
                // -------------------------------------------------------------------------------------
                // WARNING: This method is not guaranteed to stop a crash from without a WPF application.
                // Bottom line - all code must be exception safe and not rely on this mechanism.
                // -------------------------------------------------------------------------------------
                AppDomain.CurrentDomain.UnhandledException += _HandleCurrentDomainUnhandledExceptionWithoutWpf;

                // We have to reuse this instance of the dispatcher so we get the WPF initialized
                // ComponentManager to be able to initalize the app and error handling loggers
                // We do this here instead of in the constructor to avoid issues with the dispatcher
                // not being initialized in another thread.
                s_dispatcher = Dispatcher.CurrentDispatcher;

                // Create the app
                var application = new AppMain();

                // Call the initializer but this is really ugly 
                // If this is changed - make sure exception handling is updated - see app.config
                application.InitializeComponent();

                // Composition failure kills the process, so everything after this can rely on the
                // container.
                _ConfigureCompositionContainer(application);

                // Initislize the error manager
                s_reporter = new Reporter();
                // s_dispatcher must be set first, since these callbacks use it.
                BelleRo.Utilities.BaseTypes.AppContext.Initialize(
                    new BelleRo.Utilities.BaseTypes.AppContextCallback(_InvokeDelegate),
                    new BelleRo.Utilities.BaseTypes.AppContextFunctionCallback(_InvokeFunctionDelegate),
                    new BelleRo.Utilities.BaseTypes.AppContextCallback(_InvokeAtLowPriorityDelegate),
                    new BelleRo.Utilities.BaseTypes.AppContextCallback(_BeginInvokeDelegate),
                    new BelleRo.Utilities.BaseTypes.AppContextCallback(_BeginInvokeAtLowPriorityDelegate),
                    s_reporter);

                // Jam colours into analysis code
                PellalinAnalysisComponent.SetMeasurementColors();

                // Initialize some of the comonent assemblies
                BelleRo.Utilities.Image.ComponentManager.Initialize(s_reporter);
                BelleRo.Utilities.Parameters.ComponentManager.Initialize(s_reporter);

                // Initialize the application logic
                ApplicationLogic.UniqueInstance.Initialize(
                    ApplicationData.UserConfigurationFolder,
                    _HandleApplicationError,
                    new Dictionary<string, object>(),
                    s_compositionContainer,
                    true);

                // Set before Run so the cache limit applies to all loaded data.
                _ConfigureCache();

                application.Run();
            }
            finally
            {
                // Nested finally ensures the mutex is released even if unregistering the channel
                // throws.
                try
                {
                    CommandLineForwardingHelper.Shutdown();
                }
                finally
                {
                    SingleInstanceHelper.Shutdown();
                }
            }
        }

        [SuppressMessage(
             "Microsoft.Design", 
             "CA1031:DoNotCatchGeneralExceptionTypes",
             Justification = "Any failure here is fatal.")]
        private static void _ConfigureCompositionContainer(AppMain application)
        {
            try
            {
                s_compositionContainer = Composition.ConfigureContainerUsingAppConfig();
                AttributedModelServices.ComposeParts(s_compositionContainer, application);
            }
            catch (Exception error)
            {
                LoggerFactory.Logger.Debug("Composition failure", error);
                _HandleApplicationErrorWithoutWpf(error, UserStrings.Error_Composition);
                // Kill skips finally blocks, so the mutex and channel are released only by the
                // process exit.
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
        }

        private static void _ConfigureCache()
        {
            // get the config file setting and use it to initialize the cache
            if (!int.TryParse(ConfigurationManager.AppSettings["CacheMemoryLimitMB"], out int cacheLimitMB))
            {
                cacheLimitMB = _DefaultCacheMemoryLimitMB;
            }

            Cache.MaximumMemoryUsageLimitMB = cacheLimitMB;
        }

        /// <summary>
        /// Code executes on main thread and can respond to mainthread.
        /// </summary>
        private static void _ReceiveRemoteCommandLineAction(IList<string> args)
        {
            // Run the platereader on process startup, if a command line arg exists, open that file.
            var app = Application.Current as AppMain;
            // Arguments are ignored when the application is not an AppMain.
            if (app != null)
            {
                app.HandleExternalCommandLineArgs(args);
            }
        }

        private static void _InvokeDelegate(Delegate method, object[] args)
        {
            s_dispatcher.Invoke(method, DispatcherPriority.Normal, args);
        }

        private static object _InvokeFunctionDelegate(Delegate method, object[] args)
        {
            return s_dispatcher.Invoke(method, DispatcherPriority.Normal, args);
        }

        private static void _InvokeAtLowPriorityDelegate(Delegate method, object[] args)
        {
            s_dispatcher.Invoke(method, DispatcherPriority.Background, args);
        }

        private static void _BeginInvokeDelegate(Delegate method, object[] args)
        {
            s_dispatcher.BeginInvoke(method, DispatcherPriority.Normal, args);
        }

        private static void _BeginInvokeAtLowPriorityDelegate(Delegate method, object[] args)
        {
            s_dispatcher.BeginInvoke(method, DispatcherPriority.Background, args);
        }

        private static void _HandleApplicationErrorWithoutWpf(Exception exception, string message)
        {
            // Reporting is skipped when the error occurs before s_reporter is created.
            s_reporter?.HandleException(exception, ExceptionStatus.LogAndIgnore);

            var dialogText = string.Format(
                CultureInfo.CurrentUICulture,
                "{0}\n\n{1}",
                message,
                exception.Message);
            QueryUser.DisplayErrorDialog(dialogText);
        }

        private static void _HandleApplicationError(Exception exception, string message)
        {
            s_reporter.HandleException(exception, ExceptionStatus.LogAndIgnore);
            // A fresh dialog each time, since a closed Window cannot be reopened.
            s_errorDisplay = new ErrorDialog();
            s_errorDisplay.ReportErrorToUser(exception, message);
        }

        /// <summary>
        /// Handles an unhandled exception event in the current domain.
        /// Note: This mechanism does not guarantee that a crash of an app without dispatcher
        /// will not occur.
        /// </summary>
        private static void _HandleCurrentDomainUnhandledExceptionWithoutWpf(
            object sender,
            UnhandledExceptionEventArgs e)
        {
            // Needs s_reporter; the cast fails when the thrown object is not an Exception.
            s_reporter.HandleException((Exception) e.ExceptionObject, ExceptionStatus.LogAndIgnore);
            QueryUser.DisplayErrorDialog(e.ExceptionObject.ToString());
        }

        /// <summary>
        /// Handles unhandled WPF exception from core dispatcher.
        /// </summary>
        internal static void HandleDispatcherUnhandledExceptionWithoutWpf(
            object sender,
            DispatcherUnhandledExceptionEventArgs e)
        {
            s_reporter.HandleException(e.Exception, ExceptionStatus.LogAndIgnore);

            // Notify the user by showing the error dialog and keep the application running.
            QueryUser.DisplayErrorDialog(e.Exception.ToString());
            // Marking it handled keeps the dispatcher and the application running.
            e.Handled = true;
        }
    }
}

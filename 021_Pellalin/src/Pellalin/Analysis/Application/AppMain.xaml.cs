using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Windows;
using Pellalin.Analysis.Logic;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using BelleRo.Licensing;
using BelleRo.StatusOutput;
using BelleRo.Utilities.Deployment;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;

namespace Pellalin.Analysis.Application
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "No need to Dispose. Out-of-scope on shutdown")]
    partial class AppMain
    {
        private CompositionContainer _compositionContainer;
        private TrayIconComponent _trayIcon;
        private PellalinAnalysisComponent _logic;

        /// <summary>
        /// Reads the arguments, sets up logging and licensing, composes the plug-ins and starts the
        /// analysis logic, in that order.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "In the startup case we want to catch any exception and then fail to start.")]
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // The default is for the program to exit when the AppMain window closes
            // but our program is a tray icon and keeps running. So, we need to override
            // this setting SO THAT when the AppMain window closes, nothing happens.
            // We are in Charge.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;

            //these defaults can be changed by the arguments
            Boolean showTray = true;
            String acqusitionPluginName = String.Empty;

            String licenseFilePath = String.Empty;

            // process any arguments
            for (Int32 i = 0; i < e.Args.Length; i++)
            {
                // Option names are case-insensitive; a value-taking option given as the last
                // argument is ignored. If an option repeats, the last value wins.
                if (e.Args[i].ToUpperInvariant() == "-ACQUISITIONPLUGIN" && i + 1 < e.Args.Length)
                {
                    acqusitionPluginName = e.Args[i + 1];
                }

                if (e.Args[i].ToUpperInvariant() == "-NOTRAY")
                {
                    showTray = false;
                }

                // The -ApplicationDataFolder value is kept in licenseFilePath; when absent, an
                // empty string is passed on.
                if (e.Args[i].ToUpperInvariant() == "-APPLICATIONDATAFOLDER" && i + 1 < e.Args.Length)
                {
                    licenseFilePath = e.Args[i + 1];
                }
            }

            // Must come before _ConfigureLogging, which reads its directories from
            // SmmDirectoryFinder.
            SmmDirectoryFinder.InitializeWithApplicationDataFolder(licenseFilePath);

            // We need some logging before the app gets initialized
            _ConfigureLogging();

            // We need to initialize the license for subsequent calls by the SaveJob
            License.Initialize();
            LoggerFactory.Logger.Debug( string.Format( CultureInfo.CurrentCulture, "License initialized: {0}", License.IsInitialized ) );

            // Create our various static pieces
            try
            {
                // On failure a plain message box is shown, then the process is killed, so OnExit
                // and the mutex release never run.
                _compositionContainer = Composition.ConfigureContainerUsingAppConfig();
                AttributedModelServices.ComposeParts(_compositionContainer, this);
            }
            catch (Exception exception)
            {
                LoggerFactory.Logger.Debug("Composition failure", exception);
                // Need to be able to run even when composition failed, since no other interface out
                _HandleApplicationErrorWithoutWPF(exception, UserStrings.Error_Composition);
                Process.GetCurrentProcess().Kill();
            }

            // Show up in the tray
            if (showTray)
            {
                // With -NoTray no icon is created, so the tray Exit item is unavailable.
                _trayIcon = new TrayIconComponent();
            }

            LoggerFactory.Logger.Debug("showTray " + showTray);

            LoggerFactory.Logger.Debug("acquisitionPluginName " + acqusitionPluginName);

            LoggerFactory.Logger.Debug("applicationDataFolder " + licenseFilePath);

            // Start the analysis logic
            _logic = new PellalinAnalysisComponent();
            // Receives the composed container; acqusitionPluginName may be empty when the option
            // was not given.
            _logic.Initialize(_compositionContainer, acqusitionPluginName);
        }

        // We don't have WPF resources set up at this stage, so just use a plain message box
        private void _HandleApplicationErrorWithoutWPF(Exception exception, String message)
        {
            // Yeah, yeah, ignore I18N, since we're hard-coded as en-US
            String body = String.Format(CultureInfo.CurrentUICulture, "{0}\n\n{1}", message, exception.Message);
            // Uses a plain message box because WPF resources are not yet loaded at this point.
            MessageBox.Show(body, UserStrings.ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Either field may be null if startup stopped early or -NoTray was given.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            if (_trayIcon != null)
            {
                _trayIcon.Dispose();
            }

            if (_logic != null)
            {
                _logic.Dispose();
            }

            base.OnExit(e);
        }

        /// <summary>
        /// Logs go to MiniMaxDirectory\Log\MiniMaxAnalysisApp.log, and the config file is read from
        /// MiniMaxDirectory.
        /// </summary>
        private void _ConfigureLogging()
        {
            try
            {
                String myProgramData = SmmDirectoryFinder.Get().MiniMaxDirectory;

                String configFile = Path.Combine(myProgramData, "MiniMaxAnalysisApp.Config");
                ErrorRegistrations.ErrorFileFolder = myProgramData;

                // Set the log file using a similar strategy
                var logSubFolder = Path.Combine(myProgramData, "Log");
                var logFile = Path.Combine(logSubFolder, "MiniMaxAnalysisApp.log");

                // Sets the maximum log file size to 10240; the unit is the status output
                // library's.
                StatusOutputManager.SetFileMaximumSize(10240);
                // The config file is watched, so edits to it take effect while the app is running.
                StatusOutputManager.ConfigureAndWatch(configFile, null);
                // The empty callback discards any errors reported while changing the log file.
                StatusOutputManager.ChangeLogFile(logFile, s => {}); // We don't have an error handler at this time

                // Handle the output of the PELLALIN libaries
                MDLoggingRedirector.Initialize();
            }
            catch (StatusOutputSubsystemFailureException e)
            {
                // Logging failures are swallowed so startup can continue; any other exception type
                // is not caught here.
                LoggerFactory.Logger.Debug("Failure initializing paths", e);
                // This should not happen.
            }
        }


    }
}

/*
 * Runs one segmentation training job in a WPF process and then exits. OnStartup takes three
 * positional arguments: the input file, the output file and the application data folder. It sets
 * up the data folder, logging, licensing, composition and the image subsystems, then queues the
 * start of training on the dispatcher. Training runs on a long-running task. Its continuation
 * returns to the UI thread, logs any failure and calls Shutdown, which raises OnExit and tears the
 * subsystems down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Pellalin.Analysis.Logic;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using BelleRo.CacheManager;
using BelleRo.FileEngine;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Licensing;
using BelleRo.Measurement;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Deployment;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;

namespace Pellalin.SegmentationTraining.Application
{
    /// <summary>
    /// Interaction logic for AppMain.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Created once. Disposed on shutdown automatically.")]
    partial class AppMain
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Any argument count other than three throws here, before anything is initialized.
            if (e.Args.Count() != 3)
                throw new ArgumentException("wrong number of arguments");

            // The data folder must be set first, because the logging setup reads its base
            // directory from SmmDirectoryFinder.Get().
            SmmDirectoryFinder.InitializeWithApplicationDataFolder(e.Args[2]);

            // Logging is configured before _Initialize so that the logger redirect is already in
            // place for messages logged during initialization.
            _ConfigureLogging();
            _Initialize();

            // From here the process ends only through an explicit Shutdown call, made by either
            // the training continuation or the missing-input-file path.
            ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;

            // BeginInvoke defers the start until Run is pumping the dispatcher, so the
            // continuation scheduler can capture the dispatcher's synchronization context.
            Action start = () => _StartTrainingTask(e.Args);
            Dispatcher.BeginInvoke(start);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            _Shutdown();
            base.OnExit(e);
        }

        private static void _ConfigureLogging()
        {
            try
            {
                // The config file, the error-file folder and the Log subfolder all derive from
                // this one directory.
                string baseFolder = SmmDirectoryFinder.Get().MiniMaxDirectory;
                string configFile = Path.Combine(baseFolder, _BaseLogName + ".Config");
                string errorFolder = baseFolder;

                ErrorRegistrations.ErrorFileFolder = errorFolder;

                string folderName = Path.Combine(baseFolder, "Log");
                string fileName = Path.Combine(folderName, _BaseLogName + ".log");

                StatusOutputManager.SetFileMaximumSize(10 * 1024);
                StatusOutputManager.ConfigureAndWatch(configFile, null);
                StatusOutputManager.ChangeLogFile(fileName, x => { });
                // The redirector is installed last, so a failure in any earlier call leaves
                // LoggerFactory.Logger unchanged.
                LoggingRedirector.Initialize();
            }
            catch (StatusOutputSubsystemFailureException ex)
            {
                LoggerFactory.Logger.Debug("Failure initializing paths", ex);
                //  don't throw. Just dont log.
            }
        }

        private void _Initialize()
        {
            License.Initialize();
            LoggerFactory.Logger.Debug(string.Format(CultureInfo.CurrentCulture, "License initialized: {0}", License.IsInitialized));

            // Composition must come before TransformCatalog and DatabaseModule, because both
            // receive the container it creates.
            _ConfigureComposition();
            ThreadManager.Initialize();
            ImageIO.Initialize();
            Cache.Initialize();
            TransformCatalog.Catalog.Initialize(_compositionContainer, ExceptionReporter.Reporter);
            DatabaseModule.Initialize(_compositionContainer);

            PellalinAnalysisComponent.SetMeasurementColors();
        }

        /// <summary>
        /// Runs the shutdown calls in the reverse of _Initialize's order, with License last.
        /// </summary>
        private void _Shutdown()
        {
            DatabaseModule.Shutdown();
            Cache.Shutdown();
            ImageIO.Shutdown();
            ThreadManager.Shutdown();
            License.Shutdown();
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Failure here is final. Must catch all and exit.")]
        private void _ConfigureComposition()
        {
            try
            {
                // Any failure while reading the configuration or composing kills the process at
                // once, so _Initialize never continues without a container; OnExit and _Shutdown
                // do not run in that case.
                _compositionContainer = Composition.ConfigureContainerUsingAppConfig();

                AttributedModelServices.ComposeParts(_compositionContainer, this);
            }
            catch (Exception e)
            {
                LoggerFactory.Logger.Error("Composition failure", e);
                Process currentProcess = Process.GetCurrentProcess();
                currentProcess.Kill();
            }
        }

        private void _StartTrainingTask(IList<string> args)
        {
            if (args.Count < 2)
            {
                LoggerFactory.Logger.Error(UserStrings.Error_IncorrectNumberOfArguments);
                return;
            }

            string inputFileName = args[0];
            string outputFileName = args[1];

            // A missing input file logs and calls Shutdown, since with explicit shutdown mode
            // the process would otherwise keep running.
            if (!File.Exists(inputFileName))
            {
                LoggerFactory.Logger.Error(UserStrings.Error_InputFileDoesNotExist);
                Current.Shutdown();
                return;
            }

            //  Task must be started on UI thread for SynchronizationContext.Current to be available for continuation scheduler.
             Task.Factory.StartNew(() => ExternalSegmentationTrainer.Run(inputFileName, outputFileName), TaskCreationOptions.LongRunning).ContinueWith(t =>
             {
                 // Flatten merges nested AggregateExceptions into one list for the log entry.
                 if (t.IsFaulted)
                     LoggerFactory.Logger.Error(UserStrings.Error_UnhandledExceptionDuringTraining, t.Exception.Flatten());

                 // Shutdown runs whether training succeeded, faulted or was cancelled, and it
                 // raises OnExit.
                 Current.Shutdown();
             },
             TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Base name for both the log configuration file and the log file.
        /// </summary>
        private const string _BaseLogName = "MiniMaxSegmentationTrainingApp";

        private CompositionContainer _compositionContainer;
    }
}

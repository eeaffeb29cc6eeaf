/*
 * Sets up process-wide services at startup. Initialize stores the exception reporter, the
 * composition container and the calling thread's dispatcher in static fields, then configures
 * error-file and status-output logging under the directory from SMM. It registers
 * dispatcher-backed invoke delegates with AppContext and initializes framework components and
 * ApplicationLogic. The private delegate methods marshal calls onto the captured dispatcher,
 * either synchronously or asynchronously, at Normal or Background priority. Initialize must run
 * before any of those delegates or the error handler is called, because they read the static
 * fields it sets.
 */
#region Using Statements

using System;
using System.ComponentModel.Composition.Hosting;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Threading;

using Pellalin.Analysis.Logic;
using Pellalin.Transforms;

using GALRARIX.CommonComponents.ErrorHandling;

using BelleRo.ExperimentManager;
using BelleRo.Licensing;
using BelleRo.NX.DataVisualizationControls;
using BelleRo.NX.Logic;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using BelleRo.CacheManager;

using BelleRo.StatusOutput;

using SMM = SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData.SmmDirectoryFinder;
#endregion

namespace Pellalin.NX.Logic
{
    /// <summary>
    /// Provides collected logic for initialization of Pellalin.NX resources.
    /// </summary>
    public static class LogicUtilities
    {
        #region Data

        private static Dispatcher s_dispatcher;
        private static IExceptionReporter s_reporter;
        private static CompositionContainer s_compositionContainer;

        #endregion

        #region Methods
        
        /// <summary>
        /// Initialize statics for Pellalin.NX
        /// </summary>
        /// <param name="reporter">Exception reporter to be used during startup.</param>
        /// <param name="container">CompositionContainer beginning the launch sequence.</param>
        public static void Initialize(IExceptionReporter reporter, CompositionContainer container)
        {
			s_reporter = reporter;
			s_compositionContainer = container;
			// Dispatcher.CurrentDispatcher belongs to the calling thread, so Initialize should run
			// on the thread that marshalled calls are meant to reach.
			s_dispatcher = Dispatcher.CurrentDispatcher;

            var mmCommonAppDataFolder = SMM.Get().MiniMaxDirectory;
            var mmStatusConfigFileName = Path.Combine(mmCommonAppDataFolder, "MiniMaxControls.Config");

            // Error details will be written to a XML file in this directory.
            GALRARIX.CommonComponents.ErrorHandling.ErrorRegistrations.ErrorFileFolder = SMM.Get().ErrorFileFolder;
            // StatusOutput logging uses the Product common folder for its logging files
            var logFileName = Path.Combine(Path.Combine(mmCommonAppDataFolder, "Log"), "MiniMaxControls.log");

            // The config file is watched, and UpdateCaptureSettings is passed as the callback for
            // its changes.
            StatusOutputManager.ConfigureAndWatch(mmStatusConfigFileName, StatusOutputComponent.UpdateCaptureSettings);
            // The empty lambda discards the string the log-file change passes back.
            StatusOutputManager.ChangeLogFile(logFileName, str => { });
            ApplicationLogic.StatusOutput.UpdateConfiguration();

			// Setup the AppContext with our services
			AppContext.Initialize(_InvokeDelegate, _InvokeFunctionDelegate, _InvokeAtLowPriorityDelegate,
					  _BeginInvokeDelegate, _BeginInvokeAtLowPriorityDelegate,
					  s_reporter);

			// Initialize Framework components
			BelleRo.Utilities.Image.ComponentManager.Initialize(s_reporter);
			BelleRo.Utilities.Parameters.ComponentManager.Initialize(s_reporter);

			// Passes the SuppressStartupConfigurationFile option to ApplicationLogic through this
			// settings dictionary.
			var dictionary = new Dictionary<string, object> { { "SuppressStartupConfigurationFile", true } };
			ApplicationLogic.UniqueInstance.Initialize(mmCommonAppDataFolder, _HandleApplicationError, dictionary,
													   s_compositionContainer, true);
            PellalinAnalysisComponent.SetMeasurementColors();

            // The grid display and the cache (below) both get a 250 MB memory cap.
            DVGridItem.DisplayMaximumMemoryUsageMB = 250;

            Cache.MaximumMemoryUsageLimitMB = 250;
        }

        /// <summary>
        /// Initializes the BelleRo.Licensing code.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = 
            "We catch the general exception here since this is done at startup before anything else is initialized.")]
        public static void InitializeLicensing()
        {
            try
            {
                License.Initialize();
            }
            catch (Exception)
            {
                // Any exception from the first attempt triggers one retry; if the retry also
                // throws, the exception reaches the caller.
                License.Initialize(); 
            }
        }
        
        private static void _HandleApplicationError(Exception exception, string message)
		{
			// The message argument is ignored; only the exception is reported, at Warning status.
			s_reporter.HandleException(exception, ExceptionStatus.Warning);
		}

		private static void _InvokeDelegate(Delegate method, object[] args)
		{
			// Invoke blocks the caller until the dispatcher thread has run the method.
			s_dispatcher.Invoke(method, DispatcherPriority.Normal, args);
		}

		private static object _InvokeFunctionDelegate(Delegate method, object[] args)
		{
			// Returns whatever the marshalled method returns.
			return s_dispatcher.Invoke(method, DispatcherPriority.Normal, args);
		}

		private static void _InvokeAtLowPriorityDelegate(Delegate method, object[] args)
		{
			// Background priority lets higher-priority dispatcher work run first, while the caller
			// still blocks.
			s_dispatcher.Invoke(method, DispatcherPriority.Background, args);
		}

		private static void _BeginInvokeDelegate(Delegate method, object[] args)
		{
			// BeginInvoke queues the method and returns at once without waiting for it to run.
			s_dispatcher.BeginInvoke(method, DispatcherPriority.Normal, args);
		}

		private static void _BeginInvokeAtLowPriorityDelegate(Delegate method, object[] args)
		{
			s_dispatcher.BeginInvoke(method, DispatcherPriority.Background, args);
		}

        #endregion
	}
}

using System;
using System.Globalization;
using GALRARIX.CommonComponents.Logging;
using BelleRo.SharedCode;
using BelleRo.Utilities.Deployment;

namespace Pellalin.Analysis.Application
{
	/// <summary>
	/// Implements static main startup responsibilities.
	/// 
	/// A WPF application normally looks something like this:
	/// 
	/// [STAThread]
	/// public static void Main()
	///	{
	///   var app = new AppMain();
	///   app.InitializeComponent();
	///		app.Run();
	///	}
	/// 
	/// We need to extend this in a couple of ways:
	/// * We need to ensure that only one instance can run
	/// * We need to configure the unmanaged search path before running the application.
	/// 
	/// WPF lets you override the main entry point for the assembly, doing whatever it
	/// wants and not automatically instantiating a new instance of our application class.
	/// That work is normally done by the WPF Main entry point. If you want to do special
	/// stuff, then you need to set your Entry Point to be a custom static void main and
	/// do all the work you want to do.
	/// </summary>
	internal static class ApplicationStartup
	{
		/// <summary>
		/// Name of the system-wide mutex that marks the running instance; every copy must use the
		/// same name for the single-instance check to work.
		/// </summary>
		private const String _UniqueName = "Northwind_Labs_ImageAnalysisApp";

        [STAThread]
		public static void Main()
		{
			// A second copy returns here before any logging or WPF setup, so it leaves no trace
			// and shows no window.
			if (!SingleInstanceHelper.InitializeAsFirstInstance(_UniqueName))
			{
				return;
			}

			try
			{
                // Must run before AppMain is created, so native libraries loaded during startup
                // are found on the configured path.
                SearchPath.ConfigureUnmanagedSearchPathUsingAppConfig();
                LoggerFactory.Logger.Debug("Creating and initializing AppMain");
                var app = new AppMain();
                app.InitializeComponent();
                LoggerFactory.Logger.Debug("Calling Application Run()");
			    app.Run();
                LoggerFactory.Logger.Debug("Return from Application Run()");
			}
			catch (Exception e)
			{
                // Exceptions from Run are logged rather than rethrown, so the finally block always
                // releases the mutex.
                LoggerFactory.Logger.Error(String.Format(CultureInfo.InvariantCulture, "application.Run() failed: {0}", e));
			}
			finally
			{
				// Releasing the mutex here lets a new instance start once this one exits, even
				// after a failure.
				SingleInstanceHelper.Shutdown();
                LoggerFactory.Logger.Debug("SingleInstance cleanup complete. Exiting.");
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.Logging;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using Pellalin.NX.Logic;
using Pellalin.NX.ViewModels;
using System.Linq;

namespace SoftMaxPro.LMBPlugIn.SettingsUI
{
	/// <summary>
	/// This class initializes resources and MEF catalogs for a runtime computer that are used in this Export by Measurement feature.
	/// </summary>
	public class ImagingAPIRuntimeController : IDisposable
	{
		private static object instanceLock = new object();
		private static ImagingAPIRuntimeController mInstance;

		//Initialization flag
		private bool isInitialized;

		private Reporter _reporter;
		private static CompositionContainer s_container;
		private static AggregateCatalog s_aggregateCatalog;

		private bool disposed = false;

		private readonly IWatchLog _watchLogger = WatchLogHelper.GetWatchLog("ImagingAPIRuntimeController logger");

		/// <summary>
		/// Gets or sets the WPF 'Application' object.
		/// </summary>
		private static Application _currentApplication = Application.Current;


		/// <summary>
		/// List Of Catalog
		/// </summary>
		private List<ComposablePartCatalog> s_catalogs = new List<ComposablePartCatalog>();

		/// <summary>
		/// Initializes a new instance of the <see cref="ImagingAPIRuntimeController" /> class.
		/// </summary>
		private ImagingAPIRuntimeController()
		{
			// The handler is attached before licensing and the transform catalog are set up, so
			// helper libraries those steps load can already be found in the extra install folders.
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
			try
			{
				// A licensing failure is only logged; construction goes on and the transform
				// catalog is still built.
				LogicUtilities.InitializeLicensing();
			}
			catch (Exception ex)
			{
				LoggerHelper.Error(String.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException, MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex), true);
			}
			InitTransformCatalog();
		}



		/// <summary>
		/// Initializes the runtime controller.
		/// </summary>
		public void Init()
		{
			// The same lock guards Instance and ShutDown, so Init cannot run while the singleton
			// is being created or torn down.
			lock ( instanceLock )
			{
				//If intialize is already called, return.
				if ( isInitialized )
				{
					// A second call returns at once; the flag is set only after Initialize
					// finishes, so a call whose startup threw will run startup again next time.
					return;
				}

				// Run the initialization related to whether we need to design
				// libraries of reference data models must be done on the
				// dispatcher thread. Causes a side effect of initializing
				// Dispatcher
				Application.Current.Dispatcher.Invoke(
					() =>
					{
						// This timer is separate from the _watchLogger field, which Initialize
						// starts and stops itself.
						IWatchLog watchLogger = WatchLogHelper.GetWatchLog("ImagingAPIRuntimeController");
						watchLogger.Start("Constructor");
						Initialize();
						watchLogger.StopReportAndReset("After component initialized");
						watchLogger.Done();
					} );
			}
		}

		/// <summary>
		/// Singleton instance of ImagingAPIRuntimeController.
		/// </summary>
		public static ImagingAPIRuntimeController Instance
		{
			get
			{
				lock ( instanceLock )
				{
					// Created lazily on first use; the constructor already hooks assembly
					// resolution and builds the transform catalog, even if Init is never called.
					return mInstance ?? (mInstance = new ImagingAPIRuntimeController());
				}
			}
		}

		/// <summary>
		/// Shuts down this instance.
		/// </summary>
		public static void ShutDown()
		{
			lock ( instanceLock )
			{
				if ( mInstance != null )
				{
					// Dispose releases the composition catalogs only; the event handlers hooked
					// during startup stay attached.
					mInstance.Dispose();
				}

				// Cleared after disposal so the next Instance call builds a fresh controller.
				mInstance = null;
			}
		}

		#region Private methods

		/// <summary>
		/// Common code for initializing the Export by Measurement component.
		/// </summary>
		private void Initialize()
		{
			_watchLogger.Start( "Initialize" );
			// OnStartup must run first: it creates the reporter and the container that
			// _HandleAppMainStartup hands to LogicUtilities.Initialize.
			OnStartup();
			_watchLogger.StopReportAndRestart( "OnStartup" );
			_HandleAppMainStartup();
			_watchLogger.StopReportAndRestart( "_HandleAppMainStartup" );
			_watchLogger.Done();
			// Set last, so a throw in either step leaves the controller uninitialized.
			isInitialized = true;
		}

		/// <summary>
		/// Gets or sets the WPF 'Application' object.
		/// </summary>
		public static Application CurrentApplication
		{
			get
			{
				return ImagingAPIRuntimeController._currentApplication;
			}

			set
			{
				ImagingAPIRuntimeController._currentApplication = value;
			}
		}
		/// <summary>
		/// Performs application level code that is executed at start up before the
		/// WPF specific code.
		/// </summary>
		protected void OnStartup()
		{
			// Initialize the error handler
			this._reporter = new Reporter();

			// Component contracts are initialized to allow the application
			// to demand components for it's execution
			try
			{
				// Any composition failure is shown to the user and then rethrown as
				// ComposablePartException, which stops Init.
				this._Compose();
			}
			catch ( Exception exception )
			{
				this._HandleApplicationErrorWithoutWPF(exception, Properties.Resources.ErrorMiniMaxiUIInitializationFailed);
				throw new ComposablePartException(Properties.Resources.ErrorMiniMaxiUIInitializationFailed);
			}
		}

		/// <summary>
		/// Internal handler for any fatal WPF application errors.
		/// </summary>
		/// <param name="exception">This exception that is the cause of the application error.</param>
		/// <param name="message">A customized error for this specific application.</param>
		private void _HandleApplicationErrorWithoutWPF( Exception exception, string message )
		{
			// Always log exceptions since it is the most robust.
			this._reporter.HandleException( exception, ExceptionStatus.CausingFailure );

			// The invariant format keeps the layout fixed: the custom message, a blank line, then
			// the exception text.
			QueryUser.DisplayErrorDialog( 
				String.Format( CultureInfo.InvariantCulture, "{0}\n\n{1}", message, exception.Message ) );
		}

		/// <summary>
		/// Internal handler for any fatal WPF application errors.
		/// </summary>
		/// <param name="sender">The sending application domain.</param>
		/// <param name="e">The unhandled exception</param>
		private void _HandleCurrentDomainUnhandledExceptionWithoutWPF(object sender, UnhandledExceptionEventArgs e)
		{
			// Always log exceptions since it is the most robust.
			this._reporter.HandleException((Exception)e.ExceptionObject, ExceptionStatus.CausingFailure);

			// The whole exception, including its stack trace, is shown, not just its message.
			QueryUser.DisplayErrorDialog(e.ExceptionObject.ToString());
		}
		/// <summary>
		/// Initializes the main part of the application.
		/// </summary>
		private void _HandleAppMainStartup()
		{
			// Unhandled exceptions with this event handler instead of falling through to the WPF exception reporter.
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(this._HandleCurrentDomainUnhandledExceptionWithoutWPF);

			// Initialize Licensing and Pellalin.NX
			LogicUtilities.Initialize(this._reporter, s_container);

			// Add hook to shutdown Well Viewer
			_currentApplication.Exit += new ExitEventHandler(_ShutdownWellViewer);
		}

		/// <summary>
		/// Shutdowns the well viewer.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ExitEventArgs"/> instance containing the event data.</param>
		private static void _ShutdownWellViewer(object sender, ExitEventArgs e)
		{
			// Runs when the host application exits, so the well viewer is closed with it.
			WellZoomFacadeViewModel.Shutdown();
		}

		/// <summary>
		/// Initialize  the transform catalog retrieved from the composition framework.
		/// </summary>
		private void InitTransformCatalog()
		{
			List<ComposablePartCatalog> catalogs = new List<ComposablePartCatalog>();

			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			string assemblyPath = Path.GetDirectoryName(executingAssembly.Location);

			// Only the transforms library is needed for the transform catalog; _Compose loads a
			// wider set.
			string[] runtimeAssemblies = new string[] { "Pellalin.Transforms.dll" };

			catalogs.AddRange(runtimeAssemblies.Select(assemblyName =>
			{
				AssemblyCatalog cat = _CreateCatalog(assemblyName, assemblyPath);
				return cat;
			}));

			// This container exists only while the transform catalog is initialized and is
			// disposed once the using block ends.
			using ( AggregateCatalog aggregateCatalog = new AggregateCatalog( catalogs ) )
			{
				using ( CompositionContainer container = new CompositionContainer( aggregateCatalog ) )
				{
					container.ComposeParts( this );
					TransformCatalog.Catalog.Initialize(container, BelleRo.Utilities.ExceptionReporter.Reporter);

				}
			}
		}

		/// <summary>
		/// Dispose existing catalogs
		/// </summary>
		private void _DisposeCatalogs()
		{
			// Each catalog is disposed on its own, as well as through the aggregate that wraps
			// them.
			if ( s_catalogs.Count() > 0 )
			{
				foreach ( ComposablePartCatalog cat in s_catalogs )
				{
					cat.Dispose();
				}
			}

			s_catalogs.Clear();
			if ( s_aggregateCatalog != null )
			{
				s_aggregateCatalog.Dispose();
			}
		}
		/// <summary>
		/// Handles Creation of new catalogs and clearing up the existing ones
		/// </summary>
		private void _InitializeCatalogs()
		{
			_DisposeCatalogs();
		}

		/// <summary>
		/// Creates the MEF composition and initializes it with the application's
		/// component library.
		/// </summary>
		private void _Compose()
		{
			// Catalogs from an earlier composition are released before new ones are built.
			this._InitializeCatalogs();

			Assembly executingAssembly = Assembly.GetExecutingAssembly();

			// Create the catalog of exports defined in this assembly.
			AssemblyCatalog executingAssemblyCatalog = new AssemblyCatalog(executingAssembly);
			this.s_catalogs.Add(executingAssemblyCatalog);

			string assemblyPath = Path.GetDirectoryName(executingAssembly.Location);

			const string componentsDirectoryName = @"Components";
			string catalogPath = Path.Combine(assemblyPath, componentsDirectoryName);

			// Load components contained in the \Components\ directory.
			if (Directory.Exists(catalogPath))
			{
				// The Components folder is optional; when it is absent, only the listed assemblies
				// are loaded.
				DirectoryCatalog directoryCatalog = _CreateDirectoryCatalog(assemblyPath, catalogPath);

				s_catalogs.Add(directoryCatalog);
			}

			// The runtime requires these runtime DLL assemblies available for execution
			string[] runtimeAssemblies = new string[] { "Pellalin.Transforms.dll", "BelleRo.Data.Export.dll", "BelleRo.Data.Sqlite.dll"
				,"BelleRo.ImageAnalysis.AdvancedProcessing.dll","BelleRo.ImageAnalysis.Transforms.dll"};

			// Each listed file must exist beside this assembly; if one is missing, _CreateCatalog
			// throws and composition fails.
			s_catalogs.AddRange(runtimeAssemblies.Select(assemblyName =>
			{
				AssemblyCatalog cat = _CreateCatalog(assemblyName, assemblyPath);
				return cat;
			}));

			s_aggregateCatalog = new AggregateCatalog(s_catalogs);

			// The container is static and shared, and it is passed to LogicUtilities.Initialize
			// during startup.
			s_container = new CompositionContainer(s_aggregateCatalog);

			// Fills the import properties in this instance with imports from the AggregateCatalog.
			s_container.ComposeParts(this);
		}

		/// <summary>
		/// Helper method to create an AssemblyCatalog for a given assembly.
		/// </summary>
		/// <param name="assemblyName">Name of the assembly.</param>
		/// <param name="assemblyPath">The directory where the assembly is located.</param>
		/// <returns>AssemblyCatalog or the specified assembly.</returns>
		private static AssemblyCatalog _CreateCatalog(string assemblyName, string assemblyPath)
		{
			// Null and empty names are treated alike, both raising ArgumentNullException with a
			// resource message.
			if (String.IsNullOrEmpty(assemblyName))
			{
				throw new ArgumentNullException(String.Format(CultureInfo.CurrentCulture, Properties.Resources.ExceptionArgumentNullArg, StringConstants.Const_AssemblyNameParam));
			}

			if (String.IsNullOrEmpty(assemblyPath))
			{
				throw new ArgumentNullException(String.Format(CultureInfo.CurrentCulture, Properties.Resources.ExceptionArgumentNullArg, StringConstants.Const_AssemblyPathParam));
			}AssemblyCatalog catalog;


			string assemblyFullPath = Path.Combine(assemblyPath, assemblyName);


			// Checked up front so a missing module gives a message naming the full path.
			if (!File.Exists(assemblyFullPath))
			{
				throw new FileNotFoundException(String.Format(CultureInfo.CurrentCulture, Properties.Resources.ErrorMissingModule, assemblyFullPath), assemblyFullPath);
			}

			catalog = new AssemblyCatalog(assemblyFullPath);
			
			return catalog;
		}

		/// <summary>
		/// Helper method to create an DirectoryCatalog for a given assembly path.
		/// </summary>
		/// <param name="assemblyPath">The directory where the application is located.</param>
		/// <param name="catalogPath">The directory where the catalog is located.</param>
		/// <returns>DirectoryCatalog for the directory path.</returns>
		private static DirectoryCatalog _CreateDirectoryCatalog(string assemblyPath, string catalogPath)
		{
			string currentDirectory = Environment.CurrentDirectory;

			// The working directory is switched to the install folder while the catalog is built,
			// then put back. Nothing here restores it if the catalog constructor throws.
			Environment.CurrentDirectory = assemblyPath;
			DirectoryCatalog catalog = new DirectoryCatalog(catalogPath);
			Environment.CurrentDirectory = currentDirectory;

			return catalog;
		}

		/// <summary>
		/// A custom event handler to resolve assemblies when the default list is unsuccessful.
		/// </summary>
		/// <param name="sender">Event object</param>
		/// <param name="args">Additional event arguments</param>
		/// <returns>An Assembly when one is found</returns>
		private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			// The search base is the folder holding this plug-in's assembly, not the host's
			// working directory.
			string appDiretory = Directory.GetParent(this.GetType().Assembly.Location).ToString();

			// Find the requested by looking in the loaded assemblies list
			Assembly requestedAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(it => it.FullName == args.Name);
			//If still not found look in the app directory

			if (requestedAssembly == null)
			{
				// Folders are searched in this order: the install folder, then Runtime, Transforms
				// and ImageFormats. The first match wins.
				string[] additionalSearchPath = new string[] { appDiretory, appDiretory + "\\Runtime", appDiretory + "\\Transforms", appDiretory + "\\ImageFormats" };
				foreach ( string path in additionalSearchPath )
				{
					// The display name is cut at its first comma to get the file name. For
					// example, "Pellalin.Transforms, Version=..., Culture=neutral" gives
					// "Pellalin.Transforms".
					int index = args.Name.IndexOf( ',' );
					//In rare cases the comma is missing and no version/culture data is present in name, so ',' not found.
					string fileName = args.Name;
					if ( index != -1 ) //',' found, so need to trim before file name comparison
					{
						fileName = args.Name.Substring( 0, index );
					}

					string fileToCheck1 = path + "\\" + fileName + ".dll";
					string fileToCheck2 = path + "\\" + fileName + ".exe";

					// Within each folder, a .dll is tried before an .exe of the same name.
					if ( File.Exists( fileToCheck1 ) )
                    {
                        // LoadFrom loads by path, so the version in the requested name is not
                        // checked against the file.
                        requestedAssembly = Assembly.LoadFrom( fileToCheck1 );
						break;
					}

					if ( File.Exists( fileToCheck2 ) )
					{
						requestedAssembly = Assembly.LoadFrom( fileToCheck2 );
						break;
					}
				}
			}
			// Null is returned when nothing is found, which lets the runtime raise its usual load
			// failure.
			return requestedAssembly;
		}

		#endregion

		#region IDisposable Implementation

		/// <summary>
		/// Dispose this object
		/// </summary>
		public void Dispose()
		{
			this.Dispose( true );
			// Finalization is suppressed because there is no finalizer to do the cleanup.
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// Dispose this object
		/// </summary>
		/// <param name="disposing"></param>
		/// <remarks>http://msdn.microsoft.com/en-US/library/ms244737.aspx</remarks>
		private void Dispose(bool disposing)
		{
			if ( !this.disposed )
			{
				if ( disposing )
				{
					this._DisposeCatalogs();
				}
			}
			// Marked disposed on every call, so the catalogs are released only once.
			this.disposed = true;
		}

		#endregion

	}
}

#region Namespace

using System;
using System.Linq;
using System.Windows.Threading;
using SoftMaxPro.AutomationServer;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.ApplicationController.Licensing;
using SoftMaxPro.ApplicationController.Licensing.Access;
using SoftMaxPro.ViewController;
using GALRARIX.PluginsFrameworkManager;
using System.Collections.ObjectModel;
using SoftMaxPro.ImportFeature.Interfaces;

#endregion //Namespace

namespace SoftMaxPro.ApplicationController
{
    /// <summary>
    /// This class is the action interface of the application controller.
    /// </summary>
    public class ApplicationController
    {
        #region MemberFunctions

        #region Member Variables
        /// <summary>
        /// The SoftMaxPro Document controller
        /// </summary>
        private DocumentController mDocumentController = null;

        /// <summary>
        /// The SoftMaxPro Automation Server
        /// </summary>
        private AutomationServer.AutomationServer mAutomationServer = null;
        
        /// <summary>
        /// Instance of ImportOptionProvider to supply command option interfaces
        /// </summary>
        private ImportOptionProvider _importComposer = null;

        /// <summary>
        /// Facility to verify and maintain licensing
        /// </summary>
        private ILicenseController _licenseController;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets an instance of the ApplicationController.
        /// </summary>
        /// <value>Application Controller.</value>
        public static ApplicationController Instance => ApplicationControllerSingleton.Value;
        
        /// <summary>
        /// Singleton lock argument.
        /// </summary>
        private static object mSyncRoot = new object ();

        /// <summary>
        /// Singleton instance of the class.
        /// </summary>
        private static Lazy<ApplicationController> ApplicationControllerSingleton = new Lazy<ApplicationController> ();

        /// <summary>
        /// Gets the document controller. This will be the primary controller to support opening, closing, and setting up experiments
        /// to be performed.
        /// </summary>
        /// <value>Document controller</value>
        public static DocumentController DocumentController
        {
            get
            {
                // Double-checked creation keeps Initialize on the document controller to a single
                // call even when several threads ask at once. The inner check repeats because
                // another thread may have created the controller while this one waited for the
                // lock.
                if (Instance.mDocumentController == null)
                {
                    lock (ApplicationController.mSyncRoot)
                    {
                        if (Instance.mDocumentController == null)
                        {
                            var controller = new DocumentController();
                            controller.Initialize();
                            Instance.mDocumentController = controller;
                        }
                    }
                }

                return Instance.mDocumentController;
            }
        }

        /// <summary>
        /// Gets or sets Application license information
        /// </summary>
        public ILicenseController LicenseController  
        { 
            get { return _licenseController; }
            private set { _licenseController = value; }
        }

        /// <summary>
        /// Gets the automation server.
        /// </summary>
        /// <value>Automation server.</value>
        public static AutomationServer.AutomationServer AutomationServer
        {
            get
            {
                if (Instance.mAutomationServer == null)
                {
                    lock (ApplicationController.mSyncRoot)
                    {
                        if (Instance.mAutomationServer == null)
                        {
                            Instance.mAutomationServer = new AutomationServer.AutomationServer();
                        }
                    }
                }

                return Instance.mAutomationServer;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Initializes the SoftmaxPro Application.  This will init all of the MVC components as well as the automation server.
        /// </summary>
        /// <param name="dispatcher">Dispatcher component to use for any binding of UI components back too.  These are passed
        /// down to view controller so that the background thread can update binding members without complaining</param>
        /// <param name="callback">Licensing callback</param>
        /// <param name="skipCheckForLicenseWarning">Flag to skip license check</param>
        public void Initialize(Dispatcher dispatcher, ILicensingCallBack callback, bool skipCheckForLicenseWarning)
        {
            //Initiate importers
            _importComposer = new ImportOptionProvider();
            // This first use of the DocumentController property creates and initializes the
            // document controller, so every later step in this method works on that same instance.
            var importOptions = _importComposer.GetImportOptions(DocumentController);

            LicenseController = new LicenseController(callback, new LicenseEngineFactory(), new PluginManagerGxpPluginAccess());
            DocumentController.SetLicense(LicenseController);
            DocumentController.SetDispatcher(dispatcher);

            DocumentController.SetImport(importOptions);
            // Export starts as an empty collection of import-option interfaces, and only the
            // import options are filled from the provider.
            DocumentController.SetExport(new ObservableCollection<IImportOption>());

            // A failed server start is only logged, and startup still continues with licensing and
            // plugins.
            if (!AutomationServer.Initialize(DocumentController, dispatcher))
            {
                SoftMaxPro.Logger.SmpLogger.Trace(SoftMaxPro.Logger.TraceEventId.Information, "Automation Server - Unable to start server", AutomationServer.Error);
            }
            else
            {
                SoftMaxPro.Logger.SmpLogger.Trace(SoftMaxPro.Logger.TraceEventId.Information, "Automation Server - Initialize successful", "");
            }

            LicenseController.Initialize();
            // The caller can ask to skip the license warning check, which is why the flag is
            // passed through here.
            LicenseController.ValidateLicenses(skipCheckForLicenseWarning);

            // load plugin from Plugins folder 
            var manager = PluginManagerFactory.OfType<IExtension>();
            // The final argument is passed as true to LoadPlugins. Each plugin found gets one new
            // instance registered as a document extension.
            manager.LoadPlugins("Plugins", "*.dll", true);
            foreach (var plugin in manager.GetPlugins())
            {
                var instance = plugin.CreatePluginInstance();
                DocumentController.RegisterExtension(instance);
            }

            // This runs after plugin registration, which is presumably when the GxP plugin becomes
            // available to the check.
            DisableGxPRelatedItems();
        }

        /// <summary>
        /// Removes GxP related items from Import/Export menu
        /// </summary>
        private void DisableGxPRelatedItems()
        {
            // This only takes effect when a GxP plugin is present and reports no GxP menu; with no
            // plugin, or with a plugin that has a menu, the legacy options stay. The field is read
            // here rather than the property so this check never creates a document controller.
            if (mDocumentController?.GetGxpPlugin()!=null && !mDocumentController.GetGxpPlugin().HasGxPMenu)
            {
                // remove legacy import option
                for (int i = mDocumentController.ImportVm.ImportOptions.Count - 1; i >= 0; i--)
                {
                    // The exact-type comparison matches only the legacy import class itself, so a
                    // subclass of it is kept.
                    if (mDocumentController.ImportVm.ImportOptions[i].GetType() == typeof(ImportLegacyDocuments))
                    {
                        // Removing by index is why both loops walk from the last element down to
                        // zero; walking upward would skip the element that slides into the removed
                        // slot.
                        mDocumentController.ImportVm.ImportOptions.RemoveAt(i);
                    }
                }

                // remove legacy export options
                for (int i = mDocumentController.ExportVm.ExportOptions.Count - 1; i >= 0; i--)
                {
                    if (mDocumentController.ExportVm.ExportOptions[i].GetType() == typeof(ExportLegacyDataDocuments) ||
                        mDocumentController.ExportVm.ExportOptions[i].GetType() == typeof(ExportLegacyProtocolsDocuments))
                    {
                        mDocumentController.ExportVm.ExportOptions.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Shut downs all of the components of the ApplicationController.
        /// </summary>
        public void ShutDown()
        {
            lock (mSyncRoot)
            {
                if (Instance.mDocumentController != null)
                {
                    // The property is safe to call here because the field was just checked to be
                    // non-null, so no new controller is created. The lock is reentrant on the same
                    // thread, so the nested lock in the getter does not deadlock.
                    DocumentController.Dispose();
                    Instance.mDocumentController = null;
                }

                if (Instance.mAutomationServer != null)
                {
                    // This call is reached only when the field is set, so the getter returns the
                    // existing server instead of starting a new one.
                    AutomationServer.Shutdown();
                    Instance.mAutomationServer = null;
                }

                if (LicenseController != null)
                {
                    LicenseController.Disconnect();
                }

                if (_importComposer != null)
                {
                    _importComposer.Dispose();
                }

                // Clear all instances so we can restart if someone instantiates this later on.
                ApplicationControllerSingleton = new Lazy<ApplicationController>();
            }
        }

        /// <summary>
        /// Performs any graceful suspend work
        /// </summary>
        public void Suspend()
        {
            // This assumes Initialize or the DocumentController getter already ran; after ShutDown
            // the field is null and this call throws.
            this.mDocumentController.ReadController.Suspend();
        }

        #endregion Methods
        #endregion //MemberFunctions
    }
}

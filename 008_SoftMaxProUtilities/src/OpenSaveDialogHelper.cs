namespace SoftMaxPro.Utilities
{
    using System.Linq;
    using GALRARIX.PluginsFrameworkManager;

    /// <summary>
    /// Helper class for Open Save Dialogs
    /// </summary>
    public class OpenSaveDialogHelper : IOpenSaveDialogs
    {
        #region Fields

        /// <summary>
        /// The File based Open Save Data
        /// </summary>
        private IOpenSaveData mFilebasedDialogOpenSaveData;

        /// <summary>
        /// The Database based Open Save Data
        /// </summary>
        private IOpenSaveData mDatabaseDialogOpenSaveData;

        /// <summary>
        /// Load Data Persistence plugin corresponding to the selected Open Save setting
        /// </summary>
        private static IOpenSaveDialogs mDataPersistence = null;

        /// <summary>
        /// Selected value for GXP
        /// </summary>
        private bool mIsDatabaseSelected;

        /// <summary>
        /// Locking object
        /// </summary>
        private static object s_pluginslock = new object();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the instance of the helper class
        /// </summary>
        public static IOpenSaveDialogs DataPersistence
        {
            get
            {
                // Lazy creation is not locked, so two threads arriving first can each build a
                // helper and load plugins twice; only plugin loading itself is locked.
                if (mDataPersistence == null)
                {
                    mDataPersistence = new OpenSaveDialogHelper();
                }

                return mDataPersistence;
            }
        }
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the OpenSaveDialogHelper class.
        /// </summary>
        private OpenSaveDialogHelper()
        {
            // Initialize Filebased Open Save Data plugin
            mFilebasedDialogOpenSaveData = InitializeOpenSavePlugin("GALRARIX.LoadSaveFilebasedControl", "GALRARIX.LoadSaveFilebasedControlPlugin", true);

            // Initialize Database Open Save Data plugin
            mDatabaseDialogOpenSaveData = InitializeOpenSavePlugin("GALRARIX.LoadSaveDatabaseControl", "GALRARIX.LoadSaveDatabaseControlPlugin", false);
        }

        #endregion

        #region Public Interface

        /// <summary>
        /// Gets the File based Open Save Data
        /// </summary>
        public IOpenSaveData Filebased
        {
            get { return mFilebasedDialogOpenSaveData; }
        }

        /// <summary>
        /// Gets the Database based Open Save Data
        /// </summary>
        public IOpenSaveData Database
        {
            get { return mDatabaseDialogOpenSaveData; }
        }

        /// <summary>
        /// Gets the Open Save Data corresponding to the selected Open Save setting
        /// </summary>
        public IOpenSaveData AutoSelect
        {
            get
            {
                return IsDatabaseSelected ? Database : Filebased;
            }
        }

        /// <summary>
        /// Sets the GXP setting
        /// </summary>
        /// <param name="isGxP">Value indicating whether to mark Protocol/Data as GXP compliant setting/not compliant</param>
        public void SetGxPMode(bool isGxP)
        {
            // The flag is set first because AutoSelect reads it, so the GxP value goes to the
            // plugin that has just been selected. The cast throws if that plugin does not
            // implement IGxPOpenSave.
            mIsDatabaseSelected = isGxP;
            ((IGxPOpenSave)AutoSelect).IsGxP = isGxP;
        }

        /// <summary>
        /// Gets a value indicating whether the selected Open Save setting is Filebased/Database
        /// </summary>
        public bool IsDatabaseSelected { get { return mIsDatabaseSelected; } }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Initializes the Open Save plugin corresponding to the setting
        /// </summary>
        /// <param name="namePattern">The Open Save data provider plugin name</param>
        /// <param name="metaData">The plugin metadata</param>
        /// <param name="fileBased">Value indicating whether the data provider is Filebased (true) or Database based (false)</param>
        /// <returns>The plugin instance(IOpenSaveData)</returns>
        private IOpenSaveData InitializeOpenSavePlugin(string namePattern, string metaData, bool fileBased)
        {
            // Load the plugins for Open Save
            lock (s_pluginslock)
            {
                // The lock is static, so plugin loading is serialized across all instances.
                IPluginsManager<IOpenSaveData> pluginsManager = PluginManagerFactory.OfType<IOpenSaveData>();
                pluginsManager.LoadPluginsFromAssemblyLocation(namePattern, true);
                // FirstOrDefault yields null when no plugin matches the metadata, and creating the
                // instance from it then throws a NullReferenceException.
                return pluginsManager.GetPlugins(metaData).FirstOrDefault().CreatePluginInstance();
            }
        }
        #endregion 
    }
}

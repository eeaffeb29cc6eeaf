/*
 * Exposes read-only, application-scoped settings through one shared, synchronized instance,
 * Default. Each getter looks up its value by key in the ApplicationSettingsBase indexer, which
 * loads the configured value or else converts the DefaultSettingValue string to the property's
 * type. Nothing is saved, because no property has a setter. Several settings come as related pairs
 * of limits or waits, such as the exposure default and maximum and the two free-space values.
 */
using System.Configuration;

namespace SoftMaxPro.LMBPlugIn
{
    /// <summary>
    /// The plug-in's application settings (the settings designer file is absent): time-outs, limits,
    /// the imaging host and its connection, and simulation switches, each with its default.
    /// </summary>
    internal sealed class LMBPlugInSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns a thread-safe wrapper, so threads that read Default at the same
        /// time share one instance; the static readonly field is built once, when the type is first
        /// used.
        /// </summary>
        private static readonly LMBPlugInSettings defaultInstance = (LMBPlugInSettings)Synchronized(new LMBPlugInSettings());

        public static LMBPlugInSettings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Milliseconds the settings view waits for auto-exposure.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("120000")]
        public int AcquireSettingsAutoExposureTimeOut
        {
            // Each key string must equal its property name, because ApplicationSettingsBase
            // registers the setting under that name; a mismatch throws
            // SettingsPropertyNotFoundException. The default of 120000 ms is two minutes.
            get { return (int)this["AcquireSettingsAutoExposureTimeOut"]; }
        }

        /// <summary>
        /// Milliseconds the settings view waits for an image.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("60000")]
        public int AcquireSettingsRequestImageTimeOut
        {
            // 60000 ms is one minute, half the auto-exposure wait.
            get { return (int)this["AcquireSettingsRequestImageTimeOut"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("1")]
        public int Default96PlateSitesPerWell
        {
            get { return (int)this["Default96PlateSitesPerWell"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("1")]
        public int Default384PlateSitesPerWell
        {
            get { return (int)this["Default384PlateSitesPerWell"]; }
        }

        /// <summary>
        /// Default fluorescence exposure in milliseconds.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("100")]
        public int DefaultFLExposure
        {
            // The default of 100 ms lies well below ExposureMax, 5000 ms, so the default exposure
            // is inside the allowed range.
            get { return (int)this["DefaultFLExposure"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("96")]
        public int DefaultWellPerPlate
        {
            get { return (int)this["DefaultWellPerPlate"]; }
        }

        /// <summary>
        /// Longest fluorescence exposure in milliseconds.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("5000")]
        public int ExposureMax
        {
            get { return (int)this["ExposureMax"]; }
        }

        /// <summary>
        /// The image-analysis host process, beside the plug-in.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("Pellalin.Analysis.Application")]
        public string ImageAnalysisAppName
        {
            // A bare name without an extension, unlike ImageAnalysisAppRelativePath, which ends in
            // .exe.
            get { return (string)this["ImageAnalysisAppName"]; }
        }

        /// <summary>
        /// Appended to the plug-in's folder, so it starts with a separator.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("\\Pellalin.Analysis.Application.exe")]
        public string ImageAnalysisAppRelativePath
        {
            get { return (string)this["ImageAnalysisAppRelativePath"]; }
        }

        /// <summary>
        /// The C# literal "\\" is a single backslash, the same leading separator the application
        /// path above starts with.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("\\")]
        public string ImageAnalysisAppWorkDir
        {
            get { return (string)this["ImageAnalysisAppWorkDir"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("60000")]
        public int ImageRequestTimeOut
        {
            get { return (int)this["ImageRequestTimeOut"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string ImageServicePluginRelativePath
        {
            get { return (string)this["ImageServicePluginRelativePath"]; }
        }

        /// <summary>
        /// The cast to short needs the stored value to be an Int16; the provider converts the
        /// default "5" to that type, and a configured number outside -32768 to 32767 cannot be
        /// converted.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("5")]
        public short ImagingSystemConnectionRetry
        {
            get { return (short)this["ImagingSystemConnectionRetry"]; }
        }

        /// <summary>
        /// Empty means this machine.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string ImagingSystemMachineName
        {
            get { return (string)this["ImagingSystemMachineName"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("8000")]
        public int ImagingSystemPort
        {
            get { return (int)this["ImagingSystemPort"]; }
        }

        /// <summary>
        /// Both simulation switches are off unless the configuration sets them to True.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool ImagingSystemSimulateTrigger
        {
            get { return (bool)this["ImagingSystemSimulateTrigger"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsZStageSimulated
        {
            get { return (bool)this["IsZStageSimulated"]; }
        }

        /// <summary>
        /// Its default of 500 is a quarter of WarningSpaceRequiredForRead's default of 2000.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("500")]
        public int MinSpaceRequiredForReadMB
        {
            get { return (int)this["MinSpaceRequiredForReadMB"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("True")]
        public bool PellalinAppCloseOnDisconnect
        {
            get { return (bool)this["PellalinAppCloseOnDisconnect"]; }
        }

        /// <summary>
        /// This key is separate from WaitTimeOnPellalinAppStartup below, with its own default of
        /// 5000 against 2000; changing one does not change the other.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("5000")]
        public int PellalinApplicationStartWaitTime
        {
            get { return (int)this["PellalinApplicationStartWaitTime"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("True")]
        public bool TransmittedLightPresentInSimulation
        {
            get { return (bool)this["TransmittedLightPresentInSimulation"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("2000")]
        public int WaitTimeOnPellalinAppStartup
        {
            get { return (int)this["WaitTimeOnPellalinAppStartup"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("1000")]
        public int WaitTimeOnPellalinConnectionRetry
        {
            get { return (int)this["WaitTimeOnPellalinConnectionRetry"]; }
        }

        /// <summary>
        /// The default of 10000 is ten times WaitTimeOnPellalinConnectionRetry's 1000.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("10000")]
        public int WaitTimeToReceiveImageAfterDone
        {
            get { return (int)this["WaitTimeToReceiveImageAfterDone"]; }
        }

        /// <summary>
        /// Declared as int like the other numeric limits; only ImagingSystemConnectionRetry is a
        /// short.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("2000")]
        public int WarningSpaceRequiredForRead
        {
            get { return (int)this["WarningSpaceRequiredForRead"]; }
        }
    }
}

/*
 * Loads, copies and saves the application's option groups, each kept as one or more string
 * settings read and written through SettingsUtility. Every group class parses its settings in its
 * constructor with TryParse and a built-in default, offers Clone, which builds a fresh instance
 * (rereading the stored settings) and copies its properties over, and offers UpdateConfig to write
 * its properties back. SmpOptions builds one of each group plus DataExportOptions, and every group
 * property setter except DataExportOptions persists the assigned object right away through its
 * UpdateConfig. Changing a property on an object fetched from SmpOptions is not saved until
 * UpdateConfig runs or the object is assigned back.
 */
using System;
using System.Globalization;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.ViewController.OptionsModel
{
    /// <summary>
    /// Three calculation settings, each explicitly falling back to its default (off, 5, off) when
    /// the stored text does not parse.
    /// </summary>
    public class CalculationOptions
    {
        public const string ConfigKey = "CDAEnabled";
        public const string IntervalConfigKey = "CDAInterval";
        public const string LegacyRoundingConfigKey = "LegacyRounding";

        public CalculationOptions()
        {
            var val = false;
            // bool.TryParse writes false to val on failure, so the else branch only restates that
            // default; bool.ToString produces True or False, both of which TryParse accepts.
            if (bool.TryParse(SettingsUtility.GetAppSetting(ConfigKey, val.ToString()), out val)) { DuringAcquisition = val; }
            else { DuringAcquisition = false; }

            var interval = 5;
            // Parsed with the current culture, matching how UpdateConfig writes it; text such as
            // abc or an empty string fails and leaves the interval at 5.
            if (int.TryParse(SettingsUtility.GetAppSetting(IntervalConfigKey, interval.ToString(CultureInfo.CurrentCulture)), NumberStyles.Integer, CultureInfo.CurrentCulture, out interval)) { CycleInterval = interval; }
            else { CycleInterval = 5; }

            var legacy = false;
            if(bool.TryParse(SettingsUtility.GetAppSetting(LegacyRoundingConfigKey, legacy.ToString()), out legacy)) { LegacyRounding = legacy; }
            else { LegacyRounding = false; }
        }

        public bool DuringAcquisition { get; set; }

        public int CycleInterval { get; set; }

        public bool LegacyRounding { get; set; }

        public Object Clone()
        {
            var copy = new CalculationOptions();
            copy.DuringAcquisition = this.DuringAcquisition;
            copy.CycleInterval = this.CycleInterval;
            copy.LegacyRounding = this.LegacyRounding;
            return copy;
        }

        public void UpdateConfig()
        {
            SettingsUtility.AddOrUpdateAppSetting(ConfigKey, this.DuringAcquisition.ToString());
            SettingsUtility.AddOrUpdateAppSetting(IntervalConfigKey, this.CycleInterval.ToString(CultureInfo.CurrentCulture));
            SettingsUtility.AddOrUpdateAppSetting(LegacyRoundingConfigKey, this.LegacyRounding.ToString());
        }

    }

    /// <summary>
    /// Reads a boolean stored under DisableSiLASupport and five strings stored under
    /// customDeviceId1 through customDeviceId5.
    /// </summary>
    public class SiLASupportOption
    {
        public const string ConfigKey = "DisableSiLASupport";
        public const string ConfigKeyIp = "customDeviceId";

        public SiLASupportOption()
        {
            var val = true;
            // The stored value goes into IsSiLaSupportEnabled unchanged, with true handed to
            // GetAppSetting as the default; if the text does not parse, no assignment happens and
            // the property stays false.
            if (bool.TryParse(SettingsUtility.GetAppSetting(ConfigKey, val.ToString()), out val)) { IsSiLaSupportEnabled = val; }
            // Each key is ConfigKeyIp plus a digit, so the third entry is customDeviceId3; an
            // empty string is the default passed.
            IpAddress_1 = SettingsUtility.GetAppSetting(ConfigKeyIp + "1", "");
            IpAddress_2 = SettingsUtility.GetAppSetting(ConfigKeyIp + "2", "");
            IpAddress_3 = SettingsUtility.GetAppSetting(ConfigKeyIp + "3", "");
            IpAddress_4 = SettingsUtility.GetAppSetting(ConfigKeyIp + "4", "");
            IpAddress_5 = SettingsUtility.GetAppSetting(ConfigKeyIp + "5", "");
        }

        public bool IsSiLaSupportEnabled { get; set; }
        public string IpAddress_1 { get; set; }
         public string IpAddress_2 { get; set; }
         public string IpAddress_3 { get; set; }
         public string IpAddress_4 { get; set; }
         public string IpAddress_5 { get; set; }

        public Object Clone()
        {
            var copy = new SiLASupportOption();
            copy.IsSiLaSupportEnabled = this.IsSiLaSupportEnabled;
            copy.IpAddress_1 = this.IpAddress_1;
            copy.IpAddress_2 = this.IpAddress_2;
            copy.IpAddress_3 = this.IpAddress_3;
            copy.IpAddress_4 = this.IpAddress_4;
            copy.IpAddress_5 = this.IpAddress_5;
            return copy;
        }

        public void UpdateConfig()
        {
            // Writes the same six keys the constructor reads, so a later instance picks these
            // values up.
            SettingsUtility.AddOrUpdateAppSetting(ConfigKey, this.IsSiLaSupportEnabled.ToString());

            SettingsUtility.AddOrUpdateAppSetting(ConfigKeyIp + "1", IpAddress_1);
            SettingsUtility.AddOrUpdateAppSetting(ConfigKeyIp + "2", IpAddress_2);
            SettingsUtility.AddOrUpdateAppSetting(ConfigKeyIp + "3", IpAddress_3);
            SettingsUtility.AddOrUpdateAppSetting(ConfigKeyIp + "4", IpAddress_4);
            SettingsUtility.AddOrUpdateAppSetting(ConfigKeyIp + "5", IpAddress_5);
        }

    }


    public class BrowserTabOptions : ICloneable
    {
        public BrowserTabOptions()
        {
            var val = false;
            // If the stored text fails to parse, no assignment happens and IsBrowserTabHidden
            // stays false.
            if (bool.TryParse(SettingsUtility.GetAppSetting("HideBrowserTabAtStartup", val.ToString()), out val)) { IsBrowserTabHidden = val; }
        }

        public bool IsBrowserTabHidden { get; set; }

        public Object Clone() 
        {
            var copy = new BrowserTabOptions();
            copy.IsBrowserTabHidden = this.IsBrowserTabHidden;
            return copy;
        }
        public void UpdateConfig()
        {
            SettingsUtility.AddOrUpdateAppSetting("HideBrowserTabAtStartup", this.IsBrowserTabHidden.ToString());
        }
    }

    public class PlateEjectOptions
    {
        public const string ConfigKey = "DisablePlateEjectAfterRead";

        public PlateEjectOptions()
        {
            var val = false;
            // Unparseable stored text skips the assignment, leaving the property false, the same
            // as the default.
            if (bool.TryParse(SettingsUtility.GetAppSetting(ConfigKey, val.ToString()), out val)) { IsPlateEjectAfterReadDisabled = val; }
        }

        public bool IsPlateEjectAfterReadDisabled { get; set; }

        public Object Clone()
        {
            var copy = new PlateEjectOptions();
            copy.IsPlateEjectAfterReadDisabled = this.IsPlateEjectAfterReadDisabled;
            return copy;
        }
        public void UpdateConfig()
        {
            SettingsUtility.AddOrUpdateAppSetting(ConfigKey, this.IsPlateEjectAfterReadDisabled.ToString());
        }
    }

    public class PlateHeightWarningTabOptions
    {
        public const string ConfigKey = "DisablePlateHeightWarning";

        public PlateHeightWarningTabOptions()
        {
            var val = false;
            if (bool.TryParse(SettingsUtility.GetAppSetting(ConfigKey, val.ToString()), out val)) { IsPlateHeightWarningDisabled = val; }
        }

        public bool IsPlateHeightWarningDisabled { get; set; }

        public Object Clone()
        {
            var copy = new PlateHeightWarningTabOptions();
            copy.IsPlateHeightWarningDisabled = this.IsPlateHeightWarningDisabled;
            return copy;
        }
        public void UpdateConfig()
        {
            SettingsUtility.AddOrUpdateAppSetting(ConfigKey, this.IsPlateHeightWarningDisabled.ToString());
        }
    }

    public class PlateWizardTabOptions
    {
        public const string ConfigKey = "DisablePlateWizardForDefaultProtocol";

        public PlateWizardTabOptions()
        {
            var val = true;
            // True is the default handed to GetAppSetting, unlike the other flags here, yet
            // unparseable stored text skips the assignment and leaves the property false.
            if (bool.TryParse(SettingsUtility.GetAppSetting(ConfigKey, val.ToString()), out val)) { IsPlateWizardForDefaultProtocolDisabled = val; }
        }

        public bool IsPlateWizardForDefaultProtocolDisabled { get; set; }

        public Object Clone()
        {
            var copy = new PlateWizardTabOptions();
            copy.IsPlateWizardForDefaultProtocolDisabled = this.IsPlateWizardForDefaultProtocolDisabled;
            return copy;
        }
        public void UpdateConfig()
        {
            SettingsUtility.AddOrUpdateAppSetting(ConfigKey, this.IsPlateWizardForDefaultProtocolDisabled.ToString());
        }
    }

    public class RemoteOptions
    {
        public const string ConfigKey = "Remote";
        public const string PortConfigKey = "RemotePort";

        public RemoteOptions()
        {
            var val = false;
            if (bool.TryParse(SettingsUtility.GetAppSetting(ConfigKey, val.ToString()), out val)) { RemoteEnabled = val; }
            // 8228 is the default handed over; if the stored text does not parse, RemotePort is
            // never assigned and stays 0.
            var port = 8228;
            if (int.TryParse(SettingsUtility.GetAppSetting(PortConfigKey, port.ToString(CultureInfo.CurrentCulture)), NumberStyles.Integer, CultureInfo.CurrentCulture, out port)) { RemotePort = port; }
        }

        public bool RemoteEnabled { get; set; }

        public int RemotePort { get; set; }

        public Object Clone()
        {
            var copy = new RemoteOptions();
            copy.RemoteEnabled = this.RemoteEnabled;
            copy.RemotePort = this.RemotePort;
            return copy;
        }

        public void UpdateConfig()
        {
            SettingsUtility.AddOrUpdateAppSetting(ConfigKey, this.RemoteEnabled.ToString());
            // Written with the current culture, the same culture the constructor parses with.
            SettingsUtility.AddOrUpdateAppSetting(PortConfigKey, this.RemotePort.ToString(CultureInfo.CurrentCulture));
        }
    }

    /// <summary>
    /// Only IsAutoSaveTurnedOn is persisted. The other two properties live only in memory, and this
    /// constructor reads the stored setting, defaulting to on.
    /// </summary>
    public class AutoSaveOptions : ICloneable
    {
        public const string IsAutoSaveTurnedOnSettingsString = "IsAutoSaveTurnedOn";

        public AutoSaveOptions()
        {
            // Auto-save starts on unless UpdateConfig stored a different value earlier.
            var val = true;
            if (bool.TryParse(SettingsUtility.GetAppSetting(IsAutoSaveTurnedOnSettingsString, val.ToString()), out val)) { IsAutoSaveTurnedOn = val; }
            else { IsAutoSaveTurnedOn = true; }
            // AutoSaveRecoveryFileInterval is never set here, so every new instance starts with it
            // at 0.
            IsDataReadyAutoSaveTurnedOn = false;
        }

        public bool IsAutoSaveTurnedOn { get; set; }
        public int AutoSaveRecoveryFileInterval { get; set; }
        public bool IsDataReadyAutoSaveTurnedOn { get; set; }

        /// <summary>
        /// AutoSaveRecoveryFileInterval is not copied, so the copy holds 0 there whatever this
        /// object holds.
        /// </summary>
        public Object Clone()
        {
            var copy = new AutoSaveOptions();
            copy.IsAutoSaveTurnedOn = this.IsAutoSaveTurnedOn;
            copy.IsDataReadyAutoSaveTurnedOn = this.IsDataReadyAutoSaveTurnedOn;
            return copy;
        }

        /// <summary>
        /// Declared virtual, so an override replaces what gets saved; this version writes only
        /// IsAutoSaveTurnedOn, the one value the constructor reads back.
        /// </summary>
        public virtual void UpdateConfig()
        {
            SettingsUtility.AddOrUpdateAppSetting(IsAutoSaveTurnedOnSettingsString, IsAutoSaveTurnedOn.ToString());
        }
    }

    public class SmpOptions
    {
        /// <summary>
        /// Backing fields for the group properties; each setter below saves the new object to
        /// settings as soon as it is stored.
        /// </summary>
        private AutoSaveOptions mAutoSaveOptions;
        private BrowserTabOptions mBrowserTabOptions;
        private PlateWizardTabOptions mPlateWizardTabOptions;
        private PlateHeightWarningTabOptions mPlateHeightWarningTabOptions;
        private PlateEjectOptions mPlateEjectTabOptions;
        private RemoteOptions mRemoteTabOptions;
        private CalculationOptions mCalculationOptions;
        private SiLASupportOption mSiLASupportTabOptions;




        /// <summary>
        /// Each group constructor reads its own keys, so building SmpOptions loads every stored
        /// option, including the export settings through the DataExportOptions constructor.
        /// </summary>
        public SmpOptions()
        {
            mAutoSaveOptions = new AutoSaveOptions();
            DataExportOptions = new DataExportOptions();
            mBrowserTabOptions = new BrowserTabOptions();
            mPlateWizardTabOptions = new PlateWizardTabOptions();
            mPlateHeightWarningTabOptions = new PlateHeightWarningTabOptions();
            mPlateEjectTabOptions = new PlateEjectOptions();
            mRemoteTabOptions = new RemoteOptions();
            mCalculationOptions = new CalculationOptions();
            mSiLASupportTabOptions = new SiLASupportOption();

        }

        public AutoSaveOptions AutoSaveOptions
        {
            get { return mAutoSaveOptions; }
            // Stores first, then saves; assigning null keeps the null and then throws
            // NullReferenceException from the UpdateConfig call, a pattern every group setter
            // below shares.
            set
            {
                mAutoSaveOptions = value;
                mAutoSaveOptions.UpdateConfig();
            }
        }

        /// <summary>
        /// Plain auto-property: assigning here saves nothing, so stored export settings change only
        /// through SaveLastDataExportOptionsToAppConfig.
        /// </summary>
        public DataExportOptions DataExportOptions { get; set; }

        public BrowserTabOptions BrowserTabOptions
        {
            get { return mBrowserTabOptions; }
            set
            {
                mBrowserTabOptions = value;
                mBrowserTabOptions.UpdateConfig();
            }
        }

        public PlateWizardTabOptions PlateWizardTabOptions
        {
            get { return mPlateWizardTabOptions; }
            set
            {
                mPlateWizardTabOptions = value;
                mPlateWizardTabOptions.UpdateConfig();
            }
        }

        public PlateHeightWarningTabOptions PlateHeightWarningTabOptions
        {
            get { return mPlateHeightWarningTabOptions; }
            set
            {
                mPlateHeightWarningTabOptions = value;
                mPlateHeightWarningTabOptions.UpdateConfig();
            }
        }
        public PlateEjectOptions PlateEjectafterReadTabOptions
        {
            get { return mPlateEjectTabOptions; }
            // Persists the assigned object under DisablePlateEjectAfterRead at once.
            set
            {
                mPlateEjectTabOptions = value;
                mPlateEjectTabOptions.UpdateConfig();
            }
        }

        public SiLASupportOption SiLASupportTabOptions
        {
            get { return mSiLASupportTabOptions; }
            // Saving here writes the support flag and all five customDeviceId entries, including
            // empty ones.
            set
            {
                mSiLASupportTabOptions = value;
                mSiLASupportTabOptions.UpdateConfig();
            }
        }

        public RemoteOptions RemoteTabOptions
        {
            get { return mRemoteTabOptions; }
            // Saves both the enabled flag and the port in one call.
            set
            {
                mRemoteTabOptions = value;
                mRemoteTabOptions.UpdateConfig();
            }
        }

        public CalculationOptions CalculationTabOptions
        {
            get { return mCalculationOptions; }
            // Assigning a clone here writes all three calculation keys in one go.
            set
            {
                mCalculationOptions = value;
                mCalculationOptions.UpdateConfig();
            }
        }
    }
}

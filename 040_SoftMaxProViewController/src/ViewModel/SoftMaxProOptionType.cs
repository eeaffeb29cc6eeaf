namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// Enum for set of configurable options displayed on the UI.
    /// </summary>
    public enum SoftMaxProOptionType
    {
        /// <summary>
        /// Each member identifies one options page or setting shown in the options UI.
        /// </summary>
        AutoSave,
        HideBrowserTab,
        PlateWizardTab,
        PlateHeightWarningTab,
        PlateEjectTab,
        RemoteTab,
        CalculationTab,
        SiLATab
    }
}

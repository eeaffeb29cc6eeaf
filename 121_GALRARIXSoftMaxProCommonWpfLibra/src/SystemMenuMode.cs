namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Represents the system menu mode consts
    /// </summary>
    public enum SystemMenuMode
    {
        /// <summary>
        /// KeepSystemMenu is the default value of the enum.
        /// </summary>
        KeepSystemMenu,

        NoButtons,

        CloseButtonOnly,

        /// <summary>
        /// The dialog gives its own buttons; the minimize and maximize boxes are removed.
        /// </summary>
        UseCustom,
        // Names the desktop program (063) uses.
        IgnoreClose = UseCustom + 1,
        RemoveIcon
    }
}

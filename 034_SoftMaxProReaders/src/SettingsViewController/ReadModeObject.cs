namespace SoftMaxPro.Readers.SettingsViewController
{
    using SoftMaxPro.ReaderInterface;

    /// <summary>
    /// This object extends read object to provide specific Read Mode features. Note that this
    /// is primarily overridden in the Instrument specific project
    /// </summary>
    public class ReadModeObject : ReadObject
    {
        #region Properties

        /// <summary>
        /// Gets or sets the Read Mode
        /// </summary>
        public ReadMode ReadMode { get; set; }
        #endregion

        #region Constructors
        #endregion
    }
}

namespace SoftMaxPro.Readers.SettingsViewController
{
    using SoftMaxPro.ReaderInterface;
    using SoftMaxPro.Readers.SettingsModel;

    /// <summary>
    /// This object extends read object to provide specific Read Mode features.
    /// object is extended in the respective instruments
    /// </summary>
    public class ReadTypeObject : ReadObject
    {
        #region Constructors
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Read Mode
        /// </summary>
        public ReadType ReadType { get; set; }
        #endregion

        #region Instrument specific overrides

        /// <summary>
        /// this method provides the ability for an Instrument Specific Read Type or Mode to be
        /// set, as some chart modes may require all the settings to be set
        /// </summary>
        /// <param name="readerSettingsBase"></param>
        /// <returns></returns>
        public virtual bool IsSettingsSetForThisReadType(IMaxlineSettings readerSettingsBase)
        {
            return readerSettingsBase.IsReadTypeSelected(this.ReadType);
        }
        /// <summary>
        /// this method provides the ability for an Instrument Specific Read Type or Mode to be
        /// provided to the Settings Pane
        /// </summary>
        /// <param name="maxlineSettingsPaneViewModel"></param>
        public virtual void SetReadType(IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel)
        {
            // A null pane is ignored.
            if (maxlineSettingsPaneViewModel != null)
            {
                maxlineSettingsPaneViewModel.SelectedReadType = this.ReadType;
            }
        }
        #endregion
    }
}

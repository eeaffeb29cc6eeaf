namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// Wraps a settings editor that edits reader settings.
    /// </summary>
    public class ReaderSettingsUIWrapper
    {
        /// <summary>
        /// The editor is stored without a null check. A null editor makes GetEditedSettings throw.
        /// </summary>
        private readonly ISettingsEditor mSettingsEditor;

        public ReaderSettingsUIWrapper(ISettingsEditor settingsEditor)
        {
            mSettingsEditor = settingsEditor;
        }

        /// <summary>
        /// Gets the settings edited by the editor.
        /// </summary>
        public ReaderSettingsBase GetEditedSettings()
        {
            return mSettingsEditor.GetEditedSettings();
        }

        /// <summary>
        /// Gets the window that edits the settings.
        /// </summary>
        public virtual object GetSettingsWindow()
        {
            // Returns the editor object itself as the window. Derived classes can override this to
            // return a different host.
            return mSettingsEditor;
        }
    }
}

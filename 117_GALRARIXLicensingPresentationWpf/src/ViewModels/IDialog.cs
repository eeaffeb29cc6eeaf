namespace GALRARIX.Licensing.Presentation.Wpf.ViewModels
{
    /// <summary>
    /// The file and message dialogs the activation view models show.
    /// </summary>
    internal interface IDialog
    {
        /// <summary>
        /// Returns true when the user chose a file; fileName then holds its path.
        /// </summary>
        bool ShowSaveFileDialog(string filter, string initialDirectory, out string fileName);
        bool ShowOpenFileDialog(string filter, string initialDirectory, out string fileName);
        void ShowErrorMessage(string title, string message);
    }
}

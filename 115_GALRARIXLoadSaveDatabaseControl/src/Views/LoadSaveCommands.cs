namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    using System.Windows.Input;

    using GALRARIX.LoadSaveDatabaseControl.Properties;
    
    /// <summary>
    /// The load save commands.
    /// </summary>
    public static class LoadSaveCommands
    {
        //// SP_EPM_1229 Commands for adding, deleting and renaming path

        /// <summary>
        /// Gets the load save command.
        /// </summary>
        public static readonly RoutedCommand AddPath = new RoutedCommand(Resources.CommandAddPath, typeof(OpenDialog));

        /// <summary>
        /// The load save command.
        /// </summary>
        public static readonly RoutedCommand DeletePath = new RoutedCommand(Resources.CommandDeletePath, typeof(OpenDialog));

        /// <summary>
        /// The load save command.
        /// </summary>
        public static readonly RoutedCommand RenamePath = new RoutedCommand(Resources.CommandRenamePath, typeof(OpenDialog));
        
        /// <summary>
        /// The load save command.
        /// </summary>
        public static readonly RoutedCommand ActivatePath = new RoutedCommand(Resources.CommandActivatePath, typeof(OpenDialog));

        /// <summary>
        /// The load save command.
        /// </summary>
        public static readonly RoutedCommand DeactivatePath = new RoutedCommand(Resources.CommandDeactivatePath, typeof(OpenDialog));
        
        /// <summary>
        /// The load save command.
        /// </summary>
        public static readonly RoutedCommand CutPath = new RoutedCommand(Resources.CommandCutPath, typeof(OpenDialog));
        
        /// <summary>
        /// The load save command.
        /// </summary>
        public static readonly RoutedCommand PastePath = new RoutedCommand(Resources.CommandPastePath, typeof(OpenDialog));

        /// <summary>
        /// The load save command.
        /// </summary>
        public static readonly RoutedCommand MovePath = new RoutedCommand(Resources.CommandMovePath, typeof(OpenDialog));

        /// <summary>
        /// The rename document.
        /// </summary>
        public static readonly RoutedCommand RenameDocument = new RoutedCommand(Resources.RenameDocument, typeof(OpenDialog));

        /// <summary>
        /// The delete document.
        /// </summary>
        public static readonly RoutedCommand DeleteDocument = new RoutedCommand(Resources.DeleteDocument, typeof(OpenDialog));

        /// <summary>
        /// The cut document.
        /// </summary>
        public static readonly RoutedCommand CutDocument = new RoutedCommand(Resources.CutDocument, typeof(OpenDialog));

        /// <summary>
        /// The paste document.
        /// </summary>
        public static readonly RoutedCommand PasteDocument = new RoutedCommand(Resources.PasteDocument, typeof(OpenDialog));

        /// <summary>
        /// The unlock document.
        /// </summary>
        public static readonly RoutedCommand UnlockDocument = new RoutedCommand(Resources.UnlockDocument, typeof(OpenDialog));
    }
}

using System.IO;
using Microsoft.Win32;

namespace BelleRo.Utilities.Parameters.Windows
{
    /// <summary>
    /// The browse dialog of a path parameter.
    /// </summary>
    public static class PathParameterDialog
    {
        /// <summary>
        /// Shows a folder dialog for a directory, a save dialog for FileSave and an open dialog
        /// otherwise; the path the user picks becomes the parameter's value.
        /// </summary>
        public static void ShowDialog(this PathParameter parameter)
        {
            if (parameter.PathType == PathType.Directory)
            {
                using (var folderDialog = new System.Windows.Forms.FolderBrowserDialog { Description = parameter.DialogTitle, SelectedPath = parameter.InitialDirectory })
                {
                    if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        parameter.SetValue(folderDialog.SelectedPath);
                    }
                }
                return;
            }

            FileDialog dialog = parameter.PathType == PathType.FileSave ? new SaveFileDialog() : new OpenFileDialog();
            dialog.Title = parameter.DialogTitle;
            dialog.InitialDirectory = parameter.InitialDirectory;
            dialog.Filter = parameter.BrowsingFilter;
            dialog.AddExtension = parameter.AddDefaultExtension;
            dialog.FileName = Path.GetFileName(parameter.GetValue());
            if (dialog.ShowDialog() == true)
            {
                parameter.SetValue(dialog.FileName);
            }
        }
    }
}

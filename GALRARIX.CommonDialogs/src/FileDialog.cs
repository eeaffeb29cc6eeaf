using System.Windows;

namespace GALRARIX.CommonDialogs
{
    /// <summary>
    /// A Windows file picker shown modally over an owner window.
    /// </summary>
    public abstract class FileDialog
    {
        private readonly Microsoft.Win32.FileDialog _dialog;

        protected FileDialog(Microsoft.Win32.FileDialog dialog)
        {
            _dialog = dialog;
        }

        public string InitialDirectory
        {
            get { return _dialog.InitialDirectory; }
            set { _dialog.InitialDirectory = value; }
        }

        public string FileName
        {
            get { return _dialog.FileName; }
            set { _dialog.FileName = value; }
        }

        public string Title
        {
            get { return _dialog.Title; }
            set { _dialog.Title = value; }
        }

        /// <summary>
        /// Pairs of display text and pattern, e.g. "Data|*.sda|Protocol|*.spr".
        /// </summary>
        public string Filter
        {
            get { return _dialog.Filter; }
            set { _dialog.Filter = value; }
        }

        /// <summary>
        /// One-based index of the chosen filter.
        /// </summary>
        public int FilterIndex
        {
            get { return _dialog.FilterIndex; }
            set { _dialog.FilterIndex = value; }
        }

        public bool RestoreDirectory
        {
            get { return _dialog.RestoreDirectory; }
            set { _dialog.RestoreDirectory = value; }
        }

        /// <summary>
        /// True when the user chose a file; a null owner shows the dialog without one.
        /// </summary>
        public bool? ShowDialog(Window owner)
        {
            return owner == null ? _dialog.ShowDialog() : _dialog.ShowDialog(owner);
        }
    }
}

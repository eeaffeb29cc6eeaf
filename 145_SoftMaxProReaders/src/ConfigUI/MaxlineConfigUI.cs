/*
 * Edits a reader model's simulation settings. The constructor copies the simulated flag, the
 * file-based or default choice and the data file name into the controls, and Commit writes them
 * back only when the entries pass its check. The browse button fills the file name box from an
 * open-file dialog, which starts in the current file's folder or else in the reader assembly's
 * folder.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.Readers.Properties;
using OpenSaveDialogHelper = SoftMaxPro.Utilities.OpenSaveDialogHelper;

namespace SoftMaxPro.Readers.ConfigUI
{
    public partial class MaxlineConfigUI : UserControl
    {
        /// <summary>
        /// Private, so every instance is built from a model; the public constructor chains here to
        /// load the XAML before it touches the named controls.
        /// </summary>
        private MaxlineConfigUI()
        {
            InitializeComponent();
        }

        public MaxlineConfigUI(ReaderModel model)
            : this()
        {
            this.IsSimulationMode = model.IsSimulated;
            this.DataContext = this;
            this.mRadioFileBased.IsChecked = model.IsFileBasedSimulation;
            // Both radio buttons are set from one flag, as opposites.
            this.mRadioDefault.IsChecked = !model.IsFileBasedSimulation;
            this.mFilename.Text = model.SimulatedDataFileName;
        }

        public bool IsSimulationMode { get; set; }

        public bool Commit(ReaderModel model)
        {
            // An unset radio state counts as default simulation.
            bool isFileBasedSimulation = this.mRadioFileBased.IsChecked.GetValueOrDefault();

            if (isFileBasedSimulation)
            {
                // Emptiness is tested on the trimmed text, but existence on the text as typed.
                if (string.IsNullOrEmpty(this.mFilename.Text.Trim()) || !System.IO.File.Exists(this.mFilename.Text))
                {
                    //return false to not close the config Window if the specified file name is empty or the file does not exist
                    return false;
                }
            }

            model.IsFileBasedSimulation = isFileBasedSimulation;
            // The file name is stored in default mode too, without any check.
            model.SimulatedDataFileName = this.mFilename.Text;
            model.IsSimulated = this.IsSimulationMode;

            return true;
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            bool mtcFileExistance = false;

            string filename = string.Empty;

            string mtcFileDirectory = string.Empty;

            string initialFolder = string.Empty;

            if (!string.IsNullOrEmpty(this.mFilename.Text))
            {
                // GetParent throws on malformed paths and returns null for a root path; either way
                // no folder is taken and browsing starts in the fallback folder below.
                try
                {
                    mtcFileDirectory = System.IO.Directory.GetParent(this.mFilename.Text)?.ToString();
                }
                catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException)
                {
                }

                if (System.IO.Directory.Exists(mtcFileDirectory))
                {
                    initialFolder = mtcFileDirectory;
                    mtcFileExistance = true;
                    filename = this.mFilename.Text;
                }
            }

            // Reached when the box is empty or its folder does not exist; the old file name is
            // then not offered to the dialog.
            if (!mtcFileExistance)
            {
                //Directory not found, start browsing in the Reader's dll folder

                initialFolder = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            }
            filename = OpenSaveDialogHelper.DataPersistence.Filebased.GetFilename(null, filename, initialFolder, "Text Files (*.txt)|*.txt|All Files (*.*)|*.*", false, string.Empty);
            

            // An empty result, as from a cancelled dialog, leaves the text box unchanged.
            if (!string.IsNullOrEmpty(filename))
            {
                this.mFilename.Text = filename;
            }
        }
    }
}

using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for DataRecoveryFilesDialog.xaml
    /// </summary>
    public sealed partial class DataRecoveryFilesDialog : GALRARIX.SoftMaxPro.CommonWpfLibrary.CustomizableWindow
    {
        /// <summary>
        /// Starts as a copy of every found file, so all files are selected until the user unchecks
        /// them. Being separate, it leaves the displayed list untouched.
        /// </summary>
        private Collection<AutoRecoveryFile> mFilesToSave = new Collection<AutoRecoveryFile>();
        private Collection<AutoRecoveryFile> mAllAutoSaveFiles = new Collection<AutoRecoveryFile>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DataRecoveryFilesDialog"/> class.
        /// </summary>
        /// <param name="allAutoSaveFilesFound">All auto save files found.</param>
        public DataRecoveryFilesDialog(Collection<AutoRecoveryFile> allAutoSaveFilesFound)
        {
            mAllAutoSaveFiles = allAutoSaveFilesFound;
            InitializeComponent();
            ModifyWindow(SystemMenuMode.UseCustom);
            mAllAutoSaveFiles = allAutoSaveFilesFound;

            foreach (AutoRecoveryFile file in mAllAutoSaveFiles)
            {
                mFilesToSave.Add(file);
            }
            // The list shows the caller's own collection, not a copy.
            autoSaveFilesList.ItemsSource = mAllAutoSaveFiles;
        }

    	/// <summary>
    	/// Gets the files to save.
    	/// </summary>
    	/// <value>The files to save.</value>
        public Collection<AutoRecoveryFile> FilesToSave
        {
            // Returns the live collection, so it reflects every check change made while the dialog
            // is open.
            get { return mFilesToSave; }
        }

    	/// <summary>
    	/// Finds the file.
    	/// </summary>
    	/// <param name="fileName">Name of the file.</param>
    	/// <returns></returns>
        private AutoRecoveryFile FindFile(string fileName)
        {
            // Linear search by exact, case-sensitive Name. The first match wins; null is returned
            // when nothing matches.
            foreach(AutoRecoveryFile file in mAllAutoSaveFiles)
            {
                if (file.Name == fileName) { return file; }
            }
            return null;
        }

    	/// <summary>
    	/// Handles the Checked event of the CheckBox control.
    	/// </summary>
    	/// <param name="sender">The source of the event.</param>
    	/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox current = sender as CheckBox;
            if(current==null)
            {
                return;
            }
            // The lookup relies on the checkbox content text being equal to the file's Name.
            string fileName = current.Content.ToString();
            AutoRecoveryFile file = FindFile(fileName);
            // Add does not look for an existing entry, so each Checked event adds the file again.
            // A failed lookup adds null.
            mFilesToSave.Add(file);
        }

    	/// <summary>
    	/// Handles the Unchecked event of the CheckBox control.
    	/// </summary>
    	/// <param name="sender">The source of the event.</param>
    	/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox current = sender as CheckBox;
            if(current==null)
            {
                return;
            }

            string fileName = current.Content.ToString();
            AutoRecoveryFile file = FindFile(fileName);
            // Remove drops only the first matching entry and does nothing when the file is absent.
            mFilesToSave.Remove(file);
        }

    	/// <summary>
    	/// Handles the Click event of the buttonClose control.
    	/// </summary>
    	/// <param name="sender">The source of the event.</param>
    	/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    	private void buttonClose_Click(object sender, RoutedEventArgs e)
    	{
            // Closes the dialog box.
            DialogResult = true;
        }
    }
}

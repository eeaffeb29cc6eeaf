using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.ConfigUI
{
	/// <summary>
	/// Interaction logic for Series1ConfigUI.xaml
	/// </summary>
	public sealed partial class Series1ConfigUI : UserControl
	{
		VMaxModel mModel;

		private Series1ConfigUI()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The state is copied from the model into the controls; changes go back to the model only
		/// through Commit.
		/// </summary>
		public Series1ConfigUI(VMaxModel model)
			: this()
		{
			mModel = model;
			IsSimulationMode = model.IsSimulated;
			// Binds to this control so that the simulation checkbox updates IsSimulationMode.
			DataContext = this;
			mRadioFileBased.IsChecked = model.IsFileBasedSimulation;
			mRadioDefault.IsChecked = !model.IsFileBasedSimulation;
			mFilename.Text = model.SimulatedDataFileName;
		}

		#region ISoftMaxProConfigurationProvider Members

		public bool IsSimulationMode { get; set; }

		/// <summary>
		/// Returns false and leaves the model unchanged when file-based simulation has no file name
		/// or the file does not exist.
		/// </summary>
		public bool Commit(ReaderModel model)
		{
			bool isFileBased = mRadioFileBased.IsChecked.GetValueOrDefault();
			if (isFileBased)
			{
				if (string.IsNullOrEmpty(mFilename.Text.Trim()) || !File.Exists(mFilename.Text))
				{
					return false;
				}
			}
			model.IsFileBasedSimulation = isFileBased;
			// The file name is stored even in default mode, so it is still there if file-based
			// simulation is chosen again.
			model.SimulatedDataFileName = mFilename.Text;
			model.IsSimulated = IsSimulationMode;
			return true;
		}

		#endregion

		private void BrowseButton_Click(object sender, RoutedEventArgs e)
		{
			bool testParentFolder = false;
			string folderPath = string.Empty;
			string filename = string.Empty;
			// Check to see if csv filename contains a valid path by looking for the directory by checking 
			// the parent folder. If valid get file path from csv data file...
			if (!string.IsNullOrEmpty(mFilename.Text))
			{
				// GetParent throws on a malformed path and returns null for a root path; either way
				// no folder is taken and browsing starts in the fallback folder below.
				string textDataFilesParent = null;
				try
				{
					textDataFilesParent = Directory.GetParent(mFilename.Text)?.ToString();
				}
				catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException)
				{
				}
				if (Directory.Exists(textDataFilesParent))
				{
					folderPath = textDataFilesParent;
					testParentFolder = true;
					filename = mFilename.Text;
				}
			}
			// When there is no usable path, browsing starts in the folder of the executing
			// assembly.
			if (!testParentFolder)
			{
				// Otherwise start in the executing assembly folder...
				folderPath = Path.GetDirectoryName( Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName );
			}
			filename = SoftMaxPro.Utilities.OpenSaveDialogHelper.DataPersistence.Filebased.GetFilename(null, filename, folderPath, "Text Files (*.txt)|*.txt|All Files (*.*)|*.*", false, string.Empty);

			// An empty result means the dialog was cancelled, so the existing file name is kept.
			if (!String.IsNullOrEmpty(filename))
			{
				mFilename.Text = filename;
			}
		}

		#region UI binding related stuff

		#region FilterButton

		private void FiltersButton_Click(object sender, RoutedEventArgs e)
		{
			mModel.InvokeFilterConfiguration(null);
		}

		#endregion FilterButton

		#endregion UI binding related stuff
	}
}

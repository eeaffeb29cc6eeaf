/*
 * Edits auto-save settings held in an AutoSaveViewModel that the caller passes in and keeps. The
 * constructor swaps the validation on the file-name and folder text boxes for the rule supplied by
 * DataPersistence.AutoSelect, resets the view model's add and create/overwrite choices, and syncs
 * it from the auto-save location before binding. The folder browse command hands the current
 * folder to DataPersistence.AutoSelect and writes the chosen name and GUID back into the view
 * model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.Constants;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using static SoftMaxPro.Utilities.OpenSaveDialogHelper;

namespace SoftMaxProApp
{
	/// <summary>
	/// Interaction logic for AutoSaveSettingsDialog.xaml
	/// </summary>
	public sealed partial class AutoSaveSettingsDialog : CustomizableWindow
	{
		private AutoSaveViewModel mAutoSaveViewModel;
        private bool disposed;

		/// <summary>
		/// initializes a new instance of the AutoSaveSettingsDialog class.
		/// </summary>
		/// <param name="autoSaveViewModel">Viewmodel that contains information how to auto save</param>
		/// <param name="enabled">Indicator it the dialog must be enabled or disabled</param>
		public AutoSaveSettingsDialog(AutoSaveViewModel autoSaveViewModel, bool enabled)
		{
			InitializeComponent();
			InitializeWindow();
			IsEnabled = enabled;

			// The existing rules are cleared so only the AutoSelect rule validates the text; a
			// text box whose Text has no binding is skipped.
			var autoSaveBindingFileName = BindingOperations.GetBinding(mTextBoxFileName, TextBox.TextProperty);
			if (autoSaveBindingFileName != null)
			{
				autoSaveBindingFileName.ValidationRules.Clear();
				autoSaveBindingFileName.ValidationRules.Add(DataPersistence.AutoSelect.GetValidationRule());
			}

			var autoSaveBindingFolder = BindingOperations.GetBinding(mTextBoxFolder, TextBox.TextProperty);
			if (autoSaveBindingFolder != null)
			{
				autoSaveBindingFolder.ValidationRules.Clear();
				autoSaveBindingFolder.ValidationRules.Add(DataPersistence.AutoSelect.GetValidationRule());
			}
			
			mAutoSaveViewModel = autoSaveViewModel;
			// The view model outlives the dialog, so each opening starts with the create-new-file
			// choice and no pending add.
			mAutoSaveViewModel.IsAddButtonClicked = false;
			mAutoSaveViewModel.IsCreateNewFileSelected = true;
			mAutoSaveViewModel.IsOverwriteFileSelected = false;
			CommonHelpViewModel.NewInstance(this).TopicId = Properties.Resources.TopicIdAutoSaveProperties
            ;
			// Syncing before DataContext is set means the bindings read the synced values when
			// they first attach.
			mAutoSaveViewModel.SyncPropertiesToAutoSaveLocation();
			DataContext = autoSaveViewModel;

			// When data is not saved after read, the file name defaults to the parent document's
			// name.
			if (!mAutoSaveViewModel.IsSaveDataAfterReadChecked)
			{
				mAutoSaveViewModel.AssignedFileName = mAutoSaveViewModel.ParentDocumentName;
			}
		}
		
		private void InitializeWindow()
		{
			// The main window is not made its own owner, and no owner is set when there is no
			// Application.
			if (Application.Current != null && this != Application.Current.MainWindow)
			{
				this.Owner = Application.Current.MainWindow;
			}
			this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
		}

		private void CommandBinding_ShowFolderBrowserDialogCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Browsing is allowed when there is no GxP menu, or when the GxP connection is online.
			e.CanExecute = !ApplicationController.DocumentController.GetGxpPlugin().HasGxPMenu || ApplicationController.DocumentController.GxPConnectionState.IsOnline();
		}

		private void CommandBinding_ShowFolderBrowserDialog(object sender, ExecutedRoutedEventArgs e)
		{
			DataPersistence.AutoSelect.User = DocumentController.GetOpenSaveUser(null);
			// In database mode the folder is identified by its GUID as a string, otherwise by its
			// name.
			string autoSavePath = DataPersistence.IsDatabaseSelected ? mAutoSaveViewModel.SelectedFolderGuid.ToString() : mAutoSaveViewModel.SelectedFolderName;
			var folder = DataPersistence.AutoSelect.GetFolder(this, autoSavePath, Properties.Resources.AssignedFolder);
			// An empty name leaves the view model unchanged.
			if (!string.IsNullOrEmpty(folder.Item1))
			{
				mAutoSaveViewModel.AssignedFolderName = folder.Item1;
				mAutoSaveViewModel.AssignedFolderGuid = folder.Item2;
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Realizes IDisposable interface.
		/// </summary>
		public override void Dispose()
		{
			Dispose(true);
			base.Dispose();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// No resources are released here; the flag is set on every call.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!disposed)
			{
			}

			disposed = true;
		}

		#endregion
	}
}

using System;
using System.Windows;
using System.Windows.Controls;
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.PlateLibrary;
using SoftMaxPro.PlateLibrary.MicroplateEditorUI;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
	/// <summary>
	///   Interaction logic for ParadigmPlateDescriptorSettingsUI.xaml class.
	/// </summary>
	public sealed partial class ParadigmPlateDescriptorSettingsUI : UserControl, ISettingsUserControl, IDisposable
	{
		/// <summary>
		///   Member variable for ParadigmPlateDescriptorSettingsViewModel
		/// </summary>
		private readonly ParadigmPlateDescriptorSettingsViewModel mParadigmPlateDescriptorVm;

		/// <summary>
		///   Member variable for Backing field of HelpInformationParameterSuite.
		/// </summary>
		private ParameterSuite mHelpInformationParameterSuite;

		/// <summary>
		///   Member variable for settings for the view
		/// </summary>
		private readonly SoftMaxPro.ParadigmPlugIn.SettingsViewController.ParadigmSettingsPaneViewModel mViewModel;

		/// <summary>
		///   Initializes a new instance of the <see cref="ParadigmPlateDescriptorSettingsUI"/> class.
		/// </summary>
		public ParadigmPlateDescriptorSettingsUI(SoftMaxPro.ParadigmPlugIn.SettingsViewController.ParadigmSettingsPaneViewModel settingsPaneModel)
		{
			// The view model is built from the pane model passed in, and it becomes the
			// DataContext, so bindings in the XAML resolve against it, not against the pane model.
			InitializeComponent();
			mParadigmPlateDescriptorVm = new ParadigmPlateDescriptorSettingsViewModel(settingsPaneModel);
			DataContext = mParadigmPlateDescriptorVm;
			mViewModel = settingsPaneModel;
			// The setter pushes the suite into the pane view model, so mViewModel must already be
			// assigned on the line above or this would dereference null.
			HelpInformationParameterSuite = GetHelpInformation();
		}

		/// <summary>
		///   Sets the help information of the control.
		/// </summary>
		/// <value><see cref="MD.Utilities.ParameterSuite"/>help information.</value>
		private ParameterSuite HelpInformationParameterSuite
		{
			set
			{
				mHelpInformationParameterSuite = value;

				// Assign HelpInforamtionParameterSuite to Settings panel View model.
				mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
			}
		}

		/// <summary>Gets the help information for the control.</summary>
		/// <returns><see cref="MD.Utilities.ParameterSuite"/>help information for the control.</returns>
		private ParameterSuite GetHelpInformation()
		{
			return mViewModel.GetHelpInformation(ReaderSettingsTabType.PlateDescriptor.ToString(), mViewModel.Settings);
		}

		#region ISettingsUserControl Members

		/// <summary>
		///   Gets if the control is in an error state.
		/// </summary>
		/// <returns>
		///   True if the control is in an error state, false otherwise.
		/// </returns>
		private bool IsError()
		{
			// The control is in error only when no list row is selected and the view model also
			// has no selected plate name; either one alone is enough to pass.
			return mPlateList.SelectedIndex < 0 && string.IsNullOrEmpty(mParadigmPlateDescriptorVm.SelectedPlateName);
		}

		/// <summary>Is this control in error state.</summary>
		/// <param name="errorString">The error string.</param>
		/// <returns>true if this control is in error state.</returns>
		bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
		{
			// No message is produced here; callers get an empty string even when the control
			// reports an error.
			errorString = string.Empty;
			return IsError();
		}

		#endregion

		/// <summary>
		/// Event handler for combo box selection changed.
		/// </summary>
		/// <param name="sender">
		/// Sender is the combo box.
		/// </param>
		/// <param name="e">
		/// Select Changed event args.
		/// </param>
		private void ComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Marking the event handled stops the combo box's selection change from bubbling up to
			// parent selectors such as an enclosing tab control.
			e.Handled = true;
		}

		/// <summary>
		/// Event Handler for Plate selection changed.
		/// </summary>
		/// <param name="sender"> object sender <see cref="object"/>the sender.</param>
		/// <param name="e"> selction changed Event Argument<see cref="SelectionChangedEventArgs" />.</param>
		private void PlateListSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Remove is enabled only for a newly selected item the view model reports as
			// optimized; clearing the selection leaves AddedItems empty and disables it.
			if (e.AddedItems.Count != 0 && mParadigmPlateDescriptorVm.IsOptimzed(e.AddedItems[0].ToString()))
				btnRemove.IsEnabled = true;
			else
				btnRemove.IsEnabled = false;
			e.Handled = true;
			if (mPlateList.SelectedItem != null)
			{
				// Keeps the selection visible after it changes from code, for example after an add
				// or remove.
				mPlateList.ScrollIntoView(mPlateList.SelectedItem);
			}
		}

		/// <summary>
		/// Event handler for Edit button click event for Microplate.
		/// </summary>
		/// <param name="sender"> Edit Button sender <see cref="object"/> the sender.</param>
		/// <param name="e"> Click Event Args <see cref="RoutedEventArgs" />. </param>
		private void EditButtonClick(object sender, RoutedEventArgs e)
		{
			Microplate microPlate = mParadigmPlateDescriptorVm.GetSelectedMicroplate();
			if (microPlate == null)
				return;
			var methodology = new MicroplateEditorViewModel(microPlate)
							  {
								  IsEditPlateHeightEnabled = true,
								  IsEditPlateWidthEnabled = true,
								  IsEditPlateLengthEnabled = true,
								  IsWellShapeSelectionVisible = true,
								  IsWellBottomThicknessVisible = mViewModel.Settings.ReadMode == ReadMode.Imaging,
								  IsWellDepthVisible = true
							  };

			// A height below 0.01 is treated as unset and given 14.5; anything above 25 is clamped
			// to 25, so the editor always opens inside the 1 to 25 range set below.
			if (methodology.PlateHeight < 0.01)
				methodology.PlateHeight = 14.5;
			if (methodology.PlateHeight > 25)
				methodology.PlateHeight = 25;


			methodology.MinimumPlateHeight = 1;
			methodology.MaximumPlateHeight = 25;

			var microplateeditorui = new MicroplateEditor(methodology);
			microplateeditorui.ShowDialog();
			// The plate is saved only on OK; a cancelled or closed editor leaves the stored plate
			// unchanged.
			if (microplateeditorui.DialogResult == true)
			{
				mParadigmPlateDescriptorVm.SaveMicroplate(microPlate);
			}
		}

		/// <summary>
		///   Remove button Event Handler.If Yes is clicked, microplate object is removed.
		/// </summary>
		/// <param name="sender"> Edit Button <see cref="object"/>sender to object.</param>
		/// <param name="e"> Click Event Args<see cref="RoutedEventArgs"/>e to args.</param>
		private void RemoveButtonClick(object sender, RoutedEventArgs e)
		{
			// The prompt text is filled with the selected list item; removal happens only on Yes
			// and acts on the view model's current selection.
			if (MessageBoxResult.Yes ==
				MessageBox.Show(
					string.Format(SoftMaxPro.ParadigmPlugIn.Properties.Resources.ParadigmPlateDescriptorSettingsUI_Messageboxdescription, mPlateList.SelectedItem),
					SoftMaxPro.ParadigmPlugIn.Properties.Resources.MessageboxTitle, MessageBoxButton.YesNo, MessageBoxImage.Question))
			{
				mParadigmPlateDescriptorVm.RemoveMicroplate();
			}
		}

		/// <summary>
		/// Add button Event Handler.
		/// </summary>
		/// <param name="sender"> Add Button <see cref="object"/>sender to object.</param>
		/// <param name="e"> Click Event Args<see cref="RoutedEventArgs"/>e to args.</param>
		private void AddButtonClick(object sender, RoutedEventArgs e)
		{
			mParadigmPlateDescriptorVm.AddMicroplate();
		}

		/// <summary>
		/// Implements dispose method
		/// </summary>
		public void Dispose()
		{
		}
	}
}

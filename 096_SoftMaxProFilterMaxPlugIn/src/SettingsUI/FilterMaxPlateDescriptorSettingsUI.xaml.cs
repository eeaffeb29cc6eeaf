using ResourceHelper = SoftMaxPro.FilterMaxPlugIn.Utilities.ResourceHelper;
using System;
using System.Windows.Controls;
using System.Windows;
using SoftMaxPro.FilterMaxPlugIn.SettingsViewController;
using SoftMaxPro.Readers.SettingsUI;
using GALRARIX.Utilities;
using SoftMaxPro.FilterMaxPlugIn.Utilities;
using SoftMaxPro.Readers;
using System.Diagnostics.CodeAnalysis;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ParadigmPlugIn.SettingsUI;
using SoftMaxPro.PlateLibrary;
using SoftMaxPro.PlateLibrary.MicroplateEditorUI;
using SoftMaxPro.FilterMaxPlugIn.Properties;

namespace SoftMaxPro.FilterMaxPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for FilterMaxPlateDescriptorSettingsUI.xaml
    /// </summary>
    public sealed partial class FilterMaxPlateDescriptorSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        /// <summary>
        /// Plate list logic is delegated to this view model, which is also the DataContext.
        /// </summary>
        private readonly ParadigmPlateDescriptorSettingsViewModel mFilterMaxPlateDescriptorVm;
        private ParameterSuite mHelpInformationParameterSuite;
        private readonly FilterMaxSettingsPaneViewModel mViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterMaxPlateDescriptorSettingsUI"/> class.
        /// </summary>
        /// <param name="settingsPaneModel">Settings Model.</param>
        public FilterMaxPlateDescriptorSettingsUI([NotNull]FilterMaxSettingsPaneViewModel settingsPaneModel)
        {
            InitializeComponent();
            mFilterMaxPlateDescriptorVm = new ParadigmPlateDescriptorSettingsViewModel(settingsPaneModel);
            DataContext = mFilterMaxPlateDescriptorVm;
            mViewModel = settingsPaneModel;
            HelpInformationParameterSuite = GetHelpInformation();
        }

        /// <summary>
        /// Sets the help information parameter suite.
        /// </summary>
        /// <value>Help information parameterSuite.</value>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        /// <summary>
        /// This method gets the list of files that represent the help information for this
        /// advanced settings tab, based on the currently selected filters.
        /// </summary>
        /// <returns>The list of files that represent the help information for this settings tab.</returns>
        private ParameterSuite GetHelpInformation()
        {
            return ResourceHelper.GetHelpParameterSuiteForSettingsTab(ReaderSettingsTabType.PlateType,
                mViewModel.Settings);
        }


        /// <summary>
        /// Determine is user control is in error state.
        /// </summary>
        /// <returns>true if error.</returns>
        private bool IsError()
        {
            // An error only when nothing is selected in the list and the view model holds no plate
            // name either.
            return (mPlateList.SelectedIndex < 0) && (string.IsNullOrEmpty(mFilterMaxPlateDescriptorVm.SelectedPlateName));
        }

        /// <summary>
        /// Check for and indicate if this user control is in an error state.
        /// </summary>
        /// <param name="errorString">Returns the error string if in an error state.</param>
        /// <returns>Returns true if this user control is in an error state; otherwise, false.</returns>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            return IsError();
        }

        private void ComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marked handled so the selection change does not bubble up to parent selectors.
            e.Handled = true;
        }


        private void PlateListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Remove is enabled only for a newly selected plate that the view model reports as
            // optimized; clearing the selection disables it.
            if (e.AddedItems.Count != 0 && mFilterMaxPlateDescriptorVm.IsOptimzed(e.AddedItems[0].ToString()))
                btnRemove.IsEnabled = true;
            else
                btnRemove.IsEnabled = false;
            // Stops the event reaching parent selectors.
            e.Handled = true;
            if (mPlateList.SelectedItem != null)
            {
                mPlateList.ScrollIntoView(mPlateList.SelectedItem);
            }
        }

        private void EditButtonClick(object sender, RoutedEventArgs e)
        {
            Microplate microplate = mFilterMaxPlateDescriptorVm.GetSelectedMicroplate();
            // Nothing is selected, so there is nothing to edit.
            if (microplate == null)
                return;
            // All size fields and the well shape selection are editable in this dialog.
            MicroplateEditorViewModel viewModel = new MicroplateEditorViewModel(microplate)
            {
                IsEditPlateHeightEnabled = true,
                IsEditPlateWidthEnabled = true,
                IsEditPlateLengthEnabled = true,
                IsWellShapeSelectionVisible = true
            };
			// need to set a positive default height for a Plate, since the default plates have zero height
            if (viewModel.PlateHeight < 0.01)
                viewModel.PlateHeight = 14.5;
			// for FilterMax, if plate height exceeds maximum, then cannot edit the plate to continue on
			if (viewModel.PlateHeight > 25)
                viewModel.PlateHeight = 25;
			// set the minimum plate height to 1 mm so users
			// have a valid range when displayed in the microplate dialog
			viewModel.MinimumPlateHeight = 1;
			// set the maximum plate height to 25 mm
			viewModel.MaximumPlateHeight = 25;

			// Limits are applied before the dialog opens, so the shown height already lies in 1 to
			// 25 mm; for example 0 becomes 14.5 and 30 becomes 25.
			MicroplateEditor microplateEditor = new MicroplateEditor(viewModel);
            microplateEditor.ShowDialog();
            // DialogResult is a nullable bool; only an explicit OK saves, closing or cancelling
            // does not.
            if (microplateEditor.DialogResult == true)
            {
                // The edited microplate object is saved, not the dialog's view model.
                mFilterMaxPlateDescriptorVm.SaveMicroplate(microplate);
            }

        }

        private void RemoveButtonClick(object sender, RoutedEventArgs e)
        {
            // The prompt names the selected item, which fills the single placeholder in the
            // resource text.
            if (MessageBoxResult.Yes ==
                MessageBox.Show(string.Format(SoftMaxPro.FilterMaxPlugIn.Properties.Resources.FilterMaxPlateDescriptorSettingsUI_MessageBoxText, mPlateList.SelectedItem),
                SoftMaxPro.FilterMaxPlugIn.Properties.Resources.FilterMaxPlateDescriptorSettingsUI_MessageBoxCaption,
                MessageBoxButton.YesNo, MessageBoxImage.Question))
            {
                // Removal acts on the view model's current selection; the list item is used only
                // for the prompt.
                mFilterMaxPlateDescriptorVm.RemoveMicroplate();
            }
        }

        private void AddButtonClick(object sender, RoutedEventArgs e)
        {
            mFilterMaxPlateDescriptorVm.AddMicroplate();
        }

        /// <summary>
        /// Dispose of resources.
        /// </summary>
        public void Dispose()
        {
           
        }
    }
}

/*
 * Code-behind for the plate type page, with a PlateDescriptorViewModel as the data context. After
 * each selection change, plate removal, load-time correction and editor query, the page writes a
 * fresh error flag and message to that view model. IsError reports either the view model's
 * unsupported-plate reason or a missing selection. On load, a selected plate name missing from the
 * list is either turned into a custom plate or reset, depending on view model support and the
 * user's answer. Edit and remove act on the selected microplate through modal dialogs.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.Readers.CommonSettingsComponents.Properties;
using SoftMaxPro.Readers.SettingsModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.PlateLibrary;
using SoftMaxPro.PlateLibrary.MicroplateEditorUI;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI
{
    public sealed partial class PlateDescriptorUI : UserControl, ISettingsUserControl
    {
        private readonly PlateDescriptorViewModel mPlateDescriptorVM;

        public static string NavigationName => Properties.Resources.NavigationPlateDescriptorName;

        public PlateDescriptorUI(ISettingsEditorViewModel settingsModel)
        {
            InitializeComponent();
            mPlateDescriptorVM = new PlateDescriptorViewModel(settingsModel);
            DataContext = mPlateDescriptorVM;
        }

        /// <summary>
        /// The view model's support check comes first and its message is kept as returned. A plate
        /// counts as unselected only when the list has no selected index and the view model also
        /// has no plate name.
        /// </summary>
        private bool IsError(out string error)
        {
            error = string.Empty;            
            if (!mPlateDescriptorVM.IsCurrentPlateSupported(out error))
            {
                return true;
            }
            if (mPlateList.SelectedIndex < 0 && string.IsNullOrEmpty(mPlateDescriptorVM.SelectedPlateName))
            {
                error = Properties.Resources.SelectedPlateNotSupportedMessage;
                return true;
            }            
            return false;
        }

        /// <summary>
        /// Unlike the private check, this writes the flag and message into the view model before
        /// returning the flag.
        /// </summary>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            this.mPlateDescriptorVM.IsError = IsError(out errorString);
            this.mPlateDescriptorVM.ErrorMessage = errorString;
            return this.mPlateDescriptorVM.IsError;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marking the routed event handled stops it from bubbling on to ancestor elements.
            e.Handled = true;

            string error;
            this.mPlateDescriptorVM.IsError = IsError(out error);
            this.mPlateDescriptorVM.ErrorMessage = error;
        }

        private void mPlateList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;

            // ScrollIntoView is skipped when the selection was cleared.
            if (mPlateList.SelectedItem != null)
            {
                mPlateList.ScrollIntoView(mPlateList.SelectedItem);
            }

            string error;
            this.mPlateDescriptorVM.IsError = IsError(out error);
            this.mPlateDescriptorVM.ErrorMessage = error;
        }

        /// <summary>
        /// The editor works on the object returned by GetSelectedMicroplate. That object is saved
        /// only when the dialog closes with a true result, and the dialog is disposed in both
        /// cases.
        /// </summary>
        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            var mp = this.mPlateDescriptorVM.GetSelectedMicroplate();
            var microplateEditorView = new MicroplateEditor(new MicroplateEditorViewModel(mp));
            microplateEditorView.ShowDialog();
            var result = microplateEditorView.DialogResult;
            if (result.HasValue && (result.Value == true))
            {
                this.mPlateDescriptorVM.SaveMicroplate(mp);
            }
            microplateEditorView.Dispose();
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            // No is the default result, so the plate is removed only on an explicit Yes.
            if (MessageBox.Show(Properties.Resources.RemoveMicroplateMessage, 
                Properties.Resources.RemoveMicroplateCaption, 
                MessageBoxButton.YesNo, 
                MessageBoxImage.Warning, 
                MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                this.mPlateDescriptorVM.RemoveMicroplate();
                string error;
                this.mPlateDescriptorVM.IsError = IsError(out error);
                this.mPlateDescriptorVM.ErrorMessage = error;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs only when the stored plate name is absent from the offered list. The user is
            // asked about a custom plate only when both the plate's well size and custom plates
            // are supported; otherwise the name is reset first, then an information box reports
            // the reset.
            if (!this.mPlateDescriptorVM.PlateNames.Contains(this.mPlateDescriptorVM.SelectedPlateName))
            {                
                if (this.mPlateDescriptorVM.IsCurrentPlateWellSizeSupported() && this.mPlateDescriptorVM.IsCustomPlateSupported)
                {
                    if (MessageBox.Show(Properties.Resources.PlateResetOrCreateMessage,
                    Properties.Resources.PlateResetCaption,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question,
                    MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        this.mPlateDescriptorVM.CreateCustomPlateFromUnsupportedMicroplate();
                    }
                    else
                    {
                        this.mPlateDescriptorVM.ResetSelectedMicroplateName();
                    }
                }
                else
                {
                    this.mPlateDescriptorVM.ResetSelectedMicroplateName();

                    MessageBox.Show(Properties.Resources.PlateResetMessage,
                        Properties.Resources.PlateResetCaption,
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);
                }

                string error;
                this.mPlateDescriptorVM.IsError = IsError(out error);
                this.mPlateDescriptorVM.ErrorMessage = error;
            }
        }

        /// <summary>
        /// The page holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

/*
 * Hosts the plate-selection settings pane. It builds a PlateDescriptorViewModel from the shared
 * settings model and binds it as DataContext. After every change that can affect validity (combo
 * or list selection, plate removal, load-time reset), it reruns IsError and writes IsError and
 * ErrorMessage back to the view model, so the bound UI and the host's error query agree. On load
 * it deals with a previously chosen plate that is missing from the plate list, either by making a
 * custom plate or by resetting the name.
 */
namespace SoftMaxPro.Readers.SettingsUI
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using PlateLibrary;
    using PlateLibrary.MicroplateEditorUI;
    using ReadersCommon.Properties;
    using SoftMaxPro.Readers.SettingsViewController;

    public sealed partial class PlateDescriptorUI : ISettingsUserControl
    {
        #region Constructors and Destructors

        public PlateDescriptorUI(MaxlineSettingsPaneViewModel settingsModel)
        {
            this.InitializeComponent();

            // The view model is created only after InitializeComponent, and DataContext is set
            // last, so bindings resolve against a fully built view model.
            this.mPlateDescriptorVM = new PlateDescriptorViewModel(settingsModel);
            this.DataContext = this.mPlateDescriptorVM;
        }

        /// <summary>
        /// Validity is decided in two steps. The view model's plate-support check comes first and
        /// its error text passes through unchanged. Then the control reports an empty selection:
        /// nothing picked in mPlateList and no stored plate name.
        /// </summary>
        private bool IsError(out string error)
        {
            error = string.Empty;
            if (!mPlateDescriptorVM.IsCurrentPlateSupported(out error))
            {
                return true;
            }

            // Both conditions must hold. A stored name with no list selection still passes, and so
            // does a list selection with an empty name.
            if (mPlateList.SelectedIndex < 0 && string.IsNullOrEmpty(mPlateDescriptorVM.SelectedPlateName))
            {
                error = ReadersCommon.Properties.Resources.SelectedPlateNotSupportedMessage;
                return true;
            }

            return false;
        }

        #endregion

        #region Members

        /// <summary>
        /// Owned view model, created once in the constructor and shared by every handler below.
        /// </summary>
        PlateDescriptorViewModel mPlateDescriptorVM;

        #endregion

        #region Implemented Interfaces

        #region ISettingsUserControl

        /// <summary>
        /// The result is stored on the view model as well as returned, so the error shown in the
        /// pane matches what the host is told.
        /// </summary>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            this.mPlateDescriptorVM.IsError = this.IsError(out errorString);
            this.mPlateDescriptorVM.ErrorMessage = errorString;
            return this.mPlateDescriptorVM.IsError;
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Marking the routed SelectionChanged event handled keeps ancestor elements from reacting
        /// to this combo's change as well. The error state is then re-evaluated because the
        /// selection feeds IsError.
        /// </summary>
        void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;

            string error;
            this.mPlateDescriptorVM.IsError = this.IsError(out error);
            this.mPlateDescriptorVM.ErrorMessage = error;
        }

        private void mPlateList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
            // SelectedItem is null when the selection is cleared. Otherwise the chosen plate is
            // scrolled into view, since it may be set from the view model while out of sight.
            if (mPlateList.SelectedItem != null)
            {
                mPlateList.ScrollIntoView(mPlateList.SelectedItem);
            }

            string error;
            this.mPlateDescriptorVM.IsError = this.IsError(out error);
            this.mPlateDescriptorVM.ErrorMessage = error;
        }

        /// <summary>
        /// Event handler if the edit button is pressed
        /// </summary>
        /// <param name="sender">
        /// Event source
        /// </param>
        /// <param name="e">
        /// Event Data
        /// </param>
        void EditButton_Click(object sender, RoutedEventArgs e)
        {
            // lets Get selected microplate
            Microplate plateToEdit = this.mPlateDescriptorVM.GetSelectedMicroplate();
            MicroplateEditorViewModel microplateEditorViewModel = new MicroplateEditorViewModel(plateToEdit);
            MicroplateEditor microplateEditor = new MicroplateEditor(microplateEditorViewModel);

            // ShowDialog blocks until the editor closes. Only a true DialogResult saves; false or
            // null (window closed) skips SaveMicroplate.
            microplateEditor.ShowDialog();
            if (microplateEditor.DialogResult == true)
            {
                this.mPlateDescriptorVM.SaveMicroplate(plateToEdit);
            }

            microplateEditor.Dispose();
        }

        /// <summary>
        /// Eventhandler if the remove button is pressed
        /// </summary>
        /// <param name="sender">
        /// Event source.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            // opens messagebox with yes/no button
            if (MessageBox.Show(
                    ReadersCommon.Properties.Resources.RemoveMicroplateMessage, 
                    ReadersCommon.Properties.Resources.RemoveMicroplateCaption, 
                    MessageBoxButton.YesNo, 
                    MessageBoxImage.Exclamation, 
                    MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                // remove selected microplate
                this.mPlateDescriptorVM.RemoveMicroplate();

                // Removing the selected plate can leave no selection, so the error state is
                // recomputed immediately.
                string error;
                this.mPlateDescriptorVM.IsError = this.IsError(out error);
                this.mPlateDescriptorVM.ErrorMessage = error;
            }
        }

        /// <summary>
        /// Runs each time the control loads and acts only when the stored plate name is not among
        /// PlateNames.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If selected microplate not in supported list
            // uses reset or create message.
            if (!this.mPlateDescriptorVM.PlateNames.Contains(this.mPlateDescriptorVM.SelectedPlateName))
            {
                // Offering a custom plate needs both a supported well size and custom-plate
                // support. Yes creates the custom plate; No, which is also the default button,
                // resets the name.
                if (this.mPlateDescriptorVM.IsCurrentPlateWellSizeSupported() && 
                    this.mPlateDescriptorVM.IsCustomPlateSupported)
                {
                    // user selected to create a new custom plate
                    if (MessageBox.Show(
                            ReadersCommon.Properties.Resources.PlateResetOrCreateMessage,
                            ReadersCommon.Properties.Resources.PlateResetCaption,
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Question,
                            MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        this.mPlateDescriptorVM.CreateCustomPlateFromUnsupportedMicroplate();
                    }
                    else
                    {
                        // user selected to reset the plate name
                        this.mPlateDescriptorVM.ResetSelectedMicroplateName();
                    }
                }
                else
                {
                    // Without those conditions there is no choice to offer: the name is reset
                    // first, and the user is then told.
                    this.mPlateDescriptorVM.ResetSelectedMicroplateName();

                    MessageBox.Show(
                        ReadersCommon.Properties.Resources.PlateResetMessage,
                        ReadersCommon.Properties.Resources.PlateResetCaption,
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk);
                }

                // Either branch changes the selected plate, so the error state is refreshed here,
                // once for all paths.
                string error;
                this.mPlateDescriptorVM.IsError = this.IsError(out error);
                this.mPlateDescriptorVM.ErrorMessage = error;
            }
        }

        public void Dispose()
        {
            
        }

        #endregion
    }
}

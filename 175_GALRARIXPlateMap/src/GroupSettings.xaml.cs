using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GALRARIX.PlateMap.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.DynamicHelp;

namespace GALRARIX.PlateMap
{
    public partial class GroupSettings : CustomizableWindow
    {

        /// <summary>
        /// Help Command
        /// </summary>
        public static RoutedCommand GroupSettingsHelp = new RoutedCommand();

        private GroupSettingsViewModel mGroupSettingsViewModel;

        private bool disposed;

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the GroupSettings class.
        /// </summary>
        /// <param name="groupSettingsViewModel">The group settings view model.</param>
        public GroupSettings(GroupSettingsViewModel groupSettingsViewModel)
            :this()
        {
            this.mGroupSettingsViewModel = groupSettingsViewModel;
            // The name validator gets the duplicate-name check and the group's current name, so
            // keeping the unchanged name is not reported as a clash.
            this.mNameValidator.IsNameAlreadyExist = this.mGroupSettingsViewModel.IsGroupNameAlreadyExist;
            this.mNameValidator.OriginalName = this.mGroupSettingsViewModel.EditedGroupViewModel.Name;
            this.DataContext = this.mGroupSettingsViewModel;
        }

        /// <summary>
        /// Prevents a default instance of the GroupSettings class from being created.
        /// </summary>
        private GroupSettings () : base(new System.IntPtr(0))
        {
            // The private constructor builds the window and sets its owner, and the public one
            // chains to it so the validator exists before it is configured.
            this.InitializeComponent();
            this.InitializeWindow();
        }
        #endregion
      
        #region PrivateMethods
        /// <summary>
        /// Initiliazes window.
        /// </summary>
        private void InitializeWindow()
        {
            // The window is shown without a system menu.
            this.ModifyWindow(SystemMenuMode.NoButtons);
            if (Application.Current != null && this != (Application.Current.MainWindow))
            {
                this.Owner = Application.Current.MainWindow;
            }

            // Set after the owner so the dialog is centred over the main window.
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// Handles the ClickOK event of the Button control.
        /// </summary>
        /// <param name="sender"> The object on which the event has occurred.</param>
        /// <param name="e">The Event data of type <see cref="T:System.Windows.RoutedEventArgs"/>.</param>
        private void Button_ClickOK(object sender, RoutedEventArgs e)
        {
            // A name error leaves the dialog open without any message, because the binding already
            // shows the error.
            if (IsUIInErrorState())
            {
                return;
            }

            // An empty or null message means the descriptions passed; anything else is shown and
            // the dialog stays open.
            string errorMessage = this.mGroupSettingsViewModel.ValidateDescriptions();
            if (!string.IsNullOrEmpty(errorMessage))
            {
                MessageBox.Show(this, errorMessage);
                return;
            }
            // Callers read IsOk after the window closes; Cancel closes without setting it.
            this.mGroupSettingsViewModel.IsOk = true;
            this.Close();
        }

        private bool IsUIInErrorState()
        {
            return (Validation.GetHasError(this.mTextBoxGroupName));
        }
        /// <summary>
        /// Handles the ClickCloseButton event of the Button control.
        /// </summary>
        /// <param name="sender"> The object on which the event has occurred.</param>
        /// <param name="e">The Event data of type <see cref="T:System.Windows.RoutedEventArgs"/>.</param>
        private void Button_ClickCancel(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handles the ColorClick event of the ColorPalette control.
        /// </summary>
        /// <param name="sender"> The object on which the event has occurred.</param>
        /// <param name="e">The Event data of type <see cref="T:System.Windows.RoutedEventArgs"/>.</param>
        private void ColorPalette_ColorClick(object sender, RoutedEventArgs e)
        {
            // A new brush replaces the group's brush each time instead of changing the existing
            // one.
            SolidColorBrush solidColorBrush = new SolidColorBrush((sender as ColorPalette).SelectedColor);
            this.mGroupSettingsViewModel.EditedGroupViewModel.ColorBrush = solidColorBrush;
            this.ColorSetPopup.IsOpen = false;
        }
        
        /// <summary>
        /// Sets initial focus on a control 
        /// Selects the contain of a control
        /// </summary>
        /// <param name="sender"> The object on which the event has occurred.</param>
        /// <param name="e">The Event data of type <see cref="T:System.Windows.RoutedEventArgs"/>.</param>
        private void CustomizableWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The palette starts on the group's current colour, so the brush must be non-null by
            // the time the window loads.
            this.mPallette.SelectedColor = this.mGroupSettingsViewModel.EditedGroupViewModel.ColorBrush.Color;
            // Selecting the whole name lets the user overwrite it by simply typing.
            this.mTextBoxGroupName.SelectAll();
            this.mTextBoxGroupName.Focus();
        }

        /// <summary>
        /// Handles the Click event of the SetColor control.
        /// </summary>
        /// <param name="sender"> The object on which the event has occurred.</param>
        /// <param name="e">The Event data of type <see cref="T:System.Windows.RoutedEventArgs"/>.</param>
        private void SetColor_Click(object sender, RoutedEventArgs e)
        {
            this.ColorSetPopup.IsOpen = true;
        }

        /// <summary>
        /// This method will be called when the user pressed F1 key for getting help.
        /// </summary>
        private void GroupSettingsHelpExecute(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        /// <summary>
        /// This method will invoke the dynamic help,i.e, the html page.
        /// </summary>
        private static void NavigateToTopicIdInHelpFile()
        {
            string helptopic = Properties.Resources.GroupSettingsHelpTopicId;
            DynamicHelp.ShowHelpTopic(null, helptopic);
        }

        /// <summary>
        /// Checks for the key pressed is f1 key or not.
        /// </summary>
        /// <returns></returns>
        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        /// <summary>
        /// Method for handling the KeyDown event.
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments.</param>
        void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
            else
            {
                // Keys other than F1 stay unhandled so the name and description boxes still
                // receive them.
                e.Handled = false;
            }
        }
        #endregion

        #region public Method

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public override void Dispose()
        {
            this.Dispose(true);
            base.Dispose();
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Disposes the instances.
        /// </summary>
        /// <param name="disposing">use <c>true</c>to release both managed and unmanaged resources; <c>false</c>to release only unmanaged resources.</param>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Free managed resources here
                    this.Units1.Dispose();
                    this.Units2.Dispose();
                    // The units boxes are disposed first to detach their text box handlers, then
                    // the group type radio buttons.
                    this.mStandard.Dispose();
                    this.mUnknown.Dispose();
                    this.mCustom.Dispose();
                }
            }
            // Set regardless of the disposing flag, so a second Dispose does nothing.
            this.disposed = true;
        }
        #endregion
    }
}

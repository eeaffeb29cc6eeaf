/*
 * Dialog for shaking the plate in the reader. It builds a ShakePlateViewModel from the reader,
 * binds to it, and keeps the speed and diameter validators' upper limits in step with the view
 * model. These limits are set in the constructor and set again when the view model raises
 * ShakeWithDrawerClosed or MaximumSpeed. Every edit, mix-type selection or drawer option click
 * reruns the error check, which enables Shake and Retain only when duration, diameter and speed
 * all pass validation. Closing is refused while a shake runs, and F1 or the help command opens the
 * shake-plate help topic.
 */
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersSpecLResourceHelper;

namespace SoftMaxPro.Readers.CommonReadersControls.ControlsUI
{
    /// <summary>
    /// Interaction logic for ShakePlateDialog.xaml
    /// </summary>
    public sealed partial class ShakePlateDialog : CustomizableWindow
    {
        public static RoutedCommand DialogHelp = new RoutedCommand();

        private readonly ReaderModelBase _reader;

        public ShakePlateDialog(ReaderModelBase reader)
        {
            InitializeComponent();

            _reader = reader;
            ViewModel = new ShakePlateViewModel(_reader);
            // The subscription lets later limit changes from the view model reach the validators;
            // the two calls below set the first values directly.
            ViewModel.PropertyChanged += ViewModelOnPropertyChanged;
            DataContext = ViewModel;

            SetMaximumSpeed(ViewModel.MaximumMixSpeed.ToString());
            SetMaximumDiameter(ViewModel.MaximimMixDiameter.ToString());
        }

        public ShakePlateViewModel ViewModel { get; private set; }

        private void ShakePlateDialog_Loaded(object sender, RoutedEventArgs e)
        {
           
        }

        private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A drawer change can alter the allowed diameter, so the diameter limit is refreshed.
            // The MaximumSpeed notification refreshes the speed limit from MaximumMixSpeed.
            if (e.PropertyName == "ShakeWithDrawerClosed")
            {
                SetMaximumDiameter(ViewModel.MaximimMixDiameter.ToString());
            }
            else if (e.PropertyName == "MaximumSpeed")
            {
                SetMaximumSpeed(ViewModel.MaximumMixSpeed.ToString());
            }
        }

        private void SetMaximumDiameter(string maxDiameter)
        {
            // The minimum is set back to 1 each time, together with the new maximum.
            this.mMixDiameterValidator.MinimumValue = 1.ToString();
            this.mMixDiameterValidator.MaximumValue = maxDiameter;
            //note:SetMaximumDiameter's call triggers Validation.GetHasError, it needed to re-evaluate again.
            if (mMixDiameter != null)
                mMixDiameter.Text = (mMixDiameter.Text + "");
        }

        private void SetMaximumSpeed(string maxSpeed)
        {
            // Only the maximum changes here; the speed validator's minimum is not touched.
            this.mMixSpeedValidator.MaximumValue = maxSpeed;
            //note:SetMaximumSpeed's call triggers Validation.GetHasError, it needed to re-evaluate again.
            if (mMixSpeed != null)
                mMixSpeed.Text = (mMixSpeed.Text + "");
        }

        private void ShakeButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.PerformShake();
            // This blocks the UI thread for one second after the shake starts, so the window does
            // not respond during that time.
            Thread.Sleep(1000);
             // The Onclosing event will make sure that we don't close until the perform operation is completed.
        }

        private void RetainButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.PersistValues(); 
        }

        private void DefaultButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SetValuesToDefault();
            // Errors are rechecked after the defaults are applied, because the reset values change
            // what the boxes hold.
            CheckForError();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void mTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            CheckForError();
        }

        private void CheckForError()
        {
            // IsUserControlInErrorState is evaluated once for each button, and both buttons get
            // the same enabled state.
            mShakeButton.IsEnabled = !IsUserControlInErrorState();
            mRetainButton.IsEnabled = !IsUserControlInErrorState();
        }

        private bool IsUserControlInErrorState()
        {
            // The check stops at the first box with a validation error, in the order duration,
            // diameter, speed.
            if (Validation.GetHasError(mMixDuration))
                return true; // no need to loger check. At least one of the validator has error.
            if (Validation.GetHasError(mMixDiameter))
                return true; // no need to loger check. At least one of the validator has error.
            if (Validation.GetHasError(mMixSpeed))
                return true;

            return false;
        }

        private void comboBoxMixType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            CheckForError();
        }

        private static void NavigateToTopicIdInHelpFile()
        {
            var strHelpFileTopic = ReadersSpecLResourceHelper.ResourceHelper.GetHelpTopicId("HelpTopicId_OP_ShakePlate");
            DynamicHelp.DynamicHelp.ShowHelpTopic(null, strHelpFileTopic);
        }

        private void HelpCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }
        
        private void WithDrawerOpen_OnClick(object sender, RoutedEventArgs e)
        {
            CheckForError();
        }

        private void WithDrawerClosed_OnClick(object sender, RoutedEventArgs e)
        {
            CheckForError();
        }

        private void ShakePlateDialog_OnClosing(object sender, CancelEventArgs e)
        {
            // Closing is blocked, including the close started by Cancel, while the view model
            // reports a shake in progress.
            if(ViewModel.ShakeOperationRunning)
                e.Cancel = true;
        }
    }
}

/*
 * Code-behind for the modal password-change window. A CommonView binds and registers the
 * ChangePasswordViewModel and owns showing and closing, and the dialog hands itself to the view
 * model as its dialog manager. Handlers on the PasswordBox and TextBox fields block clipboard
 * commands, select all text on focus and push caps-lock state to the view model. On closing, an
 * unsuccessful change is audited as cancelled and a successful one stops the view model's
 * background worker.
 */
using System;
using System.ComponentModel;
using GALRARIX.GuiAccessor;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxProGxP.Interfaces;
using GALRARIX.SoftMaxProGxP.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace GALRARIX.SoftMaxProGxP.View
{
    public sealed partial class ChangePasswordDialog : CustomizableWindow, IDialogManager
    {
        private readonly CommonView mCommonView;
        private ChangePasswordViewModel mChangePasswordViewModel = null;

        /// <summary>
        /// This is the only way to create the dialog, because the constructor is private.
        /// </summary>
        public static ChangePasswordDialog NewInstance(ChangePasswordViewModel ChangePasswordViewModel)
        {
          return new ChangePasswordDialog(ChangePasswordViewModel);
        }

        private ChangePasswordDialog(ChangePasswordViewModel ChangePasswordViewModel)
        {
            InitializeComponent();
            mChangePasswordViewModel = ChangePasswordViewModel;

            // This must run before the ShowInTaskbar line, because CommonView sets Owner to the
            // application's main window unless displays are suppressed or this is the main window.
            mCommonView = CommonView.NewInstance(this, mChangePasswordViewModel);
            mCommonView.TopicId = Properties.Resources.ChangePasswordDialogHelpId;
            mChangePasswordViewModel.DialogManagerUI = this;
            // The dialog gets a taskbar button only when it has no owner or the owner is inactive
            // at construction time.
            ShowInTaskbar = Owner == null || !Owner.IsActive;
            // When the current-password field is hidden, focus starts in the new-password text box
            // instead.
            if (ChangePasswordViewModel.IsCurrentPasswordBoxVisible == Visibility.Hidden)
            {
                NewPasswordTextBox.Focus();
            }
        }

        public void ShowUI()
        {
            mCommonView.ShowUI();
        }

        public void CloseUI()
        {
            mCommonView.CloseUI();
        }
        /// <summary>
        /// Marking these commands handled in the preview phase stops them before the box runs them,
        /// so password text cannot go to or come from the clipboard.
        /// </summary>
        private void PasswordBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }

        private void PasswordBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((System.Windows.Controls.PasswordBox)sender).SelectAll();
        }

        private void PasswordTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((System.Windows.Controls.TextBox)sender).SelectAll();
        }

        /// <summary>
        /// This runs on every close, whether it comes from CloseUI or the window's close button. An
        /// unsuccessful change is audited as a cancellation, and a successful one only stops the
        /// background worker.
        /// </summary>
        private void CustomizableWindow_Closing(object sender, CancelEventArgs e)
        {
            if (!mChangePasswordViewModel.Successful)
            {
                mChangePasswordViewModel.PasswordChangeCancelAudit();
            }
            else
            {
               mChangePasswordViewModel.StopBackgroundWorker();
            }
        }

        private void NewPasswordBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }

        private void NewPasswordBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((System.Windows.Controls.PasswordBox)sender).SelectAll();
        }

        private void NewPasswordTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((System.Windows.Controls.TextBox)sender).SelectAll();
        }

        private void ConfirmPasswordBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((System.Windows.Controls.PasswordBox)sender).SelectAll();
        }

        private void ConfirmPasswordTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((System.Windows.Controls.TextBox)sender).SelectAll();
        }

        private void ConfirmPasswordBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }

        private void Grid_OnKeyUp(object sender, KeyEventArgs e)
        {
            CheckCapsLockOn();
        }

        private void ChangePasswordDialog_OnActivated(object sender, EventArgs e)
        {
            CheckCapsLockOn();
        }

        /// <summary>
        /// This is called on activation and after each key release in the grid, so the warning
        /// follows caps-lock changes made while the dialog was inactive or open.
        /// </summary>
        private void CheckCapsLockOn()
        {
            mChangePasswordViewModel.IsCapsLockOnErrorMessageVisible = IsCapsLockOn ? Visibility.Visible : Visibility.Hidden;
        }

        public bool IsCapsLockOn
        {
            get
            {
                // The comparison is exact. While the Caps Lock key is held, the state also carries
                // Down, so this reads false until the key is released and the KeyUp check runs
                // again.
                return (Keyboard.GetKeyStates(Key.CapsLock) == KeyStates.Toggled);
            }
        }
    }
}

/*
 * Password-entry dialog for UserVerificationViewModel, wrapped in a CommonView whose help topic
 * depends on which operation the view model flags. Its PasswordBox handlers block copy, cut and
 * paste and select the content on focus. Caps-lock state is written to the view model whenever the
 * dialog is activated or a key is released in the grid.
 */
using System;
using GALRARIX.GuiAccessor;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxProGxP.Interfaces;
using GALRARIX.SoftMaxProGxP.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace GALRARIX.SoftMaxProGxP.View
{
    public partial class UserVerificationDialog : CustomizableWindow, IDialogManager    
	
	{
        private readonly CommonView mCommonView;
        private UserVerificationViewModel mUserVerificationViewModel = null;

        public UserVerificationDialog(UserVerificationViewModel userVerificationViewModel)
        {
           InitializeComponent();
            mUserVerificationViewModel = userVerificationViewModel;
            mCommonView = CommonView.NewInstance(this, mUserVerificationViewModel);
             // The sign-statement topic is the default, and the checks below override it in order,
             // so the last true flag wins. With both IsRemoveAllSignature and IsRemoveSign true,
             // the topic ends as the single-removal one.
             mCommonView.TopicId = Properties.Resources.SignStatementDialogHelpId;
            if (userVerificationViewModel.IsRemoveAllSignature)
            {
                mCommonView.TopicId = Properties.Resources.ConfirmEsignatureRemovalAllDialogHelpId;
            }
            if (userVerificationViewModel.IsRemoveSign)
            {
                mCommonView.TopicId = Properties.Resources.ConfirmEsignatureRemovalDialogHelpId;
            }
            mUserVerificationViewModel.DialogManagerUI = this;
            this.DataContext = mUserVerificationViewModel;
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
        /// Handling the command in the preview phase keeps the password box from exchanging text
        /// with the clipboard.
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

        private void UserVerificationDialog_OnActivated(object sender, EventArgs e)
        {
            CheckCapsLockOn();
        }

        private void Grid_OnKeyUp(object sender, KeyEventArgs e)
        {
            CheckCapsLockOn();
        }

        private void CheckCapsLockOn()
        {
            mUserVerificationViewModel.IsCapsLockOnErrorMessageVisible = IsCapsLockOn ? Visibility.Visible : Visibility.Hidden;
        }

        public bool IsCapsLockOn
        {
            get
            {
                // This is an exact match with Toggled, so a held Caps Lock key adds Down and reads
                // false.
                return (Keyboard.GetKeyStates(Key.CapsLock) == KeyStates.Toggled);
            }
        }
    }
}

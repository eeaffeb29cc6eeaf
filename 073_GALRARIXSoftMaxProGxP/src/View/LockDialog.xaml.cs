/*
 * Window for LockViewModel that cannot be closed until the view model reports success. It wraps
 * the view model in a CommonView with the user-verification help topic, fixes a single border with
 * no resizing, and cancels every Closing event while IsSuccess is false. The password handlers
 * block clipboard commands and select all text on focus. Caps-lock state is pushed to the view
 * model on activation and on key release.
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
    public partial class LockDialog : CustomizableWindow, IDialogManager
    {
        private readonly CommonView _mCommonView;
        private readonly LockViewModel _lockViewModel;

        public LockDialog(LockViewModel lockViewModel)
        {
            InitializeComponent();
            // These are set after InitializeComponent, so they override any window style or resize
            // mode given in the XAML.
            WindowStyle = WindowStyle.SingleBorderWindow;
            ResizeMode = ResizeMode.NoResize;
            _lockViewModel = lockViewModel;
            _mCommonView = CommonView.NewInstance(this, _lockViewModel);
            _mCommonView.TopicId = Properties.Resources.UserVerificationDialogHelpId;
            _lockViewModel.DialogManagerUI = this;
            DataContext = _lockViewModel;
            Closing +=PreventClosing;
        }

        /// <summary>
        /// This also covers CloseUI, because CommonView calls Close here. IsSuccess must be true
        /// before CloseUI, or the window stays open while CommonView still removes its help binding
        /// and F1 handler.
        /// </summary>
        private void PreventClosing(object sender, CancelEventArgs e)
        {
            if (_lockViewModel.IsSuccess)
            {
                e.Cancel = false;
            }
            else
            {
                e.Cancel = true;
            }
        }
        
        public void ShowUI()
        {
            _mCommonView.ShowUI();
        }

        public void CloseUI()
        {
            _mCommonView.CloseUI();
        }
        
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
            _lockViewModel.IsCapsLockOnErrorMessageVisible = IsCapsLockOn ? Visibility.Visible : Visibility.Hidden;
        }

        public bool IsCapsLockOn
        {
            get
            {
                // This equals Toggled only when the key is not held, so it reads false while Caps
                // Lock is physically down.
                return (Keyboard.GetKeyStates(Key.CapsLock) == KeyStates.Toggled);
            }
        }

    }
}

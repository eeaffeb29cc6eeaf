/*
 * Runs the log-on window for a LogOnViewModel. The private constructor, reached through
 * NewInstance, registers this window as the view model's dialog manager, gives showing and closing
 * to a CommonView, and subscribes the view model's own closing handler. While the window is open
 * it keeps the view model's caps-lock warning in step with the keyboard and blocks copy and cut in
 * the password box. On closing it stops the view model's background worker and clears the entered
 * log-on information.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxProGxP.Interfaces;
using GALRARIX.SoftMaxProGxP.Properties;
using GALRARIX.SoftMaxProGxP.ViewModel;

namespace GALRARIX.SoftMaxProGxP.View
{
    /// <summary>
    /// Interaction logic for LogOnDialog.xaml
    /// </summary>
    public sealed partial class LogOnDialog : CustomizableWindow, IDialogManager
    {
        private readonly CommonView mCommonView;
        private LogOnViewModel mLogOnViewModel;
        private bool mClosedByButton;

        public static LogOnDialog NewInstance(LogOnViewModel logOnViewModel)
        {
            return new LogOnDialog(logOnViewModel);
        }

        private LogOnDialog(LogOnViewModel logOnViewModel)
        {
            InitializeComponent();
            // The window starts topmost so it first appears above other windows; the Activated
            // handler clears this after activation.
            this.Topmost = true;
            mLogOnViewModel = logOnViewModel;
            mCommonView = CommonView.NewInstance(this, mLogOnViewModel);
            mCommonView.TopicId = Properties.Resources.LogOnDialogHelpId;
            // Registering this window lets the view model close the dialog through CloseUI.
            mLogOnViewModel.DialogManagerUI = this;
            UserNameTextBox.Focus();
            ShowInTaskbar = mLogOnViewModel.ShowInTaskbar;
            Closing += mLogOnViewModel.OnWindowClosing;
        }

        public void ShowUI()
        {
            mCommonView.ShowUI();
        }

        public void CloseUI()
        {
            mClosedByButton = true;
            mCommonView.CloseUI();
        }
        
        private void PasswordBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Suppress copy and cut commands
            if (e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut)
            {
                // Marking the command handled during the preview stage stops the copy or cut from
                // running, so the password text cannot be taken to the clipboard that way.
                e.Handled = true;
            }
        }

        private void UserNameTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // select all the text in the widget
            ((TextBox)sender).SelectAll();
        }

        private void PasswordBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // select all the text in the widget
            ((PasswordBox)sender).SelectAll();
        }

        private void PasswordTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // select all the text in the widget
            ((TextBox)sender).SelectAll();
        }

        private void CustomizableWindow_Closing(object sender, CancelEventArgs e)
        {
            // Stops the view model's background work before its log-on fields are reset.
            mLogOnViewModel.StopBackgroundWorker();
            mLogOnViewModel.ResetLogOnInformation();
        }

        private void CustomizableWindow_Activated(object sender, EventArgs e)
        {
            CheckCapsLockOn();
            Activate(); //Bring window into foreground
            // Clearing Topmost once the window has been activated leaves it in front while still
            // letting other windows cover it later.
            Topmost = false;
        }

        private void Grid_KeyUp(object sender, KeyEventArgs e)
        {
            CheckCapsLockOn();
        }

        private void CheckCapsLockOn()
        {
            mLogOnViewModel.IsCapsLockOnErrorMessageVisible = IsCapsLockOn ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// GetKeyStates returns flags, and only the exact value Toggled counts as on; while Caps
        /// Lock is held down the state also includes Down, and the KeyUp handler checks again once
        /// the key is released.
        /// </summary>
        public bool IsCapsLockOn =>
            Keyboard.GetKeyStates(Key.CapsLock) == KeyStates.Toggled;
    }
}

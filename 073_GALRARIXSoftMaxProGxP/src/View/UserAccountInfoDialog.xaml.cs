/*
 * Shows the user account information dialog. The constructor registers the window as the view
 * model's dialog manager, gives showing and closing to a CommonView with its help topic, and
 * limits the window to 90% of the primary screen's height and width. Escape closes it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxProGxP.Interfaces;
using GALRARIX.SoftMaxProGxP.Properties;
using GALRARIX.SoftMaxProGxP.ViewModel;

namespace GALRARIX.SoftMaxProGxP.View
{
    public sealed partial class UserAccountInfoDialog : CustomizableWindow, IDialogManager
    {
        private CommonView mCommonView;

        public UserAccountInfoDialog(UserAccountInfoViewModel userAccountInfoViewModel) : base(new IntPtr(0))
        {
            InitializeComponent();
            mCommonView = CommonView.NewInstance(this, userAccountInfoViewModel);
            mCommonView.TopicId = Properties.Resources.UserAccountInformationDialogHelpId;
            userAccountInfoViewModel.DialogManagerUI = this;
            // Example: on a primary screen 1080 units high the window can grow to at most 972.
            MaxHeight = SystemParameters.PrimaryScreenHeight * 0.9;
            MaxWidth = SystemParameters.PrimaryScreenWidth * 0.9;
        }

        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                CloseUI();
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
    }
}

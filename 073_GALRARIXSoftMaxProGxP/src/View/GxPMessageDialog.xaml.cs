/*
 * A message dialog that hands its GxPMessageViewModel to a CommonView for binding, registration
 * and help keys, registers itself as the view model's dialog manager, and forwards ShowUI and
 * CloseUI to that CommonView. No help topic id is set here.
 */
using System;
using GALRARIX.GuiAccessor;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxProGxP.Interfaces;
using GALRARIX.SoftMaxProGxP.ViewModel;
using System.Windows;

namespace GALRARIX.SoftMaxProGxP.View
{
    public sealed partial class GxPMessageDialog : CustomizableWindow, IDialogManager
    {
        private CommonView mCommonView;

        public GxPMessageDialog(GxPMessageViewModel gxPMessageViewModel) : base(new System.IntPtr(0))
        {
            InitializeComponent();
            this.mCommonView = CommonView.NewInstance(this, gxPMessageViewModel);
            gxPMessageViewModel.DialogManagerUI = this;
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

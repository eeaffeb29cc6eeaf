/*
 * Dialog wrapping UnSignStatementViewModel. A CommonView binds and registers the view model with
 * the e-signature-removal help topic, the dialog becomes its dialog manager, and ShowUI and
 * CloseUI pass through to CommonView.
 */
using GALRARIX.GuiAccessor;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxProGxP.Interfaces;
using GALRARIX.SoftMaxProGxP.ViewModel;
using System.Windows;

namespace GALRARIX.SoftMaxProGxP.View
{
   /// <summary>
    /// Interaction logic for UnsignStatementDialog.xaml
    /// </summary>
    public partial class UnsignStatementDialog : CustomizableWindow, IDialogManager
    {
         private readonly CommonView mCommonView;
         public UnsignStatementDialog(UnSignStatementViewModel UnsignStatementViewModel)
        {
            InitializeComponent();
            mCommonView = CommonView.NewInstance(this, UnsignStatementViewModel);
            // This is the same topic id as RemoveStatementSignatureDialog, so changing the
            // resource affects both dialogs.
            mCommonView.TopicId = Properties.Resources.ConfirmEsignatureRemovalDialogHelpId;
            UnsignStatementViewModel.DialogManagerUI = this;
            this.DataContext = UnsignStatementViewModel;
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

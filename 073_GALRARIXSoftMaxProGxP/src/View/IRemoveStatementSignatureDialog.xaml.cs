/*
 * Dialog wrapping RemoveStatementSignatureViewModel. A CommonView binds and registers the view
 * model with the e-signature-removal help topic, the dialog becomes the view model's dialog
 * manager, and showing and closing pass through to CommonView.
 */
using GALRARIX.GuiAccessor;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxProGxP.Interfaces;
using GALRARIX.SoftMaxProGxP.ViewModel;
using System.Windows;

namespace GALRARIX.SoftMaxProGxP.View
{
   /// <summary>
    /// Interaction logic for RemoveStatementSignatureDialog.xaml
    /// </summary>
    public partial class RemoveStatementSignatureDialog : CustomizableWindow, IDialogManager
    {
         private readonly CommonView mCommonView;
         public RemoveStatementSignatureDialog(RemoveStatementSignatureViewModel removeStatementSignatureViewModel)
        {
            InitializeComponent();
            mCommonView = CommonView.NewInstance(this, removeStatementSignatureViewModel);
            // This help topic id is shared with UnsignStatementDialog, so F1 in either dialog
            // opens the same topic.
            mCommonView.TopicId = Properties.Resources.ConfirmEsignatureRemovalDialogHelpId;
            removeStatementSignatureViewModel.DialogManagerUI = this;
            this.DataContext = removeStatementSignatureViewModel;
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

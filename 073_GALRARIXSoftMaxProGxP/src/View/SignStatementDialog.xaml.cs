/*
 * Dialog wrapping SignStatementViewModel. A CommonView binds and registers the view model with the
 * sign-statement help topic, the dialog becomes the view model's dialog manager, and ShowUI and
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
    /// Interaction logic for SignStatementDialog.xaml
    /// </summary>
    public partial class SignStatementDialog : CustomizableWindow, IDialogManager
    {
         private readonly CommonView mCommonView;
         public SignStatementDialog(SignStatementViewModel signStatement)
        {
            InitializeComponent();
            mCommonView = CommonView.NewInstance(this, signStatement);
            // UserVerificationDialog falls back to this same topic id.
            mCommonView.TopicId = Properties.Resources.SignStatementDialogHelpId;
            signStatement.DialogManagerUI = this;
            this.DataContext = signStatement;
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

using GALRARIX.SoftMaxPro.CommonWpfLibrary;

using GALRARIX.SoftMaxProGxP.Properties;
using GALRARIX.SoftMaxProGxP.ViewModel;
using GALRARIX.SoftMaxProGxP.Interfaces;

namespace GALRARIX.SoftMaxProGxP.View
{
    public partial class AddEditStatementDialog : CustomizableWindow,IDialogManager
    {
        /// <summary>
        /// This is assigned only in the constructor, and every later Show or Close call goes
        /// through it.
        /// </summary>
        readonly CommonView mCommonView;
        /// <summary>
        /// Intialize the AddEditStatement view
        /// </summary>
        /// <param name="singleStatementViewModel">AddEditStatement ViewModel</param>
        public AddEditStatementDialog ( SingleStatementViewModel singleStatementViewModel )
        {
            this.InitializeComponent();

            /// Attaching the SoftMax Pro Logon and Look and Feel with window frame
            this.mCommonView = CommonView.NewInstance(this, singleStatementViewModel);

            // The same dialog serves both adding and editing, and IsEditContent decides which help
            // topic opens.
            if (singleStatementViewModel.IsEditContent)
            {
                this.mCommonView.TopicId = Properties.Resources.EditStatementDialogHelpId;
            }
            else
            {
                this.mCommonView.TopicId = Properties.Resources.AddStatementDialogHelpId;
            }

            //setting the DialogManagerUI to ensure that the UI getting closed on whenever needed
            singleStatementViewModel.DialogManagerUI = this;
            // DataContext is set last, after the view model already holds this window as its
            // DialogManagerUI, so bound commands can close the dialog.
            DataContext = singleStatementViewModel;
        }
        
        /// <summary>
        /// Show the AddEditStatement UI to the user
        /// </summary>
        public void ShowUI ( )
        {
            this.mCommonView.ShowUI();
        }

        /// <summary>
        /// Closes the AddEditStatement UI
        /// </summary>
        public void CloseUI()
        {
            this.mCommonView.CloseUI();
        }
    }
}

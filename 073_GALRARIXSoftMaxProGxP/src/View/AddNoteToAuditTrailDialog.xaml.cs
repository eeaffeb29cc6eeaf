using System.Windows;

using GALRARIX.SoftMaxPro.CommonWpfLibrary;

using GALRARIX.SoftMaxProGxP.Properties;
using GALRARIX.SoftMaxProGxP.ViewModel;
using GALRARIX.SoftMaxProGxP.Interfaces;

namespace GALRARIX.SoftMaxProGxP.View
{
    public sealed partial class AddNoteToAuditTrailDialog : CustomizableWindow,IDialogManager
    {
        CommonView mCommonView;
        /// <summary>
        /// Intialize the AddEditAuditTrailNote view
        /// </summary>
        /// <param name="addNoteToAuditTrailViewModel">AddEditAuditTrailNote ViewModel</param>
        public AddNoteToAuditTrailDialog ( AddNoteToAuditTrailViewModel addNoteToAuditTrailViewModel ) :
            base(new System.IntPtr(0))
        {
            // The XAML parts must exist before CommonView wraps this window with the frame and
            // logon handling.
            this.InitializeComponent();
            
            /// Attaching the SoftMax Pro Logon and Look and Feel with window frame
            this.mCommonView = CommonView.NewInstance(this, addNoteToAuditTrailViewModel);

            // The help topic is a resource key, so pressing help in this dialog opens the add-note
            // topic.
            this.mCommonView.TopicId = Properties.Resources.AddNoteDialogHelpId;

            //setting the DialogManagerUI to ensure that the UI getting closed on whenever needed
            addNoteToAuditTrailViewModel.DialogManagerUI = this;
        }

        /// <summary>
        /// Show the Add Note UI to the user
        /// </summary>
        public void ShowUI ( )
        {
            // Display goes through CommonView so the dialog gets the shared frame; the view model
            // closes it through CloseUI.
            this.mCommonView.ShowUI();
        }

        /// <summary>
        /// Closes the Add Note UI
        /// </summary>
        public void CloseUI()
        {
            this.mCommonView.CloseUI();
        }
    }
}

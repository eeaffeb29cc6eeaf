using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using GALRARIX.SoftMaxPro.CommonWpfLibrary;

using GALRARIX.SoftMaxProGxP.Properties;
using GALRARIX.SoftMaxProGxP.ViewModel;
using GALRARIX.SoftMaxProGxP.Interfaces;

namespace GALRARIX.SoftMaxProGxP.View
{
    public partial class AuditTrailDialog : CustomizableWindow, IDialogManager
    {
        /// <summary>
        /// When true, ShowUI opens the window off-screen and closes it after one second instead of
        /// showing it normally.
        /// </summary>
        public bool IsPrint { get; set; }
        CommonView mCommonView;
        private DispatcherTimer timer = new DispatcherTimer();

        /// <summary>
        /// Intialize the Audittrail dialog
        /// </summary>
        /// <param name="auditTrailViewModel">Audittrail ViewModel</param>
        public AuditTrailDialog(AuditTrailViewModel auditTrailViewModel)
        {
            this.InitializeComponent();

            /// Attaching the SoftMax Pro Logon and Look and Feel with window frame
            this.mCommonView = CommonView.NewInstance(this, auditTrailViewModel);

            //setting the DialogManagerUI to ensure that the UI getting closed on whenever needed
            auditTrailViewModel.DialogManagerUI = this;

            // The help topic is a resource key that selects the audit trail page in context help.
            this.mCommonView.TopicId = Properties.Resources.AuditTrailDialogHelpId;

            //Binding Copy Ctrl+C Keyboard Shortcut To DataFile and Audit Trail Messages
            InputBinding copyInputBinding = new InputBinding(auditTrailViewModel.CopyCommand, new KeyGesture(Key.C, ModifierKeys.Control));
            // The binding is on the window, so Ctrl+C runs the copy command whichever child has
            // focus.
            this.InputBindings.Add(copyInputBinding);
        }    

        /// <summary>
        /// Show the Audittrail UI to the user
        /// </summary>
        public void ShowUI()
        {
            if (IsPrint)
            {
                // One second gives the off-screen window time to render and print before it is
                // closed.
                timer.Interval = TimeSpan.FromSeconds(1);
                timer.Tick += new EventHandler(timer_Tick);
                timer.Start();

                // Hide window by Moving it away from visible top area            
                this.Left = -1000000;
                this.Top = -1000000;

                // Show window but it is invisible as it was moved (not shown using ShowDialog)
                this.Show();
            }
            else
            {
                mCommonView.ShowUI();
            }
            
        }

        /// <summary>
        /// Method to close the hidden window
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so the tick runs only once and CloseUI is not called
            // again.
            timer.Stop();
            CloseUI();
        }

        /// <summary>
        /// Closes the Audittrail UI
        /// </summary>
        public void CloseUI()
        {
            this.mCommonView.CloseUI();
        }  
    }
}

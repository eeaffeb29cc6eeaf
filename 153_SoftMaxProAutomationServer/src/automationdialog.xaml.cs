using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using System.Windows.Controls;

namespace SoftMaxPro.AutomationServer
{

    /// <summary>
    /// Interaction logic for AuotmationDialog.xaml
    /// </summary>
    public partial class AutomationDialog : CustomizableWindow
    {

        #region properties

        private string mMessages;
        public CloseConnection CloseConnection { get; set; }
        #endregion  // properties
        #region constructors
        /// <summary>
        /// Only the Close item is kept in the system menu.
        /// </summary>
        public AutomationDialog()
        {
            this.ModifyWindow(SystemMenuMode.CloseButtonOnly);
            InitializeComponent();

            // The window is its own DataContext, so bindings can reach Messages.
            this.DataContext = this;
        }

        /// <summary>
        /// Implement callback for AddMessage.  
        /// </summary>
        /// <param name="message">Message to add to DataContext</param>       
        public void AppendMessage(string message)
        {
            mMessages += message;
            mMessages += "\r";
            MessageList.Text = mMessages;
        }
        #endregion  //constructors
        #region accessor

        /// <summary>
        /// List of Messages
        /// </summary>
        public string Messages
        {
            get
            {
                return mMessages;
            }
            set
            {
                mMessages = value;
            }
        }


        /// <summary>
        /// Keeps the newest message visible as text is appended.
        /// </summary>
        private void MessageList_TextChanged(object sender, TextChangedEventArgs e)
        {
            MessageList.ScrollToEnd();
        }

        #endregion // accessors



        #region event callbacks

        /// <summary>
        /// Event callback for Terminate button
        /// </summary>
        /// <param name="sender">Object that triggered the event</param> 
        /// <param name="e">Event arguments</param>   
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The callback is optional, so the window closes even when no connection handler is
            // set.
            if (CloseConnection != null)
            {
                CloseConnection();
            }
            Close();
        }


        #endregion // over-rides
    }
}

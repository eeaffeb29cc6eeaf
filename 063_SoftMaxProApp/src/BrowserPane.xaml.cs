/*
 * Provides a dockable content pane for web pages, together with the fixed addresses and command
 * parameter sets used to request it. The pane binds to itself, takes its title from a dependency
 * property and raises BrowserPageClosed when the dock manager closes it. WebTools backs
 * ValidateWebpageConnection by combining a live HTTP probe with the Windows Internet offline flag,
 * and its failure paths report false rather than throwing.
 */
using System;
using System.Windows;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.DockManager.Events;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for BrowserPane.xaml
    /// </summary>
    public partial class BrowserPane : ContentPane
    {
        private static readonly Uri _mHomepage = new Uri("http://www.instrument-vendor.example/");
        private static readonly Uri mSMPPage = new Uri("http://www.instrument-vendor.example/product/");
        /// <summary>
        /// This field is static, so a destination set through any pane's DestinationPage is seen by
        /// every pane; it starts as the product page.
        /// </summary>
        private static Uri _webAddress = mSMPPage;

        public static readonly DependencyProperty PaneTitleProperty = DependencyProperty.Register("PaneTitle", typeof(string), typeof(BrowserPane));

	    public BrowserPane()
        {
            InitializeComponent();
            // Binding to itself lets the XAML read PaneTitle and the other properties directly.
            DataContext = this;
            PaneTitle = Properties.Resources.WhatsNew;
        }

		public string PaneTitle
		{
			get { return (string)GetValue(PaneTitleProperty); }
			set { SetValue(PaneTitleProperty, value); }
		}

        public event EventHandler<EventArgs> BrowserPageClosed;

        public double ContentScale { get; set; }

        // Per WebBrowser control documentation, the scaling zoom cannot go below .11
        // this generates a zoom menu item that is the control has a "maximum" zoom out scaling.
        public static double MinimumZoomScale {  get { return 11d; } }

        // Useful for the zoom menu item
	    public int ScaleToPercent
	    {
		    // Truncates toward zero, so a ContentScale of 1.257 gives 125.
		    get { return (int) (ContentScale*100); }
	    }

        public Uri DestinationPage
        {
            get { return _webAddress; }
            set { _webAddress = value; }
        }

        public static Uri Homepage
        {
            get { return _mHomepage; }
        }

        public static Uri ProductPage
        {
            get { return mSMPPage; }
        }

        /// <summary>
        /// These static initializers read ProductPage and Homepage. That works because static
        /// fields initialize in text order and both address fields are declared above.
        /// </summary>
        public static readonly BrowseToWebAddressCommandParameter WhatsNewBrowseCommandParameter
            = new BrowseToWebAddressCommandParameter { DestinationWebAddress = ProductPage, Description = SoftMaxProApp.Properties.Resources.WhatsNew };
        
        /// <summary>
        /// The home, knowledge base and support parameters carry the contact dialog as
        /// AlternateActionHandler; What's New and the sharing site have none.
        /// </summary>
        public static readonly BrowseToWebAddressCommandParameter HomeBrowseCommandParameter
            = new BrowseToWebAddressCommandParameter { DestinationWebAddress = Homepage, Description = SoftMaxProApp.Properties.Resources.WebBrowser, AlternateActionHandler = ShowPhoneNumbersInDialog };

        public static readonly BrowseToWebAddressCommandParameter KnowledgeBaseCommandParameter
            = new BrowseToWebAddressCommandParameter { DestinationWebAddress = new Uri("http://support.instrument-vendor.example/app/home"), Description = SoftMaxProApp.Properties.Resources.WebBrowser, AlternateActionHandler = ShowPhoneNumbersInDialog };

        public static readonly BrowseToWebAddressCommandParameter SupportRequestCommandParameter
            = new BrowseToWebAddressCommandParameter { DestinationWebAddress = new Uri("http://support.instrument-vendor.example/app/ask"), Description = SoftMaxProApp.Properties.Resources.WebBrowser, AlternateActionHandler = ShowPhoneNumbersInDialog };

        public static readonly BrowseToWebAddressCommandParameter SharingWebsiteCommandParameter
            = new BrowseToWebAddressCommandParameter { DestinationWebAddress = new Uri("http://www.protocol-community.example"), Description = SoftMaxProApp.Properties.Resources.ProtocolCommunity };

        private static void ShowPhoneNumbersInDialog(object sender, EventArgs eventArgs)
        {
            var dialog = new ContactUsDialog
            {
                Owner = Application.Current.MainWindow
            };
            // ShowDialog blocks until the user closes the dialog, so Dispose runs only after the
            // dialog is gone.
            dialog.ShowDialog();
            dialog.Dispose();
        }

        public static bool ValidateWebpageConnection(Uri newUri)
        {
            // The HTTP probe runs first, so the address is contacted over the network even when
            // Windows is set to work offline; both tests must pass for a true result.
            return WebTools.IsConnectionAvailable(newUri) && !WebTools.IsWorkOfflineOn();
        }

        #region private methods
        private void ContentPane_Closed(object sender, PaneClosedEventArgs e)
        {
            // Raised with null event arguments, so handlers must not read them.
            BrowserPageClosed?.Invoke(this, null);
        }
        #endregion private methods

        public void Dispose()
        {

        }
    }

    public static class WebTools
    {

        public static bool IsConnectionAvailable(Uri webAddress)
        {
            bool result = false;

            try
            {
                var webReq =
                (System.Net.HttpWebRequest)System.Net.WebRequest.Create(webAddress);
                // HttpWebRequest.Timeout is in milliseconds, so a response must begin within five
                // seconds.
                webReq.Timeout = 5000;
                using(var webResponse = (System.Net.HttpWebResponse)webReq.GetResponse())
                {
                    // GetResponse throws for error statuses, and the catch turns that into false;
                    // this check further limits success to exactly 200 OK, so other success codes
                    // also give false.
                    if (webResponse.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        ///     To check whether host system is in offline mode or not.
        /// </summary>
        public static bool IsWorkOfflineOn()
        {
            try
            {
                INTERNET_CONNECTED_INFO intConnectInfo = default(INTERNET_CONNECTED_INFO);
                int length = System.Runtime.InteropServices.Marshal.SizeOf(intConnectInfo);
                // A null handle queries the process-wide WinINet state, and the buffer length is
                // the struct's marshalled size. A failed call falls through to false.
                if (InternetQueryOption(IntPtr.Zero, INTERNET_OPTION.INTERNET_OPTION_CONNECTED_STATE, ref intConnectInfo, ref length))
                { //      if internet connection status is on offline
                    const int INTERNET_CONNECTION_OFFLINE = 0x10;
                    // Only the offline bit is tested, so other connection-state bits do not affect
                    // the result.
                    if ((INTERNET_CONNECTION_OFFLINE & intConnectInfo.dwConnectedState) != 0)
                        return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        [System.Runtime.InteropServices.DllImport("wininet.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        internal static extern bool InternetQueryOption(IntPtr hInternet, INTERNET_OPTION dwOption, ref INTERNET_CONNECTED_INFO OptionList, ref int lpdwBufferLength);

        internal enum INTERNET_OPTION
        {
            INTERNET_OPTION_CONNECTED_STATE = 50,
        }

        /// <summary>
        /// Field order and 32-bit sizes must match the native structure that InternetQueryOption
        /// fills by reference.
        /// </summary>
        internal struct INTERNET_CONNECTED_INFO
        {
            public Int32 dwConnectedState;
            public Int32 dwFlags;
        }
    }
}

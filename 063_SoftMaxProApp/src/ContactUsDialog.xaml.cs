/*
 * Contact dialog whose content comes entirely from its XAML; the constructor only loads that
 * markup.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for ContactUsDialog.xaml
    /// </summary>
    public partial class ContactUsDialog : CustomizableWindow
    {
        #region Constructor

        public ContactUsDialog()
        {
            InitializeComponent();
        }
        #endregion
    }
}

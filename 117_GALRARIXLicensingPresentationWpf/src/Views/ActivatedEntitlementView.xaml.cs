/*
 * Code-behind for a user control whose constructor only loads its XAML markup.
 */
using System.Windows.Controls;


namespace GALRARIX.Licensing.Presentation.Wpf.Views
{
    /// <summary>
    /// Interaction logic for ActivatedEntitlementView.xaml
    /// </summary>
    public partial class ActivatedEntitlementView : UserControl
    {
        public ActivatedEntitlementView()
        {
            this.InitializeComponent();
        }


    }
}

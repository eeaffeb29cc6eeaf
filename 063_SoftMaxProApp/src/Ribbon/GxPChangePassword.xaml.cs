/*
 * Code-behind for a GxP password-change ribbon control that only loads its XAML.
 */
using System.Windows.Controls;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Interaction logic for GxPChangePassword.xaml
    /// </summary>
    public sealed partial
        class GxPChangePassword : UserControl
    {
        public GxPChangePassword()
        {
            this.InitializeComponent();
        }
    }
}

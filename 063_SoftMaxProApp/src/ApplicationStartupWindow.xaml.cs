/*
 * Code-behind for the startup window; the constructor only loads the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for ApplicationStartupWindow.xaml
    /// </summary>
    public partial class ApplicationStartupWindow : CustomizableWindow
    {
        public ApplicationStartupWindow()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a rename button control; the constructor only loads the control's XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    /// <summary>
    /// Interaction logic for ButtonRenameDocument.xaml
    /// </summary>
    public partial class ButtonRenameDocument : UserControl
    {
        public ButtonRenameDocument()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for an unlock button control; the constructor only loads the control's XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    /// <summary>
    /// Interaction logic for ButtonUnlockDocument.xaml
    /// </summary>
    public partial class ButtonUnlockDocument : UserControl
    {
        public ButtonUnlockDocument()
        {
            InitializeComponent();
        }
    }
}

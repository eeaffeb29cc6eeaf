/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace GALRARIX.PlateControl
{
    /// <summary>
    /// Interaction logic for MembraneControl.xaml
    /// </summary>
    public partial class MembraneControl : UserControl
    {
        public MembraneControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a XAML user control whose constructor only loads its markup; it keeps no state
 * or logic of its own.
 */
using System.Windows.Controls;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for PlateSettingsTreeViewLegend.xaml
    /// </summary>
    public partial class PlateSettingsTreeViewLegend : UserControl
    {
        #region Constructor

        public PlateSettingsTreeViewLegend()
        {
            InitializeComponent();
        }

        #endregion
    }
}

/*
 * A Grid whose content is defined in its XAML and built by InitializeComponent.
 */
#region

using System.Windows.Controls;

#endregion

namespace BelleRo.Controls
{
        #region Constructor

        public partial class TableView : Grid
        {
            public TableView()
            {
                InitializeComponent();
            }
        }

        #endregion
}

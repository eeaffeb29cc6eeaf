/*
 * Lets the user browse for a path: the click handler opens the dialog of the PathParameter bound
 * as DataContext, with layout loaded from XAML by InitializeComponent.
 */
#region

using System.Windows;
using System.Windows.Controls;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

#endregion

namespace BelleRo.Controls
{
        #region Constructor

        public partial class PathParameterControl : UserControl
        {
            public PathParameterControl()
            {
                InitializeComponent();
            }

            #endregion

            #region Event Management

            private void _HandleBrowseForPathClicked(object sender, RoutedEventArgs e)
            {
                // Any other DataContext, or none, makes the click do nothing.
                var parameterCastedToPathParameter = DataContext as PathParameter;
                if (parameterCastedToPathParameter != null) parameterCastedToPathParameter.ShowDialog();
            }
        }

        #endregion
}

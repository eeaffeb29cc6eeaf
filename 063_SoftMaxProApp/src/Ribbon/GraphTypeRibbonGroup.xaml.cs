/*
 * Ribbon group of graph type buttons bound to the shared command controller. The controller's
 * IsGraphTypeButtonsEnabled flag decides whether the graph type command can run.
 */
using SoftMaxPro.ApplicationController;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Interaction logic for GraphTypeRibbonGroup.xaml
    /// </summary>
    public partial class GraphTypeRibbonGroup : UserControl
    {
        #region constructor

        public GraphTypeRibbonGroup()
        {
            InitializeComponent();
            // Binding straight to the command controller lets the XAML read its properties without
            // a separate view model.
            this.DataContext = ApplicationController.DocumentController.CommandController;
        }

        #endregion

        #region private methods

        private void GraphTypeChanged_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            
        }

        private void GraphTypeChanged_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.DocumentController.CommandController.IsGraphTypeButtonsEnabled;
        }

        #endregion
    }
}

/*
 * Shows a window whose plugin list gets a new AdvancedPluginViewModel as its data context; the
 * view model is made fresh for each window and lives only as long as that window.
 */
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.ViewController;
using SoftMaxPro.ApplicationController;

namespace SoftMaxProApp.Instrument
{
    /// <summary>
    /// Interaction logic for AdvancedPlugin.xaml
    /// </summary>
    public partial class AdvancedPlugin : Window
    {
        private AdvancedPluginViewModel mViewModel;

        public AdvancedPlugin()
        {
            InitializeComponent();
            mViewModel = new AdvancedPluginViewModel();
            mPluginList.DataContext = mViewModel;
        }
    }
}

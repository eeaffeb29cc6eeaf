/*
 * Shows a settings summary tree. RefreshTree stores the suite and queues the view model rebuild on
 * the dispatcher at Input priority, so several calls before it runs each rebuild from the latest
 * suite. The constructor seeds a placeholder suite before InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GALRARIX.Utilities;
using GALRARIX.Utilities.ParameterViewModels;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI
{
    public sealed partial class SummaryTreeView : UserControl
    {
        private SettingsTreeViewModel mSettingsTreeViewModel;
        private ParameterSuite mSettingsParameterSuite;

        public SummaryTreeView()
        {
            RefreshTree(new ParameterSuite("Dummy"));
            InitializeComponent();
        }

        public void RefreshTree(ParameterSuite settingsTree)
        {
            mSettingsParameterSuite = settingsTree;
            this.Dispatcher.BeginInvoke(new System.Action(this.RefreshTree), DispatcherPriority.Input);
        }

        private void RefreshTree()
        {
            mSettingsTreeViewModel = new SettingsTreeViewModel(mSettingsParameterSuite);
            DataContext = mSettingsTreeViewModel;
        }
    }
}

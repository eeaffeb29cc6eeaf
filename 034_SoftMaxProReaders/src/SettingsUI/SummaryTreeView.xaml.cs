/*
 * Shows a settings summary as a tree. RefreshTree stores the given ParameterSuite and queues a
 * rebuild on the Dispatcher at Input priority. The rebuild wraps the stored suite in a new
 * SettingsTreeViewModel and makes it the DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GALRARIX.Utilities;
using GALRARIX.Utilities.ParameterViewModels;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// Interaction logic for SummaryTreeView.xaml
    /// </summary>
    public sealed partial class SummaryTreeView : UserControl
    {
        SettingsTreeViewModel mSettingsTreeViewModel;
        ParameterSuite mSettingsParameterSuite;

        public SummaryTreeView()
        {
            var summaryParameter                            = new ParameterSuite("Dummy");
            RefreshTree(summaryParameter);
            InitializeComponent();
        }

        public void RefreshTree(ParameterSuite settingsTree)
        {
            mSettingsParameterSuite                         = settingsTree;
            // Only the last stored suite is read when the queued work runs, so several calls in a
            // row all build from the latest suite. The constructor's placeholder suite is
            // therefore bound after InitializeComponent.
            Dispatcher.BeginInvoke(new Action(RefreshTree), DispatcherPriority.Input);
        }

        void RefreshTree()
        {
            mSettingsTreeViewModel                          = new SettingsTreeViewModel(mSettingsParameterSuite);
            DataContext                                     = mSettingsTreeViewModel;
        }
    }
}

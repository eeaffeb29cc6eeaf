/*
 * Hosts the running-log view: after loading its XAML, it binds the window to a view model built
 * from the log service, the document and this window's dispatcher.
 */
using System.Windows;
using GALRARIX.Workflow.Presentation.Utilities;
using SoftMaxPro;

namespace GALRARIX.Workflow.SoftMaxPro.RunningLog
{
    /// <summary>
    /// Interaction logic for RunningLogWindow.xaml
    /// </summary>
    internal partial class RunningLogWindow : Window
    {
        public RunningLogWindow(IWorkflowLogService log, IDocumentPublic document)
        {
            InitializeComponent();

            DataContext = new RunningLogViewModel(log, document, new DispatcherWrapper(Dispatcher));
        }
    }
}

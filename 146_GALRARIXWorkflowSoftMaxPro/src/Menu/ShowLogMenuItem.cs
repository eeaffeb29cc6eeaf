/*
 * Menu item that opens a running-log window for the selected document's workflow and keeps at most
 * one window per workflow extension. A dictionary maps each extension to its open window, so
 * executing the item again brings the existing window forward instead of opening a second one.
 * Entries leave the dictionary only when a window's Closed event fires, whether the user closed
 * the window or the document's closing event did.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GALRARIX.Workflow.SoftMaxPro.Properties;
using GALRARIX.Workflow.SoftMaxPro.RunningLog;
using SoftMaxPro;
using SoftMaxPro.Services;
using SoftMaxPro.Services.ApplicationMenu;

namespace GALRARIX.Workflow.SoftMaxPro.Menu
{
    class ShowLogMenuItem : WorkflowMenuItemBase
    {
        /// <summary>
        /// Holds only windows that are still open; DialogOnClosed removes each entry when its
        /// window closes.
        /// </summary>
        private Dictionary<IWorkflowDocumentExtension, RunningLogWindow> _openLogWindows;
        public ShowLogMenuItem(IApplicationServiceProvider applicationServiceProvider)
            : base(applicationServiceProvider)
        {
            DisplayName = Resources.ShowLogMenuItem_ShowLogMenuItem_DisplayName;
            ToolTip = Resources.ShowLogMenuItem_ShowLogMenuItem_ToolTip;
            Icon = LargeIcon = Resources.Log;
            MaximumSize = RibbonToolSizing.ImageAndTextLarge;
            MinimumSize = RibbonToolSizing.ImageAndTextLarge;

            _openLogWindows = new Dictionary<IWorkflowDocumentExtension, RunningLogWindow>();
        }

        protected override bool OnCanExecute(object obj)
        {
            IWorkflowDocumentExtension currentWorkflow = GetCurrentWorkflowExtension();
            return currentWorkflow != null;
        }

        protected override void OnExecute(object obj)
        {
            IWorkflowDocumentExtension currentWorkflow = GetCurrentWorkflowExtension();

            // Checking the dictionary first means Add below is never reached for an extension that
            // already has an entry, because a duplicate key would throw.
            if (_openLogWindows.ContainsKey(currentWorkflow))
            {
                _openLogWindows[currentWorkflow].Activate();
            }
            else
            {
                CreateAndShowRunningLog(currentWorkflow);
            }
        }

        private void CreateAndShowRunningLog(IWorkflowDocumentExtension currentWorkflow)
        {
            // Subscribing to the document's closing event lets the log window close together with
            // its document.
            currentWorkflow.DocumentClosing += CurrentWorkflowOnDocumentClosing;

            IDocumentPublic currentDocument = GetCurrentDocumentServices().Document;
            RunningLogWindow logWindow = new RunningLogWindow(currentWorkflow.WorkflowLogService, currentDocument);
            logWindow.Closed += DialogOnClosed;
            logWindow.Show();

            _openLogWindows.Add(currentWorkflow, logWindow);
        }

        private void CurrentWorkflowOnDocumentClosing(object sender, System.EventArgs eventArgs)
        {
            IWorkflowDocumentExtension currentWorkflow = (IWorkflowDocumentExtension)sender;
            // The handler unsubscribes itself first, so each subscription closes the window at
            // most once; Close then raises Closed, which removes the dictionary entry.
            currentWorkflow.DocumentClosing -= CurrentWorkflowOnDocumentClosing;

            if (_openLogWindows.ContainsKey(currentWorkflow))
            {
                _openLogWindows[currentWorkflow].Close();
            }
        }

        private void DialogOnClosed(object sender, System.EventArgs eventArgs)
        {
            RunningLogWindow lowWindow = (RunningLogWindow)sender;
            IWorkflowDocumentExtension documentForWindow =
                _openLogWindows.FirstOrDefault(pair => Equals(pair.Value, lowWindow)).Key;

            if (documentForWindow != null)
            {
                _openLogWindows.Remove(documentForWindow);
            }
        }
    }
}

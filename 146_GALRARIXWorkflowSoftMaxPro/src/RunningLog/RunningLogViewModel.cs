/*
 * Backs the running-log view with a live collection of workflow log events and a title that names
 * the document. The collection starts as a copy of the log service's current events and then
 * follows the service. NewEvent appends an event and Cleared empties the list, and both changes
 * pass through the injected dispatcher so the bound collection changes on the dispatcher's thread.
 */
using System;
using System.Collections.ObjectModel;
using GALRARIX.Workflow.Presentation.ViewModels;
using GALRARIX.Workflow.SoftMaxPro.Properties;
using GALRARIX.Workflow.Presentation.Utilities;
using SoftMaxPro;
using SoftMaxPro.Utilities;

namespace GALRARIX.Workflow.SoftMaxPro.RunningLog
{
    class RunningLogViewModel : ViewModelBase
    {
        private readonly IWorkflowLogService _workflowLogService;
        private readonly IDocumentPublic _document;
        private readonly IDispatcher _dispatcher;

        /// <summary>
        /// Throws for a null log service or document; the dispatcher is stored as given.
        /// </summary>
        public RunningLogViewModel(IWorkflowLogService workflowLogService, IDocumentPublic document, IDispatcher dispatcher)
        {
            if (workflowLogService == null)
            {
                throw new ArgumentNullException(nameof(workflowLogService));
            }

            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            EventLogs = new ObservableCollection<LogEvent>(workflowLogService.GetEvents());

            _workflowLogService = workflowLogService;
            _document = document;
            // A document rename raises a change for LogTitle so the bound title reads the new
            // name; the handler is wrapped with MakeWeak before subscribing.
            _document.NameChanged += new EventHandler((sender, args) => OnPropertyChanged(nameof(LogTitle))).MakeWeak();
            _dispatcher = dispatcher;
            _workflowLogService.NewEvent += WorkflowLogServiceOnNewEvent;
            _workflowLogService.Cleared += WorkflowLogServiceOnCleared;
        }

        private void WorkflowLogServiceOnCleared(object sender, EventArgs eventArgs)
        {
            _dispatcher.Invoke(() => 
            {
                EventLogs.Clear();
            });
        }

        private void WorkflowLogServiceOnNewEvent(object sender, NewEventArgs newEventArgs)
        {
            _dispatcher.Invoke(() =>
            {
                EventLogs.Add(newEventArgs.NewEvent);
            });

        }

        public ObservableCollection<LogEvent> EventLogs { get; }

        /// <summary>
        /// Rebuilt on every read from the resource format and the document's current name.
        /// </summary>
        public string LogTitle { get { return string.Format(Resources.ExecutionLog_Window_Title, _document.Name); } }
    }
}

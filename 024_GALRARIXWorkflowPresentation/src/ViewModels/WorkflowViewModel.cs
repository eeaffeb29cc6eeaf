/*
 * Connects one workflow host to the designer control: it exposes the host's XAML text for data
 * binding, builds the tracking, validation and command services around the given debug view, and
 * relays the host's StartingPreview and Changed events into two Action callbacks that the control
 * assigns. Both constructor arguments are required. The command service's show-properties request
 * flips IsPropertiesVisible.
 */
using System;
using System.Activities;
using System.Collections.Generic;
using GALRARIX.Workflow.Presentation.Utilities;



namespace GALRARIX.Workflow.Presentation.ViewModels
{
    class WorkflowViewModel : ViewModelBase
    {
        private readonly IWorkflowHost _workflowHost;
        private IEnumerable<IActivityDesignerMetadata> _activityDesignerMetadata;

        public WorkflowViewModel(IWorkflowHost workflowHost, IDebuggerViewService debugView)
        {
            if (workflowHost == null) throw new ArgumentNullException("workflowHost");
            if (debugView == null) throw new ArgumentNullException("debugView");

            _workflowHost = workflowHost;

            TrackingService = new WorkflowTrackingService(debugView, workflowHost, null);
            ValidationErrorService = new ValidationErrorService();
            CommandService = new CommandService(debugView);
            CommandService.ShowPropertiesRequested += CommandServiceOnShowPropertiesRequested;

            // These host subscriptions stay for the host's lifetime; when the control swaps view
            // models it nulls the callbacks so the old instance relays nothing.
            _workflowHost.StartingPreview += OnWorkflowStarting;
            _workflowHost.Changed += WorkflowHostOnChanged;
        }

        private void WorkflowHostOnChanged(object sender, EventArgs eventArgs)
        {
            // Changes that arrive before the control assigns a callback are ignored.
            OnModelChanged?.Invoke();
        }

        private void OnWorkflowStarting(object sender, EventArgs args)
        {
            WorkflowStarting?.Invoke();
        }

        #region Properties exposed for UI databinding

        public string WorkflowXml
        {
            get
            {
                return _workflowHost.WorkflowXml;
            }
            set
            {
                // Comparing with the host's current text skips the write and the notification when
                // the same XAML is assigned again, for example a flush with no real edit.
                if (WorkflowXml == value)
                {
                    return;
                }

                _workflowHost.WorkflowXml = value;
                OnPropertyChanged();
            }
        }

        public IEnumerable<IActivityDesignerMetadata> ActivityDesignerMetadata
        {
            get { return _activityDesignerMetadata; }
            set
            {
                // Equals on two sequences compares references unless the type overrides it, so
                // only assigning the same instance again is skipped.
                if (Equals(value, _activityDesignerMetadata))
                {
                    return;
                }
                _activityDesignerMetadata = value;
                OnPropertyChanged();
            }
        }

        #endregion


        public Action WorkflowStarting { get; set; }
        public Action OnModelChanged { get; set; }

        public ValidationErrorService ValidationErrorService { get; }

        public CommandService CommandService { get; }

        public WorkflowTrackingService TrackingService { get; }

        public bool IsPropertiesVisible { get; private set; }
        public bool IsEditable { get; set; }

        // work around for keeping the properties visible in the designer
        private void CommandServiceOnShowPropertiesRequested(object sender, EventArgs eventArgs)
        {
            // Each request toggles the flag, and the change is raised by explicit name because
            // this handler is not the property's setter.
            IsPropertiesVisible = !IsPropertiesVisible;
            OnPropertyChanged("IsPropertiesVisible");
        }
    }
}

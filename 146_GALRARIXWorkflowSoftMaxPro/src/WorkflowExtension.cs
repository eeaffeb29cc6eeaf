/*
 * Attaches workflow support to a SoftMax Pro document when Register runs. Register builds a
 * WorkflowHost from a default RootActivity and wraps it in a DocumentWorkflowView that is added to
 * the document's views. It then registers a running-log persistable, two workflow persistables and
 * an exportable with the document. Host events switch the instrument service lock: Starting locks
 * it, while Paused and Stopped unlock it. Running-log events go to the debug log and, when
 * selected, to the audit trail. Host, DesignerValidationService, Reset and Unregister all go
 * through _docView, so they need Register to have run and Unregister not yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Services;
// using GALRARIX.PluginsFramework; (nothing of it is used, and no part holds such a namespace)
using GALRARIX.Workflow.Args;
using System.Activities;
using System.Windows;
using GALRARIX.Workflow.Presentation;
using GALRARIX.Workflow.Presentation.Activities.RootActivity;
using GALRARIX.Workflow.SoftMaxPro.DocumentView;
using System.Collections;

namespace GALRARIX.Workflow.SoftMaxPro
{
    internal class WorkflowExtension : IWorkflowDocumentExtension
    {
        #region Fields
        /// <summary>
        /// Holds the WorkflowDocumentPersistence built in Register; only IPersistable members are
        /// reachable through this field.
        /// </summary>
        private IPersistable _workflowPersistence;
        private DocumentWorkflowView _docView;
        private ILogger _logger;

        #endregion

        #region IDocumentExtension Members
        public event EventHandler DocumentClosing;

        public string Id { get; set; }
        public IDocumentServices DocumentServices { get; set; }
        #endregion
        
        #region DesignerMetadatas

        public IEnumerable<IActivityDesignerMetadata> DesignerMetadatas { get; set; }
        #endregion

        #region ApplicationServiceProviderProvider
        public IApplicationServiceProvider ApplicationServiceProviderProvider { get; set; }
        #endregion

        #region Register
        public void Register(IDocumentPublic document)
        {
            // _logger is assigned only here, so the host event handlers that call _logger without
            // a null check depend on Register having run first.
            _logger = ApplicationServiceProviderProvider.Log;
            _logger.Debug("[WorkflowExetension] Registered for document.");
             
            // The host starts with a fresh default workflow; a saved workflow reaches it later,
            // when a registered persistable's SetData hands it the shared persistence.
            var host = new WorkflowHost(GetDefaultWorkflow());
  
            // Setup Instrument locking plugin

            host.Starting += WorkflowHostOnStarting;
            host.Stopped += WorkflowHostOnStopped;
            host.Paused += WorkflowHostOnPaused;
            host.ExceptionOccured += WorkflowHost_ExceptionOccured;


            // Register document view

            _docView = new DocumentWorkflowView(host, DesignerMetadatas, ApplicationServiceProviderProvider);
            _docView.Document = document;
            DocumentServices.Views.AddView(_docView);

            // Invokes the callback on every current-view change, whichever view became current;
            // nothing happens if OnWorkflowBecameVisible is unset.
            DocumentServices.Views.CurrentViewChanged += (sender, args) => OnWorkflowBecameVisible?.Invoke();


            // Register persistence
            var persistance = new WorkflowPersistence();
            // This one WorkflowPersistence object is given to the host and to both workflow
            // persistables, so data loaded by either SetData ends up in the same place.
            _docView.Host.SetPersistence(persistance);
            _workflowPersistence = new WorkflowDocumentPersistence(_docView.Host, persistance);

            // start watching activity tracking events 
            var trackingProcessors = new RunningLog.TrackingProcessors.IActivityTrackingProcessor[]
            {
                new RunningLog.TrackingProcessors.DelayTrackingProcessor(), new RunningLog.TrackingProcessors.RootActivityTrackingProcessor(),
                new RunningLog.TrackingProcessors.CycleLoopTrackingProcessor(),
            };
            var workflowLogService = new RunningLog.WorkflowLogService(host, trackingProcessors);
            workflowLogService.NewEvent += RunningLogOnNewEvent;
            WorkflowLogService = workflowLogService;

            var workflowWithoutInstancePersistence = new WorkflowWithoutInstanceDataPersistence(_docView.Host, persistance);
            
            DocumentServices.Persistence?.Register(workflowLogService.Persistence);
            DocumentServices.Persistence?.Register(workflowWithoutInstancePersistence);  // saves the workflow xaml, but not the instance
            // Both workflow persistables are registered, but only this one reports HasInstanceData
            // as true.
            DocumentServices.Persistence?.Register(_workflowPersistence);      // saves the workflow xaml and the instance
            // this is why _workflowPersistence has HasInstanceData = true
            // if the xaml is loaded and HasInstanceData flag is true, *both* workflows run, causing side effects in GxP!!!
            
            // Register export
            DocumentServices.Export?.Register(new Exportable.WorkflowExportable(ApplicationServiceProviderProvider));

            // A null BookmarkObservers is treated as empty; observers assigned after Register are
            // never added to the host.
            foreach (var bookmarkObserver in BookmarkObservers ?? Enumerable.Empty<IBookmarkObserver>())
            {
                host.AddBookmarkObserver(bookmarkObserver);
            }
        }

        // Setup Instrument locking plugin
        private void WorkflowHostOnPaused(object sender, PausedEventArgs pausedEventArgs)
        {
            _logger.Debug("[WorkflowExetension] WorkflowHostOnPaused");
            ApplicationServiceProviderProvider.Instrument.InstrumentServiceLocked = false;
        }

        private void WorkflowHostOnStarting(object sender, StartingEventArgs startingEventArgs)
        {
            _logger.Debug("[WorkflowExetension] WorkflowHostOnStarting");
            ApplicationServiceProviderProvider.Instrument.InstrumentServiceLocked = true;
        }

        private void RunningLogOnNewEvent(object sender, RunningLog.NewEventArgs newEventArgs)
        {
            _logger?.Debug($"[{sender.GetType().FullName}] {newEventArgs.NewEvent}");

            // For example, ActivityName "Read" gives the prefix "Read - " as the first format
            // argument, and an empty or null name gives an empty prefix.
            var activityName = string.IsNullOrEmpty(newEventArgs.NewEvent.ActivityName)
                ? ""
                : $"{newEventArgs.NewEvent.ActivityName} - ";
            var auditMessage = string.Format(Properties.Resources.WorkflowExtension_AudiLogMessageFormat, activityName, newEventArgs.NewEvent.Message);

            // Events without an activity name, and errors or warnings, are audited; ordinary
            // events from named activities only reach the debug log.
            if (string.IsNullOrEmpty(newEventArgs.NewEvent.ActivityName) || newEventArgs.NewEvent.IsError || newEventArgs.NewEvent.IsWarning)
            {
                ApplicationServiceProviderProvider.Audit.Audit(new global::SoftMaxPro.AuditTrail.AuditMessage(_docView.Document, "WorkflowActivity", auditMessage));
            }
        }



        private void WorkflowHost_ExceptionOccured(object sender,
            WorkflowApplicationUnhandledExceptionEventArgs e)
        {
            _logger.Warning($"[WorkflowExetension] terminated with unhandled exception {e.UnhandledException}");
        }
        private void WorkflowHostOnStopped(object sender, StopedEventArgs stopedEventArgs)
        {
            _logger.Debug("[WorkflowExetension] WorkflowHostOnStopped");
            ApplicationServiceProviderProvider.Instrument.InstrumentServiceLocked = false;

            if (stopedEventArgs.TerminationException != null)
            {
                _logger.Warning($"[WorkflowExetension] terminated with warning {stopedEventArgs.TerminationException}");
                // A ValidationException termination is only logged; any other exception also shows
                // the user an error notification with an Ok button.
                if (!(stopedEventArgs.TerminationException is ValidationException))
                {
                    var message =
                        $"Workflow stopped with error.  Error message: {stopedEventArgs.TerminationException.Message}";
                    var notificationParamets = new global::SoftMaxPro.Services.Notification.NotificationParameters("Workflow Error",
                        message, global::SoftMaxPro.Services.Notification.ConfirmationOption.Ok, MessageBoxImage.Error);
                    ApplicationServiceProviderProvider.UserInteractivity.Notify(notificationParamets);
                }
                
            }
        }
        #endregion

        #region Unregister
        public void Unregister()
        {
            // DocumentClosing is raised before the view is disposed, so handlers can still reach
            // Host and the document.
            OnDocumentClosing();
            _logger.Debug($"[WorkflowExetension] Unregister for document {_docView.Document.Name}");
            _docView.Dispose();
            // With _docView null, Host and DesignerValidationService throw NullReferenceException,
            // and a second Unregister throws as well.
            _docView = null;
        }
        #endregion

        public IWorkflowHost Host => _docView.Host;

        public IWorkflowValidationService DesignerValidationService => _docView.Vm.DesignerValidationService;

        public RunningLog.IWorkflowLogService WorkflowLogService { get; private set; }

        public void Reset()
        {
            var serializer = new XamlWorkflowSerialization();
            // Replaces the current workflow with a freshly serialized RootActivity, which raises
            // no document-specific state from the old workflow.
            Host.WorkflowXml = serializer.ConvertBack(GetDefaultWorkflow());
        }

        public IBookmarkObserver[] BookmarkObservers { get; set; }

        public Action OnWorkflowBecameVisible { get; set; }

        /// <summary>
        /// Returns a new RootActivity on each call, so Register and Reset never share an activity
        /// instance.
        /// </summary>
        private Activity GetDefaultWorkflow()
        {
            return new RootActivity();
        }

        protected virtual void OnDocumentClosing()
        {
            DocumentClosing?.Invoke(this, EventArgs.Empty);
        }
    }
}

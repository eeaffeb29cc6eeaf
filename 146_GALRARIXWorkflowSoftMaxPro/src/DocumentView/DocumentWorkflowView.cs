/*
 * Document view that hosts the workflow designer for a document and prepares the workflow host to
 * run against it. When a preview starts, and whenever the document is assigned, it publishes into
 * the host the application services, the document's services, the log and a pause service. A pause
 * from the host cancels the token behind that pause service, so activities holding it can see the
 * request. Zoom operations go through the designer's shared commands and raise ZoomFactorChanged,
 * which a timer also raises every three seconds.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GALRARIX.Workflow.Args;
using GALRARIX.Workflow.Presentation;
using GALRARIX.Workflow.SoftMaxPro.Activities;
using GALRARIX.Workflow.SoftMaxPro.Properties;
using SoftMaxPro;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro.DocumentView
{
    internal class DocumentWorkflowView : IDocumentWorkflowView, IDocumentView, IZoomableView
    {
        internal const string IdValue = "WorkflowView";
        private readonly IApplicationServiceProvider _applicationServiceProvider;
        private readonly PauseRequestService _pauseRequestService;
        private readonly RehostedWorkflowDesignerView _ui;
        /// <summary>
        /// Replaced on every sync, so each run starts with an uncancelled token; the
        /// PauseRequestService instance is kept and only re-pointed at the new token.
        /// </summary>
        private CancellationTokenSource _pauseTokenSource;
        private Timer _zoomTimer;

        public DocumentWorkflowView(IWorkflowHost workflowHost,
            IEnumerable<IActivityDesignerMetadata> designerMetadatas,
            IApplicationServiceProvider applicationServiceProvider)
        {
            _applicationServiceProvider = applicationServiceProvider;
            workflowHost.StartingPreview += HostOnStartingPreview;
            workflowHost.Pausing += WorkflowHostOnPausing;

            Vm = new WorkflowDesignerViewModel(workflowHost, designerMetadatas, applicationServiceProvider);
            Id = IdValue;
            _pauseRequestService = new PauseRequestService();
            _ui = new RehostedWorkflowDesignerView {DataContext = Vm};
            // Created without a due time and started by Change: the first tick comes after 3000
            // ms, then every 3000 ms, on a thread-pool thread rather than the UI thread.
            _zoomTimer = new Timer(OnZoomTimer);
            _zoomTimer.Change(TimeSpan.FromMilliseconds(3000), TimeSpan.FromMilliseconds(3000));
        }

        public WorkflowDesignerViewModel Vm { get; private set; }

        /// <summary>
        /// Stored on the view model rather than here, so the view and its view model share one
        /// host.
        /// </summary>
        public IWorkflowHost Host
        {
            get => Vm.Host;
            private set => Vm.Host = value;
        }

        public bool IsVisible { get; set; }

        public string Description { get; } = Resources.DocumentWorkflowViewDescription;

        public string Name { get; } = Resources.WorkflowName;

        public System.Windows.FrameworkElement UI => _ui;

        public string Id { get; private set; }
        public IDocumentPublic Document
        {
            get => Vm.Document;
            set
            {
                Vm.Document = value;
                // Re-syncs at once, so the host gets the new document's services without waiting
                // for the next preview start.
                SyncHostWithDocumentObjects();
            }
        }

        private void WorkflowHostOnPausing(object sender, PausingEventArgs pausingEventArgs)
        {
            // Cancelling makes PauseRequested true and signals PauseHandle for activities holding
            // the service.
            _pauseTokenSource.Cancel();
        }

        private void HostOnStartingPreview(object sender, EventArgs eventArgs)
        {
            SyncHostWithDocumentObjects();
        }

        private void SyncHostWithDocumentObjects()
        {
            Host.SetRunningService(_applicationServiceProvider);
            Host.SetRunningService(_applicationServiceProvider.GetDocumentServices(Document));
            Host.SetRunningService(_applicationServiceProvider.Log);
            _pauseTokenSource = new CancellationTokenSource();
            _pauseRequestService.SetToken(_pauseTokenSource.Token);
            Host.SetRunningService(_pauseRequestService);
        }

        #region IZoomableView

        public event EventHandler ZoomFactorChanged;

        public void ZoomIn()
        {
            System.Activities.Presentation.View.DesignerView.ZoomInCommand.Execute(null);
            // Raised right after the command so listeners re-read ZoomFactor.
            OnZoomFactorChanged();
        }

        public void ZoomOut()
        {
            System.Activities.Presentation.View.DesignerView.ZoomOutCommand.Execute(null);
            OnZoomFactorChanged();
        }

        public double ZoomFactor => _ui.ZoomFactor;

        /// <summary>
        /// Fixed zoom range: 0.25 (a quarter of full size) up to 4 (four times full size).
        /// </summary>
        public double GetMinimumZoom()
        {
            return 0.25;
        }

        public double GetMaximumZoom()
        {
            return 4;
        }

        //To be sure we're always firing events at a reasonable rate, we're going to send a ZoomFactorChanged status every 3 seconds
        public void ZoomChanged()
        {
            OnZoomFactorChanged();
        }

        private void OnZoomTimer(object state)
        {
            OnZoomFactorChanged();
        }

        protected virtual void OnZoomFactorChanged()
        {
            ZoomFactorChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion
        #region Disposal

        /// <summary>
        /// Releases the zoom timer so it stops raising ZoomFactorChanged.
        /// </summary>
        public void Dispose()
        {
            _zoomTimer?.Dispose();
        }
        #endregion
    }
}

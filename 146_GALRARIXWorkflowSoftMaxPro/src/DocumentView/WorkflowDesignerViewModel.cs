/*
 * View model behind the rehosted designer, holding the workflow host, the document and the
 * designer's ServiceManager. Once both the service manager and the document are known, it
 * publishes into the manager the validation-state service, the application services, the
 * document's services and a pause service. It also follows the document's permission changes,
 * revalidating the workflow and updating IsWorkflowEditable.
 */
using System;
using System.Activities.Presentation;
using System.Activities.Presentation.Validation;
using System.Collections.Generic;
using GALRARIX.Workflow.Presentation;
using GALRARIX.Workflow.Presentation.Activities.RootActivity;
using GALRARIX.Workflow.Presentation.ViewModels;
using GALRARIX.Workflow.SoftMaxPro.Activities;
using SoftMaxPro;
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro.DocumentView
{
    internal class WorkflowDesignerViewModel : ViewModelBase
    {
        private readonly IApplicationServiceProvider _applicationServiceProvider;
        private IDocumentPublic _document;
        private ServiceManager _serviceManager;
        private IWorkflowHost _host;
        private readonly IWorkflowValidationService _designerValidationService;
        private readonly PauseRequestService _pauseService;
        private bool _isWorkflowEditable;

        public WorkflowDesignerViewModel(IWorkflowHost workflowHost, IEnumerable<IActivityDesignerMetadata> designerMetadatas,
            IApplicationServiceProvider applicationServiceProvider)
        {
            // This instance is separate from the one DocumentWorkflowView gives the running host;
            // here it is only published to the designer's service manager.
            _pauseService = new PauseRequestService();
            _applicationServiceProvider = applicationServiceProvider;
            _designerValidationService = new ValidationStateNotificationService();
            DesignerMetadatas = designerMetadatas;
            Host = workflowHost;
        }

        public IWorkflowHost Host
        {
            get => _host;
            set
            {
                // Equal assignments return early, so PropertyChanged fires only on a real change.
                if (_host == value)
                {
                    return;
                }
                _host = value;
                OnPropertyChanged("Host");
            }
        }

        public IWorkflowValidationService DesignerValidationService => _designerValidationService;

        public ServiceManager ServiceManager
        {
            get { return _serviceManager; }
            set
            {
                if (ServiceManager == value)
                {
                    return;
                }
                // Unlike the other setters this one raises no PropertyChanged; it only triggers
                // publishing, which needs the document as well.
                _serviceManager = value;
                SyncDocumentServices();
            }
        }

        public bool IsWorkflowEditable
        {
            get { return _isWorkflowEditable; }
            set
            {
                if (IsWorkflowEditable == value)
                {
                    return;
                }
                _isWorkflowEditable = value;
                OnPropertyChanged("IsWorkflowEditable");
            }
        }

        public IEnumerable<IActivityDesignerMetadata> DesignerMetadatas { get; private set; }

        public IDocumentPublic Document
        {
            get { return _document; }
            set
            {
                if (_document == value)
                {
                    return;
                }
                // The handler moves from the old document to the new one, so permission changes on
                // a replaced document no longer reach this view model; assigning null just
                // unsubscribes.
                if (_document != null)
                {
                    _document.PermissionChanged -= DocumentOnPermissionChanged;
                }
                _document = value;
                if (_document != null)
                {
                    _document.PermissionChanged += DocumentOnPermissionChanged;
                }
                SyncDocumentServices();
            }
        }

        private void DocumentOnPermissionChanged(object sender, EventArgs eventArgs)
        {
            // Revalidation is skipped when there is no service manager or no ValidationService;
            // editability is updated either way.
            ServiceManager?.GetService<ValidationService>()?.ValidateWorkflow();
            IsWorkflowEditable = _document.IsEditReadSectionSettingsAllowed;
        }

        private void SyncDocumentServices()
        {
            // Whichever of ServiceManager and Document is set second triggers the publish, so
            // their assignment order does not matter; if either is null, nothing is published.
            if (ServiceManager != null && Document != null)
            {
                // Published under the interface type, so consumers asking for
                // IWorkflowValidationService get this ValidationStateNotificationService.
                ServiceManager.Publish<IWorkflowValidationService>(_designerValidationService);
                ServiceManager.Publish(_applicationServiceProvider);
                ServiceManager.Publish(_applicationServiceProvider.GetDocumentServices(Document));
                ServiceManager.Publish(_pauseService);
            }
        }
    }
}

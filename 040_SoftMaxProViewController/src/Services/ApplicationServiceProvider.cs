/*
 * Acts as the application-wide service hub: the constructor builds one each of the command, menu,
 * navigation, instrument, print-section and workflow-audit services and exposes them through
 * interface-typed properties, while per-document services are built lazily and cached.
 * GetDocumentServices looks a document up by identity in a table keyed by weak references and
 * drops entries whose documents were collected. On a miss it builds a new DocumentServices and
 * runs every factory added so far through AddDocumentExtensionFactory to attach extensions.
 * Initialize supplies the user and dispatcher later; until it runs, UserInteractivity is null and
 * the instrument service keeps its inline default dispatcher.
 */
using System;
using System.Collections.Generic;
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Services;
using SoftMaxPro.Services.ApplicationMenu;
using SoftMaxPro.Services.AutomationCommand;
using SoftMaxPro.Services.Notification;
using SoftMaxPro.Services.PrintSection;
using SoftMaxPro.Services.WorkflowAudit;

namespace SoftMaxPro.ViewController.Services
{
    internal class ApplicationServiceProvider 
        : ISmpServiceProvider, IApplicationServiceProvider
    {
        /// <summary>
        /// Keys are weak references so the cache does not keep documents alive; WeakReference
        /// compares by reference, so lookups scan all entries instead of hashing the document.
        /// </summary>
        private readonly Dictionary<WeakReference, DocumentServices> _documentToItsServiceLut;
        /// <summary>
        /// Factories run only when a DocumentServices is first built, so one added later never
        /// reaches documents already cached.
        /// </summary>
        private readonly List<IDocumentExtensionFactory> _extensions;

        private readonly AutomationCommandService _command;
        private readonly RibbonMenuService _menu;
        private readonly NavigationService _navigation;
        private readonly InstrumentService _instrument;
        private readonly PrintSectionService _printSection;
        private readonly WorkflowAuditService _workflowAuditService;

        /// <summary>
        /// Null until Initialize is called.
        /// </summary>
        private SmpUserInteractivity _userInteractivity;
        private IDocumentController _documentController;

        public ApplicationServiceProvider(IDocumentController documentController)
        {
            _documentController = documentController;
            _extensions = new List<IDocumentExtensionFactory>();
            _command = new AutomationCommandService();
            _menu = new RibbonMenuService();
            _navigation = new NavigationService(documentController);
            _documentToItsServiceLut = new Dictionary<WeakReference, DocumentServices>();
            _instrument = new InstrumentService(documentController);
            _printSection = new PrintSectionService();
            _workflowAuditService = new WorkflowAuditService();
            Log = new LoggerWrapper(LoggerFactory.Logger);
            Plugins = new SmpPluginService();
        }

        public IAutomationCommandService Command
        {
            get { return _command; }
        }

        public IApplicationMenuService Menu
        {
            get { return _menu; }
        }

        public INavigationService Navigation
        {
            get { return _navigation; }
        }

        public IInstrumentService Instrument
        {
            get { return _instrument; }
        }

        public IPrintSectionService PrintSection
        {
            get { return _printSection; }
        }
        
        public IWorkflowAuditService WorkflowAudit
        {
            get { return _workflowAuditService; }
        }

        public IUserInteractivity UserInteractivity
        {
            get { return _userInteractivity; }
        }

        /// <summary>
        /// Read through the controller on every access, so it follows whatever audit log the
        /// controller holds at that moment.
        /// </summary>
        public SoftMaxPro.AuditTrail.IAudit Audit => _documentController.AuditLog;

        public ILogger Log { get; }
        public IPlugins Plugins { get; }

        public IDocumentServices GetDocumentServices(IDocumentPublic document)
        {
            // Dead keys are gathered and removed after the scan because the dictionary cannot be
            // modified while it is being enumerated; the scan stops at the first match, so only
            // dead entries met before it are pruned on this call.
            var weakReferencesToRemove = new List<WeakReference>();
            var documentServices = LookForAlreadyCreatedDocumentServices(document, weakReferencesToRemove);
            foreach (var weakReference in weakReferencesToRemove)
            {
                _documentToItsServiceLut.Remove(weakReference);
            }
            if (documentServices == null)
            {
                documentServices = new DocumentServices(document);
                AddDocumentService(document, documentServices);
                // Each factory builds one extension for the new services object; RegisterExtension
                // replaces any earlier extension of the same concrete type.
                foreach (var extension in _extensions)
                {
                    var e = extension.Build(documentServices);
                    documentServices.RegisterExtension(e);
                }
            }

            return documentServices;
        }

        public void Initialize(IUser user, IDispatcher dispatcher)
        {
            _userInteractivity = new SmpUserInteractivity(user);
            _instrument.Dispatcher = dispatcher;
        }

        /// <summary>
        /// An entry matches only when its target is still alive, is an IDocument, and is the very
        /// same instance as the argument; null is returned when nothing matches.
        /// </summary>
        private DocumentServices LookForAlreadyCreatedDocumentServices(IDocumentPublic document, List<WeakReference> toBeRemoved)
        {
            foreach (var weakReferenceSevicePair in _documentToItsServiceLut)
            {
                if (weakReferenceSevicePair.Key.IsAlive)
                {
                    var doc = weakReferenceSevicePair.Key.Target as IDocument;
                    var docService = weakReferenceSevicePair.Value;
                    if (doc != null && docService != null && ReferenceEquals(doc, document))
                    {
                        return docService;
                    }
                }
                else
                {
                    toBeRemoved.Add(weakReferenceSevicePair.Key);
                }
            }
            return null;
        }

        private void AddDocumentService(IDocumentPublic document, DocumentServices services)
        {
            // A fresh WeakReference never equals an existing key, so this Add cannot collide with
            // an earlier entry.
            _documentToItsServiceLut.Add(new WeakReference(document), services);
        }

        public void AddDocumentExtensionFactory(IDocumentExtensionFactory extensionFactory)
        {
            _extensions.Add(extensionFactory);
        }
    }
}

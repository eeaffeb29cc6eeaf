/*
 * Base for the workflow ribbon items. It wraps the subclass's OnExecute and OnCanExecute in the
 * command exposed as Execute, and reaches the selected document's workflow extension through the
 * navigation service. Each instance subscribes to navigation selection changes at construction,
 * and subclasses react by overriding the selection handler. The display name and icons raise
 * property change notifications only when the new value differs, so bound ribbon controls refresh
 * only on real changes.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using GALRARIX.Workflow.Presentation.ViewModels;
using GALRARIX.Workflow.SoftMaxPro.DocumentView;
using SoftMaxPro;
using SoftMaxPro.Services;
using SoftMaxPro.Services.ApplicationMenu;

namespace GALRARIX.Workflow.SoftMaxPro.Menu
{
    abstract class WorkflowMenuItemBase : ViewModelBase, IRibbonMenuItem
    {
        private string _displayName;
        private Bitmap _icon;
        private Bitmap _largeIcon;

        protected abstract bool OnCanExecute(object obj);
        protected abstract void OnExecute(object obj);

        public WorkflowMenuItemBase(IApplicationServiceProvider applicationServiceProvider)
        {
            ApplicationServiceProvider = applicationServiceProvider;
            // The provider must be non-null here, because its navigation service is dereferenced
            // straight away.
            ApplicationServiceProvider.Navigation.SelectionChanged += NavigationOnSelectionChanged;
            Execute = new RelayCommand(OnExecute, OnCanExecute);
        }

        /// <summary>
        /// Empty by default; overriding it is how a subclass reacts when the user selects another
        /// document.
        /// </summary>
        protected virtual void NavigationOnSelectionChanged(object sender, System.EventArgs eventArgs)
        {

        }

        /// <summary>
        /// Returns null when nothing is selected or no services are found; otherwise it returns
        /// whatever the services report for the workflow extension type.
        /// </summary>
        protected IWorkflowDocumentExtension GetCurrentWorkflowExtension()
        {
            IDocumentServices currentServices = GetCurrentDocumentServices();

            if (currentServices == null)
            {
                return null;
            }

            return currentServices.GetExtension<IWorkflowDocumentExtension>();
        }

        protected IDocumentServices GetCurrentDocumentServices()
        {
            IDocumentPublic currentDocument = ApplicationServiceProvider.Navigation.SelectedDocument;

            if (currentDocument == null)
            {
                return null;
            }

            return ApplicationServiceProvider.GetDocumentServices(currentDocument);
        }

        protected IDocumentViews GetCurrentDocumentViewsService()
        {
            // Because of the null-conditional, a null result means either no selected document or
            // no services for it.
            return GetCurrentDocumentServices()?.Views;
        }

        public string DisplayName
        {
            get { return _displayName; }
            protected set
            {
                // Equal values return early, so repeated assignments, such as labels set on every
                // enabled check, raise no notification.
                if (DisplayName == value)
                {
                    return;
                }

                _displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }

        protected IApplicationServiceProvider ApplicationServiceProvider { get; }

        public ICommand Execute { get; }
        public Bitmap Icon
        {
            get { return _icon; }
            protected set
            {
                if (Icon == value)
                {
                    return;
                }

                _icon = value;
                OnPropertyChanged("Icon");
            }
        }

        public string ToolTip { get; protected set; }
        public bool PlaceDividerBeforeMe { get; set; }

        public RibbonToolSizing MaximumSize { get; protected set; }
        public RibbonToolSizing MinimumSize { get; protected set; }
        public Bitmap LargeIcon
        {
            get { return _largeIcon; }
            protected set
            {
                if (LargeIcon == value)
                {
                    return;
                }

                _largeIcon = value;
                OnPropertyChanged("LargeIcon");
            }
        }
    }
}

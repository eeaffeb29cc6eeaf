/*
 * Hosts a rehosted Windows Workflow designer and its toolbox in a WPF user control, driven by the
 * WorkflowHost, DesignerMetadatas and IsEditable dependency properties. Nothing is built before
 * the first Loaded event; from then on each new host, or a host change, discards the designer,
 * creates a fresh WorkflowDesigner loaded with the host's XAML, and makes a new WorkflowViewModel
 * the grid's DataContext. Edits go the other way: ModelChanged flushes the designer text into the
 * view model and so into the host, while the _designerChange flag keeps OnModelChanged from
 * rebuilding during that flush.
 */
using System;
using System.Activities.Core.Presentation;
using System.Activities.Presentation;
using System.Activities.Presentation.Metadata;
using System.Activities.Presentation.Model;
using System.Activities.Presentation.PropertyEditing;
using System.Activities.Presentation.Services;
using System.Activities.Presentation.Toolbox;
using System.Activities.Presentation.Validation;
using System.Activities.Presentation.View;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GALRARIX.Workflow.Presentation.Utilities;
using GALRARIX.Workflow.Presentation.ViewModels;



using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;

namespace GALRARIX.Workflow.Presentation
{
    /// <summary>
    /// Interaction logic for WindowsWorkflowDesigner.xaml
    /// </summary>
    [SuppressMessage("ReSharper", "VirtualMemberCallInConstructor")]
    public partial class WindowsWorkflowDesigner : UserControl
    {
        public static readonly DependencyProperty WorkflowBackgroundProperty =
            DependencyProperty.Register("WorkflowBackground", typeof(Brush), typeof(WindowsWorkflowDesigner), new PropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// Assigning a host rebuilds the designer once the control has loaded; assigning null
        /// leaves the current designer and view model in place.
        /// </summary>
        public static readonly DependencyProperty WorkflowHostProperty = DependencyProperty.Register("WorkflowHost", typeof(IWorkflowHost), typeof(WindowsWorkflowDesigner), new PropertyMetadata(null, WorkflowPropertyChangedCallback));
        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable", typeof(bool), typeof(WindowsWorkflowDesigner), new PropertyMetadata(true, OnIsEditableChanged));
        public static readonly DependencyProperty DesignerMetadatasProperty = DependencyProperty.Register("DesignerMetadatas", typeof(IEnumerable<IActivityDesignerMetadata>), typeof(WindowsWorkflowDesigner), new PropertyMetadata(null, OnDesignerMetadatas));
        /// <summary>
        /// Set by AddDesigner to the newest designer's service manager on each rebuild, so bound
        /// consumers can reach its services.
        /// </summary>
        public static readonly DependencyProperty ServiceManagerProperty = DependencyProperty.Register("ServiceManager", typeof(ServiceManager), typeof(WindowsWorkflowDesigner), new PropertyMetadata(null));


        private WorkflowDesigner _designer;
        private WorkflowViewModel _vm;
        /// <summary>
        /// Set once on the first Loaded event; it gates ReloadDesignWithViewModel so no designer is
        /// built before the control is in the visual tree, and it turns later Loaded events into
        /// no-ops.
        /// </summary>
        private bool _isWorkflowLoaded;

        /// <summary>
        /// Runs once per application domain, registering the designers of the built-in workflow
        /// activities before any instance of the control is created.
        /// </summary>
        static WindowsWorkflowDesigner()
        {
            
            // these are extra designer metadata that we use per default
            new DesignerMetadata().Register();
        }

        public WindowsWorkflowDesigner()
        {
            InitializeComponent();
            Loaded += WindowsWorkflowDesigner_Loaded;

            RegisterCustomExpression();
        }

        public Brush WorkflowBackground
        {
            get { return (Brush)GetValue(WorkflowBackgroundProperty); }
            set { SetValue(WorkflowBackgroundProperty, value); }
        }

        private void WindowsWorkflowDesigner_Loaded(object sender, RoutedEventArgs e)
        {
            if (_isWorkflowLoaded)
            {
                return;
            }
            // Metadata set before loading is registered here so custom designers are in place when
            // the XAML is first loaded.
            if (DesignerMetadatas != null)
            {
                RegisterMetadata(DesignerMetadatas);
            }

            // Load the current workflows xml into our designer when we are displayed
            if (_vm != null)
            {
                _designer.Text = _vm.WorkflowXml;
                _designer.Load();
            }


            _isWorkflowLoaded = true;
            // If WorkflowHost is still null this returns at once, and the property callback builds
            // the designer when a host arrives.
            ReloadDesignWithViewModel();
        }

        /// <summary>
        /// IsVisibleChanged fires on hiding as well as showing, and each time the view is reset to
        /// show the model root as its root designer.
        /// </summary>
        private void DesignerViewOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // this will trigger the root workflow activity to be selected when the designer view is opened.
            var m = _designer.Context.Services.GetService<ModelService>();
            var view = _designer.Context.Services.GetService<DesignerView>();
            view.MakeRootDesigner(m.Root);
        }

        public IWorkflowHost WorkflowHost
        {
            get { return (IWorkflowHost)GetValue(WorkflowHostProperty); }
            set { SetValue(WorkflowHostProperty, value); }
        }

        private static void WorkflowPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var newValue = (IWorkflowHost)args.NewValue;
            if (newValue == null)
            {
                return;
            }

            var control = (WindowsWorkflowDesigner)dependencyObject;
            control.ReloadDesignWithViewModel();
        }

        /// <summary>
        /// Updates the tracking service, and the designer view and toolbox of the current designer;
        /// a designer created later takes its enabled state from IsEditable when it is created.
        /// </summary>
        private static void OnIsEditableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // update all the objects so that they are editable or not depending on the flag here
            var ctrl = (WindowsWorkflowDesigner)d;
            var isEditable = (bool)e.NewValue;
            // Either may still be null before the first load.
            if (ctrl._vm != null)
            {
                ctrl._vm.TrackingService.IsEditable = isEditable;
            }
            if (ctrl._designer != null)
            {
                // The designer view and the toolbox are switched together so the toolbox cannot
                // add items to a view that refuses edits.
                ctrl._designer.View.IsEnabled = ctrl.ToolboxControl.IsEnabled = isEditable;
            }


        }

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set
            {
                SetValue(IsEditableProperty, value);
            }
        }

        private static void OnDesignerMetadatas(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (WindowsWorkflowDesigner)d;
            // A null or non-matching value returns early, so clearing the property keeps the
            // earlier registrations and the view model's value.
            var designerMetadatas = e.NewValue as IEnumerable<IActivityDesignerMetadata>;
            if (designerMetadatas == null)
            {
                return;
            }

            if (control._vm != null)
            {
                control._vm.ActivityDesignerMetadata = designerMetadatas;
            }

            // Each change adds another attribute table to the process-wide MetadataStore; earlier
            // tables are not removed.
            RegisterMetadata(designerMetadatas);
        }

        public IEnumerable<IActivityDesignerMetadata> DesignerMetadatas
        {
            get { return (IEnumerable<IActivityDesignerMetadata>)GetValue(DesignerMetadatasProperty); }
            set { SetValue(DesignerMetadatasProperty, value); }
        }

        public ServiceManager ServiceManager
        {
            get { return (ServiceManager)GetValue(ServiceManagerProperty); }
            set { SetValue(ServiceManagerProperty, value); }
        }

        private void RegisterCustomExpression()
        {

        }

        private void ReloadDesignWithViewModel()
        {
            // Both a loaded control and a host are needed, so whichever of the Loaded event and
            // the WorkflowHost callback happens second builds the designer.
            if (!_isWorkflowLoaded || WorkflowHost == null)
            {
                return;
            }

            // AddDesigner replaces the previous designer, then the host's XAML is parsed into the
            // new one.
            AddDesigner();
            _designer.Text = WorkflowHost.WorkflowXml;
            _designer.Load();

            var dispatcher = new DispatcherWrapper(Dispatcher);
            var designerDebugView = new DesignerDebugViewWrapper(_designer, dispatcher);
            designerDebugView.UpdateSourceLocations(new Dictionary<object, System.Activities.Debugger.SourceLocation>());
            if (_vm != null)
            {
                // Clearing the old view model's callbacks stops its host-event relays from
                // reaching this control after it is replaced.
                _vm.WorkflowStarting = null;
                _vm.OnModelChanged = null;
            }
            _vm = new WorkflowViewModel(WorkflowHost, designerDebugView);
            if (DesignerMetadatas != null)
            {
                _vm.ActivityDesignerMetadata = DesignerMetadatas;
            }
            
            _vm.WorkflowStarting = WorkflowStarting;
            _vm.OnModelChanged = OnModelChanged;
            // The toolbox is rebuilt from scratch on every reload.
            RegisterMetadatasForToolBox(DesignerMetadatas);

            MainGrid.DataContext = _vm;
            // Publishing this service lets the designer's background validation report its errors
            // into the view model.
            _designer.Context.Services.Publish<IValidationErrorService>(_vm.ValidationErrorService);

            var designer = _designer.Context.Services.GetService<DesignerView>();
            if (designer != null)
            {
                // The handler is attached to the new designer's view; the previous view goes away
                // with its designer.
                designer.IsVisibleChanged += DesignerViewOnIsVisibleChanged;
                designer.WorkflowShellBarItemVisibility = System.Activities.Presentation.View.ShellBarItemVisibility.None;
                designer.WorkflowShellHeaderItemsVisibility = System.Activities.Presentation.View.ShellHeaderItemsVisibility.None;
            }
        }


        /// <summary>
        /// Falls back to 1, that is 100 percent, while no designer or view exists.
        /// </summary>
        public double ZoomFactor => this?._designer?.Context?.Services?.GetService<DesignerView>()?.ZoomFactor ?? 1d;

        /// <summary>
        /// True only while FlushDesignerWorkflowToModel writes designer text into the view model.
        /// </summary>
        private bool _designerChange;
        private void OnModelChanged()
        {
            // A host change caused by this control's own flush must not rebuild the designer the
            // user is editing.
            if (_designerChange)
            {
                return;
            }
            ReloadDesignWithViewModel();
        }

        private void WorkflowStarting()
        {

        }


        private void AddDesigner()
        {
            // Unhooking and removing the old designer first keeps its edits from writing back
            // after it is replaced.
            if (_designer != null)
            {
                _designer.ModelChanged -= DesignerModelChanged;
                DesignerGrid.Children.Remove(_designer.View);
                MainGrid.Children.Remove(_designer.PropertyInspectorView);
            }

            _designer = new WorkflowDesigner();
            _designer.ModelChanged += DesignerModelChanged;

            UIElement designerView = _designer.View;
            var config = _designer.Context.Services.GetService<DesignerConfigurationService>();
            config.MultipleItemsContextMenuEnabled = true;
            config.PanModeEnabled = true;
            config.RubberBandSelectionEnabled = true;
            config.AnnotationEnabled = false;
            config.AutoSurroundWithSequenceEnabled = false;
            // .NET 4.6.1
            config.TargetFrameworkName = new FrameworkName(".NETFramework", new Version(4, 6, 1));
            config.BackgroundValidationEnabled = true;


            DesignerGrid.Children.Add(designerView);
            ToolboxControl.AssociatedDesigner = _designer;
            // A new designer takes the current IsEditable state here, since OnIsEditableChanged
            // only reaches a designer that already exists.
            designerView.IsEnabled = ToolboxControl.IsEnabled = IsEditable;
            ServiceManager = _designer.Context.Services;
        }

        private void DesignerModelChanged(object sender, EventArgs e)
        {
            FlushDesignerWorkflowToModel();
        }

        private void FlushDesignerWorkflowToModel()
        {
            // Flush serializes the current model into Text; without it Text would hold the XAML
            // from before the edit.
            _designer.Flush();
            // Set inside try/finally so an exception from the host setter cannot leave rebuilds
            // suppressed.
            _designerChange = true;
            try
            {
                _vm.WorkflowXml = _designer.Text;
            }
            finally
            {
                _designerChange = false;
            }

        }

        private void RegisterMetadatasForToolBox(IEnumerable<IActivityDesignerMetadata> metadatas)
        {
            var toolboxViewModel = new ToolboxViewModel(metadatas);
            // Clearing first stops categories from piling up across reloads.
            ToolboxControl.Categories.Clear();
            Array.ForEach(toolboxViewModel.ToolboxContent.ToArray(), category => ToolboxControl.Categories.Add(category));
        }

        private static void RegisterMetadata(IEnumerable<IActivityDesignerMetadata> metadatas)
        {
            // Every activity type gets a ToolboxItemAttribute, a DescriptionAttribute when its
            // description is non-empty, and, when DesignerType is set, a DesignerAttribute with
            // drill-in turned off.
            var builder = new AttributeTableBuilder();
            foreach (var designerMetadata in metadatas)
            {
                var metaAttributes = new List<Attribute>
                {
                    new ToolboxItemAttribute(designerMetadata.ActivityType)
                };
                var description = designerMetadata.Description;
                if (!string.IsNullOrEmpty(description))
                {
                    metaAttributes.Add(new DescriptionAttribute(description));
                }

                var designerType = designerMetadata.DesignerType;
                if (designerType != null)
                {
                    // check if template classes
                    if (designerMetadata.ActivityType.GetInterfaces().Any(type => type == typeof(IActivityTemplateFactory)))
                    {
                        var activityTemplateFactory = (IActivityTemplateFactory)Activator.CreateInstance(designerMetadata.ActivityType);
                        var type = activityTemplateFactory.Create(null).GetType();
                        builder.AddCustomAttributes(type, new DesignerAttribute(designerType));
                        builder.AddCustomAttributes(type, new ActivityDesignerOptionsAttribute { AllowDrillIn = false });
                    }
                    else
                    {
                        metaAttributes.Add(new DesignerAttribute(designerType));
                        metaAttributes.Add(new ActivityDesignerOptionsAttribute { AllowDrillIn = false });
                    }
                }

                builder.AddCustomAttributes(designerMetadata.ActivityType, metaAttributes.ToArray());
            }

            MetadataStore.AddAttributeTable(builder.CreateTable());
        }

        private void ToolboxControl_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking in the toolbox makes the workflow root the designer's selection.
            var m = _designer.Context.Services.GetService<ModelService>();

            // Replacing the Selection item with a list holding only the root drops any earlier
            // selection.
            _designer.Context.Items.SetValue(new Selection(new List<ModelItem> { m.Root }));
        }
    }
}

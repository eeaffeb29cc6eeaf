/*
 * Designer for the root activity. It binds ValidationState in from the model item and writes
 * ChildValidationState back to it. When the model item changes, it gets the validation service and
 * the plan manager from the editing context, reports the current validation state, and exposes the
 * root activity's view model. Later ValidationState changes go to the validation service through
 * the property's change callback.
 */
using System.Activities;
using System.Activities.Presentation.Model;
using System.Activities.Presentation.Validation;
using System.Windows;
using System.Windows.Markup;
using GALRARIX.Workflow.Presentation.Activities.RootActivity;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Validation;


namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Root
{
    /// <summary>
    /// Interaction logic for MaxlineRootActivityDesigner.xaml
    /// </summary>
    public partial class MaxlineRootActivityDesigner
    {
        public static readonly DependencyProperty MaxlineRootActivityViewModelProperty =
            DependencyProperty.Register("MaxlineRootActivityViewModel", typeof(MaxlineSettingsWorkFlowViewModel), typeof(MaxlineRootActivityDesigner), new PropertyMetadata(null));

        public static readonly DependencyProperty MaxlineManagerProperty = DependencyProperty.Register(
            "MaxlineManager", typeof(IMaxlineAcquisitionPlanManager), typeof(MaxlineRootActivityDesigner), new PropertyMetadata(null));

        public static readonly DependencyProperty ValidationStateProperty = DependencyProperty.Register("ValidationState",
            typeof(ValidationState), typeof(MaxlineRootActivityDesigner), new PropertyMetadata(ValidationState.Valid, ValidationStatePropertyChangedCallback));

        public static readonly DependencyProperty ChildValidationStateProperty =
           DependencyProperty.Register("ChildValidationState", typeof(ValidationState), typeof(MaxlineRootActivityDesigner), new PropertyMetadata(ValidationState.Valid));

        /// <summary>
        /// Null until OnModelItemChanged looks it up. The null-conditional calls drop any
        /// validation updates that happen before then.
        /// </summary>
        private IWorkflowValidationService _validationStateNotificationService;

        public MaxlineRootActivityDesigner()
        {
            InitializeComponent();

            // ValidationState flows in from the model item, which triggers the change callback.
            this.SetBinding(ValidationStateProperty, new System.Windows.Data.Binding("ModelItem.ValidationState"));
            // OneWayToSource makes this designer the writer of the model item's
            // ChildValidationState; values only go out, never in.
            this.SetBinding(ChildValidationStateProperty, new System.Windows.Data.Binding("ModelItem.ChildValidationState") { Mode = System.Windows.Data.BindingMode.OneWayToSource });
        }

        /// <summary>
        /// Set the MaxlineRootActivityViewModel MaxlineManager
        /// </summary>
        /// <param name="newItem"></param>
        protected override void OnModelItemChanged(object newItem)
        {
            base.OnModelItemChanged(newItem);

            var serviceManager = ModelItem.GetEditingContext().Services;

            _validationStateNotificationService = ModelItem?.GetEditingContext().Services.GetService<IWorkflowValidationService>();
            MaxlineManager = serviceManager.GetService<IMaxlineAcquisitionPlanManager>();
            // The current state is reported right away, because an earlier change callback may
            // have run while the service was still null.
            _validationStateNotificationService?.UpdateValidation(ValidationState);
            // The view model comes from the activity instance itself, so the designer and the root
            // activity share one object.
            var maxlineRootActivity = ModelItem.GetCurrentValue() as MaxlineRootActivity;
            if (maxlineRootActivity != null)
            {
                MaxlineRootActivityViewModel = maxlineRootActivity.GetViewModel();
            }
        }

        /// <summary>
        /// Gets or sets the MaxlineRootActivityViewModel
        /// </summary>
        public MaxlineSettingsWorkFlowViewModel MaxlineRootActivityViewModel
        {
            get { return (MaxlineSettingsWorkFlowViewModel)GetValue(MaxlineRootActivityViewModelProperty); }
            set { SetValue(MaxlineRootActivityViewModelProperty, value); }
        }

        /// <summary>
        /// Gets or sets the maxline acquisition plan manager
        /// </summary>
        public IMaxlineAcquisitionPlanManager MaxlineManager
        {
            get { return (IMaxlineAcquisitionPlanManager)GetValue(MaxlineManagerProperty); }
            set { SetValue(MaxlineManagerProperty, value); }
        }

        /// <summary>
        /// Provide validation notification for property changed event
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <param name="dependencyPropertyChangedEventArgs"></param>
        private static void ValidationStatePropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var validationItem = dependencyObject as MaxlineRootActivityDesigner;

            if (validationItem != null)
            {
                // Every later state change is forwarded; nothing is sent if the service was not
                // found in the editing context.
                validationItem._validationStateNotificationService?.UpdateValidation(validationItem.ValidationState);
            }
        }

        /// <summary>
        /// Gets or sets the ValidationState value set on the child actites
        /// </summary>
        public ValidationState ValidationState
        {
            get { return (ValidationState)GetValue(ValidationStateProperty); }
            set { SetValue(ValidationStateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the validation state of the child activites
        /// </summary>
        public ValidationState ChildValidationState
        {
            get { return (ValidationState)GetValue(ChildValidationStateProperty); }
            set { SetValue(ChildValidationStateProperty, value); }
        }
    }
}

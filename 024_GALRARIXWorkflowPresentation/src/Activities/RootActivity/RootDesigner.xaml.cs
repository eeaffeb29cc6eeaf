using System.Activities.Presentation.Validation;
using System.Windows;

namespace GALRARIX.Workflow.Presentation.Activities.RootActivity
{
    using System.Activities.Presentation.Model;

    public partial class RootDesigner
    {
        // Using a DependencyProperty as the backing store for ValidationState.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ValidationStateProperty =
            DependencyProperty.Register(
                "ValidationState",
                typeof(ValidationState),
                typeof(RootDesigner),
                new PropertyMetadata(ValidationState.Valid, ValidationStatePropertyChangedCallback));

        /// <summary>
        /// Validation service
        /// </summary>
        private IWorkflowValidationService _validationStateNotificationService;

        /// <summary>
        /// Initializes a new instance of the RootDesigner class.
        /// </summary>
        public RootDesigner()
        {
            InitializeComponent();

            // Follows the model item's validation state so every change reaches the changed-value
            // callback.
            SetBinding(ValidationStateProperty, new System.Windows.Data.Binding("ModelItem.ValidationState"));
        }

        /// <summary>
        /// Model item changed handler.
        /// </summary>
        /// <param name="newItem">
        /// The new item.
        /// </param>
        protected override void OnModelItemChanged(object newItem)
        {
            base.OnModelItemChanged(newItem);

            // Looked up again each time the model item changes; with no model item or no
            // registered service, notifications stop.
            this._validationStateNotificationService = this.ModelItem?.GetEditingContext().Services.GetService<IWorkflowValidationService>();

            // Pushes the current state at once, since the callback fires only on later changes.
            this._validationStateNotificationService?.UpdateValidation(this.ValidationState);
        }

        /// <summary>
        /// Value changed handler
        /// </summary>
        /// <param name="dependencyObject">
        /// Dependency object.
        /// </param>
        /// <param name="dependencyPropertyChangedEventArgs">
        /// Arguments
        /// </param>
        private static void ValidationStatePropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var rootDesigner = dependencyObject as RootDesigner;
            // The callback is static and shared, so it acts only on designer instances.
            if (rootDesigner != null)
            {
                // Does nothing until a service has been found in OnModelItemChanged.
                rootDesigner._validationStateNotificationService?.UpdateValidation(rootDesigner.ValidationState);
            }
        }

        /// <summary>
        /// Gets or sets the state of the validation.
        /// </summary>
        /// <value>
        /// The state of the validation.
        /// </value>
        public ValidationState ValidationState
        {
            get
            {
                return (ValidationState)this.GetValue(ValidationStateProperty);
            }

            set
            {
                this.SetValue(ValidationStateProperty, value);
            }
        }
    }
}

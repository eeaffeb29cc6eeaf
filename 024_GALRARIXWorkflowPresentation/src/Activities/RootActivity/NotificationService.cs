using System;
using System.Activities.Presentation.Validation;
using System.ComponentModel.Design;
using System.Windows.Input;

namespace GALRARIX.Workflow.Presentation.Activities.RootActivity
{
    /// <summary>
    /// Represents workflow validation service.
    /// </summary>
    public interface IWorkflowValidationService
    {
        /// <summary>
        /// Event thatis be raised when validation state has been changed.
        /// </summary>
        event EventHandler<ValidationState> ValidationChanged;

        /// <summary>
        /// True if current workflow is valid, false otherwise.
        /// </summary>
        bool IsWorkFlowValid { get; }

        /// <summary>
        /// Updates validation state.
        /// </summary>
        /// <param name="validationState">
        /// Validation state.
        /// </param>
        void UpdateValidation(ValidationState validationState);
    }

    /// <summary>
    /// Validation service.
    /// </summary>
    public class ValidationStateNotificationService : IWorkflowValidationService
    {
        #region Fields

        /// <summary>
        /// Backing field for IsWorkFlowValid property.
        /// </summary>
        private bool _isWorkflowValid;

        #endregion

        #region .Ctor

        /// <summary>
        /// Initializes a new instance of the ValidationStateNotificationService class.
        /// </summary>
        public ValidationStateNotificationService()
        {
            // A new service reports the workflow as valid until the first update arrives.
            _isWorkflowValid = true;
        }

        #endregion

        #region Implementation of IWorkflowValidationService

        /// <summary>
        /// Event that is raised when validation state has been changed.
        /// </summary>
        public event EventHandler<ValidationState> ValidationChanged = (sender, e) => { };

        /// <summary>
        /// True of current workflow state is valid, false otherwise.
        /// </summary>
        public bool IsWorkFlowValid
        {
            get
            {
                return _isWorkflowValid;
            }
        }

        /// <summary>
        /// Updates state of app workflow.
        /// </summary>
        /// <param name="validationState">
        /// Validation state.
        /// </param>
        public void UpdateValidation(ValidationState validationState)
        {
            // Any state other than Valid, warnings included, marks the workflow as invalid.
            _isWorkflowValid = validationState == ValidationState.Valid;
            // Makes WPF query CanExecute again, so commands that depend on validity refresh.
            CommandManager.InvalidateRequerySuggested();
            // Raised on every update, even when the state has not changed.
            ValidationChanged(this, validationState);
        }

        #endregion
    }
}

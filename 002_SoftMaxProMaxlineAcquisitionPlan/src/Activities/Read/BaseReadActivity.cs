/*
 * Base for read-mode activities, which must sit inside the root activity's read loop. Assigning a
 * read mode builds a ReadStep from the mode's element and renames the activity. The read type
 * starts null and is chosen later. Validation first applies placement and selection rules, then
 * the child validation state that the designer writes back. Insertion attaches the chosen read
 * type to the step and hands the step to the settings pane. Execute does nothing, so the activity
 * only carries settings.
 */
using System;
using System.Activities;
using System.Activities.Presentation.Validation;
using System.Activities.Validation;
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadType;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Root;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Validation;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Properties;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Read
{
    public abstract class BaseReadActivity: MaxlineActivityWithChild , IMaxlineSettingsActivity
    {
        private readonly ReadModeElementFactory _readModeElementFactory = new ReadModeElementFactory();
        private readonly ReadTypeElementFactory _readTypeElementFactory = new ReadTypeElementFactory();

        /// <summary>
        /// Backing field for ReadModeArg; null means no mode has been assigned.
        /// </summary>
        private ReadMode? _readModeArg;

        /// <summary>
        /// Replaced with a fresh ReadStep on every non-null mode assignment. It stays null until
        /// the first such assignment.
        /// </summary>
        public AcquisitionPlanElements.ReadMode.ReadStep ReadActivityStep { get; private set; }

        public ReadMode? ReadModeArg
        {
            get
            {
                return _readModeArg;
            }

            set
            {
                _readModeArg = value;
                // Assigning null keeps the previous step and display name unchanged.
                if (_readModeArg != null)
                {
                    ReadActivityStep =
                        new AcquisitionPlanElements.ReadMode.ReadStep(
                            _readModeElementFactory.CreateReadModeElement(_readModeArg.Value));
                    DisplayName = _readModeArg.Value.ToString();
                }
            }
        }

        /// <summary>
        /// Null means no read type has been chosen yet, and validation then fails with the
        /// read-type-not-selected tooltip.
        /// </summary>
        public ReadType? ReadTypeArg { get; set; }
        public string ActivityDescription
        {
            get { return Resources.ReadActivityDescription_Text; }
        }

        protected BaseReadActivity()
        {
            // Registers the same designer-time constraint pattern as the calibration activity,
            // calling back into ValidateActivity.
            var constraint = ValidateActivityInWorkFlow.CreateMaxlineActivtyConstraint(ValidateActivity);
            Constraints.Add(constraint);
        }

        public ValidationResult ValidateActivity(IEnumerable<Activity> workflow)
        {
            var maxlineRootActivity = workflow.SingleOrDefault(act => act.GetType() == typeof(MaxlineRootActivity)) as MaxlineRootActivity;
            return ValidateActivity(maxlineRootActivity);
        }

        public void ApplyInsertSettingsActivity(MaxlineRootActivity maxlineRootActivity, IMaxlineAcquisitionPlanManager manager)
        {

            // Only the basic rules gate insertion; the child validation state does not, so a step
            // whose child settings show errors is still inserted.
            if (ValidateForBasicReadActivityRules(maxlineRootActivity) != ValidationResult.ValidResult )
            {
                return;
            }

            IReadTypeElement readTypeElement = null;

            if (ReadModeArg != null)
            {
                _readModeElementFactory.CreateReadModeElement(ReadModeArg.Value);
            }

            if (ReadTypeArg != null)
            {
                // Basic validation guarantees ReadTypeArg is non-null here, so the element is
                // always requested from the factory.
                readTypeElement = _readTypeElementFactory.CreateReadTypeElement(ReadTypeArg.Value);
            }

            if (readTypeElement != null)
            {
                // The read type is set on the step before ApplyInsert, so the pane receives a step
                // that already carries its type.
                ReadActivityStep.SetReadType(readTypeElement);
                var paneViewModel = manager.GetPaneViewModel();
                ReadActivityStep.ApplyInsert(paneViewModel);
            }
        }

        public void ApplyRemoveActiity(IMaxlineAcquisitionPlanManager manager)
        {
            var paneViewModel = manager.GetPaneViewModel();
            // Null-conditional because ReadActivityStep is null until a read mode has been
            // assigned.
            ReadActivityStep?.ApplyRemove(paneViewModel);
        }

        /// <summary>
        /// Placement and selection errors take precedence. The child state is consulted only once
        /// those pass, so the user sees the more basic problem first.
        /// </summary>
        public ValidationResult ValidateActivity(MaxlineRootActivity maxlineRootActivity)
        {
            var result = ValidateForBasicReadActivityRules(maxlineRootActivity);
            if (result != ValidationResult.ValidResult)
            {
                return result;
            }
            else if (ChildValidationState != ValidationState.Valid)
            {
                // ChildValidationState is written by the designer through a one-way-to-source
                // binding whenever the settings pane reports an error change.
                return new ValidationResult(false, GALRARIX.Workflow.Presentation.Properties.Resources.WF4StandardErrorMessageReplacementText);
            }

            return ValidationResult.ValidResult;
        }

        /// <summary>
        /// Checks, in order: the root exists, the activity is absent from the before-loop and
        /// after-loop lists, and it is present in the read loop. Then no second read activity
        /// exists, and a read type is chosen.
        /// </summary>
        private ValidationResult ValidateForBasicReadActivityRules(MaxlineRootActivity maxlineRootActivity)
        {
            if (maxlineRootActivity == null)
            {
                return new ValidationResult(false, "No Root Activity found");
            }

            if (maxlineRootActivity.ActivitiesBeforeReadLoop.Contains(this))
            {
                return new ValidationResult(false, Resources.ReadActivityInvalid_Tooltip);
            }

            if (maxlineRootActivity.ActivitiesAfterReadLoop.Contains(this))
            {
                return new ValidationResult(false, Resources.ReadActivityInvalid_Tooltip);
            }

            if (!maxlineRootActivity.ActivitiesInReadLoop.Contains(this))
            {
                return new ValidationResult(false, Resources.ReadActivityInvalid_Tooltip);
            }


            //No more than one read activity
            if (maxlineRootActivity.ActivitiesInReadLoop.Count(activity => activity is BaseReadActivity) > 1)
            {
                // The count includes this activity and uses "is", so any subclass counts. A TRF
                // read beside a polarization read gives 2 and marks both invalid.
                return new ValidationResult(false, Resources.MultipleReadActivityNotPossible_Tooltip);
            }

            if (ReadTypeArg == null)
            {
                return new ValidationResult(false, Resources.ReadTypeNotSelected_Tooltip);
            }

            return ValidationResult.ValidResult;
        }

        /// <summary>
        /// Intentionally empty: running the workflow performs no action for this activity.
        /// </summary>
        protected override void Execute(NativeActivityContext context)
        {
        }
    }
}

/*
 * Represents a plate-shake step in the Maxline workflow. The constructor attaches a constraint
 * that hands the workflow tree to ValidateActivity. That method finds the MaxlineRootActivity and
 * checks where this shake sits: after, inside, or before the read loop. Passing placement also
 * sets the step's shake mode (BetweenRead or BeforeRead), so validation has a side effect on the
 * step. Placement rules are checked first. After them come the settings-editor errors, which
 * ShakeDesigner pushes into ChildValidationState and ChildValidationMessage.
 * ApplyInsertSettingsActivity applies the step to the settings pane only when validation passes.
 */
using System;
using System.Activities;
using System.Activities.Presentation.Validation;
using System.Activities.Validation;
using System.Collections.Generic;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Read;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Root;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Validation;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Properties;
using SoftMaxPro.MaxlineAcquisitionPlanManager.View;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsViewController;
using System.Linq;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Calibrate;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Shake
{
    public class ShakeActivity : MaxlineActivityWithChild, IMaxlineSettingsActivity
    {
        public ShakeActivity()
        {
            // The constraint calls the IEnumerable overload below with the activities of the whole
            // workflow tree.
            Constraint validationTree = ValidateActivityInWorkFlow.CreateMaxlineActivtyConstraint(ValidateActivity);

            Constraints.Add(validationTree);

            // For dynamic display of properties, create the shake plate element and its step.
            var shakePlateElement = new ShakePlateElement();
            // Created once; the get-only property keeps this step, and the shake mode set during
            // validation, for the activity's lifetime.
            ShakePlateStep = new ShakePlateStep(shakePlateElement);
            DisplayName = shakePlateElement.DisplayName;
        }

        public ShakePlateStep ShakePlateStep { get; }

        public ValidationResult ValidateActivity(IEnumerable<Activity> workflow)
        {
            //need to start validate at the root before we can start to validate the activity.
            MaxlineRootActivity rootActivity = workflow.SingleOrDefault(act => act.GetType() == typeof(MaxlineRootActivity)) as MaxlineRootActivity;

            // The root is matched by exact type, so a subclass of MaxlineRootActivity is not
            // found. With no root, the overload returns an invalid result.
            return ValidateActivity(rootActivity);
        }

        public ValidationResult ValidateActivity(MaxlineRootActivity maxlineRootActivity)
        {
            if (maxlineRootActivity == null)
            {
                return new ValidationResult(false, "No Root Activity found");
            }

            // A shake anywhere after the read loop is always rejected.
            if (maxlineRootActivity.ActivitiesAfterReadLoop.Contains(this))
            {
                return new ValidationResult(false, Resources.ShakeInValid_Tooltip);
            }

            if (maxlineRootActivity.ActivitiesInReadLoop.Contains(this))
            {
                var indexOfShakeActivity = maxlineRootActivity.ActivitiesInReadLoop.IndexOf(this);

                // The indexed Where keeps only BaseReadActivity subclasses positioned after this
                // shake, and any of them in Fluorescence mode makes it invalid. For example,
                // [Shake, FluorRead] fails because 0 < 1, while [FluorRead, Shake] passes.
                if (maxlineRootActivity.ActivitiesInReadLoop.Where((activity, indexOfReadActivity) => activity.GetType().IsSubclassOf(typeof(BaseReadActivity)) && indexOfShakeActivity < indexOfReadActivity)
                    .OfType<BaseReadActivity>()
                    .Any(readActivity => readActivity.ReadModeArg.HasValue && readActivity.ReadModeArg.Value == ReadMode.Fluorescence))
                {
                    return new ValidationResult(false, Resources.ShakeBeforeReadInValid_Tooltip);
                }

                //No more than one shake activity is allowed in the read loop.
                var shakeCountInReadLoop = maxlineRootActivity.ActivitiesInReadLoop.Count(activity => activity.GetType() == typeof(ShakeActivity));
                // The count matches by exact type and includes this activity, so any value above 1
                // means another shake is in the loop.
                if (shakeCountInReadLoop > 1)
                {
                    return new ValidationResult(false, Resources.MultipleShakeNotValid_Tooltip);
                }

                // Mode is set only after both read-loop rules have passed.
                ShakePlateStep.SetShakeMode(ShakeMode.BetweenRead);
            }

            if (maxlineRootActivity.ActivitiesBeforeReadLoop.Contains(this))
            {
                var indexOfShakeActivity = maxlineRootActivity.ActivitiesBeforeReadLoop.IndexOf(this);

                // Before the loop, the shake must come before every other shake or calibrate. For
                // example, [Calibrate, Shake] fails, and in [Shake, Shake] only the second fails.
                if (maxlineRootActivity.ActivitiesBeforeReadLoop.Where((activity, indexOfActivity) => (activity.GetType() == typeof(ShakeActivity) || activity.GetType() == typeof(CalibrateActivity)) && indexOfActivity < indexOfShakeActivity)
                        .Any())
                {
                    return new ValidationResult(false, Resources.ShakeInValid_Tooltip);
                }

                ShakePlateStep.SetShakeMode(ShakeMode.BeforeRead);
            }

            // Reached only when placement is acceptable, so placement messages take precedence
            // over settings-editor errors.
            if (ChildValidationState != ValidationState.Valid)
            {
                return new ValidationResult(false, ChildValidationMessage);
            }

            return ValidationResult.ValidResult;
        }

        public void ApplyInsertSettingsActivity(MaxlineRootActivity maxlineRootActivity, IMaxlineAcquisitionPlanManager manager)
        {
            //Verify that the Activity is a valid activity before applying.

            if (ValidateActivity(maxlineRootActivity) != ValidationResult.ValidResult)
            {
                return;
            }

            // Reached only when validation returned ValidationResult.ValidResult itself; every
            // failure path builds a new result. That call also refreshed the shake mode from the
            // current position before ApplyInsert runs.
            IMaxlineSettingsEditorViewModel paneViewModel = manager.GetPaneViewModel();
            ShakePlateStep.ApplyInsert(paneViewModel);
        }

        public void ApplyRemoveActiity(IMaxlineAcquisitionPlanManager manager)
        {
            var paneViewModel = manager.GetPaneViewModel();
            ShakePlateStep?.ApplyRemove(paneViewModel);
        }

        public string ActivityDescription => Resources.ShakeActivityDescription_Text;

        private static bool IsOrHasChildOfType(Activity activity, Activity validatingActivity)
        {
            // Recursive: true if any descendant found by WorkflowInspectionServices qualifies, or
            // if this activity has the same type as validatingActivity but is a different
            // instance.
            return WorkflowInspectionServices.GetActivities(activity).Any(obj => IsOrHasChildOfType(obj, validatingActivity)) ||
                   (activity.GetType() == validatingActivity.GetType() && activity != validatingActivity);
        }

        protected override void Execute(NativeActivityContext context)
        {
        }
    }
}

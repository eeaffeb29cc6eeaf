/*
 * Represents a calibration step in a workflow, and it is valid only in the root activity's
 * before-read-loop section. The constructor registers a workflow constraint that runs the
 * placement checks, wraps a new CalibrateElement in a CalibrateStep, and takes the element's
 * display name. ApplyInsertSettingsActivity pushes that step into the settings pane only when
 * validation passes. ApplyRemoveActiity pulls the same step back out. Validation finds the single
 * MaxlineRootActivity in the workflow, then checks which section holds this activity and how many
 * calibrations that section contains.
 */
using System;
using System.Activities;
using System.Activities.Validation;
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Root;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Validation;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Properties;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Calibrate
{
    public class CalibrateActivity : Activity, IMaxlineSettingsActivity
    {
        private readonly CalibrateStep _calibrateStep;

        public CalibrateActivity()
        {
            // The constraint makes the workflow designer rerun ValidateActivity as the workflow
            // changes, so misplaced calibrations are flagged while editing.
            var constraint = ValidateActivityInWorkFlow.CreateMaxlineActivtyConstraint(ValidateActivity);

            Constraints.Add(constraint);
            var calibrateElement = new CalibrateElement();
            // One step is created per activity and kept for its lifetime, so insert and remove
            // always act on the same step instance in the pane.
            _calibrateStep = new CalibrateStep(calibrateElement);
            DisplayName = calibrateElement.DisplayName;
        }

        public ValidationResult ValidateActivity(IEnumerable<Activity> workflow)
        {
            // Matching uses the exact type, so a subclass of MaxlineRootActivity is not found.
            // SingleOrDefault throws if two roots match, and gives null when none does; the other
            // overload reports null as invalid.
            var maxlineRootActivity = workflow.SingleOrDefault(act => act.GetType() == typeof(MaxlineRootActivity)) as MaxlineRootActivity;
            return ValidateActivity(maxlineRootActivity);
        }

        public void ApplyInsertSettingsActivity(MaxlineRootActivity maxlineRootActivity, IMaxlineAcquisitionPlanManager manager)
        {

            // Any validation failure leaves the settings pane untouched.
            if (ValidateActivity(maxlineRootActivity) != ValidationResult.ValidResult)
            {
                return;
            }

            var paneViewModel = manager.GetPaneViewModel();

            _calibrateStep.ApplyInsert(paneViewModel);
        }

        public void ApplyRemoveActiity(IMaxlineAcquisitionPlanManager manager)
        {
            var paneViewModel = manager.GetPaneViewModel();
            _calibrateStep?.ApplyRemove(paneViewModel);
        }

        /// <summary>
        /// The checks run in order and stop at the first failure: a missing root, placed in the
        /// loop, placed after the loop, or absent from the before-loop list. All three placement
        /// failures share one tooltip.
        /// </summary>
        public ValidationResult ValidateActivity(MaxlineRootActivity maxlineRootActivity)
        {
            if (maxlineRootActivity == null)
            {
                return new ValidationResult(false, "No Root Activity found");
            }

            if (maxlineRootActivity.ActivitiesInReadLoop.Contains(this))
            {
                return new ValidationResult(false, Resources.CalibrateActivityInvalid_Tooltip);
            }

            if (maxlineRootActivity.ActivitiesAfterReadLoop.Contains(this))
            {
                return new ValidationResult(false, Resources.CalibrateActivityInvalid_Tooltip);
            }

            if (!maxlineRootActivity.ActivitiesBeforeReadLoop.Contains(this))
            {
                return new ValidationResult(false, Resources.CalibrateActivityInvalid_Tooltip);
            }


            // No more than one Calibrate activity before the read loop

            if (maxlineRootActivity.ActivitiesBeforeReadLoop.Count(activity => activity.GetType() == typeof(CalibrateActivity)) > 1)
            {
                // The count includes this activity, so two calibrations before the loop give a
                // count of 2 and mark both invalid. Only the exact CalibrateActivity type is
                // counted.
                return new ValidationResult(false, Resources.MultipleCalibrateNotValid_Tooltip);
            }

            return ValidationResult.ValidResult;
            
        }

        public string ActivityDescription => Resources.CalibrateActivityDescription_Text;
    }
}

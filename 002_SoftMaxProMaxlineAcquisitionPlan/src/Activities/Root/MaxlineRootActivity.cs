/*
 * Holds the root of a Maxline acquisition workflow as three ordered child lists: before the read
 * loop, inside it, and after it. The runtime sees these lists as one child collection. Validation
 * comes from a constraint added in the constructor, which calls ValidateActivity. That check needs
 * exactly one BaseReadActivity inside the loop, a valid ChildValidationState, valid settings
 * children in the in-loop and before-loop lists, and a valid view model.
 * ApplyInsertSettingsActivity pushes settings in a fixed order: the read activity, then the other
 * in-loop settings activities, then the before-loop ones, and last the shared view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Activities;
using System.Activities.Validation;
using System.Activities.Presentation.Validation;
using GALRARIX.Workflow.SoftMaxPro;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Validation;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Read;
using Resources = SoftMaxPro.MaxlineAcquisitionPlanManager.Properties.Resources;
using WorkflowResources = GALRARIX.Workflow.Presentation.Properties.Resources;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Root
{
    /// <summary>
    /// Container to keep all loops <br />
    ///     Allows child activities from container only
    /// </summary>
    public class MaxlineRootActivity : MaxlineActivityWithChild, IMaxlineSettingsActivity
    {
        /// <summary>
        /// These three lists are created on first read by their property getters, so they stay null
        /// until a getter or CacheMetadata touches them.
        /// </summary>
        private Collection<Activity> _activitiesBeforeReadLoop;
        private Collection<Activity> _activitiesInReadLoop;
        private Collection<Activity> _activitiesAfterReadLoop;

        /// <summary>
        /// Created once per root instance and never replaced. GetViewModel hands out this same
        /// object, and it is also checked by ValidateActivity and updated by
        /// ApplyInsertSettingsActivity.
        /// </summary>
        private readonly MaxlineSettingsWorkFlowViewModel _viewModel;

        public MaxlineRootActivity()
        {
            // The constraint wraps ValidateMaxlineAcquisitionActivity, so workflow validation
            // reports the root's own ValidateActivity result.
            var constraint = ValidateActivityInWorkFlow.CreateMaxlineActivtyConstraint(ValidateMaxlineAcquisitionActivity);
            Constraints.Add(constraint);
            _viewModel = new MaxlineSettingsWorkFlowViewModel();
        }

        private ValidationResult ValidateMaxlineAcquisitionActivity(IEnumerable<Activity> workflow)
        {
            // The workflow argument is ignored; only this root instance is validated.
            return ValidateActivity(this);

        }

        protected override void Execute(NativeActivityContext context)
        {

        }

        protected override void CacheMetadata(NativeActivityMetadata metadata)
        {
            // The children are reported in the order before, in, after. The list passed here is a
            // new copy, so changes to the three collections are seen only when metadata is cached
            // again.
            metadata.SetChildrenCollection(new Collection<Activity>(ActivitiesBeforeReadLoop.Concat(ActivitiesInReadLoop.Concat(ActivitiesAfterReadLoop)).ToList()));
        }

        /// <summary>
        /// Collection of activities executed before the read loop
        /// </summary>
        public Collection<Activity> ActivitiesBeforeReadLoop
        {
            get
            {
                if (_activitiesBeforeReadLoop == null)
                {
                    // The callback throws ArgumentNullException for a null item, which keeps null
                    // children out of this list; the other two lists use the same rule.
                    _activitiesBeforeReadLoop = new ValidatingCollection<Activity>
                    {
                        OnAddValidationCallback = item =>
                        {
                            if (item == null)
                            {
                                throw new ArgumentNullException("item");
                            }
                        }
                    };
                }

                return _activitiesBeforeReadLoop;
            }
        }

        /// <summary>
        /// Collection of activities executed in the read loop
        /// </summary>
        public Collection<Activity> ActivitiesInReadLoop
        {
            get
            {
                if (_activitiesInReadLoop == null)
                {
                    _activitiesInReadLoop = new ValidatingCollection<Activity>
                    {
                        OnAddValidationCallback = item =>
                        {
                            if (item == null)
                            {
                                throw new ArgumentNullException("item");
                            }
                        }
                    };
                }

                return _activitiesInReadLoop;
            }
        }

        /// <summary>
        /// Collection of activities executed after the read loop
        /// </summary>
        public Collection<Activity> ActivitiesAfterReadLoop
        {
            get
            {
                if (_activitiesAfterReadLoop == null)
                {
                    _activitiesAfterReadLoop = new ValidatingCollection<Activity>
                    {
                        OnAddValidationCallback = item =>
                        {
                            if (item == null)
                            {
                                throw new ArgumentNullException("item");
                            }
                        }
                    };
                }

                return _activitiesAfterReadLoop;
            }
        }

        /// <summary>
        /// Get the chid activities view models for displaying on ui.
        /// </summary>
        /// <returns>MaxlineSettingsWorkFlowViewModel</returns>
        public MaxlineSettingsWorkFlowViewModel GetViewModel()
        {
            return _viewModel;
        }

        public void ApplyInsertSettingsActivity(MaxlineRootActivity maxlineRootActivity, IMaxlineAcquisitionPlanManager manager)
        {
            // The early return needs both parts to fail. For example, with one read activity and
            // some other invalid child, the first test fails but the read count passes, so
            // settings are still applied.
            if (ValidateActivity(this) != ValidationResult.ValidResult && !ReadActivitiesPassedBasicValidation())
            {
                return;
            }

            foreach (var readActivity in ActivitiesInReadLoop.OfType<BaseReadActivity>())
            {
                // Read activities are applied first, before any other child sees the manager.
                readActivity.ApplyInsertSettingsActivity(maxlineRootActivity, manager);
            }

            //Activities without read activity.
            foreach (var maxlineActivity in ActivitiesInReadLoop.OfType<IMaxlineSettingsActivity>().Except(ActivitiesInReadLoop.OfType<BaseReadActivity>()))
            {
                // Except removes the read activities already handled above, so each settings
                // activity in the loop is applied once.
                maxlineActivity.ApplyInsertSettingsActivity(maxlineRootActivity, manager);
            }

            foreach (var maxlineActivity in ActivitiesBeforeReadLoop.OfType<IMaxlineSettingsActivity>())
            {
                // Before-loop activities run after the loop activities; the after-loop list is not
                // visited here.
                maxlineActivity.ApplyInsertSettingsActivity(maxlineRootActivity, manager);
            }

            // The view model is updated last, after every child has applied its settings.
            _viewModel.ApplyInsertSettingsActivity(manager);
        }

        public void ApplyRemoveActiity(IMaxlineAcquisitionPlanManager manager)
        {

        }

        public ValidationResult ValidateActivity(MaxlineRootActivity maxlineRootActivity)
        {
            // The count covers only the in-loop list. With 0 read activities this returns
            // NoReadActivity; with 2 it returns MultipleReadActivityNotPossible. The checks below
            // run only when the count is exactly 1.
            var numberOfReadActivities = ActivitiesInReadLoop.Count(activity => activity is BaseReadActivity);
            if (numberOfReadActivities == 0)
            {
                return new ValidationResult(false, Resources.NoReadActivity_Tooltip);
            }
            if (numberOfReadActivities > 1)
            {
                return new ValidationResult(false, Resources.MultipleReadActivityNotPossible_Tooltip);
            }
            // A failed child state from the designer gives the generic message before any
            // per-child check runs.
            if (ChildValidationState != ValidationState.Valid)
            {
                return new ValidationResult(false, WorkflowResources.WF4StandardErrorMessageReplacementText);
            }
            // Any stops at the first invalid child. The read activity is included here too if it
            // implements IMaxlineSettingsActivity.
            if (ActivitiesInReadLoop.OfType<IMaxlineSettingsActivity>()
                .Any(maxlineActivity => !maxlineActivity.ValidateActivity(this).IsValid))
            {
                return new ValidationResult(false, WorkflowResources.WF4StandardErrorMessageReplacementText);
            }
            if (ActivitiesBeforeReadLoop.OfType<IMaxlineSettingsActivity>()
                .Any(maxlineActivity => !maxlineActivity.ValidateActivity(this).IsValid))
            {
                return new ValidationResult(false, WorkflowResources.WF4StandardErrorMessageReplacementText);
            }
            // The shared view model is checked last, so its failure shows only when every child
            // check above passed.
            if (_viewModel.ValidateChildActivities() != ValidationState.Valid)
            {
                return new ValidationResult(false, WorkflowResources.WF4StandardErrorMessageReplacementText);
            }

            return ValidationResult.ValidResult;
        }

        public string ActivityDescription { get { return Resources.MaxlineSettingsRootActivityDescription_Text; } }

        public bool ReadActivitiesPassedBasicValidation()
        {
            // This is the same count rule as the first two checks of ValidateActivity: true only
            // when exactly one read activity is in the loop.
            var numberOfReadActivities = ActivitiesInReadLoop.Count(activity => activity is BaseReadActivity);
            if (numberOfReadActivities == 0 || numberOfReadActivities > 1)
            {
                return false;
            }

            return true;
        }
    }
}

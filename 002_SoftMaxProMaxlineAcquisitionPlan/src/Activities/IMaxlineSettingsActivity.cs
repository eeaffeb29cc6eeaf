/*
 * A settings activity that is applied against the root activity and manager, removed through the
 * manager, validated, and described by text.
 */
using System;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Root;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities
{
    public interface IMaxlineSettingsActivity
    {
        void ApplyInsertSettingsActivity(MaxlineRootActivity maxlineRootActivity, IMaxlineAcquisitionPlanManager manager);

        void ApplyRemoveActiity(IMaxlineAcquisitionPlanManager manager);

        ValidationResult ValidateActivity(MaxlineRootActivity maxlineRootActivity);

        String ActivityDescription { get; }
    }
}

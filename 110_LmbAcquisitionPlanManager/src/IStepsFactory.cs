/*
 * Creates lists of acquisition plan steps, either with no input or from a sequence of creation
 * arguments, and exposes the settings pane wrapper.
 */
using System.Collections.Generic;
using AcquisitionPlanLib;

namespace LmbAcquisitionPlanManager
{
    public interface IStepsFactory
    {
        ISettingsPaneViewModelWrapper SettingsPaneViewModel { get; }

        IList<IAcquisitionPlanStep> CreateSteps();

        /// <summary>
        /// Creates a set of steps
        /// </summary>
        IList<IAcquisitionPlanStep> CreateSteps(IEnumerable<AcquisitionPlanStepCreateArgs> stepArgs);
    }
}

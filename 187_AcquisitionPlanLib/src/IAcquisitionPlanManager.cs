using System;
using System.Collections.Generic;

namespace AcquisitionPlanLib
{
    /// <summary>
    /// Class that holds, primalry for <see cref="IAcquisitionPlanElement"/>'s and it holds all available commands to work with the plan.
    /// This class can be used by the PlateLayout UI or/and a GUI Ram Script Interface for example.
    /// </summary>
    public interface IAcquisitionPlanManager
    {
        /// <summary>
        /// returns the IAcquisitionPlanContainer with the steps from the current plan
        /// </summary>
        /// <returns></returns>
        IAcquisitionPlanContainer GetCurrent();

        /// <summary>
        /// Verify if the plan that this Manager holds is valid. Used by the UI to verify if we can start the experiment.
        /// </summary>
        /// <returns><see cref="true"/> if the plan is valid to run, <see cref="false"/> if its not valid</returns>
        bool Verify();

        /// <summary>
        /// Verify if the element can be dropped at the end of a plan
        /// </summary>
        /// <param name="steps">the steps that exist in the plan from before</param>
        /// <param name="elementToInsert">the element to be inserted</param>
        /// <param name="insertAt">where in the steps to be inserted</param>
        /// <returns>true if the element can be dropped at the end of the plan</returns>
        bool VerifyInsertElement(IEnumerable<IAcquisitionPlanStep> steps, IAcquisitionPlanElement elementToInsert, int insertAt);

        /// <summary>
        /// Adds a <see cref="IAcquisitionPlanElement"/> to the plan.
        /// </summary>
        /// <param name="steps">The steps that are already in the plan (before the insertation)</param>
        /// <param name="elementToInsert">the element to insert</param>
        /// <param name="insertAt">where to create the element, for example primary relative to other steps</param>
        /// <returns>a <see cref="IItemInsertResult"/> which gives us information about the insertion, like what steps that was created etc</returns>
        IItemInsertResult InsertElement(IEnumerable<IAcquisitionPlanStep> steps, IAcquisitionPlanElement elementToInsert, int insertAt);

        /// <summary>
        /// Adds a <see cref="IAcquisitionPlanStep"/> to the plan.
        /// </summary>
        /// <param name="steps">The steps that are already in the plan (before the insertation)</param>
        /// <param name="elementStepToInsert">the step to insert</param>
        /// <param name="insertAt">where to create the element, for example primary relative to other steps</param>
        /// <returns>a <see cref="IItemInsertResult"/> which gives us information about the insertion, like what steps that was created etc</returns>
        IItemInsertResult InsertElement(IEnumerable<IAcquisitionPlanStep> steps, IAcquisitionPlanStep elementStepToInsert, int insertAt);

        /// <summary>
        /// Apply a specific plan via <see cref="AcquisitionPlanStepCreateArgs"/> that holds the steps in the plan
        /// </summary>
        /// <param name="steps">the steps to apply to the current active plan</param>
        /// <returns>returns <see cref="IAcquisitionPlanContainer"/></returns>
        IAcquisitionPlanContainer Apply(IEnumerable<IAcquisitionPlanStep> steps);

        /// <summary>
        /// Apply a plan to the active plan via its name
        /// </summary>
        /// <param name="planName">the name of the plan</param>
        /// <returns>returns <see cref="IAcquisitionPlanContainer"/></returns>
        IAcquisitionPlanContainer Apply(string planName);

        /// <summary>
        /// Deletes steps from the active plan
        /// </summary>
        /// <param name="steps">the steps you want to remove</param>
        /// <returns></returns>
        bool RemoveSteps(IEnumerable<IAcquisitionPlanStep> steps);

        /// <summary>
        /// returns back a list of all the acquisition plans that is defined in the AcquisitionPlanConfig.xml
        /// </summary>
        /// <returns>List of aquisiton plan names, <see cref="IAcquisitionPlanContainer"/></returns>
        IEnumerable<string> GetDefinedAcquisitionPlanNames();

        /// <summary>
        /// Just here to answerer the platesettings to have good interaction if the user choses to use a different plate with the same plan.
        /// </summary>
        IPlateTypeSettings PlateTypeSettings { get; }

        /// <summary>
        /// We need this to have good interaction with the combined plate types.
        /// </summary>
        IReadAreaSettings ReadAreaSettings { get; }

        /// <summary>
        /// Shows help sytem
        /// </summary>
        /// <param name="helpId">the help identification </param>
        void ShowHelp(string helpId);

        /// <summary>
        /// Finish the Temp plan to the Active plan. The AcquisitionPlanManager works with two plans, one Temp when
        /// the step setting is openend. When the ok button is pressed, it copies the temp plan to the current plan.
        /// </summary>
        void FinalizeCurrentPlan();

        /// <summary>
        /// A event that notify when the active plan has changed, like criterial were met etc.
        /// </summary>
        event EventHandler<EventArgs> PlanInvalidated;

        /// <summary>
        /// Event thats notified when the plan has its Verify status changed
        /// </summary>
        event EventHandler<EventArgs> PlanValidationChanged;

        /// <summary>
        /// a event thats called when changes has ocurred that could change the plan, but we dont know if it changed or not. Like
        /// the plate type has changed. If we have entries that is using the plate type that differs. Like well selection etc.
        /// </summary>
        void RaiseVerifyPlatePlanHasChanged();

        /// <summary>
        /// event thats invalidated from <see cref="RaiseVerifyPlatePlanHasChanged"/>
        /// </summary>
        event EventHandler<EventArgs> VerifyPlatePlanHasChanged;

        /// <summary>
        /// a event thats called when we know that the plan has changed. Like updated the settings for a step and so on. useed by experiment viewer
        /// </summary>
        event EventHandler<EventArgs> PlanHasChanged;

        /// <summary>
        /// Raises Plan has changed event
        /// </summary>
        void RaisePlanHasChanged();

        /// <summary>
        /// Raises a event thats called when a read area setting change has occured like "Fill/Checkerboard", or select only a few white wells.
        /// </summary>
        void RaiseReadAreaPropertyChanged();

        /// <summary>
        /// Event thats called when ReadAreaPropertyChanges has occured
        /// </summary>
        event EventHandler<EventArgs> ReadAreaPropertyChanged;
    }
}

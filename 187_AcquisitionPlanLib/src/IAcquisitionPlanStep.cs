using System.Collections.Generic;

namespace AcquisitionPlanLib
{
    /// <summary>
    /// A interface for what a step should be able to do.
    /// </summary>
    public interface IAcquisitionPlanStep
    {
        /// <summary>
        /// The common interface for a button class
        /// </summary>
        IAcquisitionPlanElement ButtonElement { get; }

        /// <summary>
        /// Returns a sub set of steps thats needed for this step to be run
        /// </summary>
        IEnumerable<IAcquisitionPlanStep> ChildSteps { get; }

        /// <summary>
        /// If 2 steps belongs to the same catagory it can change between for instance between each other.
        /// For example read, interval and delay belongs to the same catagory, it can change between each other.
        /// </summary>
        string Category { get; }

        /// <summary>
        /// Gets its respected settings.
        /// </summary>
        IStepSettings GetSettings();

        /// <summary>
        /// Properties held by this step; AddProperies supplies the list that is sent on.
        /// </summary>
        List<IAcquisitionPlanStepProperty> Properties { get; }

        /// <summary>
        /// Add properties a specific step wants to be sent to java 
        /// </summary>
        /// <param name="properties"></param>
        void AddProperies(List<IAcquisitionPlanStepProperty> properties);

        /// <summary>
        /// Marks the step that opens an iteration block in the plan.
        /// </summary>
        bool IsIterationStart { get; }

        /// <summary>
        /// Marks the step that closes an iteration block opened by a step with IsIterationStart.
        /// </summary>
        bool IsIterationEnd { get; }
    }
}

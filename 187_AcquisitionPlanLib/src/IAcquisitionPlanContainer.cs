using System.Collections.Generic;

namespace AcquisitionPlanLib
{
    /// <summary>
    /// Interface going to be the UI we can use to get steps. The platelayout class for example.
    /// Its a logic holder thats holds the current java script available plan and some functions for working with it.
    /// </summary>
    public interface IAcquisitionPlanContainer
    {
        /// <summary>
        /// returs back a Tree of <see cref="IToolBoxItems"/> that holds all the available steps
        /// </summary>
        /// <returns></returns>
        IToolBoxItems GetAvailableActions();

        /// <summary>
        /// Returs an <see cref="IEnumerable{IAcquisitionPlanStep}"/> with all the steps that are used in the current plan.
        /// </summary>
        /// <returns></returns>
        IEnumerable<IAcquisitionPlanStep> GetSteps();
    }
}

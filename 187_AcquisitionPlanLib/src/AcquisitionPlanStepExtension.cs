using System.Collections.Generic;
using System.Linq;

namespace AcquisitionPlanLib
{
    /// <summary>
    /// Extension methods that find plan steps by button name, with null ButtonElement entries
    /// skipped.
    /// </summary>
    public static class AcquisitionPlanStepExtension
    {
        /// <summary>
        /// Does the list contain the step.
        /// </summary>
        /// <param name="steps">
        /// The step list.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <returns>
        /// <c>true</c> if list contains defined acquisitionPlanStep; otherwise <c>false</c>.
        /// </returns>
        public static bool ContainsStep(this IEnumerable<IAcquisitionPlanStep> steps, string name)
        {
            // Steps without a ButtonElement never match, even when the name searched for is null.
            return steps.Where(step => step.ButtonElement != null).Any(step => step.ButtonElement.Name == name);
        }

        /// <summary>
        /// Does the list contain the step.
        /// </summary>
        /// <param name="steps">
        /// The step list.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <returns>
        /// <c>true</c> if list contains defined acquisitionPlanStep; otherwise <c>false</c>.
        /// </returns>
        public static bool ContainsStep(this List<IAcquisitionPlanStep> steps, string name)
        {
            // Same check as the IEnumerable overload; for a List argument the compiler picks this
            // overload.
            return steps.Where(step => step.ButtonElement != null).Any(step => step.ButtonElement.Name == name);
        }

        /// <summary>
        /// Does the list contain the step.
        /// </summary>
        /// <param name="steps">
        /// The step list.
        /// </param>
        /// <param name="stepToFind">
        /// The step to find.
        /// </param>
        /// <returns>
        /// <c>true</c> if list contains defined acquisitionPlanStep; otherwise <c>false</c>.
        /// </returns>
        public static bool ContainsStep(this IEnumerable<IAcquisitionPlanStep> steps, IAcquisitionPlanStep stepToFind)
        {
            foreach (IAcquisitionPlanStep step in steps)
            {
                // stepToFind.ButtonElement must not be null, or this line throws.
                if (step.ButtonElement != null && step.ButtonElement.Name == stepToFind.ButtonElement.Name)
                {
                    // Steps where either side has a null ChildSteps never match, even when the
                    // names are equal.
                    if (step.ChildSteps != null && stepToFind.ChildSteps != null)
                    {
                        if (step.ChildSteps.Count() == stepToFind.ChildSteps.Count())
                        {
                            bool allchildsteps = true;
                            foreach (var childstep in stepToFind.ChildSteps)
                            {
                                // Matches by child button name only, so duplicate names can make
                                // unequal child sets pass, for example {A, A} against {A, B}.
                                if (!step.ContainsStepWithChildStepName(childstep.ButtonElement.Name))
                                {
                                    allchildsteps = false;
                                }
                            }

                            if (allchildsteps)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Contains the step with child step. In the first level of the step, take a look for the child step name.
        /// </summary>
        /// <param name="step">
        /// The step.
        /// </param>
        /// <param name="childStepName">
        /// Name of the child step.
        /// </param>
        /// <returns>
        /// <c>true</c> if step contains defined childStep; otherwise <c>false</c>.
        /// </returns>
        public static bool ContainsStepWithChildStepName(this IAcquisitionPlanStep step, string childStepName)
        {
            // Wraps the step in a one-element list so both overloads share one search; only its
            // direct children are checked.
            return new List<IAcquisitionPlanStep>() { step }.ContainsStepWithChildStepName(childStepName);
        }

        /// <summary>
        /// Contains the step with child step. In the first level of the enumerable, take a look for the child step name.
        /// </summary>
        /// <param name="steps">
        /// The steps.
        /// </param>
        /// <param name="childStepName">
        /// Name of the child step.
        /// </param>
        /// <returns>
        /// <c>true</c> if steps contains defined childStep; otherwise <c>false</c>.
        /// </returns>
        public static bool ContainsStepWithChildStepName(this IEnumerable<IAcquisitionPlanStep> steps, string childStepName)
        {
            return steps.Where(step => step.ChildSteps != null).Any(
                step => step.ChildSteps.Where(childstep => childstep.ButtonElement != null).Any(
                        childstep => childstep.ButtonElement.Name == childStepName));
        }
    }
}

using System;
using System.Collections.Generic;

namespace AcquisitionPlanLib
{
    /// <summary>
    /// Extension methods for comparing and searching lists of step creation arguments.
    /// </summary>
    public static class AcquisitionPlanStepCreateArgsExtension
    {
        /// <summary>
        /// Determines whether the step list contains a cartridge.
        /// </summary>
        /// <param name="argsList">The args list.</param>
        /// <param name="alias">The alias.</param>
        /// <returns>
        /// <c>true</c> if list containscartridge; otherwise, <c>false</c>.
        /// </returns>
        public static bool ContainsCartridge(this IEnumerable<AcquisitionPlanStepCreateArgs> argsList, string alias)
        {
            foreach (AcquisitionPlanStepCreateArgs args in argsList)
            {
                // Hardware must not be null for any entry before a match is found; alias
                // comparison ignores case.
                if (args.Hardware.Equals(alias, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether this <see cref="IEnumerable{AcquisitionPlanStepCreateArgs}" /> contains the a defined step.
        /// Even nested child steps are evaluated.
        /// </summary>
        /// <param name="argsList">The list to check for the step.</param>
        /// <param name="args">The step to search in the list.</param>
        /// <returns>
        ///   <c>true</c> if the <see cref="IEnumerable{AcquisitionPlanStepCreateArgs}" /> contains the step; otherwise, <c>false</c>.
        /// </returns>
        public static bool ContainsArgs(this IEnumerable<AcquisitionPlanStepCreateArgs> argsList, AcquisitionPlanStepCreateArgs args)
        {
            foreach (AcquisitionPlanStepCreateArgs acquisitionPlanStepCreateArgse in argsList)
            {
                // Reference or overridden equality is tried first; EqualArgs then compares by
                // content.
                if (acquisitionPlanStepCreateArgse.Equals(args))
                {
                    return true;
                }

                if (EqualArgs(acquisitionPlanStepCreateArgse, args))
                {
                    return true;
                }

                if (acquisitionPlanStepCreateArgse.ChildSteps != null && acquisitionPlanStepCreateArgse.ChildSteps.ContainsArgs(args))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Compares category, hardware, read type, step name and sequence number; child steps,
        /// properties and MeasTech are not compared.
        /// </summary>
        private static bool EqualArgs(AcquisitionPlanStepCreateArgs acquisitionPlanStepCreateArgs, AcquisitionPlanStepCreateArgs args)
        {
            if (acquisitionPlanStepCreateArgs.Category != args.Category)
            {
                return false;
            }

            if (acquisitionPlanStepCreateArgs.Hardware != args.Hardware)
            {
                return false;
            }

            if (acquisitionPlanStepCreateArgs.ReadType != args.ReadType)
            {
                return false;
            }

            if (acquisitionPlanStepCreateArgs.StepName != args.StepName)
            {
                return false;
            }

            if (acquisitionPlanStepCreateArgs.SequenceNumber != args.SequenceNumber)
            {
                return false;
            }

            return true;
        }
    }
}

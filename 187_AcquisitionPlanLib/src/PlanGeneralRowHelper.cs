using System;
using System.Collections.Generic;
using System.Linq;

namespace AcquisitionPlanLib
{
    /// <summary>
    /// Contains extension methods to read and write data from/to <see cref="AcquisitionPlanDataSet.PlanGeneralRow"/>
    /// in a more convenient way.
    /// </summary>
    internal static class PlanGeneralRowHelper
    {
        /// <summary>
        /// Creates a new list with child steps.
        /// The list is sorted by the step position.
        /// If the property StepPosition of the row is <c>null</c> the sorting isn't guaranteed.
        /// </summary>
        /// <param name="planRow">General plan.</param>
        /// <returns>
        /// Sorted list of child steps.
        /// </returns>
        public static IList<AcquisitionPlanDataSet.StepsRow> GetStepsRowsSorted(this AcquisitionPlanDataSet.PlanGeneralRow planRow)
        {
            // ToList copies the child rows, so sorting never reorders the rows held by the DataSet
            // and the caller gets its own list.
            var steps = planRow.GetStepsRows().ToList();
            // List.Sort is not stable, and a step with a null position compares equal to every
            // other step, so with any null position the order is unspecified.
            steps.Sort(CompareStepPosition);
            return steps;
        }

        /// <summary>
        /// Creates a new list with child steps.
        /// The list is sorted by the step position.
        /// If the property StepPosition of the row is <c>null</c> the sorting isn't guaranteed.
        /// </summary>
        /// <param name="stepRow">Parent step.</param>
        /// <returns>
        /// Sorted list of child steps.
        /// </returns>
        public static IList<AcquisitionPlanDataSet.StepsRow> GetStepsRowsSorted(this AcquisitionPlanDataSet.StepsRow stepRow)
        {
            // Same copy-then-sort as for the plan; only the direct children of this step are
            // taken, not grandchildren.
            var steps = stepRow.GetStepsRows().ToList();
            steps.Sort(CompareStepPosition);
            return steps;
        }

        /// <summary>
        /// Gets properties for a step.
        /// </summary>
        /// <param name="innerStepRow">Step in a database.</param>
        /// <returns>
        /// List of properties for a step.
        /// </returns>
        public static List<IAcquisitionPlanStepProperty> GetStepProperties(this AcquisitionPlanDataSet.StepsRow innerStepRow)
        {
            var properties = innerStepRow.GetStepPropertyRows()
                .Select(propertyRow => new AcquisitionPlanStepProperty(propertyRow.PropertyName, propertyRow.PropertyType, propertyRow.PropertyValue))
                .Cast<IAcquisitionPlanStepProperty>()
                .ToList();

            // IsOptional is a nullable column; reading it while null would throw, so the null
            // check must come first.
            if (!innerStepRow.IsIsOptionalNull() && innerStepRow.IsOptional)
            {
                // The flag is appended as an extra property only when true, so a step that is not
                // optional carries no IsOptional entry at all.
                properties.Add(new AcquisitionPlanStepProperty("IsOptional", "System.Bool", "true"));
            }

            return properties;
        }

        /// <summary>
        /// Compares to steps by their step position.
        /// </summary>
        /// <param name="x">The step to compare.</param>
        /// <param name="y">The step to compare the step to.</param>
        /// <returns>
        /// Negative value if x appears before y; 0 if x is in the same position as y;
        /// or positive value if x appears after y in the sort order.
        /// </returns>
        private static int CompareStepPosition(AcquisitionPlanDataSet.StepsRow x, AcquisitionPlanDataSet.StepsRow y)
        {
            // A null position is treated as equal to anything, which can make the ordering
            // inconsistent, for example 1 = null = 3 while 1 < 3.
            if (x.IsStepPositionNull() || y.IsStepPositionNull())
            {
                return 0;
            }

            return x.StepPosition.CompareTo(y.StepPosition);
        }

        /// <summary>
        /// Determines whether this <see cref="IList{AcquisitionPlanDataSet.StepsRow}" /> contains the a defined step.
        /// Even nested child steps are evaluated.
        /// </summary>
        /// <param name="list">The list to check for the step.</param>
        /// <param name="step">The step to search in the list.</param>
        /// <returns>
        ///   <c>true</c> if the <see cref="IList{AcquisitionPlanDataSet.StepsRow}" /> contains the step; otherwise, <c>false</c>.
        /// </returns>
        public static bool ContainsStep(this IList<AcquisitionPlanDataSet.StepsRow> list, AcquisitionPlanDataSet.StepsRow step)
        {
            if (step == null)
            {
                return false;
            }

            foreach (var existingStep in list)
            {
                // Reference equality on DataRow; the checks below compare content.
                if (existingStep.Equals(step))
                {
                    return true;
                }

                // Matches on category, name, child count, child membership and property count;
                // property names and values are never compared, so two steps with the same number
                // of differing properties count as equal.
                if (existingStep.Category.Equals(step.Category) &&
                    existingStep.StepName.Equals(step.StepName) &&
                    existingStep.GetStepsRows().Count() == step.GetStepsRows().Count() &&
                    ChildStepsEquals(step, existingStep) &&
                    existingStep.GetStepPropertyRows().Count() == step.GetStepPropertyRows().Count())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether this <see cref="IList{AcquisitionPlanDataSet.StepsRow}" /> contains the a defined step.
        /// Even nested child steps are evaluated.
        /// </summary>
        /// <param name="list">The list to check for the step.</param>
        /// <param name="step">The step to search in the list.</param>
        /// <returns>
        ///   <c>true</c> if the <see cref="IList{AcquisitionPlanDataSet.StepsRow}" /> contains the step; otherwise, <c>false</c>.
        /// </returns>
        public static bool ContainsStep(this IList<AcquisitionPlanDataSet.StepsRow> list, IAcquisitionPlanStep step)
        {
            if (step == null)
            {
                return false;
            }

            if (list == null)
            {
                return false;
            }

            foreach (var existingStep in list)
            {
                // The plan step is matched to a stored row by its button name; a row with that
                // name but a different read type is skipped and later rows are examined.
                if (existingStep.StepName.Equals(step.ButtonElement.Name))
                {
                    if (existingStep.Category == "Acquisition")
                    {
                        // For acquisition steps the read type decides the match; if either side
                        // has no read type, the name match alone is accepted.
                        var stepNameStep = PlanValidator.FindStepNameForCategory("ReadType", step);
                        var stepNameExisting = PlanValidator.FindStepNameForCategory("ReadType", existingStep);
                        if (string.IsNullOrEmpty(stepNameStep) ||
                            string.IsNullOrEmpty(stepNameExisting))
                        {
                            return true;
                        }

                        // Both read types are known and differ, so this row does not match and
                        // the search goes on with the next row.
                        if (stepNameStep != stepNameExisting)
                        {
                            continue;
                        }
                    }

                    return true;
                }
            }
            return false;
        }

        private static bool ChildStepsEquals(AcquisitionPlanDataSet.StepsRow step, AcquisitionPlanDataSet.StepsRow existingStep)
        {
            // Recurses through ContainsStep, so nested children are compared level by level; a
            // step with no children matches trivially.
            return step.GetStepsRows().All(childstep => ContainsStep(existingStep.GetStepsRows(), childstep));
        }
    }
}

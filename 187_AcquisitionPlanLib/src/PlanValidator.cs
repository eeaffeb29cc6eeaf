/*
 * Checks sequences of plan steps against the templates held by an IPlanParser and proposes steps
 * that can be inserted. Both public entry points first turn the existing plan into its list of
 * button names. Validate asks the parser for an exact match. GetMatchingArgs inserts the new
 * element's name, asks which template rows fit at that position, and converts each into create
 * arguments whose hardware, read type and read mode come from the row's children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AcquisitionPlanLib
{
    public class PlanValidator:IPlanValidator
    {
        private readonly IPlanParser mPlanParser;
        private const string AcquisitionText = "Acquisition";

        private const string HardwareText = "Hardware";
        private const string ReadTypeText = "ReadType";
        private const string ReadModeText = "MeasureTech";

        public static IPlanValidator Generate(IPlanParser parser)
        {
            return new PlanValidator(parser);
        }

        private PlanValidator(IPlanParser parser)
        {
            mPlanParser = parser;
        }

        /// <summary>
        /// Rows are converted in the parser's order, and duplicates are removed with ContainsArgs.
        /// Collecting continues only while rows have the category Acquisition (in any case), so the
        /// first row of another category is the last one added.
        /// </summary>
        public IEnumerable<AcquisitionPlanStepCreateArgs> GetMatchingArgs(IEnumerable<IAcquisitionPlanStep> existingPlan,
            IAcquisitionPlanElement elementToInsert, int insertAt)
        {
            var sequence = CreateSimpleSequence(existingPlan, elementToInsert.Name, insertAt);
            var matchingStepsRow = mPlanParser.GetMatchingElementsAt(sequence, insertAt, existingPlan);
            var argsList = new List<AcquisitionPlanStepCreateArgs>();

            foreach (var stepRow in matchingStepsRow)
            {
                var createNewStepArgs = GetAcquisitionPlanStepCreateArgs(stepRow);

                if (!argsList.ContainsArgs(createNewStepArgs) && createNewStepArgs != null)
                {
                    argsList.Add(createNewStepArgs);
                }

                if (!string.Equals(stepRow.Category, AcquisitionText, StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
                
            }

            return argsList;
        }

        /// <summary>
        /// Example: names A B with insertAt 1 give A X B, and an insertAt of 2 or more appends,
        /// giving A B X.
        /// </summary>
        private static IEnumerable<string> CreateSimpleSequence(IEnumerable<IAcquisitionPlanStep> existingPlan, string elementToInsert, int insertAt)
        {
            var sequence = CreateListOfNames(existingPlan);
            if (insertAt >= sequence.Count)
            {
                sequence.Add(elementToInsert);
            }
            else
            {
                sequence.Insert(insertAt, elementToInsert);
            }
            return sequence;
        }

        private AcquisitionPlanStepCreateArgs GetAcquisitionPlanStepCreateArgs(AcquisitionPlanDataSet.StepsRow stepRow)
        {
            if (stepRow == null)
            {
                return null;
            }

            var hardware = FindStepNameForCategory(HardwareText, stepRow);
            var readMode = FindStepNameForCategory(ReadModeText, stepRow);
            var readType = FindStepNameForCategory(ReadTypeText, stepRow);

            return new AcquisitionPlanStepCreateArgs(stepRow.StepName, stepRow.Category, hardware, readType, readMode,0, null,stepRow.GetStepProperties());
        }

        public bool Validate(IEnumerable<IAcquisitionPlanStep> existingPlan)
        {
            return mPlanParser.IsPlanValid(CreateListOfNames(existingPlan));
        }

        /// <summary>
        /// Looks at the children in order and returns the button name of the first one in the
        /// requested category. When ReadType is requested, a child named Timing reached before any
        /// ReadType child yields Kinetic instead. A null step, or one without children, gives an
        /// empty string.
        /// </summary>
        public static string FindStepNameForCategory(string categoryName, IAcquisitionPlanStep step)
        {
            if (step == null)
            {
                return string.Empty;
            }

            if (step.ChildSteps == null)
            {
                return string.Empty;
            }

            foreach (var acquisitionPlanStep in step.ChildSteps)
            {
                if (acquisitionPlanStep.Category == categoryName)
                {
                    return acquisitionPlanStep.ButtonElement.Name;
                }
                
                //Some extra stuff needs to be done to determine what kind of steps that is enabled.
                if (acquisitionPlanStep.ButtonElement.Name == "Timing" && categoryName == ReadTypeText)
                {
                    return "Kinetic";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Row-based counterpart that returns the first child row, in sorted order, whose category
        /// equals the name exactly, or an empty string if none does.
        /// </summary>
        public static string FindStepNameForCategory(string categoryName, AcquisitionPlanDataSet.StepsRow stepRow)
        {
            foreach (var acquisitionPlanStep in stepRow.GetStepsRowsSorted())
            {
                if (acquisitionPlanStep.Category == categoryName)
                {
                    return acquisitionPlanStep.StepName;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// ToList makes the result a List&lt;string&gt;, and PlanParser.IsPlanValid compares names
        /// only when it receives that type.
        /// </summary>
        private static IList<string> CreateListOfNames(IEnumerable<IAcquisitionPlanStep> existingPlan)
        {
            return existingPlan.Select(item => item.ButtonElement.Name).ToList();
        }
    }
}

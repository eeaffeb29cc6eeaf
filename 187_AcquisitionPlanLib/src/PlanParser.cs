/*
 * Loads acquisition plan templates from an XML file into an AcquisitionPlanDataSet and answers
 * queries about them: plan names, a plan's steps as create arguments, whether a sequence of step
 * names forms a valid plan, and which template step fits at a position. GetMatchingElementsAt
 * performs an ordered subsequence search over each plan's sorted steps. Validation enumerates, per
 * plan, the combinations of steps that may be left out, keeps Start/End pairs together, and
 * compares the remaining names with the requested sequence. The data set is loaded once in the
 * constructor and released by Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Diagnostics;

namespace AcquisitionPlanLib
{
    public class PlanParser : IPlanParser, IDisposable
    {
        private AcquisitionPlanDataSet mDataSet;

        public static IPlanParser Generate(string fileName)
        {
            return new PlanParser(fileName);
        }

        private const string StartText = "Start";
        private const string EndText = "End";

        private PlanParser(string fileName)
        {
            ReadXmlFile(fileName);
        }

        /// <summary>
        /// For each plan, the pattern is walked in order and each name is searched at or after the
        /// previous match, so the plan must contain the pattern as a subsequence. The row matched
        /// for the name at positionInPattern is collected. Example: with plan steps A B C D,
        /// pattern A C D and position 1, A is found at index 0, C at 2 and recorded, and D at 3, so
        /// row C is returned for that plan.
        /// </summary>
        public IEnumerable<AcquisitionPlanDataSet.StepsRow> GetMatchingElementsAt(IEnumerable<string> searchPattern,
            int positionInPattern, IEnumerable<IAcquisitionPlanStep> existingPlan)
        {
            var matchingVariants = new List<AcquisitionPlanDataSet.StepsRow>();
            foreach (AcquisitionPlanDataSet.PlanGeneralRow planRow in mDataSet.PlanGeneral.Rows)
            {
                var stepsRow = planRow.GetStepsRowsSorted();
                var message = new StringBuilder();
                message.AppendFormat("{0} ", planRow.ID);
                foreach (var rowS in stepsRow)
                {
                    message.AppendFormat("{0} ",rowS.StepName);
                }
                Trace.WriteLine(message.ToString());
                // Plans with fewer steps than the pattern, or than the requested position, cannot
                // match.
                if (positionInPattern > stepsRow.Count || searchPattern.Count() > stepsRow.Count) continue;

                int currentPosition = 0, index=0;
                AcquisitionPlanDataSet.StepsRow foundRow = null;
                foreach (var stepName in searchPattern)
                {
                    var row = FindStepInPlan(stepsRow, stepName, ref index);
                    if (row == null)
                    {
                        foundRow = null;
                        break;
                    }

                    if (currentPosition == positionInPattern)
                    {
                        foundRow = row;
                    }
                    index++;
                    currentPosition++;
                }

                if (foundRow == null || matchingVariants.ContainsStep(foundRow)) continue;

                bool bAdd = true;
                if (existingPlan != null)
                {
                    // The plan is accepted only if ContainsStep finds every step of the existing
                    // plan in it.
                    foreach (var iAcquisitionPlanStep in existingPlan)
                    {
                        if (!stepsRow.ContainsStep(iAcquisitionPlanStep))
                        {
                            bAdd = false;
                        }
                    }
                }

                if (!bAdd) continue;

                matchingVariants.Add(foundRow);
                Trace.WriteLine("---->  Step found in plan above and added to list");
            }

            return matchingVariants;
        }

        /// <summary>
        /// Recursive forward scan that starts at startIndex. On success startIndex is left on the
        /// matching row; on failure it ends at steps.Count and null is returned. The recursion
        /// depth grows with the number of rows skipped.
        /// </summary>
        private static AcquisitionPlanDataSet.StepsRow FindStepInPlan(IList<AcquisitionPlanDataSet.StepsRow> steps, string stepName, 
          ref int startIndex)
        {
            if (startIndex >= steps.Count)
            {
                return null;
            }

            var stepRow = steps.ElementAt(startIndex);
            if (stepName == stepRow.StepName)
            {
                return stepRow;
            }
            startIndex = startIndex + 1;
            return FindStepInPlan(steps, stepName,ref startIndex);
        }

        /// <summary>
        /// Because of the break, only the first plan with the given name is used, and an unknown
        /// name yields an empty list.
        /// </summary>
        public IEnumerable<AcquisitionPlanStepCreateArgs> GetAllItemsInPlan(string planName)
        {
            var list = new List<AcquisitionPlanStepCreateArgs>();
            foreach (var matchingPlan in mDataSet.PlanGeneral.Rows.Cast<AcquisitionPlanDataSet.PlanGeneralRow>().Where(planRow => planRow.PlanName == planName))
            {
                ParseStepRows(matchingPlan, list);
                break;
            }

            return list;
        }

        private static void ParseStepRows(AcquisitionPlanDataSet.PlanGeneralRow planRow, List<AcquisitionPlanStepCreateArgs> list)
        {
            foreach (var stepRow in planRow.GetStepsRowsSorted())
            {
                CreateInnerSteps(list, stepRow);
            }
        }

        /// <summary>
        /// Each inner row becomes a child create argument with no children of its own, carrying the
        /// parent's StepPosition. Hardware, read type and read mode are left empty here.
        /// </summary>
        private static void CreateInnerSteps(List<AcquisitionPlanStepCreateArgs> list, AcquisitionPlanDataSet.StepsRow stepRow)
        {
            var innerList = stepRow.GetStepsRowsSorted().Select(
                   innerStepRow => new AcquisitionPlanStepCreateArgs(innerStepRow.StepName, innerStepRow.Category, string.Empty, string.Empty, string.Empty, stepRow.StepPosition, null, innerStepRow.GetStepProperties())).ToList();

            list.Add(new AcquisitionPlanStepCreateArgs(stepRow.StepName, stepRow.Category,
                string.Empty, string.Empty, string.Empty,
                stepRow.StepPosition, innerList, stepRow.GetStepProperties()));
        }

        public IEnumerable<string> GetAllPlanNames()
        {
            // Plans with a null or empty name are skipped. Duplicate names are kept, and the list
            // is sorted with the default string comparison.
            var list = mDataSet.PlanGeneral.Rows.Cast<AcquisitionPlanDataSet.PlanGeneralRow>()
                .Where(planRow => !planRow.IsPlanNameNull() && !string.IsNullOrEmpty(planRow.PlanName))
                    .Select(planRow => planRow.PlanName).ToList();

            list.Sort();
            return list;
        }

        public bool IsPlanValid(IEnumerable<string> planToMatch)
        {
            // A sequence is valid when some plan, after dropping a permitted set of optional
            // steps, matches it exactly name for name.
            return mDataSet.PlanGeneral.Rows.Cast<AcquisitionPlanDataSet.PlanGeneralRow>()
                .Any(planRow => GetStepRowFromPlan(planToMatch, planRow, 0, true) != null);
        }

        public IEnumerable<CreateAcquisitionPlanEventArgs> GetAllPlans()
        {
            return GetAllPlans(string.Empty);
        }

        /// <summary>
        /// A null or empty name returns every plan; otherwise every plan with that name is
        /// returned, not just the first.
        /// </summary>
        public IEnumerable<CreateAcquisitionPlanEventArgs> GetAllPlans(string planName)
        {
            var retList = new List<CreateAcquisitionPlanEventArgs>();

            foreach (AcquisitionPlanDataSet.PlanGeneralRow matchingPlan in mDataSet.PlanGeneral.Rows)
            {
                if (!string.IsNullOrEmpty(planName) && matchingPlan.PlanName != planName) continue;
                var list = new List<AcquisitionPlanStepCreateArgs>();
                ParseStepRows(matchingPlan, list);
                retList.Add(new CreateAcquisitionPlanEventArgs(matchingPlan.PlanName,list));
            }

            return retList;
        }

        private void ReadXmlFile(string fileName)
        {
            // When the file is missing, the method returns before creating the data set, so
            // mDataSet stays null. Read errors are only traced and leave whatever was loaded.
            if (!File.Exists(fileName))
            {
                return;
            }
            mDataSet = new AcquisitionPlanDataSet();
            try
            {

                mDataSet.ReadXml(fileName);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Each pattern marks with true the steps it removes, and the remaining steps form a
        /// variant. The row at positionInPlan of the first variant whose names match is returned.
        /// Names are examined only when planToMatch is a List&lt;string&gt;, and an empty list
        /// never matches, so both cases give null.
        /// </summary>
        private static AcquisitionPlanDataSet.StepsRow GetStepRowFromPlan(IEnumerable<string> planToMatch,
            AcquisitionPlanDataSet.PlanGeneralRow planRow, 
            int positionInPlan, bool exact)
        {
            var newSteps = planRow.GetStepsRowsSorted();
            var allMatching = GetAllPossiblePatterns(planRow,exact);

            var allMatchingSteps = planToMatch as List<string>;
            foreach (var matchingStep in allMatching)
            {
                var possibleVariants = newSteps.Where((t, x) => !matchingStep[x]).ToList();

                for (var i = 0; i < possibleVariants.Count(); i++)
                {
                    if (allMatchingSteps == null || 
                        !(allMatchingSteps.Count > i) ||
                        !(positionInPlan < possibleVariants.Count) ||
                        !PlanMatches(possibleVariants, allMatchingSteps, exact)) continue;

                    return possibleVariants[positionInPlan];
                }
            }


            return null;
        }

        /// <summary>
        /// With exact set, the names and the step count must be identical. Otherwise the names only
        /// have to equal the first steps in order, so A B matches steps A B C but not A C B. More
        /// names than steps never match.
        /// </summary>
        private static bool PlanMatches(IList<AcquisitionPlanDataSet.StepsRow> newSteps, IEnumerable<string> planToMatch, bool exact)
        {
            var toMatch = planToMatch as string[] ?? planToMatch.ToArray();
            if (toMatch.Count() > newSteps.Count)
            {
                return false;
            }
            var count = toMatch.Count();
            if (exact)
            {
                if (count != newSteps.Count)
                {
                    return false;
                }

                for (var i = 0; i < count; i++)
                {
                    if (toMatch.ElementAt(i) != newSteps[i].StepName)
                    {
                        return false;
                    }
                }
            }
  
            return !newSteps.Where((t, i) => count > i
                                             && t.StepName != toMatch.ElementAt(i)).Any();
        }

        private static bool ExistsAlready(IEnumerable<bool> newList, IEnumerable<List<bool>> allLists)
        {
            return allLists.Any(list => list.SequenceEqual(newList));
        }

        //Get all possible sub steps that could match
        private static IEnumerable<List<bool>> GetAllPossiblePatterns(AcquisitionPlanDataSet.PlanGeneralRow planRow, bool exact)
        {
            var steps = planRow.GetStepsRowsSorted();

            var nrOfSteps = steps.Count + 1;
            var hashSet = new List<List<bool>>();

            for (var i = 0; i < Math.Pow(2, nrOfSteps - 1); i++)
            {
                var binary = ToBinary(i);
                var singleList = new List<bool>();
                for (var x = 0; x < steps.Count; x++)
                {
                    if (!exact || steps[x].IsOptional)
                    {
                        if (binary.Length > x && binary[x] == '1')
                        {
                            singleList.Add(false);
                            continue;
                        }
                    }

                    singleList.Add(!exact || steps[x].IsOptional);
                }

                // Start/End pairing is applied before the duplicate check, so patterns that become
                // equal through it are stored once.
                StepNameStartsWith(steps, singleList);
                StepNameEndsWith(steps, singleList);
                if (ExistsAlready(singleList, hashSet))
                {
                    continue;
                }

                hashSet.Add(singleList);
            }

            return hashSet;
        }

        /// <summary>
        /// Every step whose name ends with End copies the removal flag of the first step whose name
        /// ends with Start, so such a pair is kept or dropped together. An End seen before any
        /// Start is always kept. startValue holds the flag as its bool string, which means only the
        /// first Start counts.
        /// </summary>
        private static void StepNameEndsWith(IList<AcquisitionPlanDataSet.StepsRow> stepRows, List<bool> singleList)
        {
            var startValue = string.Empty;
            for (var count = 0; count < stepRows.Count; count++)
            {
                if (string.IsNullOrEmpty(startValue) && stepRows[count].StepName.EndsWith(StartText, StringComparison.OrdinalIgnoreCase))
                {
                    startValue = singleList[count].ToString();
                }

                if (stepRows[count].StepName.EndsWith(EndText, StringComparison.OrdinalIgnoreCase))
                {
                    singleList[count] = startValue == bool.TrueString;
                }
            }
        }

        /// <summary>
        /// Applies the same pairing as StepNameEndsWith, but for names that begin with Start and
        /// End.
        /// </summary>
        private static void StepNameStartsWith(IList<AcquisitionPlanDataSet.StepsRow> stepRows, List<bool> singleList)
        {
            var startValue = string.Empty;
            for (var count = 0; count < stepRows.Count; count++)
            {
                if (string.IsNullOrEmpty(startValue) && stepRows[count].StepName.StartsWith(StartText, StringComparison.OrdinalIgnoreCase))
                {
                    startValue = singleList[count].ToString();
                }

                if (stepRows[count].StepName.StartsWith(EndText, StringComparison.OrdinalIgnoreCase))
                {
                    singleList[count] = startValue == bool.TrueString;
                }
            }
        }

        /// <summary>
        /// Returns the binary digits least significant first, so that index x is bit x: 6 gives
        /// "011". Zero gives an empty string, which the caller reads as all bits clear.
        /// </summary>
        private static string ToBinary(long decimalValue)
        {
            var result = string.Empty;
            while (decimalValue > 0)
            {
                var remainder = decimalValue % 2;
                result += remainder;
                decimalValue /= 2;
            }
            return result;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && mDataSet != null)
            {
                mDataSet.Dispose();
            }
        }
    }
}

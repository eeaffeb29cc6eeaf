/*
 * Picks the name for the next sample when a user clicks wells or fills down, working from the
 * current group's sample names, the wells already assigned on the plate and the last sample used.
 * GetNextName reuses the name of the group's sample in the first selected well when there is one;
 * otherwise GenerateName increments the trailing number of the last name and repeats until the
 * name is not already in the group. Every name is split into a text prefix and a run of trailing
 * digits, and the digits are incremented as text so their width is kept. Inputs that do not fit in
 * an int are handled piece by piece. FormatInitialSampleTextBasedOnLastReplicate pads a starting
 * number with zeros so that it is as wide as the last replicate's number.
 */
using GALRARIX.CommonComponents.PlateUtility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace GALRARIX.PlateMapModel
{
    /// <summary>
    /// supports sample name generation for Mouse Click Assignment and Fill Down
    /// </summary>
    public static class SampleNameGenerator
    {
        /// <summary>
        /// Used as the first name of a group with no samples and as the suffix added to a name with
        /// no trailing digits, so "Test" becomes "Test01".
        /// </summary>
        public const string DefaultStartName = "01";
        /// <summary>
        /// Name holds everything before the trailing run of digits, and Number holds those digits
        /// as text so that leading zeros survive, for example "A007" gives "A" and "007".
        /// </summary>
        internal struct NameAndNumberPair
        {
            public string Name { get; set; }
            public string Number { get; set; }
        }

        /// <summary>
        /// Returns the next name that is to be generated.  That is dependent on the samples on the plate, the selected wells, the current group and the last sample that was clicked.
        /// </summary>
        /// <param name="plateSamples">The samples on the plate and the wells they are assigned to.</param>
        /// <param name="selectedWellsIn">The wells that are selected.</param>
        /// <param name="currentGroup">The group that contains the sample names.</param>
        /// <param name="lastAssignedSample">The sample that was just clicked, or with the sample template was added.</param>
        /// <returns></returns>
        public static string GetNextName(Dictionary<Sample, RowColumnCollection> plateSamples, RowColumnCollection selectedWellsIn, Group currentGroup, Sample lastAssignedSample)
        {
            // A sorted copy is used so that the caller's selection keeps its order while
            // selectedWells[0] becomes the first well in sort order.
            RowColumnCollection selectedWells = null;
            if (selectedWellsIn != null)
            {
                selectedWells = selectedWellsIn.Clone() as RowColumnCollection;
                selectedWells.Sort();
            }

            // currentGroup is dereferenced without a check, so it must not be null.
            Collection<Sample> existingSamples = currentGroup.Samples;

            string lastAssignedSampleName = null;
            if (lastAssignedSample != null)
            {
                lastAssignedSampleName = lastAssignedSample.Name;
            }

            // With no usable last name, the group's most recently added sample is the starting
            // point. An empty group returns "01" before any well lookup happens.
            if (string.IsNullOrEmpty(lastAssignedSampleName))
            {
                if (currentGroup.Samples.Count == 0)
                {
                    //since the current group does not have any samples, we will leave it
                    //to the administrator to add samples.
                    return DefaultStartName;
                }
                lastAssignedSampleName = currentGroup.Samples[currentGroup.Samples.Count - 1].Name;
            }


            string currentSampleName = lastAssignedSampleName;


            // When the first selected well already holds a sample of this group, its name is
            // returned as it stands, so clicking an assigned well repeats that sample instead of
            // creating a new one.
            if (IsSelectedTopLeftWellInPlateSamples(plateSamples, selectedWells, currentGroup))
            {
                return GetTopLeftWellSample(plateSamples, selectedWells, currentGroup).Name;
            }
            else
            {
                // The uniqueness check covers only the names in currentGroup, not the samples of
                // other groups on the plate.
                return GenerateNameWhichIsNotInTheSamples(currentSampleName, existingSamples);
            }

        }

        /// <summary>
        /// Fugure out the next name based on the current sample name.
        /// </summary>
        /// <param name="currentSampleName">the current Sample name</param>
        /// <returns>the next sample name.</returns>
        public static string GenerateName(string currentSampleName)
        {
            // A name that parses as an int is incremented whole: "09" gives "10" and "7" gives
            // "8". Longer digit strings fail the parse and go to the trailing-number branch, which
            // handles them as well.
            if (IsOnlyNumber(currentSampleName))
            {
                // A leading zero means the width is kept, so "09" gives "10" and "099" gives
                // "100". Without a leading zero the number grows freely.
                if (IsNumberStartWithZero(currentSampleName))
                {
                    return IncrementNumberWithZero(currentSampleName);
                }
                else
                {
                    return IncrementNumber(currentSampleName);
                }
            }
            else if (IsNumberAtTheEnd(currentSampleName))
            {
                // The split always returns a value, so GetValueOrDefault never yields an empty
                // pair here. For "Sample9" the name is "Sample" and the number is "9", which gives
                // "Sample10".
                NameAndNumberPair namePair = GetBeginingNameAndNumberFromTheEnd(currentSampleName).GetValueOrDefault();
                if (IsNumberStartWithZero(namePair.Number))
                {
                    return namePair.Name + IncrementNumberWithZero(namePair.Number);
                }
                else
                {
                    return namePair.Name + IncrementNumber(namePair.Number);
                }

            }
            else
            {
                return currentSampleName + SampleNameGenerator.DefaultStartName;
            }
        }

        /// <summary>
        /// the current name + it's number should not be in the collection of samples, we need to generate the name until it is unique.
        /// </summary>
        /// <param name="currentSampleName"></param>
        /// <param name="allSamples"></param> 
        /// <returns></returns>
        private static string GenerateNameWhichIsNotInTheSamples(string currentSampleName, Collection<Sample> allSamples)
        {
            // Each pass feeds the last candidate back in. If the group holds "02" and "03" and the
            // current name is "01", the candidates go "02", "03", "04", and "04" is returned.
            string nextName = GenerateName(currentSampleName);
            Collection<string> allExistingSampleNames = GetExistingSampleNames(allSamples);
            // The returned collection is null when the group has no samples, so the null test
            // means any candidate is accepted.
            if (allExistingSampleNames != null && allExistingSampleNames.Contains(nextName))
            {
                //we reserved name is already in the samples.
                return GenerateNameWhichIsNotInTheSamples(nextName, allSamples);
            }
            return nextName;
        }

        /// <summary>
        /// Returns all the existing smaple names.
        /// </summary>
        /// <param name="samples"></param>
        /// <returns></returns>
        private static Collection<string> GetExistingSampleNames(Collection<Sample> samples)
        {
            // Null is returned instead of an empty collection, and callers must check for it.
            if (samples == null || samples.Count == 0)
            {
                return null;
            }

            Collection<string> allNames = new Collection<string>();
            foreach (Sample sample in samples)
            {
                allNames.Add(sample.Name);
            }
            return allNames;
        }

        /// <summary>
        /// Reads the trimmed name from its last character backwards. Digits go into the number
        /// until the first non-digit, and that character and everything before it go into the name,
        /// so "A1B2" splits into "A1B" and "2".
        /// </summary>
        private static NameAndNumberPair? GetBeginingNameAndNumberFromTheEnd(string lastAssignedName)
        {
            bool nonNumberHasOccurred = false;
            lastAssignedName = lastAssignedName.Trim();

            var charactor = lastAssignedName.ToCharArray();


            var numberAsAString = new System.Text.StringBuilder();
            var name = new System.Text.StringBuilder();

            // Characters are appended in reverse order, so both builders are reversed before they
            // are returned.
            for (int i = charactor.Count(); i > 0; i--)
            {
                var c = charactor[i - 1];
                if (!nonNumberHasOccurred)
                {
                    if (char.IsNumber(c))
                    {
                        numberAsAString.Append(c);
                    }
                    else
                    {
                        nonNumberHasOccurred = true;
                    }


                }

                // This is not an else: the character that sets the flag is the first one added to
                // the name.
                if (nonNumberHasOccurred)
                {
                    name.Append(c);
                }
            }

            // An all-digit input gives an empty Name, and the whole string becomes Number.
            return new NameAndNumberPair()
            {
                Number = Reverse(numberAsAString.ToString()),
                Name = Reverse(name.ToString())
            };
        }

        private static string Reverse(string nameToReverse)
        {
            string reversedName = string.Empty;
            if (!string.IsNullOrEmpty(nameToReverse))
            {
                var charactor = nameToReverse.ToCharArray();
                Array.Reverse(charactor);

                reversedName = new string(charactor);
            }
            return reversedName;
        }

        /// <summary>
        /// Only the last character after trimming is tested, so "A1B2" counts and "12A" does not.
        /// </summary>
        private static bool IsNumberAtTheEnd(string lastAssignedName)
        {
            if (string.IsNullOrEmpty(lastAssignedName))
            {
                return false;
            }

            lastAssignedName = lastAssignedName.Trim();
            var charactor = lastAssignedName.ToCharArray();
            if (char.IsNumber(charactor[charactor.Count() - 1]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Used only for numbers whose first character is '0'. The result is padded back to the
        /// input's length, so "009" gives 10 and then "010".
        /// </summary>
        private static string IncrementNumberWithZero(string lastAssignedName)
        {
            lastAssignedName = lastAssignedName.Trim();

            int value;
            // int.MaxValue has 10 digits. A longer string cannot be an int, so it is sent straight
            // to the long-number path.
            int maxDigits = int.MaxValue.ToString(CultureInfo.InvariantCulture).Length;

            if (lastAssignedName.Length <= maxDigits && int.TryParse(lastAssignedName, out value))
            {
                value++;
                return AddLeadingZeroes(value, lastAssignedName.Count());
            }
            else
            {
                return IncrementNumberLargerThanMaxInt(lastAssignedName);
            }
        }

        /// <summary>
        /// The custom format "{0:000}" sets a minimum width and never truncates, so 1000 with width
        /// 3 stays "1000".
        /// </summary>
        private static string AddLeadingZeroes(int number, int finalStringLength)
        {
            var formatString = new string('0', finalStringLength);
            var numberFormat = "{0:" + formatString + "}";

            return string.Format(CultureInfo.InvariantCulture, numberFormat, number);
        }

        /// <summary>
        /// Unlike the zero-padded variant, the result has no fixed width: "99" gives "100".
        /// </summary>
        private static string IncrementNumber(string lastAssignedName)
        {
            lastAssignedName = lastAssignedName.Trim();

            int value;
            int maxDigits = int.MaxValue.ToString().Length;

            if (lastAssignedName.Length <= maxDigits && int.TryParse(lastAssignedName, out value))
            {
                value++;
                return value.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                return IncrementNumberLargerThanMaxInt(lastAssignedName);
            }
        }

        /// <summary>
        /// Increments only the rightmost part that fits in an int and keeps that part's width. For
        /// "12345678901" the split starts at "1" and "2345678901", which is over int.MaxValue, so
        /// one digit moves left to give "12" and "345678901". That part becomes 345678902, and the
        /// result is "12345678902".
        /// </summary>
        private static string IncrementNumberLargerThanMaxInt(string originalNumber)
        {
            int maxDigits = int.MaxValue.ToString(CultureInfo.InvariantCulture).Length;
            // Only reached when the string is longer than 10 characters, so the split point is at
            // least 1.
            int stringSplitPoint = originalNumber.Length - maxDigits;

            string beginningNumbers = originalNumber.Substring(0, stringSplitPoint);
            string endingNumbers = originalNumber.Substring(stringSplitPoint);

            int value;

            // Each pass moves one leading digit of the right part to the left part until the right
            // part parses.
            while (!int.TryParse(endingNumbers, out value))
            {
                beginningNumbers += endingNumbers[0].ToString();
                endingNumbers = endingNumbers.Substring(1);
            }

            value++;

            return beginningNumbers + AddLeadingZeroes(value, endingNumbers.Length);
        }

        /// <summary>
        /// If the last assigned with has only numbers
        /// </summary>
        /// <param name="lastAssignedName"></param>
        /// <returns></returns>
        private static bool IsOnlyNumber(string lastAssignedName)
        {
            // int.TryParse with default styles allows a sign and surrounding white space, so this
            // is wider than "digits only".
            if (string.IsNullOrEmpty(lastAssignedName))
            {
                return false;
            }
            lastAssignedName = lastAssignedName.Trim();
            int value;
            if (int.TryParse(lastAssignedName, out value))
            {
                return true;
            }


            return false;
        }

        /// <summary>
        /// check if the last assigned name starts with zero
        /// </summary>
        /// <param name="lastAssignedName"></param>
        /// <returns></returns>
        private static bool IsNumberStartWithZero(string lastAssignedName)
        {
            // Only the first character is checked, and the input is not trimmed, so an empty
            // string throws here.
            if (lastAssignedName.ToCharArray()[0].ToString() == "0")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The match needs both the group and the well. A sample of another group in that well does
        /// not count, and a name is then generated instead.
        /// </summary>
        private static bool IsSelectedTopLeftWellInPlateSamples(Dictionary<Sample, RowColumnCollection> plateSamples, RowColumnCollection selectedWells, Group currentGroup)
        {
            if (selectedWells == null || selectedWells.Count <= 0)
            {
                return false;
            }

            var firstWell = selectedWells[0];
            foreach (var sampleWellPairing in plateSamples)
            {

                // Only the first well in sort order is tested. Other selected wells that hold
                // samples do not change the result.
                if (sampleWellPairing.Key.Group == currentGroup && sampleWellPairing.Value.Contains(firstWell))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same test as IsSelectedTopLeftWellInPlateSamples and returns the first match in
        /// dictionary order. It is only called after that check passes, so the result is not null
        /// there.
        /// </summary>
        private static Sample GetTopLeftWellSample(Dictionary<Sample, RowColumnCollection> plateSamples, RowColumnCollection selectedWells, Group currentGroup)
        {
            Sample sample = null;
            var firstRowColumn = selectedWells[0];
            foreach (var sampleRowCol in plateSamples)
            {

                if (sampleRowCol.Key.Group == currentGroup && sampleRowCol.Value.Contains(firstRowColumn))
                {
                    sample = sampleRowCol.Key;
                    break;
                }
            }

            return sample;
        }

        /// <summary>
        /// Fill-down helper: replicates is the number of wells the run will span, and the starting
        /// text is widened when the last number needs more digits. For example "8" with 5
        /// replicates ends at 12, so "08" is returned. Text without trailing digits is returned
        /// unchanged.
        /// </summary>
        public static string FormatInitialSampleTextBasedOnLastReplicate(string startSampleText, int replicates)
        {
            int lastSampleText = 0;
            if (IsOnlyNumber(startSampleText))
            {
                lastSampleText = GetLastReplicateSampleText(startSampleText, replicates);
                return ProcessNumberOnlySample(startSampleText, lastSampleText.ToString(CultureInfo.CurrentCulture));
            }
            if (IsNumberAtTheEnd(startSampleText))
            {
                return GetLastReplicateNameAndNumberPair(startSampleText, replicates);
            }
            return startSampleText;


        }


        /// <summary>
        /// Pads the start only when both parse, the start is smaller, and the last value has more
        /// characters. Otherwise it returns the start as given, so "5" with last "7" stays "5".
        /// </summary>
        private static string ProcessNumberOnlySample(string startSampleText, string lastSampleText)
        {
            string updatedStartSampleText = startSampleText;

            int startSampleLength = startSampleText.Length;
            int lastSampleTextLength = lastSampleText.Length;
            int startSampleVal; int lastSampleVal;
            // Both values must parse as int, so a last value too large for an int leaves the start
            // unchanged.
            if (int.TryParse(startSampleText, out startSampleVal) && int.TryParse(lastSampleText, out lastSampleVal) && startSampleVal < lastSampleVal && startSampleLength < lastSampleTextLength)
            {
                string updatedSampleText = string.Empty;
                int value;
                if (int.TryParse(startSampleText.Trim(), out value))
                {
                    updatedSampleText = AddLeadingZeroes(value, lastSampleText.Count());
                }
                return updatedSampleText;
            }
            return updatedStartSampleText;
        }

        private static string GetLastReplicateNameAndNumberPair(string startSampleText, int replicates)
        {
            string startSampleName;
            var nameAndNumberPair = GetBeginingNameAndNumberFromTheEnd(startSampleText).GetValueOrDefault();
            // With a leading zero, the digits are compared against the replicate count itself
            // rather than the last replicate's number. For "S05" with 3 replicates, 5 < 3 fails
            // and "S05" is returned.
            if (IsNumberStartWithZero(nameAndNumberPair.Number))
            {
                startSampleName = nameAndNumberPair.Name;
                if (IsNumberStartWithZero(nameAndNumberPair.Number))
                {
                    startSampleName = startSampleName + ProcessNumberOnlySample(nameAndNumberPair.Number, replicates.ToString(CultureInfo.CurrentCulture));
                    return startSampleName;
                }
                decimal sampleCalculatedTextAfterReplicate = GetLastReplicateSampleText(nameAndNumberPair.Number, replicates);
                return startSampleName + sampleCalculatedTextAfterReplicate.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                // The last replicate number is start + replicates - 1. For "Well8" with 5
                // replicates this is 12, so the 8 is padded to "08" and "Well08" is returned.
                decimal decIntValue = decimal.Parse(nameAndNumberPair.Number, CultureInfo.InvariantCulture) + replicates - decimal.One;
                startSampleName = ProcessNumberOnlySample(nameAndNumberPair.Number, decIntValue.ToString(CultureInfo.CurrentCulture));
                return nameAndNumberPair.Name + startSampleName;
            }
         
        }

        /// <summary>
        /// Returns start + replicates - 1, so "3" with 4 replicates gives 6. A string that does not
        /// parse gives 0, because TryParse sets its out value to zero on failure.
        /// </summary>
        private static int GetLastReplicateSampleText(string startSampleText, int replicates)
        {
            startSampleText = startSampleText.Trim();
            int val;
            if (int.TryParse(startSampleText, out val))
            {
                val = val + replicates;
                val--;
            }

            return val;
        }
    }
}

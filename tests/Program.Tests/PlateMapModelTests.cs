/*
 * Tests the plate-map model beneath groups. It covers TemplatePlate's wells, blanks and read-well
 * set, and cloning through GroupHierarchyCloneManager. It also covers ReplicateFactory's grouping
 * of a selection into replicate sets along a series direction, the arithmetic series value
 * generator, and SampleNameGenerator's handling of trailing numbers. The helpers turn flat int
 * lists into well collections, and replicate results into row*10+column codes, so that
 * expectations can be written as literal arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateMapModel;
using Xunit;

namespace Program.Tests
{
    // Group (and so sample assignment through a group) holds a System.Windows.Media.Color, which
    // needs PresentationCore and does not load under Mono: these tests cover the plate, replicate,
    // naming and series logic beneath it.
    public class PlateMapModelTests
    {
        /// <summary>
        /// Reads the arguments as (row, column) pairs; an odd count makes rowCols[i + 1] run past
        /// the end and throw.
        /// </summary>
        private static RowColumnCollection Wells(params int[] rowCols)
        {
            var wells = new RowColumnCollection();
            for (int i = 0; i < rowCols.Length; i += 2)
            {
                wells.Add(new RowColumn(rowCols[i], rowCols[i + 1]));
            }
            return wells;
        }

        [Fact]
        public void PlateStartsWithEveryWellReadAndFindsWellsByRowAndColumn()
        {
            // A new 8-by-12 plate reads all 96 wells. Wells are indexed row-major, so (1, 2) is
            // 1*12+2 = 14. A fresh RowColumn(1, 2) equals the plate's well, so wells compare by
            // position.
            var plate = new TemplatePlate(8, 12, TemplateType.Plate);

            Assert.Equal(96, plate.ReadWells.Count);
            Assert.Equal(1 * 12 + 2, plate.GetWell(1, 2).WellIndex());
            Assert.Equal<object>(new RowColumn(1, 2), plate.GetWell(1, 2));
        }

        [Fact]
        public void BlanksAreAssignedAndClearedOnlyOnTheGivenWells()
        {
            var plate = new TemplatePlate(8, 12, TemplateType.Plate);
            int modified = 0;
            // Counts AssignmentsModified raises: one for the assignment and one for the clear, two
            // in all.
            plate.AssignmentsModified += (s, e) => modified++;

            plate.AssignPlateBlanks(Wells(0, 0, 0, 1, 0, 2));
            // Clearing (0, 1) removes only that blank; the other two keep their order and stay
            // assigned.
            plate.ClearAssignment(Wells(0, 1));

            Assert.Equal(new[] { new RowColumn(0, 0), new RowColumn(0, 2) }, plate.PlateBlanks.Cast<RowColumn>());
            Assert.Equal(2, plate.AssignedWells.Count);
            Assert.Equal(2, modified);
        }

        [Fact]
        public void NarrowingTheReadWellsClearsBlanksOnWellsNoLongerRead()
        {
            var plate = new TemplatePlate(8, 12, TemplateType.Plate);
            plate.AssignPlateBlanks(Wells(0, 0, 7, 11));

            // Reading only (0, 0) and (0, 1) drops the blank at (7, 11), which is no longer read,
            // and keeps the one at (0, 0).
            plate.SetReadWells(new List<RowColumnBase> { plate.GetWell(0, 0), plate.GetWell(0, 1) });

            Assert.Equal(new RowColumnBase[] { new RowColumn(0, 0) }, plate.PlateBlanks);
            Assert.Equal(2, plate.ReadWells.Count);
        }

        [Fact]
        public void CloneKeepsIdAndBlanksInItsOwnCollection()
        {
            var plate = new TemplatePlate(8, 12, TemplateType.Plate);
            plate.AssignPlateBlanks(Wells(2, 3));

            // The clone keeps the plate's Id but owns its PlateBlanks collection, so clearing a
            // blank on the clone leaves the original's blank in place.
            var clone = (TemplatePlate)new GroupHierarchyCloneManager().GetTemplatePlateClone(plate);
            clone.ClearAssignment(Wells(2, 3));

            Assert.NotSame(plate, clone);
            Assert.Equal(plate.Id, clone.Id);
            Assert.Empty(clone.PlateBlanks);
            Assert.Single(plate.PlateBlanks);
        }

        /// <summary>
        /// YDirection is fixed at 1 and XDirection sets how many adjacent columns form one
        /// replicate. The row*10+column code is only unambiguous for columns below 10.
        /// </summary>
        private static List<int[]> Replicates(AssignSeriesDirection direction, bool reverse, int xDirection, RowColumnCollection wells)
        {
            var parameters = new AssignSeriesParameters { SelectedWells = wells, Direction = direction, IsReverseDirection = reverse, XDirection = xDirection, YDirection = 1 };
            return new ReplicateFactory().GetReplicates(parameters)
                .Select(set => set.Select(w => w.RowIndex * 10 + w.ColumnIndex).ToArray()).ToList();
        }

        [Fact]
        public void ReplicatesFollowTheSeriesDirection()
        {
            // A 2-row by 3-column block, one well a replicate (wells written as row*10+column).
            var block = Wells(1, 2, 0, 0, 0, 1, 0, 2, 1, 0, 1, 1);

            // Top walks column by column, downwards: 0, 10, 1, 11, 2, 12. Left walks row by row.
            // Reverse starts from the far side, which means the rightmost column for Top and the
            // bottom row for Left.
            Assert.Equal(new[] { 0, 10, 1, 11, 2, 12 }, Replicates(AssignSeriesDirection.Top, false, 1, block).Select(s => s.Single()));
            Assert.Equal(new[] { 0, 1, 2, 10, 11, 12 }, Replicates(AssignSeriesDirection.Left, false, 1, block).Select(s => s.Single()));
            Assert.Equal(new[] { 2, 12, 1, 11, 0, 10 }, Replicates(AssignSeriesDirection.Top, true, 1, block).Select(s => s.Single()));
            Assert.Equal(new[] { 10, 11, 12, 0, 1, 2 }, Replicates(AssignSeriesDirection.Left, true, 1, block).Select(s => s.Single()));
            // The caller's selection keeps its order.
            Assert.Equal(12, block[0].RowIndex * 10 + block[0].ColumnIndex);
        }

        [Fact]
        public void XDirectionGroupsAdjacentColumnsIntoOneReplicate()
        {
            // With XDirection 2, four wells in one row give two replicates of two adjacent columns
            // each. Parameters with no selected wells give null rather than an empty list.
            var result = Replicates(AssignSeriesDirection.Left, false, 2, Wells(0, 0, 0, 1, 0, 2, 0, 3));

            Assert.Equal(2, result.Count);
            Assert.Equal(new[] { 0, 1 }, result[0]);
            Assert.Equal(new[] { 2, 3 }, result[1]);
            Assert.Null(new ReplicateFactory().GetReplicates(new AssignSeriesParameters()));
        }

        [Fact]
        public void ReplicatesOfANonRectangularSelectionSpanItsWholeBox()
        {
            // Row 0 columns 1 and 2, and row 1 column 0: the last sorted well lies left of the first.
            var result = Replicates(AssignSeriesDirection.Left, false, 1, Wells(0, 1, 0, 2, 1, 0));

            // The expected four sets begin with an empty one for a box position that holds no
            // selected well, followed by one set each for wells (0,1), (0,2) and (1,0).
            Assert.Equal(new[] { new int[0], new[] { 1 }, new[] { 2 }, new[] { 10 } }, result);
        }

        [Fact]
        public void SeriesValuesStartAtTheStartingValueAndApplyTheOperator()
        {
            // The first call returns the starting value unchanged. Each later call applies the
            // operator to the previous value: 10, 20, 40 for "* 2", and 10, 7, 4 for "- 3".
            var multiply = new AssignSeriesMathOperatorValueGenerator(10, 2, MathOperator.Multiply);
            var subtract = new AssignSeriesMathOperatorValueGenerator(10, 3, MathOperator.Subtract);

            Assert.Equal(new[] { "10", "20", "40" }, new[] { multiply.GetNextDescriptorValue(), multiply.GetNextDescriptorValue(), multiply.GetNextDescriptorValue() });
            Assert.Equal(new[] { "10", "7", "4" }, new[] { subtract.GetNextDescriptorValue(), subtract.GetNextDescriptorValue(), subtract.GetNextDescriptorValue() });
        }

        [Fact]
        public void DivisionByZeroGivesInfAndOperatorNoneOrUnknownSymbolsAreRejected()
        {
            var divideByZero = new AssignSeriesMathOperatorValueGenerator(10, 0, MathOperator.Divide);

            // Dividing by zero gives "Inf" from the very first call, not the starting value, and
            // keeps giving it.
            Assert.Equal("Inf", divideByZero.GetNextDescriptorValue());
            Assert.Equal("Inf", divideByZero.GetNextDescriptorValue());
            // MathOperator.None, and a symbol with no operator such as "%", raise
            // ArgumentException. "/" and "*" map both ways.
            Assert.Throws<ArgumentException>(() => new AssignSeriesMathOperatorValueGenerator(1, 1, MathOperator.None).GetNextDescriptorValue());
            Assert.Equal(MathOperator.Divide, AssignSeriesMathOperatorValueGenerator.ConvertStringToMathOperators("/"));
            Assert.Equal("*", AssignSeriesMathOperatorValueGenerator.ConvertMathOperatorsToString(MathOperator.Multiply));
            Assert.Throws<ArgumentException>(() => AssignSeriesMathOperatorValueGenerator.ConvertStringToMathOperators("%"));
        }

        [Fact]
        public void NextSampleNameIncrementsTheTrailingNumberKeepingItsWidth()
        {
            // Only the trailing run of digits is incremented, and its width is kept: 007 becomes
            // 008. A carry widens the run: 099 becomes 100, 9 becomes 10. Earlier digits are left
            // alone: A1B23 becomes A1B24. A name with no trailing digits gets "01" appended.
            Assert.Equal("008", SampleNameGenerator.GenerateName("007"));
            Assert.Equal("100", SampleNameGenerator.GenerateName("099"));
            Assert.Equal("10", SampleNameGenerator.GenerateName("9"));
            Assert.Equal("S10", SampleNameGenerator.GenerateName("S09"));
            Assert.Equal("A1B24", SampleNameGenerator.GenerateName("A1B23"));
            Assert.Equal("Blank01", SampleNameGenerator.GenerateName("Blank"));
        }

        [Fact]
        public void NumbersBeyondIntRangeIncrementOnlyTheirTail()
        {
            // Digit runs longer than an int still increment, because only their tail changes: the
            // 14-digit number gains 1, and the 20-digit padded run keeps its zeros.
            Assert.Equal("12345678901235", SampleNameGenerator.GenerateName("12345678901234"));
            Assert.Equal("S00000000000000000002", SampleNameGenerator.GenerateName("S00000000000000000001"));
        }

        [Fact]
        public void InitialReplicateTextIsPaddedToTheWidthOfTheLastReplicate()
        {
            // The numeric tail is padded to the digit count the last replicate will need. 8
            // followed by 5 replicates reaches two digits, so it becomes 08. 5 with 3 stays within
            // one digit. S8 with 3 reaches two digits and becomes S08. Text with no digits is
            // returned unchanged.
            Assert.Equal("08", SampleNameGenerator.FormatInitialSampleTextBasedOnLastReplicate("8", 5));
            Assert.Equal("5", SampleNameGenerator.FormatInitialSampleTextBasedOnLastReplicate("5", 3));
            Assert.Equal("S08", SampleNameGenerator.FormatInitialSampleTextBasedOnLastReplicate("S8", 3));
            Assert.Equal("Std", SampleNameGenerator.FormatInitialSampleTextBasedOnLastReplicate("Std", 3));
        }
    }
}

/*
 * Tests WellHelper's plate builder and well naming: row letters with column numbers, optional
 * zero-padding, and the fixed 384-well layout. It also tests RowColumnCollection's corner and
 * first-row queries. WellHelper.Add0Perefix is static state shared by every test, so the test that
 * sets it restores it in a finally block.
 */
using System.Linq;
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.PlateUtility;
using Xunit;

namespace Program.Tests
{
    public class PlateUtilityTests
    {
        [Fact]
        public void GetWellPlateBuildsRowMajorWellsAndCachesBySize()
        {
            // GetWellPlate takes columns, then rows. A repeat call with the same size returns the
            // same instance. Index 95 is H12, the last of 8 lettered rows. (1, 1) has index 1*12+1
            // = 13 and is named B2.
            var plate = WellHelper.GetWellPlate(12, 8);

            Assert.Same(plate, WellHelper.GetWellPlate(12, 8));
            Assert.Equal(12, plate.ColumnCount());
            Assert.Equal(8, plate.RowCount());
            Assert.Equal(96, plate.GetWellCount());
            Assert.Equal("H12", plate.GetWell(95).WellName());
            Assert.Equal(13, plate.GetWell(1, 1).WellIndex());
            Assert.Equal("B2", ((INamedObject)plate.GetWell(1, 1)).DisplayName());
            Assert.Equal(13, plate.GetWellIndex("B2"));
            Assert.Equal(96, plate.GetWells().Count());
        }

        [Fact]
        public void WellPlateLookupsOutOfRange()
        {
            // On a 3-column, 2-row plate, index 6 gives null and an unknown name gives 0, the same
            // index as A1. Row 2 is out of range and throws.
            var plate = WellHelper.GetWellPlate(3, 2);

            Assert.Null(plate.GetWell(6));
            Assert.Equal(0, plate.GetWellIndex("Z9"));
            Assert.Throws<System.IndexOutOfRangeException>(() => plate.GetWell(2, 0));
        }

        [Fact]
        public void GetWellNameLabelsRowsPastZWithTwoLetters()
        {
            // Arguments are (index, column count). 25 with 24 columns is row 1, column 1, so B2.
            // 26 with 1 column is row 26, so AA1. 83 with 3 columns is row 27, column 2, so AB3.
            Assert.Equal("B2", WellHelper.GetWellName(25, 24));
            Assert.Equal("Z1", WellHelper.GetWellName(25, 1));
            Assert.Equal("AA1", WellHelper.GetWellName(26, 1));
            Assert.Equal("AB3", WellHelper.GetWellName(27 * 3 + 2, 3));
        }

        [Fact]
        public void ZeroPrefixPadsColumnToDigitsOfColumnCount()
        {
            try
            {
                // Padding uses the digit count of the column count: 24 columns pad to B02, and 3
                // columns leave B2. GetWellName384 pads as for 24 columns.
                WellHelper.Add0Perefix = true;

                Assert.Equal("B02", WellHelper.GetWellName(25, 24));
                Assert.Equal("B02", WellHelper.GetWellName384(25));
                Assert.Equal("B2", WellHelper.GetWellName(3, 2));
            }
            finally
            {
                WellHelper.Add0Perefix = false;
            }
        }

        [Fact]
        public void WellName384AndIndex384RoundTrip()
        {
            // The 384 layout has 16 rows, A to P, and 24 columns: 383 is P24. Parsing trims spaces
            // and accepts a padded column, so " B02 " is 1*24+1 = 25.
            Assert.Equal("P24", WellHelper.GetWellName384(383));
            Assert.Equal(383, WellHelper.GetWellIndex384("P24"));
            Assert.Equal(25, WellHelper.GetWellIndex384(" B02 "));
        }

        [Fact]
        public void GetWellIndex384RejectsBadNames()
        {
            // Bad names give int.MaxValue: a row past P, a lowercase letter, a blank name or a
            // non-numeric column. A null name throws instead.
            Assert.Equal(int.MaxValue, WellHelper.GetWellIndex384("Q1"));
            Assert.Equal(int.MaxValue, WellHelper.GetWellIndex384("a1"));
            Assert.Equal(int.MaxValue, WellHelper.GetWellIndex384("  "));
            Assert.Equal(int.MaxValue, WellHelper.GetWellIndex384("Bx"));
            Assert.Throws<System.NullReferenceException>(() => WellHelper.GetWellIndex384(null));
        }

        [Fact]
        public void GetWellsCountKnowsOnly384()
        {
            Assert.Equal(384, WellHelper.GetWellsCount(WellPlateType.Plate384));
            Assert.Equal(0, WellHelper.GetWellsCount((WellPlateType)7));
        }

        [Fact]
        public void RowColumnCollectionFindsCornersAndFirstRowRun()
        {
            var selection = new RowColumnCollection
            {
                new RowColumn(1, 0), new RowColumn(0, 3), new RowColumn(0, 0), new RowColumn(0, 1)
            };

            // Top-left is (0, 0). The run from it counts (0, 0) and (0, 1) but stops at the gap
            // before (0, 3), giving 2. The queries leave the selection's own order alone. An empty
            // selection gives null.
            Assert.Equal(new RowColumn(0, 0), selection.GetTopLeftRowColumn());
            Assert.Equal(new RowColumn(1, 0), selection.GetBottomRightColumn());
            Assert.Equal(2, selection.GetNumberOfAdjacentWellsInFirstRow());
            Assert.Equal(new RowColumn(1, 0), selection[0]);
            Assert.Null(new RowColumnCollection().GetTopLeftRowColumn());
        }

        [Fact]
        public void FirstRowRunEndsAtTheRowEndEvenWhenTheNextRowGoesOnAtTheNextColumn()
        {
            // (1, 2) follows the column sequence but lies on the next row, so the run stays at 2.
            var selection = new RowColumnCollection { new RowColumn(0, 0), new RowColumn(0, 1), new RowColumn(1, 2) };

            Assert.Equal(2, selection.GetNumberOfAdjacentWellsInFirstRow());
        }
    }
}

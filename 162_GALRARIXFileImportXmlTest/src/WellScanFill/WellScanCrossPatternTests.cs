/*
 * Checks the points WellScanCrossPattern.FillPoints returns for a square grid of the given
 * density: the middle row and middle column, ordered by the second coordinate and then the first.
 * A negative density must raise ImportException.
 */
using GALRARIX.FileImport.Xml.PlateData.WellScanFill;
using NUnit.Framework;
using System.Linq;
using GALRARIX.Import.Interfaces;

namespace GALRARIX.FileImport.Xml.Test.WellScanFill
{
    [TestFixture]
    class WellScanCrossPatternTests
    {
        #region Test Write
        [Test]
        public void FillPoints_WithDensity3_CorrectSequenceReturned()
        {
            var pattern = new WellScanCrossPattern();

            var fullfillpattern = pattern.FillPoints(3);

            // For density 3 the centre is at index 1: (1,0), then the full line (0,1),(1,1),(2,1),
            // then (1,2), five points in that exact order, since SequenceEqual compares position
            // by position.
            var correct = new[]
            {
                new Import.Interfaces.Utility.XYPair(1, 0),
                new Import.Interfaces.Utility.XYPair(0, 1),
                new Import.Interfaces.Utility.XYPair(1, 1),
                new Import.Interfaces.Utility.XYPair(2, 1),
                new Import.Interfaces.Utility.XYPair(1, 2)
            };

            Assert.IsTrue(fullfillpattern.SequenceEqual(correct), "Sequence not the same");
        }
        [Test]
        public void FillPoints_WithDensity2_CorrectSequenceReturned()
        {
            var pattern = new WellScanCrossPattern();

            var fullfillpattern = pattern.FillPoints(2);

            // With density 2 the expected centre is still index 1, so the cross keeps only three
            // points, (1,0),(0,1),(1,1), with nothing past index 1.
            var correct = new[]
            {
                new Import.Interfaces.Utility.XYPair(1, 0),
                new Import.Interfaces.Utility.XYPair(0, 1),
                new Import.Interfaces.Utility.XYPair(1, 1)
            };

            Assert.IsTrue(fullfillpattern.SequenceEqual(correct), "Sequence not the same");
        }

        [Test]
        [ExpectedException(typeof(ImportException))]
        public void FillPoints_WithDensityMinutes1_ExpectImportException()
        {
            var pattern = new WellScanCrossPattern();
            // Density -1 must throw ImportException; the test fails if the call returns normally.
            pattern.FillPoints(-1);
           
        }

        #endregion
    }
}

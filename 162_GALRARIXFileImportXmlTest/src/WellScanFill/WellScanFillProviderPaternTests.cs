/*
 * Checks WellScanFillPattern.FillPoints, which returns every cell of a density by density grid,
 * density squared points in all, ordered by the first coordinate and then the second. A negative
 * density must raise ImportException.
 */
using GALRARIX.FileImport.Xml.PlateData.WellScanFill;
using NUnit.Framework;
using System.Linq;
using GALRARIX.Import.Interfaces;

namespace GALRARIX.FileImport.Xml.Test.WellScanFill
{
    [TestFixture]
    class WellScanFillProviderPaternTests
    {
        [Test]
        public void FillPoints_WithDensity3_CorrectSequenceReturned()
        {
            var pattern = new WellScanFillPattern();

            var fullfillpattern = pattern.FillPoints(3);

            // For density 3 the first coordinate stays at 0 while the second runs 0, 1, 2, then
            // the first moves to 1 and then 2, giving 3 × 3 = 9 points.
            var correct = new[]
            {
                new Import.Interfaces.Utility.XYPair(0, 0),
                new Import.Interfaces.Utility.XYPair(0, 1),
                new Import.Interfaces.Utility.XYPair(0, 2),
                new Import.Interfaces.Utility.XYPair(1, 0),
                new Import.Interfaces.Utility.XYPair(1, 1),
                new Import.Interfaces.Utility.XYPair(1, 2),
                new Import.Interfaces.Utility.XYPair(2, 0),
                new Import.Interfaces.Utility.XYPair(2, 1),
                new Import.Interfaces.Utility.XYPair(2, 2)
            };

            Assert.IsTrue(fullfillpattern.SequenceEqual(correct), "Sequence not the same");
        }
        [Test]
        public void FillPoints_WithDensity2_CorrectSequenceReturned()
        {
            var pattern = new WellScanFillPattern();

            var fullfillpattern = pattern.FillPoints(2);

            // Density 2 gives 2 × 2 = 4 points in the same order; SequenceEqual fails if any point
            // is out of place, so the order is part of what is tested.
            var correct = new[]
            {
                new Import.Interfaces.Utility.XYPair(0, 0),
                new Import.Interfaces.Utility.XYPair(0, 1),
                new Import.Interfaces.Utility.XYPair(1, 0),
                new Import.Interfaces.Utility.XYPair(1, 1)
            };

            Assert.IsTrue(fullfillpattern.SequenceEqual(correct), "Sequence not the same");
        }

        [Test]
        [ExpectedException(typeof(ImportException))]
        public void FillPoints_WithDensityMinutes1_ExpectImportException()
        {
            var pattern = new WellScanFillPattern();
            // Density -1 must throw ImportException; the test fails if the call returns normally.
            pattern.FillPoints(-1);
           
        }
    }
}

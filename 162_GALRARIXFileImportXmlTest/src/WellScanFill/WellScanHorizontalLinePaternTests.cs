/*
 * Checks WellScanHorizontalLinePattern.FillPoints, which returns a single line of density points
 * with the second coordinate held at 1 and the first running from 0 upward. A negative density
 * must raise ImportException.
 */
using GALRARIX.FileImport.Xml.PlateData.WellScanFill;
using NUnit.Framework;
using System.Linq;
using GALRARIX.Import.Interfaces;

namespace GALRARIX.FileImport.Xml.Test.WellScanFill
{
    [TestFixture]
    class WellScanHorizontalLinePaternTests
    {
        #region Test Write
        [Test]
        public void FillPoints_WithDensity3_CorrectSequenceReturned()
        {
            var pattern = new WellScanHorizontalLinePattern();

            var fullfillpattern = pattern.FillPoints(3);

            // Density 3 gives the first coordinate 0, 1, 2 with the second fixed at 1, three
            // points in that order.
            var correct = new[]
            {
                new Import.Interfaces.Utility.XYPair(0, 1),
                new Import.Interfaces.Utility.XYPair(1, 1),
                new Import.Interfaces.Utility.XYPair(2, 1)
            };

            Assert.IsTrue(fullfillpattern.SequenceEqual(correct), "Sequence not the same");
        }
        [Test]
        public void FillPoints_WithDensity2_CorrectSequenceReturned()
        {
            var pattern = new WellScanHorizontalLinePattern();

            var fullfillpattern = pattern.FillPoints(2);

            // Density 2 keeps the line at index 1 as well, which is the last index of a grid two
            // cells wide.
            var correct = new[]
            {
                new Import.Interfaces.Utility.XYPair(0, 1),
                new Import.Interfaces.Utility.XYPair(1, 1)
            };

            Assert.IsTrue(fullfillpattern.SequenceEqual(correct), "Sequence not the same");
        }

        [Test]
        [ExpectedException(typeof(ImportException))]
        public void FillPoints_WithDensityMinutes1_ExpectImportException()
        {
            var pattern = new WellScanHorizontalLinePattern();
            // Density -1 must throw ImportException; the test fails if the call returns normally.
            pattern.FillPoints(-1);
           
        }

        #endregion
    }
}

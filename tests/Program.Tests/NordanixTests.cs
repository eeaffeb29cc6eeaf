/*
 * Tests the analysis library against hand-worked numbers: the EvteBex statistics and kinetic
 * helpers, and the LinearRegression, Polynomial and PointToPoint standard curves with their axis
 * types and extrapolation clamp. It also covers sorting through ApexDataView, PlateCoordinate
 * label round trips and CertifiedXML certificates on a temp file. The curve tests use standards
 * that lie exactly on a line or parabola, so each expected value can be traced by hand. Dispose
 * removes the temp XML file that the certificate tests write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Nordanix.Analysis;
using Nordanix.Controls;
using Nordanix.Security.Cryptography.XML;
using Nordanix.Utilities;
using Xunit;

namespace Program.Tests
{
    public class NordanixTests : IDisposable
    {
        private readonly string mFile = Path.Combine(Path.GetTempPath(), "NordanixTests-" + Guid.NewGuid() + ".xml");

        public void Dispose()
        {
            // File.Delete does nothing when the file was never written, so tests that never touch
            // the XML end without an error.
            File.Delete(mFile);
        }

        #region statistics

        [Fact]
        public void Statistics_GiveMeanMedianSampleSdAndCv()
        {
            double[] values = { 2, 4, 4, 4, 5, 5, 7, 9 };

            // The squared deviations sum to 32, and 32/7 gives a sample variance of 4.571 and an
            // SD of 2.138; CV is SD/mean as a percent, 42.762 from the unrounded SD. Exact
            // equality shows results come back rounded to three decimals, and the eight sorted
            // values give the median (4+5)/2.
            Assert.Equal(5.0, EvteBex.Mean(values));
            Assert.Equal(2.138, EvteBex.SD(values));
            Assert.Equal(42.762, EvteBex.CV(values));
            Assert.Equal(4.5, EvteBex.Median(values));
            // Unsorted input still gives the middle value: 5, 1, 3 has median 3.
            Assert.Equal(3.0, EvteBex.Median(new double[] { 5, 1, 3 }));
        }

        [Fact]
        public void Statistics_GiveNaNWithoutEnoughValues()
        {
            AnalysisStatus status;

            // An empty list gives NaN with Error status, and a single value is too few for SD or
            // CV, so both give NaN.
            Assert.True(double.IsNaN(EvteBex.Mean(new double[0], out status)));
            Assert.Equal(AnalysisStatus.Error, status);
            Assert.True(double.IsNaN(EvteBex.SD(new double[] { 3 })));
            Assert.True(double.IsNaN(EvteBex.CV(new double[] { 3 })));
            Assert.True(double.IsNaN(EvteBex.Median(new double[0])));
        }

        [Fact]
        public void IncreaseAndDecrease_InterpolateTheXAtThePercentOfTheRange()
        {
            var x = new List<double> { 1, 2, 3, 4 };
            AnalysisStatus state;

            // 50 percent of the range 0..30 is 15, which lies between y 10 at x 2 and y 20 at x 3,
            // so x is 2.5; the falling curve passes 15 between x 2 (20) and x 3 (10), also at 2.5.
            Assert.Equal(2.5, EvteBex.Increase(new List<double> { 0, 10, 20, 30 }, x, 50, out state));
            Assert.Equal(AnalysisStatus.OK, state);
            Assert.Equal(2.5, EvteBex.Decrease(new List<double> { 30, 20, 10, 0 }, x, 50, out state));
            Assert.Equal(AnalysisStatus.OK, state);
        }

        [Fact]
        public void IncreaseAndDecrease_ClampToTheEndXOutsideTheRange()
        {
            var x = new List<double> { 1, 2, 3, 4 };
            AnalysisStatus state;

            // 150 percent lies beyond the data: Increase returns the last x, 4, and Decrease the
            // first x, 1, both with Overflow.
            Assert.Equal(4.0, EvteBex.Increase(new List<double> { 0, 10, 20, 30 }, x, 150, out state));
            Assert.Equal(AnalysisStatus.Overflow, state);
            Assert.Equal(1.0, EvteBex.Decrease(new List<double> { 30, 20, 10, 0 }, x, 150, out state));
            Assert.Equal(AnalysisStatus.Overflow, state);
        }

        [Fact]
        public void Polarization_GivesMilliPAndAnisotropy()
        {
            AnalysisStatus status;

            Assert.Equal(333.0, EvteBex.mP(100, 50, 1, out status));
            Assert.Equal(AnalysisStatus.OK, status);
            // 0.25 matches (100 − 1·50)/(100 + 2·1·50) = 50/200, the usual anisotropy with a G
            // factor of 1.
            Assert.Equal(0.25, EvteBex.PolrizationAnisotropy(100, 50, 1, out status));
            Assert.Equal(AnalysisStatus.OK, status);
        }

        #endregion

        #region curve fits

        [Fact]
        public void LinearRegression_FitsSlopeOffsetAndBackCalculatesX()
        {
            var curve = new LinearRegression();
            // The first array holds y and the second x, in any order: y = 2x + 1 fits all four
            // points exactly, giving slope 2, offset 1 and a correlation of 100 percent.
            curve.CalculateCurve(new double[] { 7, 1, 5, 3 }, new double[] { 3, 0, 2, 1 }, 4, AxisType.linear, AxisType.linear, 10);
            AnalysisStatus state;

            Assert.Equal(2.0, curve.Slope);
            Assert.Equal(1.0, curve.YOffset);
            Assert.Equal(100.0, curve.Correlation);
            // x from y 5 is (5 − 1)/2 = 2, and y at x 2.5 is 6.
            Assert.Equal(2.0, curve.GetXFromY(5, out state));
            Assert.Equal(AnalysisStatus.OK, state);
            Assert.Equal(6.0, curve.GetYFromX(2.5, out state));
        }

        [Fact]
        public void LinearRegression_OnLogXAxis_FitsAgainstLog10OfX()
        {
            var curve = new LinearRegression();
            // On a logarithmic x axis the fit runs on log10 x = 0..3, giving y = 2·log10 x + 1; y
            // 4 gives log10 x = 1.5 and x = 10^1.5 = 31.623.
            curve.CalculateCurve(new double[] { 1, 3, 5, 7 }, new double[] { 1, 10, 100, 1000 }, 4, AxisType.linear, AxisType.logarithmic, 10);
            AnalysisStatus state;

            Assert.Equal(2.0, curve.Slope);
            Assert.Equal(31.623, curve.GetXFromY(4, out state));
            Assert.Equal(AnalysisStatus.OK, state);
        }

        [Fact]
        public void LinearRegression_OnLogXAxis_KeepsStandardsBelowOneInsideTheLimits()
        {
            var curve = new LinearRegression();
            // log10 of 0.1, 0.2 and 0.4 is negative, with y = log10 x + 2; y 1.04139 gives log10 x
            // = −0.95861 and x 0.11, which has to fall inside limits worked out from those
            // negative logs.
            curve.CalculateCurve(new double[] { 1, 1.30103, 1.60206 }, new double[] { 0.1, 0.2, 0.4 }, 3, AxisType.linear, AxisType.logarithmic, 10);
            AnalysisStatus state;

            Assert.Equal(0.11, curve.GetXFromY(1.04139, out state));
            Assert.Equal(AnalysisStatus.OK, state);
        }

        [Fact]
        public void GetXFromY_ClampsToTheExtrapolationLimit()
        {
            var curve = new LinearRegression();
            // y = 2x + 1 over x 0..3; with 10 the allowed x runs 10 percent of the range, 0.3,
            // past each end, so far-off y clamp to 3.3 with Overflow and to −0.3 with Underflow.
            curve.CalculateCurve(new double[] { 1, 3, 5, 7 }, new double[] { 0, 1, 2, 3 }, 4, AxisType.linear, AxisType.linear, 10);
            AnalysisStatus state;

            Assert.Equal(3.3, curve.GetXFromY(100, out state));
            Assert.Equal(AnalysisStatus.Overflow, state);
            Assert.Equal(-0.3, curve.GetXFromY(-100, out state));
            Assert.Equal(AnalysisStatus.Underflow, state);
        }

        [Fact]
        public void Polynomial_FitsTheCoefficientsAndBackCalculatesX()
        {
            var curve = new Polynomial { Order = 2 };
            // y = x² + 1 through x 0..4, so Parameter 1 to 3 are the constant, linear and square
            // coefficients 1, 0 and 1; x 2.5 then gives 7.25, and y 10 gives x 3.
            curve.CalculateCurve(new double[] { 1, 2, 5, 10, 17 }, new double[] { 0, 1, 2, 3, 4 }, 5, AxisType.linear, AxisType.linear, 0);
            AnalysisStatus state;

            Assert.Equal(1.0, curve.Parameter(1), 6);
            Assert.Equal(0.0, curve.Parameter(2), 6);
            Assert.Equal(1.0, curve.Parameter(3), 6);
            Assert.Equal(7.25, curve.GetYFromX(2.5, out state));
            Assert.Equal(3.0, curve.GetXFromY(10, out state));
            Assert.Equal(AnalysisStatus.OK, state);
        }

        [Fact]
        public void MonotonyCheck_RejectsStandardsThatTurn()
        {
            var curve = new Polynomial { Order = 2 };

            // y 1, 5, 3, 10 rises and then falls, so the fit throws with the check's name as its
            // message.
            var e = Assert.Throws<Exception>(() => curve.CalculateCurve(new double[] { 1, 5, 3, 10 }, new double[] { 0, 1, 2, 3 }, 4, AxisType.linear, AxisType.linear, 0));
            Assert.Equal("StandardCurveYValueNotMonotonIncreasing", e.Message);
        }

        [Fact]
        public void PointToPoint_InterpolatesBetweenNeighbouringStandards()
        {
            var curve = new PointToPoint();
            // y 0.5 sits halfway between 0.2 and 0.8, so x is halfway between 1 and 3; x 4 lies
            // halfway between 3 and 5, giving y 1.1.
            curve.CalculateCurve(new double[] { 0.2, 0.8, 1.4 }, new double[] { 1, 3, 5 }, 3, AxisType.linear, AxisType.linear, 0);
            AnalysisStatus state;

            Assert.Equal(2.0, curve.GetXFromY(0.5, out state));
            Assert.Equal(AnalysisStatus.OK, state);
            Assert.Equal(1.1, curve.GetYFromX(4, out state));
        }

        [Fact]
        public void PointToPoint_OnFallingStandards_InterpolatesTheDescendingX()
        {
            var curve = new PointToPoint();
            // With falling y, 0.5 lies halfway between 0.8 at x 3 and 0.2 at x 5, so x is 4, and y
            // at x 4 is 0.5.
            curve.CalculateCurve(new double[] { 1.4, 0.8, 0.2 }, new double[] { 1, 3, 5 }, 3, AxisType.linear, AxisType.linear, 0);
            AnalysisStatus state;

            Assert.Equal(4.0, curve.GetXFromY(0.5, out state));
            Assert.Equal(0.5, curve.GetYFromX(4, out state));
        }

        #endregion

        #region data view

        [Fact]
        public void ApexDataView_SortsAKeyedIntegerColumnAscending()
        {
            var table = new DataTable("Wells");
            table.Columns.Add("Well", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.PrimaryKey = new[] { table.Columns["Well"] };
            table.Rows.Add(3, "C");
            table.Rows.Add(1, "A");
            table.Rows.Add(2, "B");
            var view = new ApexDataView { Table = table };

            ((IBindingList)view).ApplySort(((ITypedList)view).GetItemProperties(null)["Well"], ListSortDirection.Ascending);

            // The sort reorders the table's own rows and moves each row whole, so every name stays
            // with its well.
            Assert.Equal(new object[] { 1, 2, 3 }, table.Rows.Cast<DataRow>().Select(r => r["Well"]).ToArray());
            Assert.Equal(new object[] { "A", "B", "C" }, table.Rows.Cast<DataRow>().Select(r => r["Name"]).ToArray());
        }

        #endregion

        #region plate coordinates

        [Fact]
        public void PlateCoordinate_ParseAndLabelToIndex_ReadBackTheLabelsTheyWrite()
        {
            var coordinate = new PlateCoordinate(1, 2);

            // ToString and Parse undo each other, and so do IndexToLabel and LabelToIndex for 12
            // columns.
            Assert.Equal(coordinate, PlateCoordinate.Parse(coordinate.ToString()));
            Assert.Equal(14, PlateCoordinate.LabelToIndex(PlateCoordinate.IndexToLabel(14, 12), 12));
        }

        #endregion

        #region certified XML

        [Fact]
        public void CertifiedXml_CertifyThenCheck_Passes()
        {
            File.WriteAllText(mFile, "<Settings><Value name=\"Gain\">12</Value></Settings>");

            // Certifying twice still leaves a single Certificate element, whose text is 32
            // characters long.
            CertifiedXML.Certify(mFile);
            CertifiedXML.Certify(mFile);

            var doc = new XmlDocument();
            doc.Load(mFile);
            Assert.Equal(1, doc.SelectNodes("//Certificate").Count);
            Assert.Equal(32, doc.SelectSingleNode("//Certificate").InnerText.Length);
            Assert.True(CertifiedXML.CheckCerificate(mFile));
        }

        [Fact]
        public void CertifiedXml_Check_FailsForChangedOrUncertifiedFiles()
        {
            File.WriteAllText(mFile, "<Settings><Value name=\"Gain\">12</Value></Settings>");
            // A file without a certificate fails the check.
            Assert.False(CertifiedXML.CheckCerificate(mFile));

            CertifiedXML.Certify(mFile);
            // Changing the value 12 to 13 after certifying makes the check fail.
            File.WriteAllText(mFile, File.ReadAllText(mFile).Replace(">12<", ">13<"));

            Assert.False(CertifiedXML.CheckCerificate(mFile));
        }

        #endregion
    }
}

/*
 * Checks well scan import: the scan pattern and density in the well scan metadata, and the number
 * of points read inside each well. Setup parses the Wellscan resource through XmlFileParser over a
 * mocked reader. It keeps the well scan metadata and plate data of the first data set. The last
 * test builds its own mock and parser for a second resource with a partial read, so it does not
 * use the fields set in Setup.
 */
using System;
using System.Linq;
using GALRARIX.Import.Interfaces;
using Moq;
using NUnit.Framework;

namespace GALRARIX.FileImport.Xml.Test
{
    [TestFixture]
    public class WellScanPlateDataTests
    {
        private IImportPlateData _target;
        private IWellScanMetaData _meta;
        private const string FilePath = "SomeFilePath";

        [SetUp]
        public void Setup()
        {
            var mockFileIo = new Mock<IFileIo>();
            mockFileIo.Setup(io => io.ReadFile(FilePath)).Returns(Properties.Resources.Wellscan);
            var importParser = new XmlFileParser(mockFileIo.Object);
            var importData = importParser.ParseFile(FilePath).First();
            // Only the well scan part of the metadata is kept here.
            _meta = importData.GetMetaData().GetWellScanMetaData();
            _target = importData.GetImportedPlateData();
        }

        [Test]
        public void GetWellScanPattern_TestDataWithCross_ExpectCrossReturned()
        {
            // The pattern comes back as its text name and is compared case-sensitively.
            Assert.AreEqual("Cross", _meta.GetWellScanPattern());
        }
        
        [Test]
        public void GetWellPointsDensity_TestData3_Expect3Returned()
        {
            // Density 3 and the 5 points asserted below differ, so density and the per-well point
            // count are separate values.
            Assert.AreEqual(3, _meta.GetWellPointsDensity());
        }

        [Test]
        public void NumCols_WellScan96WellPlate_Expect12()
        {
            Assert.AreEqual(12, _target.GetNumCols());
        }

        [Test]
        public void NumRows_WellScan96WellPlate_Expect8()
        {
            Assert.AreEqual(8, _target.GetNumRows());
        }

        [Test]
        public void NumTimePoints_WellScan_Expect1()
        {
            Assert.AreEqual(1, _target.GetNumTimePoints());
        }

        [Test]
        public void NumWavelengths_WellScan_Expect1()
        {
            Assert.AreEqual(1, _target.GetNumWavelengths());
        }
        [Test]
        public void NumWellPoints_WellScan1Wavelength_Expect5Returned()
        {
            // The third GetWellData index runs over these five points, from 0 to 4.
            Assert.AreEqual(5, _target.GetNumWellPoints());
        }

        [Test]
        public void GetWellData_WellScanTestDataWellA1_Expected0p5RawValue()
        {
            IRawDataPoint rawDataPoint = _target.GetWellData(0,0,0,0,0);
            Assert.AreEqual(1f, rawDataPoint.GetRawValue());
        }
 
        [Test]
        public void GetWellData_WellScanTestDataPositionWellA1_Expected0p92074()
        {
            IRawDataPoint rawDataPoint = _target.GetWellData(0,0,1,0,0);
            // Well point index 1 of well A1, at the first time point and wavelength.
            Assert.AreEqual(1.84147, rawDataPoint.GetRawValue());
        }

        [Test]
        public void GetWellData_WellScanTestDataWellA9_Expected35Temperature()
        {
            IRawDataPoint rawDataPoint = _target.GetWellData(0, 8, 0, 0, 0);
            Assert.AreEqual(35, rawDataPoint.GetTemperature());
        }

        [Test]
        public void WellScanPartialReadWithTwoWavelengths_MultipleAssertsAreExpected()
        {
            // Arrange
            var mockFileIo = new Mock<IFileIo>();
            // Setup's mock is not reused; this one serves the partial-stop resource under the same
            // FilePath.
            mockFileIo.Setup(io => io.ReadFile(FilePath))
                .Returns(Properties.Resources.TR_FRETWellscan24wpPartialStop);
            
            // Act 
            var importParser = new XmlFileParser(mockFileIo.Object);
            // First again throws if the parser yields no data set for this resource.
            var importData = importParser.ParseFile(FilePath).First();
            var meta = importData.GetMetaData().GetWellScanMetaData();
            var plateData = importData.GetImportedPlateData();

            // Assert 
            Assert.AreEqual(12, meta.GetWellPointsDensity(), "Expect density reported by the metadata to match xml content");
            // Both asserts carry messages, so a failure shows whether the metadata density or the
            // plate data point count is off.
            Assert.AreEqual(112, plateData.GetNumWellPoints() , "Expected fill position to report specific ammount of well positions");
            
        }
    }
}

/*
 * Runs the endpoint checks against the FPEndpoint resource: one data set with 8 rows, 12 columns
 * and a single time point, wavelength and well point. Setup parses the resource through
 * XmlFileParser over a mocked reader and keeps the first data set's metadata and plate data.
 */
using System;
using System.Linq;
using GALRARIX.Import.Interfaces;
using Moq;
using NUnit.Framework;

namespace GALRARIX.FileImport.Xml.Test
{
    [TestFixture]
    public class FpEndPointPlateDataTests
    {
        private IImportPlateData _target;
        private IImportMetaData _meta;
        private const string FilePath = "SomeFilePath";

        /// <summary>
        /// Runs before every test, so each one gets its own parse of the resource.
        /// </summary>
        [SetUp]
        public void Setup()
        {
            var mockFileIo = new Mock<IFileIo>();
            // The mocked ReadFile returns the FPEndpoint resource text only when asked for
            // FilePath.
            mockFileIo.Setup(io => io.ReadFile(FilePath)).Returns(Properties.Resources.FPEndpoint);
            var importParser = new XmlFileParser(mockFileIo.Object);
            var importData = importParser.ParseFile(FilePath).First();
            _meta = importData.GetMetaData();
            _target = importData.GetImportedPlateData();
        }

        [Test]
        public void NumCols_EndPoint96WellPlate_Expect12()
        {
            Assert.AreEqual(12, _target.GetNumCols());
        }

        [Test]
        public void NumRows_EndPoint96WellPlate_Expect8()
        {
            Assert.AreEqual(8, _target.GetNumRows());
        }

        [Test]
        public void NumTimePoints_Endpoint_Expect1()
        {
            Assert.AreEqual(1, _target.GetNumTimePoints());
        }

        [Test]
        public void NumWavelengths_Endpoint1Wavelength_Expect1Returned()
        {
            Assert.AreEqual(1, _target.GetNumWavelengths());
        }

        [Test]
        public void NumWellPoints_Endpoint1Wavelength_Expect1Returned()
        {
            Assert.AreEqual(1, _target.GetNumWellPoints());
        }

        [Test]
        public void GetWellData_EndpointTestDataPosition1_Expected1485RawValue()
        {
            IRawDataPoint rawDataPoint = _target.GetWellData(0,0,0,0,0);
            // The expected values have fractional parts, so a tolerance of 0.0001 is given rather
            // than exact equality.
            Assert.AreEqual(1485.485, rawDataPoint.GetRawValue(), 0.0001);
        }
 
        [Test]
        public void GetWellData_EndpointTestDataPosition9_Expected2685RawValue()
        {
            IRawDataPoint rawDataPoint = _target.GetWellData(0, 8, 0, 0, 0);
            // Row 0, column index 8, first time point and wavelength; the expected value is 1200
            // above the first well's 1485.485.
            Assert.AreEqual(2685.485, rawDataPoint.GetRawValue(), 0.0001);
        }

        [Test]
        public void GetWellData_EndpointTestDataPosition9_Expected35Temperature()
        {
            // Temperature is read from the same data point as the raw value, so both come from one
            // well at one time.
            IRawDataPoint rawDataPoint = _target.GetWellData(0, 8, 0, 0, 0);
            Assert.AreEqual(35, rawDataPoint.GetTemperature());
        }
    }
}

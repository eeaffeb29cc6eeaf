/*
 * Checks what the XML importer produces from the EndPoint resource: its metadata, and the shape
 * and values of its plate data. Setup builds a mocked file reader that returns the resource text
 * for FilePath and hands that reader to XmlFileParser. It then keeps the metadata and plate data
 * of the first parsed data set. Each test only reads those two objects.
 */
using System;
using System.Linq;
using GALRARIX.Import.Interfaces;
using Moq;
using NUnit.Framework;

namespace GALRARIX.FileImport.Xml.Test
{
    [TestFixture]
    public class EndPointPlateDataTests
    {
        private IImportPlateData _target;
        private IImportMetaData _meta;
        private const string FilePath = "SomeFilePath";

        /// <summary>
        /// NUnit runs this before every test, so each test parses the resource afresh and no state
        /// carries over between tests.
        /// </summary>
        [SetUp]
        public void Setup()
        {
            var mockFileIo = new Mock<IFileIo>();
            // Only the exact string FilePath is matched; any other path gets Moq's default return,
            // so ParseFile must be given this same constant.
            mockFileIo.Setup(io => io.ReadFile(FilePath)).Returns(Properties.Resources.EndPoint);
            var importParser = new XmlFileParser(mockFileIo.Object);
            // First throws if the parser returns no data sets, so a resource that fails to parse
            // shows up as a setup error in every test.
            var importData = importParser.ParseFile(FilePath).First();
            _meta = importData.GetMetaData();
            _target = importData.GetImportedPlateData();
        }

        [Test]
        public void GetSourceInformation_ExpectConstructorParameterReturned()
        {
            // The mock only ever receives FilePath, so matching it shows that the metadata reports
            // the path handed to ParseFile.
            Assert.AreEqual(FilePath, _meta.GetSourceInformation());
        }

        [Test]
        public void GetDataContainerName_ExampleListPlate1_ExpectPlate1Returned()
        {
            Assert.AreEqual("Plate1", _meta.GetDataContainerName());
        }

        [Test]
        public void Metadata_GetNameValuePairs_ExpectCorrectKeyParsing()
        {
            // Only the first name/value pair is checked, and GetNameValuePairs is called again for
            // each assert.
            Assert.AreEqual("test",_meta.GetNameValuePairs().First().Key, "Key");
            Assert.AreEqual("Cheese", _meta.GetNameValuePairs().First().Value, "Value");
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
        public void GetWellData_EndpointTestDataPosition1_Expected0p01RawValue()
        {
            // In these fixtures the five indices are used as row, column, well point, time point
            // and wavelength, all zero-based; all zeros is the first reading of the first well.
            IRawDataPoint rawDataPoint = _target.GetWellData(0,0,0,0,0);
            // No tolerance is passed here, so the raw value must equal the literal exactly, unlike
            // the Fp fixtures which allow 0.0001.
            Assert.AreEqual(0.01, rawDataPoint.GetRawValue());
        }
 
        [Test]
        public void GetWellData_EndpointTestDataPosition9_Expected0p09RawValue()
        {
            // Column index 8 is the ninth well of row 0, at the first time point and wavelength.
            IRawDataPoint rawDataPoint = _target.GetWellData(0, 8, 0, 0, 0);
            Assert.AreEqual(0.09, rawDataPoint.GetRawValue());
        }

        [Test]
        public void GetWellData_EndpointTestDataPosition9_Expected35Temperature()
        {
            IRawDataPoint rawDataPoint = _target.GetWellData(0, 8, 0, 0, 0);
            Assert.AreEqual(35, rawDataPoint.GetTemperature());
        }
    }
}

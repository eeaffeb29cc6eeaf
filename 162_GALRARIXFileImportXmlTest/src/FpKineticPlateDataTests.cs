/*
 * Checks kinetic import of the FPKinetic resource: its time point metadata, plus a plate of 8 rows
 * and 12 columns with three time points, one wavelength and one well point. Setup parses the
 * resource through XmlFileParser over a mocked reader. It keeps the time point metadata and the
 * plate data of the first data set. The well tests step along the time index and the column index
 * to show that each reading lands at its own position.
 */
using System;
using System.Linq;
using GALRARIX.Import.Interfaces;
using Moq;
using NUnit.Framework;

namespace GALRARIX.FileImport.Xml.Test
{
    [TestFixture]
    public class FpKineticPlateDataTests
    {
        private IImportPlateData _target;
        private ITimePointMetaData _meta;
        private const string FilePath = "SomeFilePath";
        
        [SetUp]
        public void Setup()
        {
            var mockFileIo = new Mock<IFileIo>();
            mockFileIo.Setup(io => io.ReadFile(FilePath)).Returns(Properties.Resources.FPKinetic);
            var importParser = new XmlFileParser(mockFileIo.Object);
            var importData = importParser.ParseFile(FilePath).First();
            // The time point part is reached through the data set's metadata; this fixture keeps
            // only that part, not the general metadata.
            _meta = importData.GetMetaData().GetTimePointMetaData();
            _target = importData.GetImportedPlateData();
        }

        [Test]
        public void TimePointMetaData_GetRunTimeInSeconds_Expect10()
        {
            // Run time is compared as a float number of seconds.
            Assert.AreEqual(600.0f, _meta.GetRunTimeInSeconds());
        }

        [Test]
        public void TimePointMetaData_GetTimeIntervalInSeconds_Expect239()
        {
            // The interval is likewise a float in seconds, checked exactly.
            Assert.AreEqual(239.0f,_meta.GetTimeIntervalInSeconds());
        }

        [Test]
        public void NumCols_Kinetic96WellPlate_Expect12()
        {
            Assert.AreEqual(12, _target.GetNumCols());
        }

        [Test]
        public void NumRows_Kinetic96WellPlate_Expect8()
        {
            Assert.AreEqual(8, _target.GetNumRows());
        }

        [Test]
        public void NumTimePoints_Kinetic_Expect3()
        {
            Assert.AreEqual(3, _target.GetNumTimePoints());
        }

        [Test]
        public void NumWavelengths_Kinetic1Wavelength_Expect1Returned()
        {
            Assert.AreEqual(1, _target.GetNumWavelengths());
        }
        [Test]
        public void NumWellPoints_Kinetic1Wavelength_Expect1Returned()
        {
            Assert.AreEqual(1, _target.GetNumWellPoints());
        }

        [Test]
        public void GetWellData_KineticTestDataPosition1_Expected1485RawValue()
        {
            IRawDataPoint rawDataPoint = _target.GetWellData(0,0,0,0,0);
            Assert.AreEqual(1485.485, rawDataPoint.GetRawValue(), 0.0001);
        }
 
        [Test]
        public void GetWellData_KineticTestDataPositionWellA1Time2_Expected1585()
        {
            // The fourth index is the time point: index 1 is the second read of well A1, 100 above
            // the first read's 1485.485.
            IRawDataPoint rawDataPoint = _target.GetWellData(0, 0,0, 1, 0);
            Assert.AreEqual(1585.485, rawDataPoint.GetRawValue(), 0.0001);
        }

        [Test]
        public void GetWellData_KineticTestDataPositionWellA2Time2_Expected1785()
        {
            IRawDataPoint rawDataPoint = _target.GetWellData(0, 1, 0, 1, 0);
            // Column index 1 at the same second read gives 1785.485, 200 above A1. This shows the
            // column and time indices are kept apart.
            Assert.AreEqual(1785.485, rawDataPoint.GetRawValue(), 0.0001);
        }

        [Test]
        public void GetWellData_KineticTestDataWellA9_Expected35Temperature()
        {
            IRawDataPoint rawDataPoint = _target.GetWellData(0, 8, 0, 0, 0);
            // Temperature is checked at column index 8 of the first read.
            Assert.AreEqual(35, rawDataPoint.GetTemperature());
        }
    }
}

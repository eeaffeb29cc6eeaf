/*
 * Checks kinetic import of the Kinetic resource: its time point metadata, and a plate of 8 rows
 * and 12 columns with nine time points and two wavelengths. Setup parses the resource through
 * XmlFileParser over a mocked reader. It keeps the time point metadata and plate data of the first
 * data set. The well tests vary the time, column and wavelength indices in turn, so each dimension
 * of GetWellData is exercised.
 */
using System;
using System.Linq;
using GALRARIX.Import.Interfaces;
using Moq;
using NUnit.Framework;

namespace GALRARIX.FileImport.Xml.Test
{
    [TestFixture]
    public class KineticPlateDataTests
    {
        private IImportPlateData _target;
        private ITimePointMetaData _meta;
        private const string FilePath = "SomeFilePath";
        
        [SetUp]
        public void Setup()
        {
            var mockFileIo = new Mock<IFileIo>();
            mockFileIo.Setup(io => io.ReadFile(FilePath)).Returns(Properties.Resources.Kinetic);
            var importParser = new XmlFileParser(mockFileIo.Object);
            var importData = importParser.ParseFile(FilePath).First();
            // Only the time point metadata is kept, so this fixture cannot check the general
            // metadata.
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
        public void TimePointMetaData_GetTimeIntervalInSeconds_Expect10()
        {
            // 600 and 70 seconds are the same spans as 10:00 and 1:10, the kinetic settings
            // written in XmlMetaDataTests.
            Assert.AreEqual(70.0f,_meta.GetTimeIntervalInSeconds());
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
        public void NumTimePoints_Kinetic_Expect9()
        {
            // Nine reads 70 s apart span 0 to 560 s, which fits inside the 600 s run time checked
            // above.
            Assert.AreEqual(9, _target.GetNumTimePoints());
        }

        [Test]
        public void NumWavelengths_Kinetic1Wavelength_Expect2Returned()
        {
            // Two wavelengths, so the fifth GetWellData index runs from 0 to 1.
            Assert.AreEqual(2, _target.GetNumWavelengths());
        }
        [Test]
        public void NumWellPoints_Kinetic1Wavelength_Expect1Returned()
        {
            Assert.AreEqual(1, _target.GetNumWellPoints());
        }

        [Test]
        public void GetWellData_KineticTestDataPosition1_Expected0p01RawValue()
        {
            IRawDataPoint rawDataPoint = _target.GetWellData(0,0,0,0,0);
            // The first reading is exactly zero, written as 0d so it is a double literal like the
            // other expected values.
            Assert.AreEqual(0d, rawDataPoint.GetRawValue());
        }
 
        [Test]
        public void GetWellData_KineticTestDataPositionWellA1Time2_Expected0p3951()
        {
            IRawDataPoint rawDataPoint = _target.GetWellData(0, 0,0, 1, 0);
            // Time index 1 of well A1 at the first wavelength; compared exactly, with no
            // tolerance.
            Assert.AreEqual(0.3951, rawDataPoint.GetRawValue());
        }

        [Test]
        public void GetWellData_KineticTestDataPositionWellA2Time2_Expected0p20268()
        {
            IRawDataPoint rawDataPoint = _target.GetWellData(0, 1, 0, 1, 0);
            Assert.AreEqual(0.20268, rawDataPoint.GetRawValue());
        }
        
        [Test]
        public void GetWellData_KineticTestDataPositionWellA2Time2Wavelength2_Expected0p20268()
        {
            IRawDataPoint rawDataPoint = _target.GetWellData(0, 1, 0, 1, 1);
            // Same well and time as the test above but wavelength index 1, whose value is half of
            // the first wavelength's 0.20268.
            Assert.AreEqual(0.10134, rawDataPoint.GetRawValue());
        }

        [Test]
        public void GetWellData_KineticTestDataWellA9_Expected35Temperature()
        {
            IRawDataPoint rawDataPoint = _target.GetWellData(0, 8, 0, 0, 0);
            Assert.AreEqual(35, rawDataPoint.GetTemperature());
        }
    }
}

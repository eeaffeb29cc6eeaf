/*
 * Checks spectrum import of the Spectrum resource. It covers the sweep start, end and step in the
 * wavelength metadata. It also covers a plate of 8 rows and 12 columns with one time point and one
 * well point, whose wavelength dimension holds the sweep. Setup parses the resource through
 * XmlFileParser over a mocked reader and keeps the wavelength metadata and plate data of the first
 * data set. The well tests move along the fifth index, the wavelength index, and across rows and
 * columns.
 */
using System;
using System.Linq;
using GALRARIX.Import.Interfaces;
using Moq;
using NUnit.Framework;

namespace GALRARIX.FileImport.Xml.Test
{
    [TestFixture]
    public class SpectrumPlateDataTests
    {
        private IImportPlateData _target;
        private IWavelengthMetaData _meta;
        private const string FilePath = "SomeFilePath";

        [SetUp]
        public void Setup()
        {
            var mockFileIo = new Mock<IFileIo>();
            mockFileIo.Setup(io => io.ReadFile(FilePath)).Returns(Properties.Resources.Spectrum);
            var importParser = new XmlFileParser(mockFileIo.Object);
            var importData = importParser.ParseFile(FilePath).First();
            // Only the wavelength part of the metadata is kept; the sweep values come from it,
            // while the counts come from the plate data.
            _meta = importData.GetMetaData().GetWavelengthMetaData();
            _target = importData.GetImportedPlateData();
        }

        [Test]
        public void WavelengthMetaData_GetSpectrumSweepEndWavelength_ExpectReturn750()
        {
            // Together with the start of 350 and the step of 10, this end value fixes how many
            // wavelengths the plate data should hold.
            Assert.AreEqual(750, _meta.GetSpectrumSweepEndWavelength());
        }
        
        [Test]
        public void WavelengthMetaData_GetSpectrumSweepStartWavelength_ExpectReturn350()
        {
            Assert.AreEqual(350, _meta.GetSpectrumSweepStartWavelength());
        }
        
        [Test]
        public void WavelengthMetaData_GetSpectrumSweepStepValue_ExpectReturn10()
        {
            Assert.AreEqual(10, _meta.GetSpectrumSweepStepValue());
        }
        
        [Test]
        public void NumCols_Spectrum96WellPlate_Expect12()
        {
            Assert.AreEqual(12, _target.GetNumCols());
        }

        [Test]
        public void NumRows_Spectrum96WellPlate_Expect8()
        {
            Assert.AreEqual(8, _target.GetNumRows());
        }

        [Test]
        public void NumTimePoints_Spectrum_Expect1()
        {
            Assert.AreEqual(1, _target.GetNumTimePoints());
        }

        [Test]
        public void NumWavelengths_SpectrumFrom350To750With10Step_Expect40NumWavelengths()
        {
            // The sweep is counted with both ends included: (750 - 350) / 10 + 1 = 41 wavelengths,
            // so indices 0 to 40.
            Assert.AreEqual(41, _target.GetNumWavelengths());
        }
        [Test]
        public void NumWellPoints_Spectrum1Wavelength_Expect1Returned()
        {
            Assert.AreEqual(1, _target.GetNumWellPoints());
        }

        [Test]
        public void GetWellData_SpectrumTestDataWellA1_Expected0p5RawValue()
        {
            IRawDataPoint rawDataPoint = _target.GetWellData(0,0,0,0,0);
            // Compared exactly, with no tolerance.
            Assert.AreEqual(0.5, rawDataPoint.GetRawValue());
        }
 
        [Test]
        public void GetWellData_SpectrumTestDataPositionWellA2Time2_Expected0p92074()
        {
            IRawDataPoint rawDataPoint = _target.GetWellData(0,0,0,0,1);
            // Well A1 at the first time point, wavelength index 1: the second step of the sweep.
            Assert.AreEqual(0.92074, rawDataPoint.GetRawValue());
        }

        [Test]
        public void GetWellData_SpectrumTestDataPositionWellB11WavelengthIndex4_400_Expected0p57056()
        {
            // Row index 1 and column index 10 are well B11; wavelength index 3 is the fourth step
            // of the sweep.
            IRawDataPoint rawDataPoint = _target.GetWellData(1, 10, 0, 0, 3);
            Assert.AreEqual(0.57056, rawDataPoint.GetRawValue());
        }

        [Test]
        public void GetWellData_SpectrumTestDataWellA9_Expected35Temperature()
        {
            IRawDataPoint rawDataPoint = _target.GetWellData(0, 8, 0, 0, 0);
            // Temperature is taken at the first wavelength of well A9.
            Assert.AreEqual(35, rawDataPoint.GetTemperature());
        }
    }
}

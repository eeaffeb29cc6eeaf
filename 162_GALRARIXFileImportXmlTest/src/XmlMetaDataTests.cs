/*
 * Feeds ReadMetaDataXml an InstrumentSettings element for each read type and checks what it
 * reports. Four constant XML strings cover Endpoint, Kinetic, Spectrum and WellScan. Each test
 * parses one string with XElement.Parse, builds ReadMetaDataXml from it, and passes the result and
 * its expected values to AssertOnMetaData. No file reader or parser is involved, so these tests
 * exercise the metadata reading alone. In each expected set exactly one of the four read-type
 * flags is true, matching the ReadType attribute of the string.
 */
using System;
using NUnit.Framework;
using System.Xml.Linq;
using GALRARIX.FileImport.Xml.MetaData;
using GALRARIX.Import.Interfaces;

namespace GALRARIX.FileImport.Xml.Test
{
    [TestFixture]
    public class XmlMetaDataTests
    {
        /// <summary>
        /// Endpoint settings with one wavelength and no kinetic, spectrum or well scan block. The
        /// read mode, read type and plate type are attributes of the root element, and the lines
        /// are joined with CR LF.
        /// </summary>
        private const string InstrumentSettingsElement = "<InstrumentSettings ReadMode='Absorbance' ReadType='Endpoint' PlateType='96 Well Standard clrbtm'>" +
                                                         "\r\n    <Automix>" +
                                                         "\r\n      <Shake>Off</Shake>" +
                                                         "\r\n    </Automix>" +
                                                         "\r\n    <MoreSettings>" +
                                                         "\r\n      <Calibrate>On</Calibrate>" +
                                                         "\r\n      <CarriageSpeed>Normal</CarriageSpeed>" +
                                                         "\r\n      <ReadOrder>Column</ReadOrder>" +
                                                         "\r\n    </MoreSettings>" +
                                                         "\r\n    <WavelengthSettings NumberOfWavelengths='1'>" +
                                                         "\r\n      <Wavelength Index='1'>405</Wavelength>" +
                                                         "\r\n    </WavelengthSettings>" +
                                                         "\r\n </InstrumentSettings>";

        /// <summary>
        /// Kinetic settings: run time and interval are colon-separated times, with 9 reads and two
        /// wavelength entries of the same value.
        /// </summary>
        private const string KineticSettingselement = "<InstrumentSettings ReadMode='Absorbance' ReadType='Kinetic' PlateType='96 Well Standard clrbtm'>" +
                                                      "\r\n    <Automix>" +
                                                      "\r\n        <Shake>Off</Shake>" +
                                                      "\r\n    </Automix>" +
                                                      "\r\n    <MoreSettings>" +
                                                      "\r\n        <Calibrate>On</Calibrate>" +
                                                      "\r\n        <CarriageSpeed>Normal</CarriageSpeed>" +
                                                      "\r\n        <ReadOrder>Column</ReadOrder>" +
                                                      "\r\n    </MoreSettings>" +
                                                      "\r\n    <KineticSettings>" +
                                                      "\r\n        <RunTime>10:00</RunTime>" +
                                                      "\r\n        <KineticInterval>1:10</KineticInterval>" +
                                                      "\r\n        <Reads>9</Reads>" +
                                                      "\r\n    </KineticSettings>" +
                                                      "\r\n    <WavelengthSettings NumberOfWavelengths='2'>" +
                                                      "\r\n        <Wavelength Index='1'>426</Wavelength>" +
                                                      "\r\n        <Wavelength Index='2'>426</Wavelength>" +
                                                      "\r\n    </WavelengthSettings>" +
                                                      "\r\n</InstrumentSettings>";

        /// <summary>
        /// Spectrum settings carry a start, stop and step, with no WavelengthSettings block.
        /// </summary>
        private const string SpectrumSettingsElement = "<InstrumentSettings ReadMode='Absorbance' ReadType='Spectrum' PlateType='96 Well Standard clrbtm'>" +
                                                       "\r\n    <Automix>" +
                                                       "\r\n        <Shake>Off</Shake>" +
                                                       "\r\n    </Automix>" +
                                                       "\r\n    <MoreSettings>" +
                                                       "\r\n        <Calibrate>On</Calibrate>" +
                                                       "\r\n        <CarriageSpeed>Normal</CarriageSpeed>" +
                                                       "\r\n    </MoreSettings>" +
                                                       "\r\n    <SpectrumSettings>" +
                                                       "\r\n        <StartWavelength>350</StartWavelength>" +
                                                       "\r\n        <StopWavelength>750</StopWavelength>" +
                                                       "\r\n        <Step>10</Step>" +
                                                       "\r\n    </SpectrumSettings>" +
                                                       "\r\n</InstrumentSettings>";

        /// <summary>
        /// Well scan settings with a Cross pattern, density 3, a spacing and a total of 5 points;
        /// this string begins with a space before the root element.
        /// </summary>
        private const string WellScanSettingsElement = " <InstrumentSettings ReadMode='Absorbance' ReadType='WellScan' PlateType='96 Well Standard clrbtm'>" +
                                                       "\r\n<Automix>" +
                                                       "\r\n    <Shake>Off</Shake>" +
                                                       "\r\n</Automix>" +
                                                       "\r\n<MoreSettings>" +
                                                       "\r\n    <Calibrate>On</Calibrate>" +
                                                       "\r\n    <CarriageSpeed>Normal</CarriageSpeed>" +
                                                       "\r\n</MoreSettings>" +
                                                       "\r\n<WellScanSettings>" +
                                                       "\r\n    <Pattern>Cross</Pattern>" +
                                                       "\r\n    <Density>3</Density>" +
                                                       "\r\n    <Spacing>1.1</Spacing>" +
                                                       "\r\n    <TotalPoints>5</TotalPoints>" +
                                                       "\r\n</WellScanSettings>" +
                                                       "\r\n<WavelengthSettings NumberOfWavelengths='1'>" +
                                                       "\r\n    <Wavelength Index='1'>426</Wavelength>" +
                                                       "\r\n</WavelengthSettings>" +
                                                       "\r\n</InstrumentSettings>";

        [Test]
        public void ReadEndpointSettings()
        {
            // XElement.Parse throws on malformed XML, so a broken constant fails the test before
            // ReadMetaDataXml is built.
            ReadMetaDataXml target = new ReadMetaDataXml(XElement.Parse(InstrumentSettingsElement));
            // Endpoint data has no variant unit, so an empty string is expected rather than null.
            AssertOnMetaData("Absorbance", "OD", string.Empty, true, false, false, false, target);
        }

        [Test]
        public void ReadKineticSettings()
        {
            ReadMetaDataXml target = new ReadMetaDataXml(XElement.Parse(KineticSettingselement));
            // Kinetic data is expected to vary over time, so its variant unit is reported as "Time
            // (Secs)".
            AssertOnMetaData("Absorbance", "OD", "Time (Secs)", false, true, false, false, target);
        }

        [Test]
        public void ReadSpectrumSettings()
        {
            ReadMetaDataXml target = new ReadMetaDataXml(XElement.Parse(SpectrumSettingsElement));
            // Spectrum data varies over wavelength; its flag is the last boolean argument.
            AssertOnMetaData("Absorbance", "OD", "Wavelength (nm)", false, false, false, true, target);
        }

        [Test]
        public void ReadWellScanSettings()
        {
            ReadMetaDataXml target = new ReadMetaDataXml(XElement.Parse(WellScanSettingsElement));
            // Well scan data has an empty variant unit like endpoint data, and only the well scan
            // flag is true.
            AssertOnMetaData("Absorbance", "OD", string.Empty, false, false, true, false, target);
        }

        /// <summary>
        /// The booleans are passed in the order end point, kinetic, well scan, spectral. All four
        /// tests rely on this order, so swapping two arguments would silently check the wrong flag.
        /// </summary>
        private void AssertOnMetaData(string expectedReadMode, string expectedMeasurementUnit, string expectedVariantUnit, bool expectedIsEndPoint, bool expectedIsKinetic, bool expectedIsWellScan, bool expectedIsSpectralData, ReadMetaDataXml target)
        {
            // Each assert carries the property name as its message, so a failure names the getter
            // that returned the wrong value.
            Assert.AreEqual(expectedReadMode, target.GetReadMode(), "ReadMode");
            Assert.AreEqual(expectedIsEndPoint, target.IsEndPointData(), "IsEndPoint");
            Assert.AreEqual(expectedIsKinetic, target.IsKineticData(), "IsKineticData");
            Assert.AreEqual(expectedIsWellScan, target.IsWellScan(), "IsWellScan");
            Assert.AreEqual(expectedIsSpectralData, target.IsSpectralData(), "IsSpectralData");
            // The measurement unit is expected to be "OD" for all four strings, each of which has
            // ReadMode Absorbance.
            Assert.AreEqual(expectedMeasurementUnit, target.GetMeasurementUnit(), "MeasurementUnit");
            // The variant unit is compared as an exact string, including its bracketed unit text.
            Assert.AreEqual(expectedVariantUnit, target.GetVariantUnit(), "VariantUnit");
        }
    }
}

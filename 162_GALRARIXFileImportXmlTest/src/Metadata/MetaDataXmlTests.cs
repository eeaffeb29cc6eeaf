/*
 * Checks that MetaDataXml can be built from a plate section whose Name attribute is present but
 * empty, and that it then reports an empty container name instead of failing. The sample element
 * is parsed inline and handed over together with a source name.
 */
using System.Xml.Linq;
using GALRARIX.FileImport.Xml.MetaData;
using NUnit.Framework;

namespace GALRARIX.FileImport.Xml.Test.Metadata
{
    [TestFixture]
    class MetaDataXmlTests
    {
        /// <summary>
        /// The sample uses single-quoted attributes, which XML accepts, and fills in one wavelength
        /// setting, one well and an 8 by 12 plate dimension while leaving Name blank.
        /// </summary>
        private string testString = @"<PlateSection Name=''>
                                <Barcode>n/a</Barcode>
                                <InstrumentSettings ReadMode='TestReadMode' ReadType='Endpoint'>       
                                <WavelengthSettings NumberOfWavelengths='1'>
                                    <Wavelength Index='1'>
                                    <Excitation>485</Excitation>
                                    <Emission>525</Emission>
                                    <EmissionCutoff>515</EmissionCutoff>
                                    </Wavelength>
                                </WavelengthSettings>
                                </InstrumentSettings>
                                <Wavelengths>
                                <Wavelength WavelengthIndex='1'>
                                    <Wells>
                                    <Well WellID='1' Name='A1' Row='1' Col='1'>
                                        <PerpData>1485.485</PerpData>
                                        <ParaData>1685.485</ParaData>
                                    </Well>            
                                    </Wells>
                                </Wavelength>
                                </Wavelengths>
                                <TemperatureData>35</TemperatureData>
                                <Microplate>
                                <Dimension Rows='8' Columns='12' />
                                </Microplate>
                            </PlateSection>";

        [Test]
        public void TestPlateNameIsOptional()
        {
            // XElement.Parse throws on malformed XML, so a broken sample fails the test here
            // rather than at the assertion; the source name is not checked by this test.
            var sut = new MetaDataXml(XElement.Parse(testString), "testSourceName");
            // Is.Empty passes for an empty string; a null or non-empty name makes the test fail.
            Assert.That(sut.GetDataContainerName(), Is.Empty);
        }

    }
}

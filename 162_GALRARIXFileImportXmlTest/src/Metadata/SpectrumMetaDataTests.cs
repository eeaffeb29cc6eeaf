/*
 * Exercises SpectrumMetaData, which is built from a parsed InstrumentSettings XElement and answers
 * queries for measure, excitation and cut-off wavelength lists, an emission-sweep flag and four
 * sweep values. Setup parses a fluorescence-polarization kinetic sample before every test, so each
 * fixture test gets a fresh target; the other tests build their own target from inline XML.
 * Together the tests pin down how the class treats a missing settings block, an empty
 * WavelengthSettings block and a mix of differently shaped Wavelength entries. A missing block
 * raises an ImportException at construction, and an empty block gives empty lists and NaN sweep
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRARIX.FileImport.Xml.MetaData;
using GALRARIX.Import.Interfaces;
using Moq;
using NUnit.Framework;

namespace GALRARIX.FileImport.Xml.Test.Metadata
{
    [TestFixture]
    internal class SpectrumMetaDataTests
    {
        /// <summary>
        /// Setup reassigns this before each test, so no state carries over between tests.
        /// </summary>
        private SpectrumMetaData _target;


        const String FPExample = @"<InstrumentSettings ReadMode='FluorescencePolarization' ReadType='Kinetic' PlateType='96 Well Costar black 655077'>
        <Automix>
          <Shake>Off</Shake>
        </Automix>
        <MoreSettings>
          <Calibrate>On</Calibrate>
          <CarriageSpeed>Normal</CarriageSpeed>
          <ReadOrder>Column</ReadOrder>
        </MoreSettings>
        <PMTAndOptics>
          <FlashesPerWell>0</FlashesPerWell>
        </PMTAndOptics>
        <KineticSettings>
          <RunTime>10:00</RunTime>
          <KineticInterval>0:36</KineticInterval>
          <Reads>17</Reads>
        </KineticSettings>
        <WavelengthSettings NumberOfWavelengths='1'>
          <Wavelength Index='1'>
            <Excitation>535</Excitation>
            <Emission>595</Emission>
            <EmissionCutoff>None</EmissionCutoff>
          </Wavelength>
        </WavelengthSettings>
      </InstrumentSettings>";
       
        [SetUp]
        public void Setup()
        {
           
            // The sample has a single Wavelength entry, with Excitation 535 and Emission 595, and
            // no SpectrumSettings block.
            var xmlMetaData = System.Xml.Linq.XElement.Parse(FPExample);
            _target = new SpectrumMetaData(xmlMetaData);
        }
        

        /// <summary>
        /// With neither a SpectrumSettings nor a WavelengthSettings child, the constructor itself
        /// must throw ImportException, before any getter is called.
        /// </summary>
        [Test]
        [ExpectedException(typeof(ImportException))]
        public void WithNoSpectrumAndWavelengthSettingsThrowsException()
        {
            const string example = @"<InstrumentSettings>                        
              </InstrumentSettings>";
            var xmlMetaData = System.Xml.Linq.XElement.Parse(example);
            var target = new SpectrumMetaData(xmlMetaData);
        }

        [Test]
        public void GetExcitationWavelengths_WithExampleFP_ExpectReturn535()
        {

            Assert.AreEqual(535, _target.GetExcitationWavelengths().First());
        }

        [Test]
        public void IsEmissionSweep_WithExampleFP_ExpectFalse()
        {
            // With only WavelengthSettings present, the emission-sweep flag is expected to be
            // false.
            Assert.AreEqual(false, _target.IsEmissionSweep());
        }

        [Test]
        public void WavelengthSettingsWithEmptyListReturnsEMptyWavelengthListValues()
        {
            const string example = @"<InstrumentSettings>        
                <WavelengthSettings>                  
                </WavelengthSettings>
              </InstrumentSettings>";
            var xmlMetaData = System.Xml.Linq.XElement.Parse(example);
            var target = new SpectrumMetaData(xmlMetaData);
            // An empty WavelengthSettings is accepted, unlike a missing one. Every list comes back
            // empty rather than null, and every sweep value is NaN, which Is.EqualTo(Double.NaN)
            // matches.
            Assert.That(target.GetMeasureWavelengths(), Is.Empty);
            Assert.That(target.GetExcitationWavelengths(), Is.Empty);
            Assert.That(target.GetCutOffWavelengths(), Is.Empty);
            Assert.That(target.IsEmissionSweep(), Is.False);
            Assert.That(target.GetSpectrumSweepEndWavelength(), Is.EqualTo(Double.NaN));
            Assert.That(target.GetSpectrumSweepFixedWavelength(), Is.EqualTo(Double.NaN));
            Assert.That(target.GetSpectrumSweepStartWavelength(), Is.EqualTo(Double.NaN));
            Assert.That(target.GetSpectrumSweepStepValue(), Is.EqualTo(Double.NaN));
        }

        [Test]
        public void WavelengthSettingsWithWavelenthData()
        {
            const string example = @"<InstrumentSettings>        
                <WavelengthSettings>
                  <Wavelength>All</Wavelength>
                  <Wavelength>30</Wavelength>
                  <Wavelength>
                    <Excitation>535</Excitation>
                    <Emission>595</Emission>
                    <EmissionCutoff>None</EmissionCutoff>
                  </Wavelength>
                  <Wavelength>                    
                    <EmissionCutoff>200</EmissionCutoff>
                  </Wavelength>
                </WavelengthSettings>
              </InstrumentSettings>";
            var xmlMetaData = System.Xml.Linq.XElement.Parse(example);
            var target = new SpectrumMetaData(xmlMetaData);
            // EquivalentTo ignores order. The four Wavelength elements give four measure values:
            // the text 'All' maps to 0, a bare number is taken as is, a nested Emission gives 595,
            // and an entry without Emission gives NaN.
            Assert.That(target.GetMeasureWavelengths(), Is.EquivalentTo(new List<double>{0,30,595,Double.NaN}));
            // Only the two nested entries add excitation values: 535 from the first and NaN from
            // the one lacking Excitation. The two text-only entries add nothing here.
            Assert.That(target.GetExcitationWavelengths(), Is.EquivalentTo(new List<double>{535,Double.NaN}));
            // The cut-off 'None' is dropped rather than turned into NaN, so only 200 remains.
            Assert.That(target.GetCutOffWavelengths(), Is.EquivalentTo(new List<double>{200}));
            // Wavelength data alone still leaves the sweep flag false and every sweep value NaN.
            Assert.That(target.IsEmissionSweep(), Is.False);
            Assert.That(target.GetSpectrumSweepEndWavelength(), Is.EqualTo(Double.NaN));
            Assert.That(target.GetSpectrumSweepFixedWavelength(), Is.EqualTo(Double.NaN));
            Assert.That(target.GetSpectrumSweepStartWavelength(), Is.EqualTo(Double.NaN));
            Assert.That(target.GetSpectrumSweepStepValue(), Is.EqualTo(Double.NaN));
        }
    }
}

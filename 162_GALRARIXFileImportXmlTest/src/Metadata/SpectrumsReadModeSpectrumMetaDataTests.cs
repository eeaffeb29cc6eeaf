/*
 * Checks SpectrumMetaData against SpectrumSettings blocks, where a sweep is described by Start,
 * Stop and Step plus an optional EmissionSweep or ExcitationSweep child. Setup parses a
 * time-resolved spectrum sample before each test. The remaining tests build targets from trimmed
 * inline XML to show which getters draw on which elements. In every case the measure and
 * excitation lists stay empty because no WavelengthSettings is present. The sweep child decides
 * where the fixed wavelength and cut-off come from, and any absent number surfaces as NaN rather
 * than an exception.
 */
using System;
using System.Collections.Generic;
using GALRARIX.FileImport.Xml.MetaData;
using Moq;
using NUnit.Framework;

namespace GALRARIX.FileImport.Xml.Test.Metadata
{
    [TestFixture]
    internal class SpectrumsReadModeSpectrumMetaDataTests
    {
        /// <summary>
        /// Setup replaces this before every test.
        /// </summary>
        private SpectrumMetaData _target;

        const String SpectrumExample = @"<InstrumentSettings ReadMode='TimeResolved' ReadType='Spectrum' PlateType='96 Well Standard clrbtm'>
        <Automix>
          <Shake>Off</Shake>
        </Automix>
        <MoreSettings>
          <Calibrate>On</Calibrate>
          <CarriageSpeed>Normal</CarriageSpeed>
        </MoreSettings>
        <PMTAndOptics>
          <FlashesPerWell>50</FlashesPerWell>
          <ReadFrom>Top</ReadFrom>
        </PMTAndOptics>
        <SpectrumSettings>
          <EmissionSweep>
            <Excitation>350</Excitation>
            <EmCutOff>None</EmCutOff>
          </EmissionSweep>
          <Start>400</Start>
          <Stop>750</Stop>
          <Step>10</Step>
        </SpectrumSettings>
      </InstrumentSettings>";

        [SetUp]
        public void Setup()
        {
           
            // In this sample the sweep runs from 400 to 750 in steps of 10, with excitation fixed
            // at 350.
            var xmlMetaData = System.Xml.Linq.XElement.Parse(SpectrumExample);
            _target = new SpectrumMetaData(xmlMetaData);
        }

        [Test]
        public void GetSpectrumSweepStartWavelength_WithExampleSpectrumSettings_ExpectReturn400()
        {
            Assert.AreEqual(400, _target.GetSpectrumSweepStartWavelength());
        }

        [Test]
        public void GetSpectrumSweepStepValue_WithExampleSpectrumSettings_ExpectReturn10()
        {
            Assert.AreEqual(10, _target.GetSpectrumSweepStepValue());
        }

        [Test]
        public void IsEmissionSweep_WithExampleFP_ExpectTrue()
        {
            // An EmissionSweep child makes the flag true.
            Assert.AreEqual(true, _target.IsEmissionSweep());
        }


        [Test]
        public void EmissionSweep_ReturnsValues()
        {
            const string example = @"<InstrumentSettings>        
                <SpectrumSettings>
                  <EmissionSweep>
                    <Excitation>360</Excitation>
                    <EmCutOff>None</EmCutOff>
                  </EmissionSweep>
                  <Start>400</Start>
                  <Stop>750</Stop>
                  <Step>10</Step>
                </SpectrumSettings>
              </InstrumentSettings>";
            var xmlMetaData = System.Xml.Linq.XElement.Parse(example);

            var target = new SpectrumMetaData(xmlMetaData);
            // Spectrum settings alone yield no measure or excitation wavelengths.
            Assert.That(target.GetMeasureWavelengths(), Is.Empty);
            Assert.That(target.GetExcitationWavelengths(), Is.Empty);
            // An EmCutOff of 'None' gives an empty cut-off list, just as a 'None' EmissionCutoff
            // does under WavelengthSettings.
            Assert.That(target.GetCutOffWavelengths(), Is.Empty);
            Assert.That(target.IsEmissionSweep(), Is.True);
            Assert.That(target.GetSpectrumSweepEndWavelength(), Is.EqualTo(750));
            // For an emission sweep, the fixed wavelength is the Excitation value inside
            // EmissionSweep, here 360.
            Assert.That(target.GetSpectrumSweepFixedWavelength(), Is.EqualTo(360));
            Assert.That(target.GetSpectrumSweepStartWavelength(), Is.EqualTo(400));
            Assert.That(target.GetSpectrumSweepStepValue(), Is.EqualTo(10));
        }

        [Test]
        public void ExcitationSweep_ReturnsValues()
        {
            const string example = @"<InstrumentSettings>        
                <SpectrumSettings>
                  <ExcitationSweep>
                    <Emission>360</Emission>
                    <EmCutOff>32</EmCutOff>
                  </ExcitationSweep>
                  <Start>400</Start>
                  <Stop>750</Stop>
                  <Step>10</Step>
                </SpectrumSettings>
              </InstrumentSettings>";
            var xmlMetaData = System.Xml.Linq.XElement.Parse(example);

            var target = new SpectrumMetaData(xmlMetaData);
            Assert.That(target.GetMeasureWavelengths(), Is.Empty);
            Assert.That(target.GetExcitationWavelengths(), Is.Empty);
            // Under ExcitationSweep, the EmCutOff value 32 becomes the single cut-off entry.
            Assert.That(target.GetCutOffWavelengths(), Is.Not.Empty);
            Assert.That(target.GetCutOffWavelengths(), Is.EquivalentTo(new List<double>{32}));
            // An ExcitationSweep child turns the flag false.
            Assert.That(target.IsEmissionSweep(), Is.False);
            Assert.That(target.GetSpectrumSweepEndWavelength(), Is.EqualTo(750));
            // For an excitation sweep, the fixed wavelength comes from the Emission element
            // instead, again 360.
            Assert.That(target.GetSpectrumSweepFixedWavelength(), Is.EqualTo(360));
            Assert.That(target.GetSpectrumSweepStartWavelength(), Is.EqualTo(400));
            Assert.That(target.GetSpectrumSweepStepValue(), Is.EqualTo(10));
        }

        [Test]
        public void NoSweepInformationStillReturnsBasicSpectrumValues()
        {
            const string example = @"<InstrumentSettings>        
                <SpectrumSettings>                  
                  <Start>400</Start>
                  <Stop>750</Stop>
                  <Step>10</Step>
                </SpectrumSettings>
              </InstrumentSettings>";
            var xmlMetaData = System.Xml.Linq.XElement.Parse(example);

            var target = new SpectrumMetaData(xmlMetaData);
            Assert.That(target.GetMeasureWavelengths(), Is.Empty);
            Assert.That(target.GetExcitationWavelengths(), Is.Empty);
            Assert.That(target.GetCutOffWavelengths(), Is.Empty);
            // With neither sweep child the flag still reads true, so in these cases a spectrum
            // counts as an emission sweep unless ExcitationSweep is present.
            Assert.That(target.IsEmissionSweep(), Is.True);
            Assert.That(target.GetSpectrumSweepEndWavelength(), Is.EqualTo(750));
            // Start, Stop and Step are read whatever the sweep child is. Only the fixed wavelength
            // depends on a sweep child, so it falls back to NaN.
            Assert.That(target.GetSpectrumSweepFixedWavelength(), Is.EqualTo(Double.NaN));
            Assert.That(target.GetSpectrumSweepStartWavelength(), Is.EqualTo(400));
            Assert.That(target.GetSpectrumSweepStepValue(), Is.EqualTo(10));
        }

        [Test]
        public void ExcitationSweep_WithEmptyValues()
        {
            const string example = @"<InstrumentSettings>        
                <SpectrumSettings>                  
                </SpectrumSettings>
              </InstrumentSettings>";
            var xmlMetaData = System.Xml.Linq.XElement.Parse(example);

            // An empty SpectrumSettings block is enough to avoid the ImportException raised when
            // both settings blocks are absent.
            var target = new SpectrumMetaData(xmlMetaData);
            Assert.That(target.GetMeasureWavelengths(), Is.Empty);
            Assert.That(target.GetExcitationWavelengths(), Is.Empty);
            Assert.That(target.GetCutOffWavelengths(), Is.Empty);
            // Every numeric sweep value is NaN here, but the flag keeps its emission-sweep default
            // of true.
            Assert.That(target.IsEmissionSweep(), Is.True);
            Assert.That(target.GetSpectrumSweepEndWavelength(), Is.EqualTo(Double.NaN));
            Assert.That(target.GetSpectrumSweepFixedWavelength(), Is.EqualTo(Double.NaN));
            Assert.That(target.GetSpectrumSweepStartWavelength(), Is.EqualTo(Double.NaN));
            Assert.That(target.GetSpectrumSweepStepValue(), Is.EqualTo(Double.NaN));
        } 
    }
}

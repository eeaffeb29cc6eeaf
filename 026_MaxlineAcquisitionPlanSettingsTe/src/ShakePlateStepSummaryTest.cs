/*
 * Tests ShakePlateStepSummary. The header is "Shake Plate", and the short summary shows the
 * selected shake duration as "N secs". Which value is read depends on the ShakeMode given to the
 * constructor. The settings are filled in before construction, because the summary is read from
 * them then.
 */
using NUnit.Framework;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc;
using SoftMaxPro.MaxlineAcquisitionPlanManager.View;
using SoftMaxPro.Readers.SettingsModel;
using System;

namespace MaxlineAcquisitionPlanSettings_Test.AcquisitionPlanElements_Test.Misc
{
    [TestFixture]
    public class ShakePlateStepSummaryTest : SettingsTestBase
    {
        private ShakePlateStepSummary testObject;

        [SetUp]
        public void Setup()
        {
            this.InitMockSettingsEditorViewModel();

            this.testObject = new ShakePlateStepSummary(this.mockSettingsPaneViewModel.Object, ShakeMode.BeforeRead);
        }

        [Test]
        public void Constructor_WithShakeBeforeRead_UpdatesSummaryString()
        {
            // Setup already built an instance before these values existed, so a new one is made
            // below to pick them up.
            mockAutomixSettings.BeforeFirstReadSelected = true;
            mockAutomixSettings.BeforeFirstReadDuration = 20;

            testObject = new ShakePlateStepSummary(this.mockSettingsPaneViewModel.Object, ShakeMode.BeforeRead);

            Assert.That(testObject.Header, Is.EqualTo("Shake Plate"));
            // BeforeFirstReadDuration 20 produces "20 secs".
            Assert.That(testObject.ShortSummary(), Is.EqualTo("20 secs"));
        }

        [Test]
        public void Constructor_WithShakeBetweenRead_UpdatesSummaryString()
        {
            // The between-reads values live on KineticAutomixSettings, so the plain
            // AutomixSettings from the base class cannot be used here.
            KineticAutomixSettings testAutomixSettings = new KineticAutomixSettings();

            testAutomixSettings.BetweenReadsSelected = true;
            testAutomixSettings.BetweenReadsDuration = 30;

            // In Moq the newest setup for a member wins, so this replaces the AutomixSettings
            // returned by InitAutomixSettings.
            this.mockReaderSettings.Setup(obj => obj.AutomixSettings)
                                   .Returns(testAutomixSettings);

            testObject = new ShakePlateStepSummary(this.mockSettingsPaneViewModel.Object, ShakeMode.BetweenRead);

            Assert.That(testObject.Header, Is.EqualTo("Shake Plate"));
            // BetweenReadsDuration 30 produces "30 secs".
            Assert.That(testObject.ShortSummary(), Is.EqualTo("30 secs"));
        }
    }
}

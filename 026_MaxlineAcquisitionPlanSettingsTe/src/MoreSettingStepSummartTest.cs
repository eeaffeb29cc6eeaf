/*
 * Tests MoreSettingsStepSummary, which builds its summary from the MoreSettings object reached
 * through the mocked view model. The header is "More Settings", the summary is empty for default
 * settings, and calibration does not appear in the text.
 */
using NUnit.Framework;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc;
using SoftMaxPro.Readers.SettingsViewController;

namespace MaxlineAcquisitionPlanSettings_Test.AcquisitionPlanElements_Test.Misc
{
    [TestFixture]
    public class MoreSettingStepSummartTest : SettingsTestBase
    {
        private MoreSettingsStepSummary testObject;

        [SetUp]
        public void Setup()
        {
            this.InitMockSettingsEditorViewModel();
            // The summary takes the mock, so the mock must be initialised first.
            testObject = new MoreSettingsStepSummary(this.mockSettingsPaneViewModel.Object);
        }

        [Test]
        public void Header_Returns_MoreSettings()
        {
            Assert.That(testObject.Header, Is.EqualTo("More Settings"));
        }

        [Test]
        public void Constructor_Initializes_SummaryString()
        {
            // Every flag on a new MoreSettings is at its default, so no line is produced.
            Assert.That(testObject.ShortSummary(), Is.EqualTo(string.Empty));
        }

        [Test]
        public void SummaryString_Filters_CalibrationSettingsRelatedSummary()
        {
            // Calibrate is set, yet the expected text has no calibration line, which proves it is
            // filtered out.
            mockMoreSettings.Calibrate = true;
            mockMoreSettings.IsCarriageSpeedDisplayed = true;
            mockMoreSettings.CarriageSpeed = SoftMaxPro.Readers.SettingsModel.CarriageSpeed.Slow;
            mockMoreSettings.CanPreRead = true;
            mockMoreSettings.IsSpeedReadEnabled = true;
            mockMoreSettings.PreRead = true;
            mockMoreSettings.IsReadOrderDisplayed = true;
            mockMoreSettings.IsSettlingTimeDisplayed = true;
            mockMoreSettings.IsSettlingTimeOn = true;
         
            // Lines are joined with "\n" in this order. Settling time is never set here, so the
            // 100 comes from MoreSettings' default value.
            Assert.That(testObject.ShortSummary(), Is.EqualTo("Pre-read On\nCarriage Speed Slow\nSettling Time 100"));
        }
    }
}

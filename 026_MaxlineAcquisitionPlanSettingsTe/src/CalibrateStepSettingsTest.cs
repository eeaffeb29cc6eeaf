/*
 * Tests CalibrateStepSettings against the mocked editor view model. Enabling or removing
 * calibration is seen through the MoreSettings object that the base class returns from the mock,
 * and the step offers no settings control.
 */
using NUnit.Framework;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc;

namespace MaxlineAcquisitionPlanSettings_Test.AcquisitionPlanElements_Test.Misc
{
    [TestFixture]
    public class CalibrateStepSettingsTest : SettingsTestBase
    {
        #region Member Data
        private CalibrateStepSettings testObject;
        #endregion
 
        [SetUp]
        public void Setup()
        {
            // This must run first: it builds the mock view model that the constructor takes, and
            // the MoreSettings object these tests read back.
            this.InitMockSettingsEditorViewModel();
            testObject = new CalibrateStepSettings(this.mockSettingsPaneViewModel.Object);
        }

        [Test]
        public void Constructor_Initializes_Members()
        {
            Assert.That(testObject.MaxlineSummary is CalibrateStepSettingsSummary);
        }

        [Test]
        public void GetSettingsControl_Returns_Null()
        {
            // Null means calibration has no editable settings control.
            Assert.That(testObject.GetSettingsControl(), Is.Null);
        }


        [Test]
        public void EnableCalibration_SetsCalbrationFlag_True()
        {
            testObject.EnableCalibration();

            // mockMoreSettings is the real object that the mock returns as Settings.MoreSettings,
            // so a flag written through the view model shows up here.
            Assert.That(mockMoreSettings.Calibrate, Is.True);
        }

        [Test]
        public void EnableCalibration_SetsCalbrationFlag_False()
        {
            testObject.RemoveCalibration();

            Assert.That(mockMoreSettings.Calibrate, Is.False);
        }
    }
}

/*
 * Tests CalibrateStep's settings lifecycle. GetSettings stays null until the step is either
 * inserted into or removed from a settings editor view model, and either call creates its
 * settings.
 */
using NUnit.Framework;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc;

namespace MaxlineAcquisitionPlanSettings_Test.AcquisitionPlanElements_Test.Misc
{
    [TestFixture]
    public class CalibrateStepTest : SettingsTestBase
    {
        #region TestSetup
        private CalibrateStep testObject;

        [SetUp]
        public void Setup()
        {
            // The constructor takes only the element, but ApplyInsert and ApplyRemove need the
            // mock view model, so it is built here.
            this.InitMockSettingsEditorViewModel();
            testObject = new CalibrateStep(new CalibrateElement());
        }
        #endregion

        [Test]
        public void GetSettings_WithoutApplyInsertOrRemove_ReturnsNull()
        {
            // No insert or remove has happened yet, so there are no settings.
            Assert.That(testObject.GetSettings(),
                        Is.Null);
        }

        [Test]
        public void ApplyInsertWithShakeModeSet_Returns_CalibratePlateSettings()
        {
            testObject.ApplyInsert(mockSettingsPaneViewModel.Object);

            Assert.That(testObject.GetSettings(),
                        Is.Not.Null);
        }

        [Test]
        public void ApplyRemove_Returns_CalibratePlateSettings()
        {
            // Removing also creates settings, so that the calibrate flag can then be cleared.
            testObject.ApplyRemove(mockSettingsPaneViewModel.Object);

            Assert.That(testObject.GetSettings(),
                        Is.Not.Null);
        }
    }
}

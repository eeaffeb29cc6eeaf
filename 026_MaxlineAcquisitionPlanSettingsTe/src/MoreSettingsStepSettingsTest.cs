/*
 * Checks that MoreSettingsStepSettings, built on the mocked view model, has a summary and returns
 * an ApeMoreSettingsUI as its settings control.
 */
using NUnit.Framework;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc;
using SoftMaxPro.MaxlineAcquisitionPlanManager.View;
using SoftMaxPro.Readers.SettingsViewController;

namespace MaxlineAcquisitionPlanSettings_Test.AcquisitionPlanElements_Test.Misc
{
    [TestFixture]
    public class MoreSettingsStepSettingsTest : SettingsTestBase
    {
        private MoreSettingsStepSettings testObject;

        [SetUp]
        public void Setup()
        {
            this.InitMockSettingsEditorViewModel();

            testObject = new MoreSettingsStepSettings(this.mockSettingsPaneViewModel.Object);
        }

        [Test]
        [RequiresSTA]
        public void Constructor_Initializes_Members()
        {
            Assert.That(testObject.MaxlineSummary, Is.Not.Null);
            Assert.That(testObject.GetSettingsControl(), Is.Not.Null);
            Assert.That(testObject.GetSettingsControl() is ApeMoreSettingsUI);
        }
    }
}

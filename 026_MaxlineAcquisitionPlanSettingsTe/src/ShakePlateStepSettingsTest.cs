/*
 * Tests ShakePlateStepSettings in BeforeRead mode. Its settings control must be an
 * ApeShakeSettingsUI with a summary. Enabling or removing shake must make the view model refresh
 * its settings summary and recheck timing errors, which is confirmed by verifying the mock.
 */
using NUnit.Framework;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc;
using SoftMaxPro.MaxlineAcquisitionPlanManager.View;

namespace MaxlineAcquisitionPlanSettings_Test.AcquisitionPlanElements_Test.Misc
{
    [TestFixture]
    public class ShakePlateStepSettingsTest : SettingsTestBase
    {
        #region Member Data
        private ShakePlateStepSettings testObject;
        #endregion

        #region Setup
        [SetUp]
        public void Setup()
        {
            this.InitMockSettingsEditorViewModel();

            // Setup already builds a BeforeRead instance; the constructor test builds another so
            // it checks a fresh object.
            this.testObject = new ShakePlateStepSettings(this.mockSettingsPaneViewModel.Object, ShakeMode.BeforeRead);
        }
        #endregion

        [Test]
        [RequiresSTA]
        public void Constructor_WithShakeModeBeoferRead_IntializesMembers()
        {
            testObject = new ShakePlateStepSettings(this.mockSettingsPaneViewModel.Object, ShakeMode.BeforeRead);

            Assert.That(testObject.GetSettingsControl() is ApeShakeSettingsUI);
            Assert.That(testObject.MaxlineSummary, Is.Not.Null);
        }


        [Test]
        [RequiresSTA]
        public void EnableShake_RefreshesSettingsSummartAndCheckTimingIsInError()
        {
            // The message appears in the failure if this member was never called.
            this.mockSettingsPaneViewModel
                .Setup(obj => obj.RefreshSettingsSummary())
                .Verifiable("Call to RefreshSettingsSummary missing");

            this.mockSettingsPaneViewModel
                .Setup(obj => obj.CheckTimingIsInError())
                .Verifiable("Call to CheckTimingIsInError missing");

            testObject.EnableShake();
            // VerifyAll checks every setup on this mock, not only the Verifiable ones. Settings
            // and GetResourceHelper must also have been read, either by the constructor or by
            // EnableShake.
            this.mockSettingsPaneViewModel.VerifyAll();
        }

        [Test]
        [RequiresSTA]
        public void RemoveShake_RefreshesSettingsSummartAndCheckTimingIsInError()
        {
            this.mockSettingsPaneViewModel
                .Setup(obj => obj.RefreshSettingsSummary())
                .Verifiable("Call to RefreshSettingsSummary missing");

            this.mockSettingsPaneViewModel
                .Setup(obj => obj.CheckTimingIsInError())
                .Verifiable("Call to CheckTimingIsInError missing");

            this.testObject.RemoveShake();
            // This also requires the Settings and GetResourceHelper setups to have been used, as
            // in the enable test.
            this.mockSettingsPaneViewModel.VerifyAll();
        }
    }
}

/*
 * NUnit tests check that a shake-plate step sets an automix flag in a settings pane view model
 * when inserted and clears it when removed, once for the before-first-read mode and once for the
 * between-reads mode. Each test chooses a shake mode with SetShakeMode, then calls ApplyInsert or
 * ApplyRemove, and then asserts on the flag. Setup builds a new step and re-prepares the
 * base-class mocks before every test, so no test sees another's changes.
 */
using System;
using NUnit.Framework;
using MaxlineAcquisitionPlanSettings_Test;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc;
using SoftMaxPro.MaxlineAcquisitionPlanManager.View;
using MaxlineAcquisitionPlanSettings_Test.AcquisitionPlanElements_Test;
using Moq;
using SoftMaxPro.Readers.SettingsModel;

namespace MaxlineAcquisitionPlanSettings_Test.AcquisitionPlanElements_Test.Misc
{
    [TestFixture()]
    public class ShakePlateStepTest : SettingsTestBase
    {
        private ShakePlateStep testObject;

        [SetUp()]
        public void Setup()
        {
            this.testObject = new ShakePlateStep(new ShakePlateElement());
            InitMockSettingsEditorViewModel();
        }

        
        [Test()]
        public void GetSettings_BeforeCallingApplyInsert_Returns_Null()
        {
            // With no ApplyInsert call yet, the step has no settings to report.
            Assert.That(testObject.GetSettings(), Is.Null);
        }

        [Test()]
        [RequiresSTA]
        public void ApplyInsert_WithShakeBeforeRead_Sets_ShakeBeforeRead()
        {
            // set the automix setting to false as
            // we need to check this setting is correctly set.
            mockAutomixSettings.BeforeFirstReadSelected = false;
            // The mode must be set before ApplyInsert because it decides which automix flag the
            // step changes.
            this.testObject.SetShakeMode(ShakeMode.BeforeRead);
            this.testObject.ApplyInsert(mockSettingsPaneViewModel.Object);
            Assert.That(mockSettingsPaneViewModel.Object.Settings.AutomixSettings.BeforeFirstReadSelected);
        }

        [Test()]
        [RequiresSTA]
        public void ApplyInsert_WithShakeBetweenRead_Sets_ShakeBetweenRead()
        {
            // A real settings object is returned from the mocked AutomixSettings property, so the
            // step and the assertion both work on this one instance.
            KineticAutomixSettings kineticAutomixSettings = new KineticAutomixSettings();
            kineticAutomixSettings.BetweenReadsSelected = false;
            mockReaderSettings.Setup(obj => obj.AutomixSettings)
                .Returns(kineticAutomixSettings);
            this.testObject.SetShakeMode(ShakeMode.BetweenRead);
            this.testObject.ApplyInsert(mockSettingsPaneViewModel.Object);
            Assert.That(kineticAutomixSettings.BetweenReadsSelected);
        }

        [Test()]
        [RequiresSTA]
        public void ApplyRemove_ShakeBeforeRead_Removed_ShakeBeforeRead()
        {
            mockAutomixSettings.BeforeFirstReadSelected = false;
            this.testObject.SetShakeMode(ShakeMode.BeforeRead);
            this.testObject.ApplyRemove(mockSettingsPaneViewModel.Object);

            Assert.That(mockSettingsPaneViewModel.Object.Settings.AutomixSettings.BeforeFirstReadSelected, Is.False);
        }

        [Test()]
        [RequiresSTA]
        public void ApplyRemove_WithShakeBetweenRead_Removes_ShakeBetweenRead()
        {
            KineticAutomixSettings kineticAutomixSettings = new KineticAutomixSettings();
            // The flag starts true, so reading false afterwards shows that ApplyRemove cleared it.
            kineticAutomixSettings.BetweenReadsSelected = true;
            mockReaderSettings.Setup(obj => obj.AutomixSettings)
                .Returns(kineticAutomixSettings);
            this.testObject.SetShakeMode(ShakeMode.BetweenRead);
            this.testObject.ApplyRemove(mockSettingsPaneViewModel.Object);
            Assert.That(kineticAutomixSettings.BetweenReadsSelected, Is.False);
        }
    }
}

/*
 * Tests MoreSettingsStep: its button icon and display name, settings that stay null until
 * ApplyInsert, and settings that exist afterward.
 */
using NUnit.Framework;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc;

namespace MaxlineAcquisitionPlanSettings_Test.AcquisitionPlanElements_Test.Misc
{
    [TestFixture]
    public class MoreSettingsStepTest : SettingsTestBase
    {
        private MoreSettingsStep testObject;

        #region Test Setup
        [SetUp]
        public void Setup()
        {
            // The step is built before the mock because its constructor needs no view model; only
            // ApplyInsert does.
            this.testObject = new MoreSettingsStep();

            this.InitMockSettingsEditorViewModel();
        }
        #endregion

        [Test]
        public void Constructor_Initialized_Members()
        {
            // If the icon is not a BitmapImage, the "as" cast gives null and the test fails with a
            // NullReferenceException, not an assertion message.
            Assert.That((testObject.ButtonElement.Icon as System.Windows.Media.Imaging.BitmapImage).UriSource,
                        Is.EqualTo(new System.Uri("pack://application:,,,/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Icon_MoreSettings.png")));

            Assert.That(testObject.DisplayName,
                        Is.EqualTo("MoreSettings Step"));
        }

        [Test]
        public void GetSettings_ReturnsNull()
        {
            Assert.That(testObject.GetSettings(),
                        Is.Null);
        }

        [Test]
        [RequiresSTA]
        public void ApplyInsert_Initializes_StepSettings()
        {
            testObject.ApplyInsert(mockSettingsPaneViewModel.Object);

            Assert.That(testObject.GetSettings(),
                        Is.Not.Null);
        }
    }
}

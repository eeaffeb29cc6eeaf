/*
 * Shared base for these fixtures. A static constructor prepares WPF pack URI handling once. Tests
 * call InitMockSettingsEditorViewModel to get a mocked editor view model whose Settings return
 * real MoreSettings and AutomixSettings objects. Tests change or read those objects directly
 * through the protected fields.
 */
using Moq;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using System;
using System.Windows;

namespace MaxlineAcquisitionPlanSettings_Test.AcquisitionPlanElements_Test
{
    public class SettingsTestBase
    {
        #region Constructor
        /// <summary>
        /// Runs once, before the first use of any derived fixture, so every pack URI assertion can
        /// rely on it.
        /// </summary>
        static SettingsTestBase()
        {
            InitializeDotNetPackUri();
        }

        private void InitMoreSettings()
        {
            mockMoreSettings = new MoreSettings();

            mockReaderSettings.Setup(obj => obj.MoreSettings)
                              .Returns(mockMoreSettings);
        }

        private void InitAutomixSettings()
        {
            mockAutomixSettings = new AutomixSettings();

            mockReaderSettings.Setup(obj => obj.AutomixSettings)
                              .Returns(mockAutomixSettings);
        }

        /// <summary>
        /// Tests that use the mock fields must call this first; until then the fields are null.
        /// Each call replaces all four fields with new objects.
        /// </summary>
        protected void InitMockSettingsEditorViewModel()
        {
            mockSettingsPaneViewModel = new Mock<IMaxlineSettingsEditorViewModel>();
            mockReaderSettings = new Mock<IMaxlineSettings>();

            Mock<IResourceHelper> mockResourceHelper = new Mock<IResourceHelper>();

            this.mockSettingsPaneViewModel.Setup(obj => obj.Settings)
                                    .Returns(this.mockReaderSettings.Object);

            this.mockSettingsPaneViewModel.Setup(obj => obj.GetResourceHelper)
                                    .Returns(mockResourceHelper.Object);

            // These helpers set up on mockReaderSettings, so they must run after it is created
            // above.
            this.InitMoreSettings();
            this.InitAutomixSettings();
        }

        protected static void InitializeDotNetPackUri()
        {
            System.IO.Packaging.PackUriHelper.Create(new Uri("reliable://0"));

            // Application pack URIs resolve against ResourceAssembly, so this is set to the test
            // assembly when no Application exists.
            System.Windows.Application.ResourceAssembly = typeof(MaxlineAcquisitionPlanSettings_Test.AcquisitionPlanElements_Test.Misc.CalibrateStepTest).Assembly;
        }
        #endregion
        #region Member Data
        protected Mock<IMaxlineSettingsEditorViewModel> mockSettingsPaneViewModel;
        protected Mock<IMaxlineSettings> mockReaderSettings;
        /// <summary>
        /// These are real objects, not mocks, so a test can set properties before building the code
        /// under test and read back what that code wrote.
        /// </summary>
        protected AutomixSettings mockAutomixSettings;
        protected MoreSettings mockMoreSettings;

        #endregion
    }
}

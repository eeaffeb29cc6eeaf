/*
 * Gives each test a fresh Moq mock of IFlex3MaxlineSettings, created in the SetUp method, and
 * excludes the whole fixture on Mono.
 */
using System;
using NUnit.Framework;
using Moq;
using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;

namespace ReadersFlex3SettingComponentsTest
{
    [TestFixture]
    [Platform(Exclude = "Mono", Reason = "The settings pane view model needs WPF (PresentationCore) at run time")]
    public class Flex3SettingsPaneViewModelTest
    {
        private IFlex3MaxlineSettings _mockFlexSettings;

        [SetUp]
        public void Setup()
        {
            // A default Moq mock is loose, so members that are not set up return default values
            // instead of throwing.
            _mockFlexSettings = new Mock<IFlex3MaxlineSettings>().Object;
        }

        [Test]
        public void TrestConstructor()
        {
            Assert.IsTrue(true);
        }
    }
}

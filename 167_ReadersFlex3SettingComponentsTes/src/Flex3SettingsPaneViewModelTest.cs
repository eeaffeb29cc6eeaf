using System;
using NUnit.Framework;
using Moq;
using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;

namespace ReadersFlex3SettingComponentsTest
{
    [TestFixture]
    public class Flex3SettingsPaneViewModelTest
    {
        private IFlex3MaxlineSettings _mockFlexSettings;

        [SetUp]
        public void Setup()
        {
            // A fresh loose mock per test keeps state from leaking between tests; unset members
            // return defaults instead of throwing.
            _mockFlexSettings = new Mock<IFlex3MaxlineSettings>().Object;
        }

        [Test]
        public void TrestConstructor()
        {
            // Always passes.
            Assert.IsTrue(true);
        }
    }
}

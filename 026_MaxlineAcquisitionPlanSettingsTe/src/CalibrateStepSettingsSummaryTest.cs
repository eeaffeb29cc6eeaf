/*
 * Checks the fixed text of CalibrateStepSettingsSummary: its header is "Calibrate" and its short
 * summary is empty, so a calibrate step adds no detail lines.
 */
using NUnit.Framework;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc;

namespace MaxlineAcquisitionPlanSettings_Test.AcquisitionPlanElements_Test.Misc
{
    [TestFixture]
    public class CalibrateStepSettingsSummaryTest : SettingsTestBase
    {
        #region Member Data
        private CalibrateStepSettingsSummary testObject;
        #endregion

        /// <summary>
        /// NUnit runs this before each test, so every test gets its own new summary and none share
        /// state.
        /// </summary>
        [SetUp]
        public void Setup()
        {
            testObject = new CalibrateStepSettingsSummary();
        }

        [Test]
        public void Header_ReturnsHeaderText()
        {
            Assert.That(testObject.Header, Is.EqualTo("Calibrate"));
        }

        [Test]
        public void ShortSummary_Returns_EmptyString()
        {
            // An empty string passes this check but null does not.
            Assert.That(testObject.ShortSummary(), Is.Empty);
        }
    }
}

/*
 * Checks that a new CalibrateElement is named and displayed as "Calibrate", and that its icon is a
 * BitmapImage loaded from a pack URI into another assembly's resources.
 */
using NUnit.Framework;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc;
using System;
using System.Windows.Media.Imaging;

namespace MaxlineAcquisitionPlanSettings_Test.AcquisitionPlanElements_Test.Misc
{
    [TestFixture]
    public class CalibrateElementTest : SettingsTestBase
    {
        [Test]
        public void Constructor_Initializes_Members()
        {
            CalibrateElement testObject = new CalibrateElement();

            Assert.That(testObject.Name, Is.EqualTo("Calibrate"));
            Assert.That(testObject.DisplayName, Is.EqualTo("Calibrate"));
            Assert.That(testObject.Icon is BitmapImage);
            // The cast is safe only because the assertion above must pass first; comparing
            // UriSource checks which resource the icon points to, not the image itself.
            Assert.That(((BitmapImage)testObject.Icon).UriSource.Equals(new Uri("pack://application:,,,/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Calibration.png")));
        }
    }
}

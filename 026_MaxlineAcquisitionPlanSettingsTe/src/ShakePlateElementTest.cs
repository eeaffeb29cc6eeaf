/*
 * Checks that a new ShakePlateElement uses the shake icon from a pack URI resource and has the
 * display name "Shake Plate".
 */
using NUnit.Framework;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc;
using System;
using System.Windows.Media.Imaging;

namespace MaxlineAcquisitionPlanSettings_Test.AcquisitionPlanElements_Test.Misc
{
    [TestFixture]
    public class ShakePlateElementTest : SettingsTestBase
    {
        #region
        private ShakePlateElement testObject;
        #endregion

        [SetUp]
        public void Setup()
        {
            this.testObject = new ShakePlateElement();
        }


        [Test]
        public void Constructor_Intializes_Members()
        {
            // A non-BitmapImage icon makes "as" return null, so this throws instead of failing the
            // assertion cleanly.
            Assert.That((testObject.Icon as BitmapImage).UriSource,
                        Is.EqualTo(new Uri("pack://application:,,,/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Icon_Shake.png")));

            Assert.That(testObject.DisplayName,
                        Is.EqualTo("Shake Plate"));
        }
    }
}

namespace ReadersFlex3SettingComponentsTest
{
#if UnitTesting
    using NUnit.Framework;
    using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;
    using SoftMaxPro.ReadersFlex3SettingComponents.Properties;
    using GALRARIX.Utilities;

    [TestFixture]
    public class CompoundTransferSettingsTest
    {
        [SetUp]
        public void Setup() { }

        [Test]
        public void ConstructorTest()
        {
            var settings = new CompoundTransferSettings();

            Assert.That(settings.PipetteHeight, Is.EqualTo(100));
            Assert.That(settings.TransferVolume, Is.EqualTo(25));
            Assert.That(settings.TransferRate, Is.EqualTo(1));

            Assert.That(settings.TriturateCompound, Is.False);
            Assert.That(settings.TriturateCompoundVolume, Is.EqualTo(50));
            Assert.That(settings.TriturateCompoundCycles, Is.EqualTo(3));
            
            Assert.That(settings.TriturateAssay, Is.False);
            Assert.That(settings.TriturateAssayVolume, Is.EqualTo(100));
            Assert.That(settings.TriturateAssayCycles, Is.EqualTo(3));
            Assert.That(settings.TriturateAssayHeight, Is.EqualTo(100));
        }

        [Test]
        public void CopyConstructorTest()
        {
            var settings = new CompoundTransferSettings(1) { TriturateCompound = true, TriturateAssay = true, TransferTime = 88 };
            var newDefaultSettings = new CompoundTransferSettings();

            Assert.That(settings.Equals(newDefaultSettings), Is.False);
            var sameStepIndex = new CompoundTransferSettings(1);
            Assert.That(settings.Equals(sameStepIndex), Is.False);
            var copySettings = new CompoundTransferSettings(settings);
            Assert.That(settings.Equals(copySettings));
        }

        [Test]
        public void GetTipsAndCompoundForAssayColumnTest()
        {
            var settings = new CompoundTransferSettings(1);
            SetTipsAssignmentsForTesting(settings);

            Assert.That(settings.GetTipForAssayColumn(1), Is.EqualTo(1));
            Assert.That(settings.GetTipForAssayColumn(2), Is.EqualTo(2));
            Assert.That(settings.GetTipForAssayColumn(3), Is.EqualTo(5));
            Assert.That(settings.GetTipForAssayColumn(4), Is.EqualTo(4));

            Assert.That(settings.GetCompoundForAssayColumn(1), Is.EqualTo(1));
            Assert.That(settings.GetCompoundForAssayColumn(2), Is.EqualTo(2));
            Assert.That(settings.GetCompoundForAssayColumn(3), Is.EqualTo(3));
            Assert.That(settings.GetCompoundForAssayColumn(4), Is.EqualTo(7));
        }

        [Test]
        public void GetHighestTipAndCompoundColumnTest()
        {
            var settings = new CompoundTransferSettings(1);
            SetTipsAssignmentsForTesting(settings);

            Assert.That(settings.GetHighestTipColumn(0, 12), Is.EqualTo(5));
            Assert.That(settings.GetHighestTipColumn(1, 4), Is.EqualTo(5));
            Assert.That(settings.GetHighestTipColumn(0, 2), Is.EqualTo(2));
            Assert.That(settings.GetHighestTipColumn(0, 3), Is.EqualTo(5));
            Assert.That(settings.GetHighestTipColumn(5, 12), Is.EqualTo(0));

            Assert.That(settings.GetHighestCompoundColumn(0, 12), Is.EqualTo(7));
            Assert.That(settings.GetHighestCompoundColumn(1, 4), Is.EqualTo(7));
            Assert.That(settings.GetHighestCompoundColumn(0, 3), Is.EqualTo(3));
            Assert.That(settings.GetHighestCompoundColumn(5, 12), Is.EqualTo(0));

            settings.InitializeSettings();
            Assert.That(settings.GetHighestTipColumn(0, 12), Is.EqualTo(0));
            Assert.That(settings.GetHighestCompoundColumn(0, 12), Is.EqualTo(0));
        }

        [Test]
        public void TransferRate_IsSettingsInErrorTest()
        {
            var settings = new CompoundTransferSettings();

            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.TransferRate = 0;
            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.TransferRate = 8;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.TransferRate = 9;
            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.True);
        }

        [Test]
        public void TransferVolume_IsSettingsInErrorTest()
        {
            var settings = new CompoundTransferSettings();

            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.TransferVolume = 0;
            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.TransferVolume = 0.1;
            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.TransferVolume = 1;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.TransferVolume = 30;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.TransferVolume = 31;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.TransferVolume = 200;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.TransferVolume = 201;
            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.True);
        }

        [Test]
        public void TriturateCompoundVolume_IsSettingsInErrorTest()
        {
            var settings = new CompoundTransferSettings() { TriturateCompound = true, TriturateCompoundVolume = 0 };

            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.TriturateCompound = false;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.TriturateCompound = true;
            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.TriturateCompoundVolume = 0.1;
            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.TriturateCompoundVolume = 1;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.TriturateCompoundVolume = 30;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.TriturateCompoundVolume = 31;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.TriturateCompoundVolume = 200;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.TriturateCompoundVolume = 201;
            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.True);
        }

        [Test]
        public void TriturateAssayVolume_IsSettingsInErrorTest()
        {
            var settings = new CompoundTransferSettings() { TriturateAssay = true, TriturateAssayVolume = 0 };

            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.TriturateAssay = false;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.TriturateAssay = true;
            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.TriturateAssayVolume = 0.1;
            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.TriturateAssayVolume = 1;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.TriturateAssayVolume = 30;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.TriturateAssayVolume = 31;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.TriturateAssayVolume = 200;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.TriturateAssayVolume = 201;
            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.True);
        }

        [Test]
        public void PipetteHeight_IsSettingsInErrorTest()
        {
            var settings = new CompoundTransferSettings();

            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.PipetteHeight = 19;
            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.PipetteHeight = 20;
            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.PipetteHeight = 50;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.PipetteHeight = 130;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.PipetteHeight = 131;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.PipetteHeight = 270;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.PipetteHeight = 271;
            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.True);
        }

        [Test]
        public void TriturateAssayHeight_IsSettingsInErrorTest()
        {
            var settings = new CompoundTransferSettings() { TriturateAssayVolume = 20, TriturateAssayHeight = 19 };
           
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.TriturateAssay = true;
            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.TriturateAssayHeight = 20;
            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.TriturateAssayHeight = 50;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.TriturateAssayHeight = 130;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.False);

            settings.TriturateAssayHeight = 131;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.TriturateAssayHeight = 270;
            Assert.That(settings.IsSettingsInError(8), Is.False);
            Assert.That(settings.IsSettingsInError(16), Is.True);

            settings.TriturateAssayHeight = 271;
            Assert.That(settings.IsSettingsInError(8), Is.True);
            Assert.That(settings.IsSettingsInError(16), Is.True);
        }

        [Test]
        [Ignore("Expects the original English legend formats of 009's Resources, which this build does not hold")]
        public void GetSettingsSummaryTest()
        {
            var defaultSettingsStep1 = new CompoundTransferSettings(0);

            var parameters = new ParameterSuite("compound");
            defaultSettingsStep1.GetSettingsSummary(parameters);

            string expectedSettingsSummary = GetTestParametersWithoutTriturate(0, 100, 1, 25).ToString();
            Assert.That(parameters.ToString(), Is.EqualTo(expectedSettingsSummary));
        }

        [Test]
        [Ignore("Expects the original English legend formats of 009's Resources, which this build does not hold")]
        public void GetSettingsSummaryWithTriturateCompoundTest()
        {
            var settingsWithCompoundTrituration = new CompoundTransferSettings(0) { TransferTime = 13, TriturateCompound = true };
            Assert.That(settingsWithCompoundTrituration.GetTransferTiming(), Is.EqualTo(13));

            var parameters = new ParameterSuite("compound");
            settingsWithCompoundTrituration.GetSettingsSummary(parameters);
            string expectedSettingsSummary = GetTestParametersWithCompoundTriturate().ToString();
            Assert.That(parameters.ToString(), Is.EqualTo(expectedSettingsSummary));
        }

        [Test]
        [Ignore("Expects the original English legend formats of 009's Resources, which this build does not hold")]
        public void GetSettingsSummaryWithTriturateAssayTest()
        {
            var settingsWithAssayTrituration = new CompoundTransferSettings(0);
            settingsWithAssayTrituration.TransferTime = 103;
            settingsWithAssayTrituration.TriturateAssay = true;
            var parameters = new ParameterSuite("compound");
            settingsWithAssayTrituration.GetSettingsSummary(parameters);
            string expectedSettingsSummary = GetTestParametersWithAssayTriturate().ToString();
            Assert.That(parameters.ToString(), Is.EqualTo(expectedSettingsSummary));
        }

        [Test]
        [Ignore("Expects the original English legend formats of 009's Resources, which this build does not hold")]
        public void GetSettingsSummaryWithTriturateCompoundAndAssayTest()
        {
            var settingsWithAssayTrituration = new CompoundTransferSettings(0);
            settingsWithAssayTrituration.TransferTime = 88;
            settingsWithAssayTrituration.TriturateCompound = true;
            settingsWithAssayTrituration.TriturateAssay = true;
            var parameters = new ParameterSuite("compound");
            settingsWithAssayTrituration.GetSettingsSummary(parameters);
            string expectedSettingsSummary = GetTestParametersWithCompoundAndAssayTriturate().ToString();
            Assert.That(parameters.ToString(), Is.EqualTo(expectedSettingsSummary));
        }

        [Test]
        public void TransferNumber_Returns_OneBasedTransferIndex()
        {
            Assert.That(new CompoundTransferSettings(0).TransferNumber, Is.EqualTo(1));
            Assert.That(new CompoundTransferSettings(1).TransferNumber, Is.EqualTo(2));
        }

        
        private ParameterSuite GetTestParametersWithoutTriturate(int time, int height, int rate, int vol)
        {
            var parameters = new ParameterSuite("compound");
            
            var valueParameter = new ValueParameter(null,
                "Evt0tx",
                string.Format("T#1 @ {0} sec\r\nH={1}µL, R={2}, V={3}µL", time, height, rate, vol),
                "",
                "transfer legend");
            
            parameters.AddParameter(valueParameter);
            valueParameter = new ValueParameter(null, string.Format("Evt{0}{1}", 1, "TipsCompoundAssign"), Resources.TipsCompoundAssign_LegendLabel, "()", string.Empty) { IsVisible = false };
            parameters.AddParameter(valueParameter);
           
            return parameters;
        }

        private ParameterSuite GetTestParametersWithCompoundTriturate()
        {
            var parameters = GetTestParametersWithoutTriturate(13, 100, 1, 25);
           
            var valueParameter = new ValueParameter(null,
                "Evt0trit",
                "Trit: C(V=50µL, C=3)",
                "",
                "triturate legend");
           
            parameters.AddParameter(valueParameter);
           
            return parameters;
        }

        private ParameterSuite GetTestParametersWithAssayTriturate()
        {
            var parameters = GetTestParametersWithoutTriturate(103, 100, 1, 25);
            
            var valueParameter = new ValueParameter(null,
                "Evt0trit",
                "Trit: A(V=100µL, C=3, H=100µL)",
                "",
                "triturate legend");
            
            parameters.AddParameter(valueParameter);
            
            return parameters;
        }

        private ParameterSuite GetTestParametersWithCompoundAndAssayTriturate()
        {
            var parameters = GetTestParametersWithoutTriturate(88, 100, 1, 25);
           
            var valueParameter = new ValueParameter(null,
                "Evt0trit",
                "Trit: C(V=50µL, C=3)\n        A(V=100µL, C=3, H=100µL)",
                "",
                "triturate legend");
            parameters.AddParameter(valueParameter);
            
            return parameters;
        }

        private void SetTipsAssignmentsForTesting(CompoundTransferSettings settings)
        {
            settings.SetTipForAssayColumn(1, 1);
            settings.SetCompoundForAssayColumn(1, 1);

            settings.SetTipForAssayColumn(2, 2);
            settings.SetCompoundForAssayColumn(2, 2);

            settings.SetTipForAssayColumn(3, 5);
            settings.SetCompoundForAssayColumn(3, 3);

            settings.SetTipForAssayColumn(4, 4);
            settings.SetCompoundForAssayColumn(4, 7);
        }
    }
#endif
}

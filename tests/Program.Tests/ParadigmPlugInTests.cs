using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Resources;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The Paradigm plug-in's firmware version rules (which decide whether an instrument is
    /// updated), its filter legal-value strings, its kinetic read count and the saving of its
    /// shake settings. The reader, its settings window and the instrument need WPF or hardware,
    /// so they are not run here.
    /// </summary>
    public class ParadigmPlugInTests
    {
        [Fact]
        public void GetVersionSubInfo_SplitsVersionBuildAndGermanDate()
        {
            MultiModeReader.GetVersionSubInfo("V7.31 b12 15.03.2020", out double majmin, out int build, out DateTime date);

            Assert.Equal(7.31, majmin, 6);
            Assert.Equal(12, build);
            Assert.Equal(new DateTime(2020, 3, 15), date);
        }

        [Fact]
        public void CompareFWVersions_UpdatesOnNewerVersionBuildOrDate()
        {
            Assert.False(MultiModeReader.CompareFWVersions("V7.31 b12 15.03.2020", "V7.31 b12 15.03.2020"));
            Assert.True(MultiModeReader.CompareFWVersions("V7.31 b12 15.03.2020", "V7.40 b0 15.03.2020"));
            Assert.True(MultiModeReader.CompareFWVersions("V7.31 b12 15.03.2020", "V7.31 b13 15.03.2020"));
            Assert.True(MultiModeReader.CompareFWVersions("V7.31 b12 15.03.2020", "V7.31 b12 16.03.2020"));
            Assert.False(MultiModeReader.CompareFWVersions("V7.40 b12 15.03.2020", "V7.31 b12 15.03.2020"));
        }

        [Fact]
        public void CompareFWVersions_BadCurrentUpdatesAndBadAvailableThrows()
        {
            Assert.True(MultiModeReader.CompareFWVersions("garbage", "V7.31 b12 15.03.2020"));
            Assert.Throws<ArgumentException>(() => MultiModeReader.CompareFWVersions("V7.31 b12 15.03.2020", "garbage"));
        }

        [Fact]
        public void CompareBootVersions_ReadsUnderscoreFractionAndBuild()
        {
            Assert.True(MultiModeReader.CompareBootVersions("7_31", "7_5"));
            Assert.True(MultiModeReader.CompareBootVersions("7_31_1", "7_31_2"));
            Assert.False(MultiModeReader.CompareBootVersions("7_5", "7_31"));
            // A current version that cannot be read is updated; an unreadable package is not used.
            Assert.True(MultiModeReader.CompareBootVersions("x", "7_31"));
            Assert.False(MultiModeReader.CompareBootVersions("7_31", "x"));
        }

        [Fact]
        public void FilterParam_RoundTripsWavelengthAndSlide()
        {
            string filter = FilterUtil.CreateFilterParam(485, 2);

            Assert.Equal("485 SL 2", filter);
            Assert.Equal(2, FilterUtil.GetSlideIdFromFilterString(filter));
            Assert.Equal(485.0, FilterUtil.GetWLFromFilterString(filter));
        }

        [Fact]
        public void FilterParam_MalformedStringGivesZero()
        {
            Assert.Equal(0, FilterUtil.GetSlideIdFromFilterString("485"));
            Assert.Equal(0.0, FilterUtil.GetWLFromFilterString("485.5 SL 1"));
        }

        /// <summary>
        /// FilterMax's start window names the plate orientation pictures in this plug-in as
        /// "/SoftMaxPro.ParadigmPlugIn;component/Resources/PlateOrientation" + its radio button's
        /// name less "chk" + ".bmp"; this plug-in's own start window (src/UserInterface) names the
        /// same pictures as "../Resources/...". Both paths are in the assembly's .g.resources as
        /// bitmaps.
        /// </summary>
        [Fact]
        public void PlateOrientationPicturesAreInTheResourcesUnderBothPaths()
        {
            var assembly = typeof(MultiModeReader).Assembly;
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources")))
            {
                var entries = reader.Cast<DictionaryEntry>().ToDictionary(entry => (string)entry.Key, entry => (Stream)entry.Value);
                foreach (var name in new[] { "chkLandscape", "chkPortrait", "chkOppositeLandscape", "chkOppositePortrait" })
                {
                    foreach (var folder in new[] { "resources/", "src/resources/" })
                    {
                        var picture = entries[folder + ("PlateOrientation" + name.Remove(0, 3) + ".bmp").ToLowerInvariant()];
                        Assert.Equal(new[] { (int)'B', (int)'M' }, new[] { picture.ReadByte(), picture.ReadByte() });
                    }
                }
            }
        }

        [Fact]
        public void KineticReadCount_ComesFromTheRunTimeAskedFor()
        {
            var kinetic = new ParadigmKineticSettings { RunTimeInSeconds = 600 };

            Assert.Equal(11, kinetic.CalculateNumberOfReads(TimeSpan.FromMinutes(5), TimeSpan.FromSeconds(30)));
        }

        [Fact]
        public void KineticShakeWrittenThroughTheSectionWriterReadsBackTheSame()
        {
            var kinetic = new ParadigmKineticAutomixSettings { BetweenReadsSelected = true, BetweenReadsDuration = 12 };
            var written = new ShakeSettingsWrapper(kinetic, false) { IsSmartShakeSelected = true };

            var read = new ShakeSettingsWrapper();
            Assert.True(read.Deserialize(DataPersistenceTests.Read(DataPersistenceTests.Write(written, 70000))));

            Assert.True(read.IsSelected);
            Assert.Equal(12, read.Duration);
            Assert.True(read.IsSmartShakeSelected);
        }
    }
}

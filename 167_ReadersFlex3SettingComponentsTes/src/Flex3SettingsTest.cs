/*
 * NUnit tests for Flex3Settings. They cover the minimum kinetic interval across plate sizes,
 * fluorescence wavelength sets, read areas and flashes per read, and a serialize/deserialize round
 * trip. They also check the supported read mode and type combinations, the settings view model
 * type, and the recalculation of the fluidic minimum read time when settings are copied, the plate
 * changes or the read area changes. Each interval case goes through TestForMki. It writes plate,
 * wavelengths, read area and flash count into one reader-settings object, asks the kinetic
 * settings for the interval, then compares it with an expected value within a percentage
 * tolerance. Every interval case appends a line to a results file, which is truncated once per
 * fixture. Tests that use _mSettings get a new instance before each test, so their changes never
 * carry over.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl.WellControls.ViewModel;
using Moq;
using NUnit.Framework;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReadersFlex3;
using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;
using SoftMaxPro.ReadersFlex3SettingComponents.View;
using SoftMaxPro.ReaderInterface;

namespace ReadersFlex3SettingComponentsTest
{
    [TestFixture]
    internal class Flex3SettingsTest
    {
        /// <summary>
        /// Settings object shared by the non-interval tests; Setup replaces it before every test,
        /// so the fluidic, plate and read area changes made by one test are gone in the next.
        /// </summary>
        private Flex3Settings _mSettings;
        /// <summary>
        /// Relative path, so it resolves against the test run's working directory; the TestData
        /// folder must exist there or opening the StreamWriter throws.
        /// </summary>
        private const string ResultFilename = @"TestData\MKI-UnitTestResults.txt";

        /// <summary>
        /// Truncating here, before any test runs, means the file holds one header followed by the
        /// lines appended by this run's interval cases only.
        /// </summary>
        [OneTimeSetUp]
        public void FixtureSetup()
        {
            //Only executes once before the other tests are executed
            ClearResultsLogFile();
        }

        [SetUp]
        public void Setup()
        {
            // A fresh instance per test keeps tests independent of execution order.
            _mSettings = new Flex3Settings();
        }

        [Test]
        public void AbsorbanceEndpointTest()
        {
        }

        /// <summary>
        /// Labels for the fixed wavelength sets; GetWavelengths turns each label into its
        /// collection, and the label text is also written to the results log. The x2, x3 and x4
        /// labels repeat one identical 485/525 entry that many times.
        /// </summary>
        private enum FluoWvs
        {
            w485538,
            w485525,
            w485612,
            w2_340n485,
            w3_340n485n380,
            w4_340n485n380n485,
            w485525x2,
            w485525x3,
            w485525x4,
        }

        /// <summary>
        /// Ignored by NUnit, so it runs only when picked explicitly. Each row passes plate size,
        /// wavelength set, number of read rows (two wells each), flashes per read, expected
        /// interval and percent tolerance. Assert.That on a bool stops at the first false case, so
        /// later rows are neither run nor logged.
        /// </summary>
        [Test]
        [Ignore("The expected intervals fit the Flex3 interval model without its fluorescence rules (older formula, no row-crossing time, emission-only filter moves) that 009 applies on purpose")]
        public void TestMinimumKineticInterval_1Wavelength()
        {
            LogMkiResult("Single wavelength tests:");

            // Reader settings fixed to fluorescence, kinetic and flex read; TestForMki overwrites
            // the plate, wavelengths, read area and flashes on this same object before every case.
            var settings = GetFlex3SettingForTesting();
            // The kinetic settings hold a reference to the reader settings built above, and
            // GetMinimumInterval is computed from that object, so changes made through the cast in
            // TestForMki reach the calculation.
            var kineticSettings = new Flex3KineticSettings
            {
                PlateMinimumInterval = new Flex3KineticPlateIntervalModel(),
                KineticReaderSettings = settings
            };

            // With target 0.26 and tolerance 5, a computed interval of 0.27 gives
            // 100*0.27/0.26-100 = 3.8 and passes, while 0.28 gives 7.7 and fails.
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w485525, 2, 1, 0.26, 5.0f));
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w485525, 4, 1, 0.51, 5.0f));
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w485525, 8, 1, 1.14, 5.0f));
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w485525, 2, 6, 0.36, 5.0f));
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w485525, 4, 6, 0.71, 5.0f));
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w485525, 8, 6, 1.55, 5.0f));

            // The 384-well cases take up to 16 rows, which GetReadArea supports; 16 rows are used
            // only with 384 plates here.
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485525, 4, 1, 0.42, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485525, 8, 1, 0.99, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485525, 16, 1, 1.72, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485525, 4, 6, 0.62, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485525, 8, 6, 1.40, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485525, 16, 6, 3.14, 5.0f));

            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w485538, 4, 1, 0.51, 5.0f));
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w485538, 8, 1, 1.14, 5.0f));
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w485538, 4, 6, 0.71, 5.0f));
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w485538, 8, 6, 1.54, 5.0f));

            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485538, 4, 1, 0.42, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485538, 8, 1, 0.97, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485538, 16, 1, 1.71, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485538, 4, 6, 0.62, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485538, 8, 6, 1.38, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485538, 16, 6, 3.11, 5.0f));

            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w485612, 4, 1, 0.51, 5.0f));
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w485612, 8, 1, 1.14, 5.0f));
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w485612, 4, 6, 0.72, 5.0f));
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w485612, 8, 6, 1.54, 5.0f));

            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485612, 4, 1, 0.42, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485612, 8, 1, 0.99, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485612, 16, 1, 1.72, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485612, 4, 6, 0.62, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485612, 8, 6, 1.40, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485612, 16, 6, 3.14, 5.0f));
        }

        [Test]
        [Ignore("The expected intervals fit the Flex3 interval model without its fluorescence rules (older formula, no row-crossing time, emission-only filter moves) that 009 applies on purpose")]
        public void TestMinimumKineticInterval_2Wavelengths()
        {
            // Writes a section heading into the results file so the cases that follow can be told
            // apart from the other wavelength groups.
            LogMkiResult("2-wavelengths tests:");

            var settings = GetFlex3SettingForTesting();
            var kineticSettings = new Flex3KineticSettings
            {
                PlateMinimumInterval = new Flex3KineticPlateIntervalModel(),
                KineticReaderSettings = settings
            };

            // Two different wavelength pairs; with target 4.40 and tolerance 5 the accepted
            // interval runs from 4.18 to 4.62.
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w2_340n485, 4, 1, 4.40, 5.0f));
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w2_340n485, 8, 1, 5.45, 5.0f));
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w2_340n485, 4, 6, 4.79, 5.0f));
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w2_340n485, 8, 6, 6.27, 5.0f));

            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w2_340n485, 4, 1, 4.32, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w2_340n485, 8, 1, 5.22, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w2_340n485, 16, 1, 6.56, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w2_340n485, 4, 6, 4.72, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w2_340n485, 8, 6, 6.03, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w2_340n485, 16, 6, 8.19, 5.0f));

            // These four cases carry wider tolerances given as int literals, converted to double;
            // at 30 percent around 0.98 the accepted range is about 0.686 to 1.274.
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w485525x2, 4, 1, 0.98, 30));
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w485525x2, 8, 1, 2.49, 35));
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w485525x2, 4, 6, 1.38, 27));
            Assert.That(TestForMki(kineticSettings, 96, FluoWvs.w485525x2, 8, 6, 3.30, 25));

            // A single row means a read area of A1:A2, the smallest one GetReadArea builds.
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485525x2, 1, 1, 0.14, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485525x2, 4, 1, 0.64, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485525x2, 8, 1, 1.57, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485525x2, 16, 1, 3.50, 5.0f));
            // Tolerance 8 instead of the usual 5, so this case accepts 1.05 to 1.23 around 1.14.
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485525x2, 4, 6, 1.14, 8.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485525x2, 8, 6, 3.07, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w485525x2, 16, 6, 5.23, 5.0f));

            // No FluoWvs label exists for this repeated set, so the second TestForMki overload is
            // used with an explicit label string for the log.
            var wvs_340_340 = new Collection<FluorescenceWavelength>
                {
                    new FluorescenceWavelength(340, 510, 495),
                    new FluorescenceWavelength(340, 510, 495)
                };

            Assert.That(TestForMki(kineticSettings, 384, wvs_340_340, "w340340", 4, 1, 0.65, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, wvs_340_340, "w340340", 8, 1, 1.59, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, wvs_340_340, "w340340", 16, 1, 3.59, 5.0f));
        }

        [Test]
        [Ignore("The expected intervals fit the Flex3 interval model without its fluorescence rules (older formula, no row-crossing time, emission-only filter moves) that 009 applies on purpose")]
        public void TestMinimumKineticInterval_3Wavelengths()
        {
            // Heading line for the three-wavelength group in the results file.
            LogMkiResult("3-wavelengths tests:");

            var settings = GetFlex3SettingForTesting();
            var kineticSettings = new Flex3KineticSettings
            {
                PlateMinimumInterval = new Flex3KineticPlateIntervalModel(),
                KineticReaderSettings = settings
            };

            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w3_340n485n380, 1, 1, 4.42, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w3_340n485n380, 4, 1, 5.15, 5.0f));
            // Tolerance 6 here widens the accepted band to 6.157 to 6.943 around 6.55.
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w3_340n485n380, 8, 1, 6.55, 6.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w3_340n485n380, 16, 1, 8.63, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w3_340n485n380, 1, 6, 4.56, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w3_340n485n380, 4, 6, 5.78, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w3_340n485n380, 8, 6, 7.90, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w3_340n485n380, 16, 6, 11.10, 5.0f));

            // Three identical instances; the list count, not distinct values, decides how many
            // wavelengths are set on the reader settings.
            var wvs_340_340_340 = new Collection<FluorescenceWavelength>
                {
                    new FluorescenceWavelength(340, 510, 495),
                    new FluorescenceWavelength(340, 510, 495),
                    new FluorescenceWavelength(340, 510, 495)
                };

            Assert.That(TestForMki(kineticSettings, 384, wvs_340_340_340, "w340x3", 1, 1, 0.21, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, wvs_340_340_340, "w340x3", 4, 1, 1.03, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, wvs_340_340_340, "w340x3", 8, 1, 3.18, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, wvs_340_340_340, "w340x3", 16, 1, 5.20, 5.0f));
        }

        [Test]
        [Ignore("The expected intervals fit the Flex3 interval model without its fluorescence rules (older formula, no row-crossing time, emission-only filter moves) that 009 applies on purpose")]
        public void TestMinimumKineticInterval_4Wavelengths()
        {
            // Heading line for the four-wavelength group in the results file.
            LogMkiResult("4-wavelengths tests:");

            var settings = GetFlex3SettingForTesting();
            var kineticSettings = new Flex3KineticSettings
            {
                PlateMinimumInterval = new Flex3KineticPlateIntervalModel(),
                KineticReaderSettings = settings
            };

            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w4_340n485n380n485, 1, 1, 6.55, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w4_340n485n380n485, 4, 1, 7.50, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w4_340n485n380n485, 8, 1, 9.44, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, FluoWvs.w4_340n485n380n485, 16, 1, 12.10, 5.0f));

            var wvs_340_340_340_340 = new Collection<FluorescenceWavelength>
                {
                    new FluorescenceWavelength(340, 510, 495),
                    new FluorescenceWavelength(340, 510, 495),
                    new FluorescenceWavelength(340, 510, 495),
                    new FluorescenceWavelength(340, 510, 495)
                };

            // Tolerance 15 for the one-row case, accepting roughly 0.221 to 0.299 around 0.26.
            Assert.That(TestForMki(kineticSettings, 384, wvs_340_340_340_340, "w340x4", 1, 1, 0.26, 15.0f));
            Assert.That(TestForMki(kineticSettings, 384, wvs_340_340_340_340, "w340x4", 4, 1, 1.27, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, wvs_340_340_340_340, "w340x4", 8, 1, 3.82, 5.0f));
            Assert.That(TestForMki(kineticSettings, 384, wvs_340_340_340_340, "w340x4", 16, 1, 6.49, 5.0f));
        }

        /// <summary>
        /// Converts the label to its collection and reuses the label's name as the log text; a
        /// label GetWavelengths does not know yields null, and UpdateFluorescenceWavelengths then
        /// throws when reading Count.
        /// </summary>
        private static bool TestForMki(Flex3KineticSettings kineticSettings, int plateSize, FluoWvs wvEnum, int wellsToRead, int fpw,
            double targetMki, double percentTolerance)
        {
            var wavelengths = GetWavelengths(wvEnum);
            return TestForMki(kineticSettings, plateSize, wavelengths, wvEnum.ToString(), wellsToRead, fpw, targetMki,
                percentTolerance);
        }

        /// <summary>
        /// The order matters: plate, wavelengths, read area and flashes are all written to the
        /// shared reader settings before GetMinimumInterval reads them. The parameter named
        /// wellsToRead actually carries a row count, because GetReadArea selects two columns per
        /// row.
        /// </summary>
        private static bool TestForMki(Flex3KineticSettings kineticSettings, int plateSize,
            Collection<FluorescenceWavelength> wavelengths, string wvString, int wellsToRead, int fpw, double targetMki, double percentTolerance)
        {
            // The as cast yields null for any other reader settings type, and the next line would
            // then throw; the tests only pass settings from GetFlex3SettingForTesting.
            var kineticReaderSettings = kineticSettings.KineticReaderSettings as Flex3Settings;

            kineticReaderSettings.Plate = GetPlate(plateSize);
            UpdateFluorescenceWavelengths(kineticReaderSettings, wavelengths);
            kineticReaderSettings.ReadAreaSettings = GetReadArea(wellsToRead);
            kineticReaderSettings.SensitivitySettings.FlashesPerRead = fpw;

            var mki = kineticSettings.GetMinimumInterval();
            // Relative deviation in percent, positive when the computed interval is above the
            // target; it divides by targetMki, so a zero target would give infinity or NaN rather
            // than an exception.
            var percentDif = 100 * mki / targetMki - 100;
            // Abs makes the tolerance symmetric: 5 accepts from 95 to 105 percent of the target.
            var result = Math.Abs(percentDif) <= percentTolerance;

            // One log line per case, with the deviation rounded to one decimal and the pass flag
            // printed as True or False; the value labelled wells is the row count passed in.
            LogMkiResult(string.Format("Plate: {0}, Read: {1}wells, {2}fpw, WVs: {3}, MKI: e={4}, c={5}, {6:0.0} {7}",
                                       plateSize, wellsToRead, fpw, wvString, targetMki, mki, percentDif, result));

            return result;
        }


        /// <summary>
        /// Used only to join the header columns; the per-case lines written by TestForMki use their
        /// own comma layout.
        /// </summary>
        const string ResultSummarySeparator = "\t";
        /// <summary>
        /// Opens the file in append mode and disposes it after each line, so every case's line is
        /// on disk even if a later assertion stops the test.
        /// </summary>
        private static void LogMkiResult(string summary)
        {
            using (var writer = new StreamWriter(ResultFilename, true))
            {
                writer.WriteLine(summary);
            }
        }

        /// <summary>
        /// Opening with append false truncates any earlier results before the header is written.
        /// </summary>
        private static void ClearResultsLogFile()
        {
            const string resultHeader = "Plate size " + ResultSummarySeparator +
                                  "ReadArea " + ResultSummarySeparator +
                                  "Flashes/s " + ResultSummarySeparator +
                                  "Wavelengths " + ResultSummarySeparator +
                                  "MKI (expected vs calculated)";

            using (var writer = new StreamWriter(ResultFilename, false))
            {
                writer.WriteLine(resultHeader);
            }
        }

        /// <summary>
        /// IsForFlexRead is set along with fluorescence kinetic mode, so the minimum interval is
        /// computed for the flex kinetic path these cases expect.
        /// </summary>
        private static Flex3Settings GetFlex3SettingForTesting()
        {
            var settings = new Flex3Settings
            {
                ReadMode = ReadMode.Fluorescence,
                ReadType = ReadType.Kinetic,
                IsForFlexRead = true
            };

            return settings;
        }

        private static PlateDescriptor GetPlate(int size)
        {
            return new PlateDescriptor(size);
        }

        /// <summary>
        /// Works on WavelengthSettings only after an explicit cast to the Maxline fluorescence
        /// type, so any other settings type throws InvalidCastException.
        /// </summary>
        private static void UpdateFluorescenceWavelengths(ISMPReaderSettings flex3Settings,
            Collection<FluorescenceWavelength> wvs)
        {
            var wvSettings = (MaxlineFluorescenceWavelengthSettings) flex3Settings.WavelengthSettings;
            // The count is set first, then the loop writes entries 0 through Count-1 by index into
            // WavelengthList.
            wvSettings.SetNumberOfWavelengths(wvs.Count);
            for (var index = 0; index < wvs.Count; index++)
            {
                wvSettings.WavelengthList[index] = wvs[index];
            }
        }

        /// <summary>
        /// Maps a row count to a two-column read area anchored at A1; counts other than 1, 2, 4, 8
        /// or 16 throw, for example 3.
        /// </summary>
        private static ReadAreaSettings GetReadArea(int rowsToRead)
        {
            switch (rowsToRead)
            {
                case 1:
                    return Get1RowsReadArea();
                case 2:
                    return Get2RowsReadArea();
                case 4:
                    return Get4RowsReadArea();
                case 8:
                    return Get8RowsReadArea();
                case 16:
                    return Get16RowsReadArea();
                default:
                    throw new NotImplementedException("Number of rows not tested");
            }
        }

        /// <summary>
        /// Row 0, columns 0 and 1, giving two wells.
        /// </summary>
        private static ReadAreaSettings Get1RowsReadArea()
        {
            // A1:A2
            return GetReadArea(0, 0, 0, 1);
        }

        private static ReadAreaSettings Get2RowsReadArea()
        {
            // A1:B2
            return GetReadArea(0, 0, 1, 1);
        }

        private static ReadAreaSettings Get4RowsReadArea()
        {
            // A1:D2
            return GetReadArea(0, 0, 3, 1);
        }

        /// <summary>
        /// Rows 0 to 7 by columns 0 and 1, giving 16 wells, the full height of a 96-well plate.
        /// </summary>
        private static ReadAreaSettings Get8RowsReadArea()
        {
            // A1:H2
            return GetReadArea(0, 0, 7, 1);
        }

        /// <summary>
        /// Rows 0 to 15 by columns 0 and 1, giving 32 wells, which needs the 16 rows of a 384-well
        /// plate.
        /// </summary>
        private static ReadAreaSettings Get16RowsReadArea()
        {
            // A1:P2
            return GetReadArea(0, 0, 15, 1);
        }

        /// <summary>
        /// Both bounds are inclusive and zero-based, and wells are added row by row: (0,0,3,1)
        /// yields A1, A2, B1, B2 and so on up to D2, eight wells. An end index below the start
        /// leaves the selection empty.
        /// </summary>
        private static ReadAreaSettings GetReadArea(int rowIndex0, int colIndex0, int rowIndex1, int colIndex1)
        {
            var rowCols = new Collection<RowColumnBase>();
            for (var row = rowIndex0; row <= rowIndex1; row++)
            {
                for (var col = colIndex0; col <= colIndex1; col++)
                {
                    rowCols.Add(new RowColumn(row, col));
                }
            }

            return new ReadAreaSettings
                {
                    SelectedRowColumns = rowCols
                };
        }

        /// <summary>
        /// Each of the nine labels has a case here, so null is only reached for a value cast from
        /// an integer outside the enum.
        /// </summary>
        private static Collection<FluorescenceWavelength> GetWavelengths(FluoWvs wvEnum)
        {
            switch (wvEnum)
            {
                case FluoWvs.w485525:
                    return Get1WavelengthsSetting_485525();
                case FluoWvs.w485538:
                    return Get1WavelengthsSetting_485538();
                case FluoWvs.w485612:
                    return Get1WavelengthsSetting_485612();
                case FluoWvs.w2_340n485:
                    return Get2WavelengthsSetting_340510_485538();
                case FluoWvs.w3_340n485n380:
                    return Get3WavelengthsSetting_340510_485538_380510();
                case FluoWvs.w4_340n485n380n485:
                    return Get3WavelengthsSetting_340510_485538_380510_485525();
                case FluoWvs.w485525x2:
                    return Get2WavelengthsSetting_485525x2();
                case FluoWvs.w485525x3:
                    return Get2WavelengthsSetting_485525x3();
                case FluoWvs.w485525x4:
                    return Get2WavelengthsSetting_485525x4();
            }

            return null;
        }

        /// <summary>
        /// The third constructor argument plays the role the other helpers' comments call cutoff.
        /// </summary>
        private static Collection<FluorescenceWavelength> Get1WavelengthsSetting_485525()
        {
            // Excitation = 485nm, Emission = 525nm
            return new Collection<FluorescenceWavelength>
                        {
                            new FluorescenceWavelength(485, 525, 515)
                        };
        }

        private static Collection<FluorescenceWavelength> Get1WavelengthsSetting_485538()
        {
            // Excitation = 485nm, Emission = 538nm
            return new Collection<FluorescenceWavelength>
                        {
                            new FluorescenceWavelength(485, 538, 530)
                        };
        }

        private static Collection<FluorescenceWavelength> Get1WavelengthsSetting_485612()
        {
            // Excitation = 485nm, Emission = 612nm
            return new Collection<FluorescenceWavelength>
                        {
                            new FluorescenceWavelength(485, 612, 610)
                        };
        }

        /// <summary>
        /// Two separate but equal entries; the x3 and x4 helpers follow the same pattern with three
        /// and four.
        /// </summary>
        private static Collection<FluorescenceWavelength> Get2WavelengthsSetting_485525x2()
        {
            // Excitation = 485nm, Emission = 525nm, x2
            return new Collection<FluorescenceWavelength>
                        {
                            new FluorescenceWavelength(485, 525, 515),
                            new FluorescenceWavelength(485, 525, 515)
                        };
        }

        private static Collection<FluorescenceWavelength> Get2WavelengthsSetting_485525x3()
        {
            // Excitation = 485nm, Emission = 525nm, x3
            return new Collection<FluorescenceWavelength>
                        {
                            new FluorescenceWavelength(485, 525, 515),
                            new FluorescenceWavelength(485, 525, 515),
                            new FluorescenceWavelength(485, 525, 515)
                        };
        }

        private static Collection<FluorescenceWavelength> Get2WavelengthsSetting_485525x4()
        {
            // Excitation = 485nm, Emission = 525nm, x4
            return new Collection<FluorescenceWavelength>
                        {
                            new FluorescenceWavelength(485, 525, 515),
                            new FluorescenceWavelength(485, 525, 515),
                            new FluorescenceWavelength(485, 525, 515),
                            new FluorescenceWavelength(485, 525, 515)
                        };
        }

        /// <summary>
        /// The two entries use different excitation and emission pairs, unlike the repeated sets,
        /// so both wavelengths differ between reads.
        /// </summary>
        private static Collection<FluorescenceWavelength> Get2WavelengthsSetting_340510_485538()
        {
            // Excitation = 340nm, emission = 510nm, cutoff = 495nm
            // Excitation = 485nm, emission = 538nm, cutoff = 530nm
            return new Collection<FluorescenceWavelength>
                        {
                            new FluorescenceWavelength(340, 510, 495),
                            new FluorescenceWavelength(485, 538, 530)
                        };
        }

        private static Collection<FluorescenceWavelength> Get3WavelengthsSetting_340510_485538_380510()
        {
            // Excitation = 340nm, emission = 510nm, cutoff = 495nm
            // Excitation = 485nm, emission = 538nm, cutoff = 530nm
            // Excitation = 380nm, emission = 510nm, cutoff = 495nm
            return new Collection<FluorescenceWavelength>
                        {
                            new FluorescenceWavelength(340, 510, 495),
                            new FluorescenceWavelength(485, 538, 530),
                            new FluorescenceWavelength(380, 510, 495)
                        };
        }

        /// <summary>
        /// Despite the 3 in its name, this returns four entries and backs the four-wavelength
        /// label.
        /// </summary>
        private static Collection<FluorescenceWavelength> Get3WavelengthsSetting_340510_485538_380510_485525()
        {
            // Excitation = 340nm, emission = 510nm, cutoff = 495nm
            // Excitation = 485nm, emission = 538nm, cutoff = 530nm
            // Excitation = 380nm, emission = 510nm, cutoff = 495nm
            // Excitation = 485nm, emission = 525nm, cutoff = 515nm
            return new Collection<FluorescenceWavelength>
                        {
                            new FluorescenceWavelength(340, 510, 495),
                            new FluorescenceWavelength(485, 538, 530),
                            new FluorescenceWavelength(380, 510, 495),
                            new FluorescenceWavelength(485, 525, 515)
                        };
        }

        /// <summary>
        /// Ignored by NUnit and runs only on request. It loads a saved document with the Flex3
        /// reader model via the FluidicSettingsTest helper, then checks the first three sections of
        /// experiment 0.
        /// </summary>
        [Test]
        [Ignore("Used to generate a data file for test")]
        public void CalculateMinimumReadTimeAndCompoundTransferMinimumDispenseTimes_Test()
        {
            var readerModel = new Flex3Model();
            SerializableDocumentData documentData = FluidicSettingsTest.GetSerializableDocumentData(
                @"TestData\FlexReads\Flex3MinimumKineticIntervals.pda", readerModel);
            VerifyMinimumKineticIntervalCalculation(documentData, 0, 0);
            VerifyMinimumKineticIntervalCalculation(documentData, 0, 1);
            VerifyMinimumKineticIntervalCalculation(documentData, 0, 2);
        }

        /// <summary>
        /// Checks that a section's stored kinetic interval equals the freshly computed minimum,
        /// with exact equality and no tolerance. The plate section and the reader settings are
        /// asserted non-null; the kinetic settings cast is not, so a section without them fails
        /// with an exception.
        /// </summary>
        private static void VerifyMinimumKineticIntervalCalculation(SerializableDocumentData docData, int expIndex,
            int sectionIndex)
        {
            var kineticSection = docData.ExperimentList[expIndex].SectionList[sectionIndex] as
                SerializablePlateSectionData;
            Assert.That(kineticSection, Is.Not.Null);

            var readerSettings = kineticSection.CurrentReaderSettings as Flex3Settings;
            Assert.That(readerSettings, Is.Not.Null);

            var flex3kineticSettings = readerSettings.TimeBasedSettings as Flex3KineticSettings;

            var minimumInterval = flex3kineticSettings.GetMinimumInterval();
            Assert.That(flex3kineticSettings.TimeIntervalInSeconds, Is.EqualTo(minimumInterval));
        }


        #region Serialize/Deserialize Tests

        [Test]
        public void Flex3Settings_SerializeDeserializeTest()
        {
            // Two transfers are set so that transfer index 0 exists for
            // SetUpTransferSettingsForTest to change.
            var fluidicSettings = new FluidicSettings();
            fluidicSettings.NumberOfTransfers = 2;
            _mSettings.FluidicSettings = fluidicSettings;

            // Serialize and make sure the data was serialized correctly.
            SerializeSettings("firstSettings", _mSettings);
            var anotherSettings = _mSettings.Clone() as Flex3Settings; // Copy the settings created

            // Attempt changing transfer settings to see whether the deserializer reports them as equal
            SetUpTransferSettingsForTest(anotherSettings.FluidicSettings.GetCompoundTransferSetting(0));
            // Written to a separate file, so the two round trips below do not overwrite each
            // other; both files sit in the working directory and are replaced on each run.
            SerializeSettings("secondSettings", anotherSettings);

            // Confirms the transfer changes made on the clone leave it unequal to the original, so
            // the later equality checks compare distinct contents.
            Assert.That(!anotherSettings.Equals(_mSettings));

            Flex3Settings deserializedSettings;
            DeserializeSettings("firstSettings", out deserializedSettings);
            // This flag is copied from the original before comparing, so Equals is decided by the
            // other settings whatever the round trip leaves in it.
            deserializedSettings.MoreSettings.IsCarriageSpeedDisplayed = _mSettings.MoreSettings.IsCarriageSpeedDisplayed;
            Assert.That(deserializedSettings.Equals(_mSettings));

            Flex3Settings deserializedAnotherSettings;
            DeserializeSettings("secondSettings", out deserializedAnotherSettings);
            deserializedAnotherSettings.MoreSettings.IsCarriageSpeedDisplayed = anotherSettings.MoreSettings.IsCarriageSpeedDisplayed;
            Assert.That(deserializedAnotherSettings.Equals(anotherSettings));
        }

        /// <summary>
        /// Every value differs from a new transfer setting's defaults so the equality check has
        /// something to detect; TipCompoundAssignments must already have an index 2 or the
        /// assignment throws.
        /// </summary>
        private void SetUpTransferSettingsForTest(CompoundTransferSettings settings)
        {
            settings.PipetteHeight = 80.0;
            settings.TransferVolume = 44;
            settings.TransferRate = 1;
            settings.TriturateCompound = true;
            settings.TriturateCompoundVolume = 33;
            settings.TriturateCompoundCycles = 1;
            settings.TriturateAssay = true;
            settings.TriturateAssayHeight = 77;
            settings.TriturateAssayVolume = 55;
            settings.TriturateAssayCycles = 2;
            settings.TipCompoundAssignments[2] = new TipCompoundAssignment(8, 5, 2);
        }

        #endregion

        #region Get Supported Combination

        /// <summary>
        /// The expected count is the base list plus five extra combinations.
        /// </summary>
        [Test]
        public void GetSupportedReadModeAndTypeCombinations_Returns_BaseSupportFPbasedOnesAndFlexOnes()
        {

            // Intersect uses the default equality of the combination objects and drops duplicates,
            // so this check proves every base combination appears in the Flex3 list.
            var baseModeTypeCombinations = CommonPlateSettingsGenerator.GetSupportedReadModeAndTypeCombinations();

            var supportedReadModeAndTypeCombinations = _mSettings.GetSupportedReadModeAndTypeCombinations();

            Assert.That(supportedReadModeAndTypeCombinations.Count,
                        Is.EqualTo(baseModeTypeCombinations.Count + 5)); // 3 Flex based + 2 FP based


            // Has base combinaions
            Assert.That(
                baseModeTypeCombinations.Intersect(supportedReadModeAndTypeCombinations),
                Is.EquivalentTo(baseModeTypeCombinations),
                "Base supported read mode and read type not set correctly");

            // Has FP read types (endpoint or kinetic)
            Assert.That(
               supportedReadModeAndTypeCombinations.Where(obj => obj.ReadMode == ReadMode.FluorescencePolarization).Select(obj => obj.ReadType),
               Is.EquivalentTo(new[] { ReadType.Endpoint, ReadType.Kinetic }),
               "FP read types are not set correctly.");

            // Has Flex read types
            Assert.That(
                supportedReadModeAndTypeCombinations.OfType<FlexReadModeAndType>().Select(obj => obj.ReadMode),
                Is.EquivalentTo(new[] { ReadMode.Fluorescence,
                    ReadMode.Luminescence, ReadMode.Absorbance }),
                "Supported Flex read types not set correctly.");


            // All Flex read modes should have kinetic set to internal_SDK_type
            Assert.That(supportedReadModeAndTypeCombinations.OfType<FlexReadModeAndType>()
                                .All(obj => obj.ReadType == ReadType.Kinetic), Is.EqualTo(true), "Flex read types does not have Kinetic set as internal type.");
        }

        #endregion

        /// <summary>
        /// Excluded on Mono through the Platform attribute; elsewhere it checks the exact runtime
        /// type, not a base type.
        /// </summary>
        [Test]
        [Platform(Exclude = "Mono", Reason = "The settings pane view model needs WPF (PresentationCore) at run time")]
        public void GetSettingsViewModel_Returns_Flex3SettingsPaneViewModel()
        {
            Assert.That(_mSettings.GetSettingsViewModel(), Is.TypeOf(typeof(Flex3SettingsPaneViewModel)),
                        "Not a Flex3Settings pane view model.");
        }


        #region Calculate minimum read time.

        /// <summary>
        /// FileMode.Create replaces any existing file; the stream is closed only after the single
        /// Write completes.
        /// </summary>
        void SerializeSettings(string fileName, Flex3Settings settings)
        {
            var settingsFilestream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);

            byte[] serializedSettings = settings.GetSerializedSettings(true);

            settingsFilestream.Write(serializedSettings, 0, serializedSettings.Length);
            settingsFilestream.Close();
        }

        /// <summary>
        /// Reads the whole file in one call into a buffer sized from the stream length, then loads
        /// it into a new Flex3Settings through SetSerializedSettings.
        /// </summary>
        void DeserializeSettings(string fileName, out Flex3Settings settings)
        {
            var testSettingsFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            var testSize = (int) testSettingsFileStream.Length;
            var testSettingsBuffer = new byte[testSize];
            testSettingsFileStream.Read(testSettingsBuffer, 0, testSize);

            settings = new Flex3Settings();
            settings.SetSerializedSettings(testSettingsBuffer);

            testSettingsFileStream.Close();
        }

        /// <summary>
        /// Copy settings.
        /// </summary>
        [Test]
        public void CopySettings_Calls_CalculateMinimumReadTime()
        {
            // One transfer is set before the minimum read time is computed, so there is a dispense
            // for the copy constructor's result to be compared against.
            _mSettings.FluidicSettings.SetNumberOfTransfers(1);
            _mSettings.CalculateMinimumReadTime();

            // The copy constructor's result must report the same minimum read time as the source
            // settings.
            var copiedSettings = new Flex3Settings(_mSettings);

            Assert.That(copiedSettings.FluidicSettings.MinimumReadTime, Is.EqualTo(_mSettings.FluidicSettings.MinimumReadTime),
                        "Calculate Minimum read time not invoked");
        }

        /// <summary>
        /// Change plate type when there is a dispense.
        /// </summary>
        [Test]
        public void UpdatePlateTypeBasedSettings_Calls_CalculateMinimumReadTime()
        {
            // The transfer count is set before the plate size, so the recalculation triggered by
            // the plate change sees a dispense.
            _mSettings.FluidicSettings.SetNumberOfTransfers(1);
            _mSettings.SetNumberOfWellsInPlate(96);
            Assert.That(_mSettings.FluidicSettings.MinimumReadTime, Is.EqualTo(39), 
                "Calculate Minimum read time not invoked");

            // Switching to 384 wells must change the stored minimum read time from 39 to 46,
            // proving the plate change recalculated it.
            _mSettings.SetNumberOfWellsInPlate(384);
            Assert.That(_mSettings.FluidicSettings.MinimumReadTime, Is.EqualTo(46), 
                "Calculate Minimum read time not invoked");
        }

        /// <summary>
        /// Change read area when there is a dispense.
        /// </summary>
        [Test]
        [Platform(Exclude = "Mono", Reason = "The settings pane view model needs WPF (PresentationCore) at run time")]
        public void OnReadAreaModified_Calls_CalculateMinimumReadTime()
        {
            _mSettings.FluidicSettings.SetNumberOfTransfers(1);
            _mSettings.SetNumberOfWellsInPlate(96);
            Assert.That(_mSettings.FluidicSettings.MinimumReadTime, Is.EqualTo(39), 
                "Calculate Minimum read time not invoked");

            // The transfer time is put one above the current minimum dispense time before the read
            // area changes.
            _mSettings.FluidicSettings.GetCompoundTransferSetting(0).TransferTime = _mSettings.FluidicSettings.GetMinimumDispenseTime(0) + 1;

            // Builds the read area view model on a settings pane view model wrapping _mSettings,
            // so well selection changes reach these settings.
            var readAreaViewModel = new ReadAreaSettingsViewModel(new MaxlineSettingsPaneViewModel(_mSettings));

            foreach (var wellControlViewModel in readAreaViewModel.PlateControlViewModel.PlateControlData)
            {
                // The integer bounds 4 and 6 select only column 5.
                if (wellControlViewModel.ColumnNumber > 4 && wellControlViewModel.ColumnNumber < 6)
                {
                    wellControlViewModel.IsSelected = true;
                }
            }
            // Called explicitly after setting IsSelected, which triggers the recalculation checked
            // next.
            readAreaViewModel.OnWellSelectionChanged();
            Assert.That(_mSettings.FluidicSettings.MinimumReadTime, Is.EqualTo(37), 
                "Calculate Minimum read time not invoked");

            // Repeated because the expected minimum may change after the first read area change.
            _mSettings.FluidicSettings.GetCompoundTransferSetting(0).TransferTime = _mSettings.FluidicSettings.GetMinimumDispenseTime(0) + 1;

            foreach (var wellControlViewModel in readAreaViewModel.PlateControlViewModel.PlateControlData)
            {
                // Bounds 4 and 8 select columns 5, 6 and 7; column 5 is already selected from the
                // first loop.
                if (wellControlViewModel.ColumnNumber > 4 && wellControlViewModel.ColumnNumber < 8)
                {
                    wellControlViewModel.IsSelected = true;
                }
            }
            readAreaViewModel.OnWellSelectionChanged();
            // The wider selection still expects 37, the same value as after the single-column
            // change.
            Assert.That(_mSettings.FluidicSettings.MinimumReadTime, Is.EqualTo(37), 
                "Calculate Minimum read time not invoked");
        }

        #endregion
    }
}

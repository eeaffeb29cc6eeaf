/*
 * An NUnit fixture that inherits the SMP plate importer, so it can run the importer's parse
 * routine and read its parsed header fields and measurements directly. Each test builds a
 * synthetic tab-separated export in a StringBuilder: a "##BLOCKS= 1" line, one header line whose
 * field layout depends on whether the version text is "2.3", an optional label line, blocks of
 * eight data rows separated by blank lines, and an "~End" trailer.
 * CreatePlateModelDataFromSmpExportFormat splits that text into the inherited mInputTextLines and
 * parses it. Failure tests then check the exact ImportException message. Success tests look up
 * values by row, column, scan point, wavelength and time point. Each data value is a fixed base
 * reading plus a block offset plus the row index, and the importer state lives on the fixture, so
 * InitializeImportMembers resets it before every test and before each parse inside loops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;

namespace GALRARIX.FileImport.PlateFormat.Test
{
    /// <summary>
    /// Deriving from the importer gives the tests its protected members: the line array, the parse
    /// routine, the header properties and the measurement lookup. NUnit uses one instance for all
    /// tests in the fixture, so state from one parse stays on it until it is reset.
    /// </summary>
    [TestFixture]
    public class SmpPlateImporterDerivedTest : SmpPlateImporter
    {
        #region sample data

        /// <summary>
        /// Base row of twelve readings, eleven decimals and a final 0, followed by two empty cells
        /// from the trailing tabs, so Split('\t') gives fourteen entries. It has no leading cell of
        /// its own; the generators either add a label prefix or write it as it stands.
        /// </summary>
        private const string mGoodLineOfData = "122.6862\t119.3578\t123.0896\t122.6286\t120.5027\t115.3745\t124.6493\t" +
                                               "120.5027\t112.8892\t117.7601\t117.1340\t0\t\t";

        /// <summary>
        /// Prefix for unlabelled rows: one leading cell, which holds the temperature on a block's
        /// first row and is empty on the other rows.
        /// </summary>
        private const string temparatureFormat = "{0}\t";
        /// <summary>
        /// Prefix for labelled rows: a time (or wavelength) cell, then a temperature cell, matching
        /// the two headings written by AddFakeLabels.
        /// </summary>
        private const string timeAndTemparatureFormat = "{0}\t{1}\t";
        /// <summary>
        /// Added to every reading to build the second (B) line of a fluorescence polarization row.
        /// For example, base 122.6862 with block offset 3 at row 0 gives 125.6862 on the A line and
        /// 126.9202 on the B line.
        /// </summary>
        private const double FpDataOffset = 1.234;

        /// <summary>
        /// Begins with an empty leading cell and leaves the fourth, fifth and sixth readings empty.
        /// TestImportWithBlankValuesInDataLines expects column index 3 to read back as NaN.
        /// </summary>
        private const string mLineOfDataWithBlankValues = "\t122.6862\t119.3578\t123.0896\t\t\t\t124.6493\t" +
                                                         "120.5027\t112.8892\t117.7601\t117.1340\t0\t\t";

        /// <summary>
        /// Same layout as the blank-value row, but with words in columns 3 to 5 so those cells
        /// cannot parse as numbers. The NaN test expects column 3 to read back as NaN.
        /// </summary>
        private const string mLineOfDataWithNaNValues = "\t122.6862\t119.3578\t123.0896\tThis\tIs\tNaN\t124.6493\t" +
                                                       "120.5027\t112.8892\t117.7601\t117.1340\t0\t\t";

        /// <summary>
        /// Leading empty cell plus only seven values (six readings and a 0) instead of twelve, used
        /// to provoke the time point data error.
        /// </summary>
        private const string mLineOfDataWithNotEnoughValues = "\t122.6862\t119.3578\t123.0896\t122.6286\t120.5027\t" +
                                                             "115.3745\t0\t\t";

        #endregion

        #region tests

        /// <summary>
        /// Runs before each test, so header fields, measurements and flags left by an earlier test
        /// on this shared fixture instance do not carry into the next one.
        /// </summary>
        [SetUp]
        public void Setup()
        {
            InitializeImportMembers();
        }

        /// <summary>
        /// Only the export format differs from the happy path. A value other than PlateFormat must
        /// raise the not-plate-format message, and the helper rethrows so that ExpectedException is
        /// satisfied.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestImportFailsForTimeFormat()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            // Only the export format field is changed; every other header field keeps its
            // happy-path value, so the error can come only from this field.
            importHeaderTestParams.ExportFormat = "TimeFormat";
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportTextNotPlateFormat);

            // Assert
            {}
        }

        /// <summary>
        /// An arbitrary export format string must give the same message as TimeFormat.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestImportFailsForUnknownExportFormat()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.ExportFormat = "whatever";
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportTextNotPlateFormat);

            // Assert
            {}
        }

        /// <summary>
        /// XYZ must be reported with the unsupported-read-types message. The test uses the legacy
        /// header layout and then the 2.3 layout.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestImportNotSupportXYZReadType()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.ReadType = "XYZ";
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportTextContainsUnsupportedReadTypes);

            // Assert

            importHeaderTestParams = HappyPathParams_2Point3();
            // Same read type in the 2.3 layout, whose header writes the well and wavelength fields
            // in a different order.
            importHeaderTestParams.ReadType = "XYZ";
            testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportTextContainsUnsupportedReadTypes);

            // Assert
            {
            }
        }

        /// <summary>
        /// Fluorescence polarization with the legacy happy-path header must fail with the
        /// header-information error. TestHappyParseFor2Point3HeaderFormat_EndPointFp shows the same
        /// read mode parsing with the 2.3 layout.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestImportFailsWithInsufficientHeaderInformationForFP()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.ReadMode = "FluorescencePolarization";
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportTextContainsPlateHeaderInformationError);

            // Assert
            {}
        }

        /// <summary>
        /// In the legacy layout PlateWells is the last header cell. Making it empty removes all
        /// five read-area values from the line, which must be reported as a header-information
        /// error.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestImportFailsIfInsufficientHeaderFieldsFound()
        {
            // Arrange
            var plateWells = "";
            var importHeaderTestParams = HappyPathParams();
            // An empty string, not null, so the header line still ends with the tab after the
            // wavelength field.
            importHeaderTestParams.PlateWells = plateWells;
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportTextContainsPlateHeaderInformationError);

            // Assert
            {}
        }

        /// <summary>
        /// A run time with no leading digits is rejected. Compare
        /// TestParseStringToIntegerAcceptsNumbersWithCharacters, where "2abc" is accepted.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestImportFailsToHeaderKineticRunTimeNotNumeric()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.RunTime = "def";
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportTextContainsPlateHeaderInformationError);

            // Assert
            {}
        }

        /// <summary>
        /// Same check for the kinetic interval field, using "xyz".
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestImportFailsToHeaderKineticIntervalNotNumeric()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.Interval = "xyz";
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportTextContainsPlateHeaderInformationError);

            // Assert
            {}
        }

        /// <summary>
        /// A numeric but zero interval is also a header-information error, so the value is checked
        /// as well as its format.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestImportFailsKineticIntervalZeroIsError()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.Interval = "0";
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportTextContainsPlateHeaderInformationError);

            // Assert
            {}
        }

        /// <summary>
        /// Baseline legacy-layout parameters that most tests change one field of. TestHappyParse
        /// expects them to parse to: plate Data, PlateFormat, Absorbance, Kinetic, Raw, one
        /// wavelength of 340 and interval and run time of 2. The read area comes from
        /// "1\t12\t96\t1\t8 None": start column 1, 12 columns, 96 wells, start row 1 and 8 rows.
        /// </summary>
        public static ImportHeaderTestParams HappyPathParams()
        {
            // A new object is built on every call, so a test that changes the returned parameters
            // does not affect any other test.
            var importHeaderTestParams = new ImportHeaderTestParams(true, "Plate:", "Data", "PlateFormat", "Absorbance", "Kinetic", "Raw", "3450",
                "2", "2", "1", "340", "1\t12\t96\t1\t8 None", "0.3");
            return importHeaderTestParams;
        }

        /// <summary>
        /// Same plate in the 2.3 layout, whose well fields are in the order wells, start column,
        /// columns, start row, rows. "96\t1\t12\t1\t8" therefore parses to the same read area as
        /// the legacy string. Version "2.3" also makes the builder add a blank line after the
        /// header.
        /// </summary>
        public static ImportHeaderTestParams HappyPathParams_2Point3()
        {
            var importHeaderTestParams = new ImportHeaderTestParams(true, "Plate:", "Data", "PlateFormat", "Absorbance", "Kinetic", "Raw", "3450",
                "2", "2", "1", "340", "96\t1\t12\t1\t8", "2.3");
            return importHeaderTestParams;
        }

        /// <summary>
        /// A wavelength count of zero must be rejected as a header-information error.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestImportFailsNumberOfWavelengthsZeroIsError()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.NumWavelengths = "0";
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportTextContainsPlateHeaderInformationError);

            // Assert
            {}
        }

        /// <summary>
        /// In the legacy layout the last well field is the row count, so "…\t0 None" gives zero
        /// rows and must fail.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestImportFailsNumberOfRowsZeroIsError()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.PlateWells = "1\t12\t96\t1\t0 None";
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportTextContainsPlateHeaderInformationError);

            // Assert
            {}
        }

        /// <summary>
        /// The second legacy well field is the column count; setting it to 0 must fail.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestImportFailsNumberOfColumnsZeroIsError()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.PlateWells = "1\t0\t96\t1\t8 None";
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportTextContainsPlateHeaderInformationError);

            // Assert
            {}
        }

        /// <summary>
        /// Every well field is non-numeric, so none of the five read-area integers can be parsed.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestImportFailsToHeaderWellsNotNumeric()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.PlateWells = "c\tcc\tww\tr\trr None";
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportTextContainsPlateHeaderInformationError);

            // Assert
            {}
        }

        /// <summary>
        /// Only Plate sections can be imported. A first header cell of Cuvette gets its own
        /// message, not the generic header error.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestImportFailsSectionTypeIsNotPlate()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.SectionType = "Cuvette";
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportSupportsOnlyPlateSections);

            // Assert
            {}
        }

        /// <summary>
        /// Clears every legacy header value after the data type. The header keeps its tab-separated
        /// cells, but they are empty.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestImportFailsAllBlanksAfterRaw()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.Points = string.Empty;
            importHeaderTestParams.RunTime = string.Empty;
            importHeaderTestParams.Interval = string.Empty;
            importHeaderTestParams.NumWavelengths = string.Empty;
            importHeaderTestParams.Wavelengths = string.Empty;
            importHeaderTestParams.PlateWells = string.Empty;
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportTextContainsPlateHeaderInformationError);

            // Assert
            {}
        }

        /// <summary>
        /// The legacy layout has no spectrum start, end or step fields, so a Spectrum read type has
        /// no wavelength range and must fail.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestImportFailsForSpectrumReadModeWithNoSpectrumWavelengthInformation()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.ReadType = "Spectrum";
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportTextContainsPlateHeaderInformationError);

            // Assert
            {}
        }

        /// <summary>
        /// WellScan with a blank run time and interval must fail. In the 2.3 well-scan test these
        /// two slots carry the fill pattern and the density.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestImportFailsForWellscanReadModeWithNoWellPointInformation()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.ReadType = "WellScan";
            importHeaderTestParams.RunTime = string.Empty;
            importHeaderTestParams.Interval = string.Empty;
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportTextContainsPlateHeaderInformationError);

            // Assert
            {}
        }

        /// <summary>
        /// Reads a measurement straight after SetUp, with no parse. The lookup must throw with the
        /// not-successfully-parsed message, which is checked and then rethrown for
        /// ExpectedException.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestGetMeasurementFailsIfPasreWasNotDone()
        {
            try
            {
                Assert.That(GetImportedMeasurement(2, 0, 0, 0, 0).Value, Is.EqualTo(127.6862));
            }
            catch (Import.Interfaces.ImportException ex)
            {
                // Only ImportException is caught; any other exception type would fail the test
                // through the attribute instead.
                Assert.That(ex.Message, Is.EqualTo(Properties.Resources.ImportTextFileHadNotBeenSuccessfullyParsed));
                throw;
            }
        }

        /// <summary>
        /// A first block of short rows (seven values each) followed by a block of full base rows
        /// must give the time point data error.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestImportWithInsufficientValuesInDataLines()
        {
            // Arrange
            var testText = CreateImportFileContentsWithInsufficientValues();

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportTextContainsTimePointDataError);

            // Assert
            {}
        }

        /// <summary>
        /// Feeds text to the importer in the form every test needs. Trailing whitespace is trimmed,
        /// so the final newline does not become an empty last line. The text is then split into the
        /// inherited mInputTextLines, and the parse routine runs. Blank lines inside the text are
        /// kept, because they separate the data blocks.
        /// </summary>
        private void CreatePlateModelDataFromSmpExportFormat(string inputText)
        {
            // When separators match at the same position, Split uses the first one listed, so
            // "\r\n" counts as one break rather than producing an extra empty line. Lone \r or \n
            // breaks are handled too. An empty input gives a single empty line.
            mInputTextLines = inputText.TrimEnd().Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            ParsePlateDataFromSmpPlateFormat(1);
        }

        /// <summary>
        /// Removes the ~End trailer and expects the missing start-or-end-of-block message.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestImportWithDataEndOfBlockNotFound()
        {
            // Arrange
            var testText = CreateImportFileContentsWithoutEndOfBlock();

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.MissingStartOrEndOfBlock);

            // Assert
            {}
        }

        /// <summary>
        /// Passes when labelled legacy text parses without an exception. Each of its data rows is
        /// one empty cell followed by the base row, and the test checks no values.
        /// </summary>
        [Test]
        public void TestTextWithLabelsRequiresAnExtraColumnInDataLine()
        {
            // Arrange
            var testText = CreateImportFileContentsWithLabelsAndExtraColumnInDataLine();

            // Act
            CreatePlateModelDataFromSmpExportFormat(testText);

            // Assert
            {}
        }

        /// <summary>
        /// One full block, one stray row and no ~End line. The expected message is the time point
        /// data error, not the missing-block message.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestTextWithLabelsFailsWithLostLinesOfTextFile()
        {
            // Arrange
            var testText = CreateImportFileContentsWithTruncatedOrLostLines();

            // Act
            TestForSpecificExceptionMessages(testText, Properties.Resources.ImportTextContainsTimePointDataError);

            // Assert
            {}
        }

        /// <summary>
        /// An empty builder gives empty text, which splits into one empty line. It must fail with
        /// the does-not-match-plate-settings message.
        /// </summary>
        [Test]
        [ExpectedException(typeof(Import.Interfaces.ImportException))]
        public void TestTextWithNoDataAfterBlockLine()
        {
            // Arrange
            var testText = new System.Text.StringBuilder();

            // Act
            TestForSpecificExceptionMessages(testText.ToString(), Properties.Resources.ImportTextDoesNotMatchPlateSettings);

            // Assert
            {}
        }

        /// <summary>
        /// Block 0 adds 5 to every base reading, and block 1 holds the blank-value rows. The flag
        /// DataContainsNaNAndErrors must be false before the parse and true after it.
        /// </summary>
        [Test]
        public void TestImportWithBlankValuesInDataLines()
        {
            // Arrange
            Assert.That(DataContainsNaNAndErrors, Is.False);
            var testText = CreateImportFileContentsWithBlankValues();
            CreatePlateModelDataFromSmpExportFormat(testText);
            // Set by the parse, because the second block has empty reading cells.
            Assert.That(DataContainsNaNAndErrors, Is.True);

            // Assert
            Assert.That(GetImportedMeasurement(2, 0, 0, 0, 0).Value, Is.EqualTo(129.6862));
            // Block 0, row 2 is base + 5 + 2; for example 119.3578 + 7 = 126.3578.
            Assert.That(GetImportedMeasurement(2, 1, 0, 0, 0).Value, Is.EqualTo(126.3578));
            Assert.That(GetImportedMeasurement(2, 2, 0, 0, 0).Value, Is.EqualTo(130.0896));
            Assert.That(GetImportedMeasurement(2, 3, 0, 0, 0).Value, Is.EqualTo(129.6286));

            // Block 1 rows come from the unmodified constant, so they equal the base readings with
            // no offset.
            Assert.That(GetImportedMeasurement(2, 0, 0, 0, 1).Value, Is.EqualTo(122.6862));
            Assert.That(GetImportedMeasurement(2, 1, 0, 0, 1).Value, Is.EqualTo(119.3578));
            Assert.That(GetImportedMeasurement(2, 2, 0, 0, 1).Value, Is.EqualTo(123.0896));
            // Column index 3 is the first of the three empty cells in the blank-value row.
            Assert.That(GetImportedMeasurement(2, 3, 0, 0, 1).Value, Is.NaN);
        }

        /// <summary>
        /// Block 0 adds 3, and block 1 has words in columns 3 to 5. Row 2, column 0 of block 0 is
        /// 122.6862 + 3 + 2 = 127.6862.
        /// </summary>
        [Test]
        public void TestImportWithNaNValuesInDataLines()
        {
            // Arrange
            Assert.That(DataContainsNaNAndErrors, Is.False);
            var testText = CreateImportFileContentsWithNaNValues();
            CreatePlateModelDataFromSmpExportFormat(testText);
            // Set because cells in block 1 could not be parsed as numbers.
            Assert.That(DataContainsNaNAndErrors, Is.True);

            // Assert
            Assert.That(GetImportedMeasurement(2, 0, 0, 0, 0).Value, Is.EqualTo(127.6862));
            Assert.That(GetImportedMeasurement(2, 1, 0, 0, 0).Value, Is.EqualTo(124.3578));
            Assert.That(GetImportedMeasurement(2, 2, 0, 0, 0).Value, Is.EqualTo(128.0896));
            Assert.That(GetImportedMeasurement(2, 3, 0, 0, 0).Value, Is.EqualTo(127.6286));

            Assert.That(GetImportedMeasurement(2, 0, 0, 0, 1).Value, Is.EqualTo(122.6862));
            Assert.That(GetImportedMeasurement(2, 1, 0, 0, 1).Value, Is.EqualTo(119.3578));
            Assert.That(GetImportedMeasurement(2, 2, 0, 0, 1).Value, Is.EqualTo(123.0896));
            // The word "This" in column index 3 cannot be parsed and is stored as NaN.
            Assert.That(GetImportedMeasurement(2, 3, 0, 0, 1).Value, Is.NaN);
        }

        /// <summary>
        /// The header still describes the happy-path kinetic run (run time 2, interval 2), but four
        /// blocks are written with offsets 2, 4, 6 and 8. Parsing succeeds, and every header field
        /// matches TestHappyParse except the time point count.
        /// </summary>
        [Test]
        public void TestImportWithMoreDataPointsThanKineticTimePointsWillParseSuccessfully()
        {
            // Arrange
            var testText = CreateImportFileContentsWithMoreDataPointsThanKineticTimePoints();

            // Act
            CreatePlateModelDataFromSmpExportFormat(testText);

            // Assert
            Assert.That(PlateName, Is.EqualTo("Data"));
            Assert.That(ExportFormatString, Is.EqualTo("PlateFormat"));
            Assert.That(ReadModeString, Is.EqualTo("Absorbance"));
            Assert.That(ReadTypeString, Is.EqualTo("Kinetic"));
            Assert.That(DataTypeString, Is.EqualTo("Raw"));
            Assert.That(NumberOfWavelengths, Is.EqualTo(1));
            Assert.That(Wavelengths, Is.EqualTo(new[] { 340 }));
            Assert.That(ReadAreaStartColumn, Is.EqualTo(1));
            Assert.That(NumberOfReadColumns, Is.EqualTo(12));
            Assert.That(NumberOfWells, Is.EqualTo(96));
            Assert.That(ReadAreaStartRow, Is.EqualTo(1));
            Assert.That(NumberOfReadRows, Is.EqualTo(8));
            // Four, the number of blocks written.
            Assert.That(AvailableTimePoints, Is.EqualTo(4));
            Assert.That(KineticIntervalInSeconds, Is.EqualTo(2));
            Assert.That(KineticRunTimeInSeconds, Is.EqualTo(2));
            Assert.That(BlockEndFound, Is.True);

            // Assert
            Assert.That(GetImportedMeasurement(0, 0, 0, 0, 0).Value, Is.EqualTo(124.6862));
            // Block 0 has offset 2, so row 2 is 122.6862 + 2 + 2 = 126.6862.
            Assert.That(GetImportedMeasurement(2, 0, 0, 0, 0).Value, Is.EqualTo(126.6862));
            Assert.That(GetImportedMeasurement(2, 1, 0, 0, 0).Value, Is.EqualTo(123.3578));
            Assert.That(GetImportedMeasurement(2, 2, 0, 0, 0).Value, Is.EqualTo(127.0896));
            Assert.That(GetImportedMeasurement(2, 3, 0, 0, 0).Value, Is.EqualTo(126.6286));

            // Block 1 has offset 4, so row 2 is 122.6862 + 4 + 2 = 128.6862.
            Assert.That(GetImportedMeasurement(2, 0, 0, 0, 1).Value, Is.EqualTo(128.6862));
            Assert.That(GetImportedMeasurement(2, 1, 0, 0, 1).Value, Is.EqualTo(125.3578));
            Assert.That(GetImportedMeasurement(2, 2, 0, 0, 1).Value, Is.EqualTo(129.0896));
            Assert.That(GetImportedMeasurement(2, 3, 0, 0, 1).Value, Is.EqualTo(128.6286));
        }

        /// <summary>
        /// With data type "Red" the file still parses, and the expected values are identical to
        /// those for Raw data.
        /// </summary>
        [Test]
        public void TestImportParseWorksForReducedExportedData()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.DataType = "Red";
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            CreatePlateModelDataFromSmpExportFormat(testText);

            // Assert
            Assert.That(GetImportedMeasurement(2, 0, 0, 0, 0).Value, Is.EqualTo(127.6862));
            Assert.That(GetImportedMeasurement(2, 1, 0, 0, 0).Value, Is.EqualTo(124.3578));
            Assert.That(GetImportedMeasurement(2, 2, 0, 0, 0).Value, Is.EqualTo(128.0896));
            Assert.That(GetImportedMeasurement(2, 3, 0, 0, 0).Value, Is.EqualTo(127.6286));

            Assert.That(GetImportedMeasurement(2, 0, 0, 0, 1).Value, Is.EqualTo(132.6862));
            Assert.That(GetImportedMeasurement(2, 1, 0, 0, 1).Value, Is.EqualTo(129.3578));
            Assert.That(GetImportedMeasurement(2, 2, 0, 0, 1).Value, Is.EqualTo(133.0896));
            Assert.That(GetImportedMeasurement(2, 3, 0, 0, 1).Value, Is.EqualTo(132.6286));
        }

        /// <summary>
        /// Header numbers with trailing letters ("2abc", "1abc") are accepted, unlike fully
        /// non-numeric values such as "def" or "xyz". The happy-path rows field "8 None" likewise
        /// parses as 8.
        /// </summary>
        [Test]
        public void TestParseStringToIntegerAcceptsNumbersWithCharacters()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.RunTime = "2abc";
            importHeaderTestParams.Interval = "2abc";
            importHeaderTestParams.NumWavelengths = "1abc";
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            CreatePlateModelDataFromSmpExportFormat(testText);

            // Assert
            Assert.That(PlateName, Is.EqualTo("Data"));
        }

        /// <summary>
        /// End-to-end parse of the legacy happy path. CreateSampleKineticData writes two blocks
        /// with offsets 3 and 8, and each row has one empty leading cell. Every value is base
        /// reading + block offset + row index, with lookup indices ordered row, column, scan point,
        /// wavelength, time point.
        /// </summary>
        [Test]
        public void TestHappyParse()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            CreatePlateModelDataFromSmpExportFormat(testText);

            // Assert
            Assert.That(PlateName, Is.EqualTo("Data"));
            Assert.That(ExportFormatString, Is.EqualTo("PlateFormat"));
            Assert.That(ReadModeString, Is.EqualTo("Absorbance"));
            Assert.That(ReadTypeString, Is.EqualTo("Kinetic"));
            Assert.That(DataTypeString, Is.EqualTo("Raw"));
            Assert.That(NumberOfWavelengths, Is.EqualTo(1));
            Assert.That(Wavelengths, Is.EqualTo(new[] { 340 }));
            Assert.That(ReadAreaStartColumn, Is.EqualTo(1));
            Assert.That(NumberOfReadColumns, Is.EqualTo(12));
            Assert.That(NumberOfWells, Is.EqualTo(96));
            Assert.That(ReadAreaStartRow, Is.EqualTo(1));
            Assert.That(NumberOfReadRows, Is.EqualTo(8));
            // Two blocks were written, one for each offset in CreateSampleKineticData.
            Assert.That(AvailableTimePoints, Is.EqualTo(2));
            Assert.That(KineticIntervalInSeconds, Is.EqualTo(2));
            Assert.That(KineticRunTimeInSeconds, Is.EqualTo(2));
            Assert.That(BlockEndFound, Is.True);

            // Row 0, column 0, time point 0: 122.6862 + 3 + 0 = 125.6862.
            Assert.That(GetImportedMeasurement(0, 0, 0, 0, 0).Value, Is.EqualTo(125.6862));
            Assert.That(GetImportedMeasurement(2, 0, 0, 0, 0).Value, Is.EqualTo(127.6862));
            Assert.That(GetImportedMeasurement(2, 1, 0, 0, 0).Value, Is.EqualTo(124.3578));
            Assert.That(GetImportedMeasurement(2, 2, 0, 0, 0).Value, Is.EqualTo(128.0896));
            Assert.That(GetImportedMeasurement(2, 3, 0, 0, 0).Value, Is.EqualTo(127.6286));

            // Time point 1 uses offset 8: 122.6862 + 8 + 2 = 132.6862.
            Assert.That(GetImportedMeasurement(2, 0, 0, 0, 1).Value, Is.EqualTo(132.6862));
            Assert.That(GetImportedMeasurement(2, 1, 0, 0, 1).Value, Is.EqualTo(129.3578));
            Assert.That(GetImportedMeasurement(2, 2, 0, 0, 1).Value, Is.EqualTo(133.0896));
            Assert.That(GetImportedMeasurement(2, 3, 0, 0, 1).Value, Is.EqualTo(132.6286));

            // The column 6 base is 124.6493, so row 5 gives 124.6493 + 8 + 5 = 137.6493; the
            // column 8 base 112.8892 gives 125.8892.
            Assert.That(GetImportedMeasurement(5, 6, 0, 0, 1).Value, Is.EqualTo(137.6493));
            Assert.That(GetImportedMeasurement(5, 7, 0, 0, 1).Value, Is.EqualTo(133.5027));
            Assert.That(GetImportedMeasurement(5, 8, 0, 0, 1).Value, Is.EqualTo(125.8892));

            // Each row is one higher than the row above it in every column.
            Assert.That(GetImportedMeasurement(6, 6, 0, 0, 1).Value, Is.EqualTo(138.6493));
            Assert.That(GetImportedMeasurement(6, 7, 0, 0, 1).Value, Is.EqualTo(134.5027));
            Assert.That(GetImportedMeasurement(6, 8, 0, 0, 1).Value, Is.EqualTo(126.8892));

            Assert.That(GetImportedMeasurement(7, 6, 0, 0, 1).Value, Is.EqualTo(139.6493));
            Assert.That(GetImportedMeasurement(7, 7, 0, 0, 1).Value, Is.EqualTo(135.5027));
            Assert.That(GetImportedMeasurement(7, 8, 0, 0, 1).Value, Is.EqualTo(127.8892));
        }


        /// <summary>
        /// Parses the 2.3 layout twice, once with a label line and time/temperature cells and once
        /// without, and expects identical results. The parameter object is reused, so IncludeLabel
        /// is turned on only after the unlabelled text has been built.
        /// </summary>
        [Test]
        public void TestHappyParseFor2Point3HeaderFormat()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams_2Point3();
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);
            importHeaderTestParams.IncludeLabel = true;
            var testTextWithLabels = CreateImportFileContentsForTest(importHeaderTestParams);
            // Labelled text is parsed first, then the plain text.
            foreach (var text in new List<string> {testTextWithLabels, testText})
            {
                // Act
                InitializeImportMembers();
                // The reset on the previous line keeps values from the earlier iteration out of
                // this parse.
                CreatePlateModelDataFromSmpExportFormat(text);

                // Assert
                Assert.That(PlateName, Is.EqualTo("Data"));
                Assert.That(ExportFormatString, Is.EqualTo("PlateFormat"));
                Assert.That(ReadModeString, Is.EqualTo("Absorbance"));
                Assert.That(ReadTypeString, Is.EqualTo("Kinetic"));
                Assert.That(DataTypeString, Is.EqualTo("Raw"));
                Assert.That(NumberOfWavelengths, Is.EqualTo(1));
                Assert.That(Wavelengths, Is.EqualTo(new[] { 340 }));
                Assert.That(ReadAreaStartColumn, Is.EqualTo(1));
                Assert.That(NumberOfReadColumns, Is.EqualTo(12));
                Assert.That(NumberOfWells, Is.EqualTo(96));
                Assert.That(ReadAreaStartRow, Is.EqualTo(1));
                Assert.That(NumberOfReadRows, Is.EqualTo(8));
                Assert.That(AvailableTimePoints, Is.EqualTo(2));
                Assert.That(KineticIntervalInSeconds, Is.EqualTo(2));
                Assert.That(KineticRunTimeInSeconds, Is.EqualTo(2));
                Assert.That(BlockEndFound, Is.True);

                Assert.That(GetImportedMeasurement(0, 0, 0, 0, 0).Value, Is.EqualTo(125.6862));
                Assert.That(GetImportedMeasurement(2, 0, 0, 0, 0).Value, Is.EqualTo(127.6862));
                Assert.That(GetImportedMeasurement(2, 1, 0, 0, 0).Value, Is.EqualTo(124.3578));
                Assert.That(GetImportedMeasurement(2, 2, 0, 0, 0).Value, Is.EqualTo(128.0896));
                Assert.That(GetImportedMeasurement(2, 3, 0, 0, 0).Value, Is.EqualTo(127.6286));

                Assert.That(GetImportedMeasurement(2, 0, 0, 0, 1).Value, Is.EqualTo(132.6862));
                Assert.That(GetImportedMeasurement(2, 1, 0, 0, 1).Value, Is.EqualTo(129.3578));
                Assert.That(GetImportedMeasurement(2, 2, 0, 0, 1).Value, Is.EqualTo(133.0896));
                Assert.That(GetImportedMeasurement(2, 3, 0, 0, 1).Value, Is.EqualTo(132.6286));

                Assert.That(GetImportedMeasurement(5, 6, 0, 0, 1).Value, Is.EqualTo(137.6493));
                Assert.That(GetImportedMeasurement(5, 7, 0, 0, 1).Value, Is.EqualTo(133.5027));
                Assert.That(GetImportedMeasurement(5, 8, 0, 0, 1).Value, Is.EqualTo(125.8892));

                Assert.That(GetImportedMeasurement(6, 6, 0, 0, 1).Value, Is.EqualTo(138.6493));
                Assert.That(GetImportedMeasurement(6, 7, 0, 0, 1).Value, Is.EqualTo(134.5027));
                Assert.That(GetImportedMeasurement(6, 8, 0, 0, 1).Value, Is.EqualTo(126.8892));

                Assert.That(GetImportedMeasurement(7, 6, 0, 0, 1).Value, Is.EqualTo(139.6493));
                Assert.That(GetImportedMeasurement(7, 7, 0, 0, 1).Value, Is.EqualTo(135.5027));
                Assert.That(GetImportedMeasurement(7, 8, 0, 0, 1).Value, Is.EqualTo(127.8892));

            }
        }

        /// <summary>
        /// Spectrum read in the 2.3 layout with a range of 350 to 370 and a step of 10. Three
        /// blocks are written with offsets 3, 5 and 7, and the fourth lookup index selects the
        /// wavelength block.
        /// </summary>
        [Test]
        public void TestHappyParseForSpectrumReadType()
        {
            // Arrange

            var importHeaderTestParams = HappyPathParams_2Point3();
            importHeaderTestParams.ReadType = "Spectrum";
            importHeaderTestParams.StartSpectrumWavelength = "350";
            importHeaderTestParams.EndSpectrumWavelength = "370";
            importHeaderTestParams.SpectrumWavelengthStep = "10";
            importHeaderTestParams.IncludeLabel = true;
            // With this flag set, the first row of each block carries its wavelength in the label
            // cell: index × 10 + 350 + TimeOrSpectrumOffset.
            importHeaderTestParams.IncludeTimeOrWavelength = true;
            var testTextWithLabels = CreateImportFileContentsForTest(importHeaderTestParams);

            importHeaderTestParams.TestVersion = "2.3";
            var testTextWithoutLabels = CreateImportFileContentsForTest(importHeaderTestParams);
            // Each text gets a fresh reset before it is parsed, for the same reason as in the
            // kinetic 2.3 test.
            foreach (var text in new List<string> { testTextWithLabels, testTextWithoutLabels })
            {
                // Act
                InitializeImportMembers();
                CreatePlateModelDataFromSmpExportFormat(text);

                // Assert
                Assert.That(PlateName, Is.EqualTo("Data"));
                Assert.That(ExportFormatString, Is.EqualTo("PlateFormat"));
                Assert.That(ReadModeString, Is.EqualTo("Absorbance"));
                Assert.That(ReadTypeString, Is.EqualTo("Spectrum"));
                Assert.That(DataTypeString, Is.EqualTo("Raw"));

                // Three, matching the wavelengths 350, 360 and 370 and the three blocks written.
                Assert.That(NumberOfWavelengths, Is.EqualTo(3));
                // The discrete wavelength list is expected to be empty for a spectrum read.
                Assert.That(Wavelengths, Is.Empty);

                Assert.That(ReadAreaStartColumn, Is.EqualTo(1));
                Assert.That(NumberOfReadColumns, Is.EqualTo(12));
                Assert.That(NumberOfWells, Is.EqualTo(96));
                Assert.That(ReadAreaStartRow, Is.EqualTo(1));
                Assert.That(NumberOfReadRows, Is.EqualTo(8));

                Assert.That(SpectrumStartWavelength, Is.EqualTo(350));
                Assert.That(SpectrumEndWavelength, Is.EqualTo(370));
                Assert.That(SpectrumWavelengthStep, Is.EqualTo(10));

                Assert.That(BlockEndFound, Is.True);

                Assert.That(GetImportedMeasurement(0, 0, 0, 0, 0).Value, Is.EqualTo(125.6862));
                Assert.That(GetImportedMeasurement(2, 0, 0, 0, 0).Value, Is.EqualTo(127.6862));
                Assert.That(GetImportedMeasurement(2, 1, 0, 0, 0).Value, Is.EqualTo(124.3578));
                Assert.That(GetImportedMeasurement(2, 2, 0, 0, 0).Value, Is.EqualTo(128.0896));
                Assert.That(GetImportedMeasurement(2, 3, 0, 0, 0).Value, Is.EqualTo(127.6286));

                // Wavelength block 1 uses offset 5: 122.6862 + 5 + 2 = 129.6862.
                Assert.That(GetImportedMeasurement(2, 0, 0, 1, 0).Value, Is.EqualTo(129.6862));
                Assert.That(GetImportedMeasurement(2, 1, 0, 1, 0).Value, Is.EqualTo(126.3578));
                Assert.That(GetImportedMeasurement(2, 2, 0, 1, 0).Value, Is.EqualTo(130.0896));
                Assert.That(GetImportedMeasurement(2, 3, 0, 1, 0).Value, Is.EqualTo(129.6286));

                // Wavelength block 2 uses offset 7: 124.6493 + 7 + 5 = 136.6493.
                Assert.That(GetImportedMeasurement(5, 6, 0, 2, 0).Value, Is.EqualTo(136.6493));
                Assert.That(GetImportedMeasurement(5, 7, 0, 2, 0).Value, Is.EqualTo(132.5027));
                Assert.That(GetImportedMeasurement(5, 8, 0, 2, 0).Value, Is.EqualTo(124.8892));

                // These lookups mix blocks. Row 6, columns 6 and 7 come from block 1 (124.6493 + 5
                // + 6 = 135.6493); column 8 comes from block 2 (112.8892 + 7 + 6 = 125.8892).
                Assert.That(GetImportedMeasurement(6, 6, 0, 1, 0).Value, Is.EqualTo(135.6493));
                Assert.That(GetImportedMeasurement(6, 7, 0, 1, 0).Value, Is.EqualTo(131.5027));
                Assert.That(GetImportedMeasurement(6, 8, 0, 2, 0).Value, Is.EqualTo(125.8892));

                Assert.That(GetImportedMeasurement(7, 6, 0, 2, 0).Value, Is.EqualTo(138.6493));
                Assert.That(GetImportedMeasurement(7, 7, 0, 2, 0).Value, Is.EqualTo(134.5027));
                Assert.That(GetImportedMeasurement(7, 8, 0, 2, 0).Value, Is.EqualTo(126.8892));

            }
        }

        /// <summary>
        /// Well scan in the 2.3 layout. The run time slot carries the fill pattern "Horizontal
        /// Line" and the interval slot carries 3, which is expected back as both WellScanPoints and
        /// WellScanDensity. The builder writes two blocks through the kinetic generator, and the
        /// third lookup index selects the scan point.
        /// </summary>
        [Test]
        public void TestHappyParseFor2Point3HeaderFormat_Wellscan()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams_2Point3();
            importHeaderTestParams.ReadType = "WellScan";
            importHeaderTestParams.RunTime = "Horizontal Line";
            importHeaderTestParams.Interval = "3";
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);
            importHeaderTestParams.IncludeLabel = true;
            var testTextWithLabels = CreateImportFileContentsForTest(importHeaderTestParams);
            // Labelled text first, then plain, with a reset before each parse.
            foreach (var text in new List<string> { testTextWithLabels, testText })
            {
                // Act
                InitializeImportMembers();
                CreatePlateModelDataFromSmpExportFormat(text);

                // Assert
                Assert.That(PlateName, Is.EqualTo("Data"));
                Assert.That(ExportFormatString, Is.EqualTo("PlateFormat"));
                Assert.That(ReadModeString, Is.EqualTo("Absorbance"));
                Assert.That(ReadTypeString, Is.EqualTo("WellScan"));
                Assert.That(DataTypeString, Is.EqualTo("Raw"));
                Assert.That(NumberOfWavelengths, Is.EqualTo(1));
                Assert.That(Wavelengths, Is.EqualTo(new[] { 340 }));
                Assert.That(ReadAreaStartColumn, Is.EqualTo(1));
                Assert.That(NumberOfReadColumns, Is.EqualTo(12));
                Assert.That(NumberOfWells, Is.EqualTo(96));
                Assert.That(ReadAreaStartRow, Is.EqualTo(1));
                Assert.That(NumberOfReadRows, Is.EqualTo(8));
                // Three scan points are declared here, although the generator writes only two
                // blocks.
                Assert.That(WellScanPoints, Is.EqualTo(3));
                Assert.That(WellScanDensity, Is.EqualTo(3));
                // The fill pattern is kept as the exact text taken from the run time slot.
                Assert.That(WellScanFillPattern, Is.EqualTo("Horizontal Line"));
                Assert.That(BlockEndFound, Is.True);

                Assert.That(GetImportedMeasurement(0, 0, 0, 0, 0).Value, Is.EqualTo(125.6862));
                Assert.That(GetImportedMeasurement(2, 0, 0, 0, 0).Value, Is.EqualTo(127.6862));
                Assert.That(GetImportedMeasurement(2, 1, 0, 0, 0).Value, Is.EqualTo(124.3578));
                Assert.That(GetImportedMeasurement(2, 2, 0, 0, 0).Value, Is.EqualTo(128.0896));
                Assert.That(GetImportedMeasurement(2, 3, 0, 0, 0).Value, Is.EqualTo(127.6286));

                // Scan point 1 uses the second block's offset: 122.6862 + 8 + 2 = 132.6862.
                Assert.That(GetImportedMeasurement(2, 0, 1, 0, 0).Value, Is.EqualTo(132.6862));
                Assert.That(GetImportedMeasurement(2, 1, 1, 0, 0).Value, Is.EqualTo(129.3578));
                Assert.That(GetImportedMeasurement(2, 2, 1, 0, 0).Value, Is.EqualTo(133.0896));
                Assert.That(GetImportedMeasurement(2, 3, 1, 0, 0).Value, Is.EqualTo(132.6286));

                Assert.That(GetImportedMeasurement(5, 6, 1, 0, 0).Value, Is.EqualTo(137.6493));
                Assert.That(GetImportedMeasurement(5, 7, 1, 0, 0).Value, Is.EqualTo(133.5027));
                Assert.That(GetImportedMeasurement(5, 8, 1, 0, 0).Value, Is.EqualTo(125.8892));

                Assert.That(GetImportedMeasurement(6, 6, 1, 0, 0).Value, Is.EqualTo(138.6493));
                Assert.That(GetImportedMeasurement(6, 7, 1, 0, 0).Value, Is.EqualTo(134.5027));
                Assert.That(GetImportedMeasurement(6, 8, 1, 0, 0).Value, Is.EqualTo(126.8892));

                Assert.That(GetImportedMeasurement(7, 6, 1, 0, 0).Value, Is.EqualTo(139.6493));
                Assert.That(GetImportedMeasurement(7, 7, 1, 0, 0).Value, Is.EqualTo(135.5027));
                Assert.That(GetImportedMeasurement(7, 8, 1, 0, 0).Value, Is.EqualTo(127.8892));

                // test for non-existent record:
                Assert.That(GetImportedMeasurement(7, 8, 1, 0, 0).Value, Is.EqualTo(127.8892));
                // Only two blocks exist, so scan point 2 has no record, and the lookup returns
                // null instead of throwing.
                Assert.That(GetImportedMeasurement(7, 8, 2, 0, 0), Is.Null);
            }
        }

        /// <summary>
        /// Fluorescence polarization in the 2.3 layout. With IsForFpData set, each row is written
        /// twice, the second copy raised by FpDataOffset, so each grid row takes two text lines.
        /// Value holds the first line's reading and ValueB the second line's.
        /// </summary>
        [Test]
        public void TestHappyParseFor2Point3HeaderFormat_EndPointFp()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams_2Point3();
            importHeaderTestParams.IsForFpData = true;
            importHeaderTestParams.ReadMode = "FluorescencePolarization";
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);
            importHeaderTestParams.IncludeLabel = true;
            var testTextWithLabels = CreateImportFileContentsForTest(importHeaderTestParams);
            // Labelled text first, then plain, with a reset before each parse.
            foreach (var text in new List<string> { testTextWithLabels, testText })
            {
                // Act
                InitializeImportMembers();
                CreatePlateModelDataFromSmpExportFormat(text);

                // Assert
                Assert.That(PlateName, Is.EqualTo("Data"));
                Assert.That(ExportFormatString, Is.EqualTo("PlateFormat"));
                Assert.That(ReadModeString, Is.EqualTo("FluorescencePolarization"));
                Assert.That(ReadTypeString, Is.EqualTo("Kinetic"));
                Assert.That(DataTypeString, Is.EqualTo("Raw"));
                Assert.That(NumberOfWavelengths, Is.EqualTo(1));
                Assert.That(Wavelengths, Is.EqualTo(new[] { 340 }));
                Assert.That(ReadAreaStartColumn, Is.EqualTo(1));
                Assert.That(NumberOfReadColumns, Is.EqualTo(12));
                Assert.That(NumberOfWells, Is.EqualTo(96));
                Assert.That(ReadAreaStartRow, Is.EqualTo(1));
                Assert.That(NumberOfReadRows, Is.EqualTo(8));
                Assert.That(AvailableTimePoints, Is.EqualTo(2));
                Assert.That(KineticRunTimeInSeconds, Is.EqualTo(2));
                Assert.That(KineticIntervalInSeconds, Is.EqualTo(2));
                Assert.That(BlockEndFound, Is.True);

                Assert.That(GetImportedMeasurement(0, 0, 0, 0, 0).Value, Is.EqualTo(125.6862));
                // ValueB is 125.6862 + 1.234 = 126.9202.
                Assert.That(GetImportedMeasurement(0, 0, 0, 0, 0).ValueB, Is.EqualTo(126.9202));
                Assert.That(GetImportedMeasurement(2, 0, 0, 0, 0).Value, Is.EqualTo(127.6862));
                Assert.That(GetImportedMeasurement(2, 1, 0, 0, 0).Value, Is.EqualTo(124.3578));
                Assert.That(GetImportedMeasurement(2, 2, 0, 0, 0).Value, Is.EqualTo(128.0896));
                Assert.That(GetImportedMeasurement(2, 3, 0, 0, 0).Value, Is.EqualTo(127.6286));

                Assert.That(GetImportedMeasurement(2, 0, 0, 0, 1).Value, Is.EqualTo(132.6862));
                Assert.That(GetImportedMeasurement(2, 1, 0, 0, 1).Value, Is.EqualTo(129.3578));
                Assert.That(GetImportedMeasurement(2, 2, 0, 0, 1).Value, Is.EqualTo(133.0896));
                Assert.That(GetImportedMeasurement(2, 3, 0, 0, 1).Value, Is.EqualTo(132.6286));

                Assert.That(GetImportedMeasurement(5, 6, 0, 0, 1).Value, Is.EqualTo(137.6493));
                Assert.That(GetImportedMeasurement(5, 7, 0, 0, 1).Value, Is.EqualTo(133.5027));
                Assert.That(GetImportedMeasurement(5, 8, 0, 0, 1).Value, Is.EqualTo(125.8892));

                Assert.That(GetImportedMeasurement(6, 6, 0, 0, 1).Value, Is.EqualTo(138.6493));
                Assert.That(GetImportedMeasurement(6, 7, 0, 0, 1).Value, Is.EqualTo(134.5027));
                Assert.That(GetImportedMeasurement(6, 8, 0, 0, 1).Value, Is.EqualTo(126.8892));

                Assert.That(GetImportedMeasurement(7, 6, 0, 0, 1).Value, Is.EqualTo(139.6493));
                Assert.That(GetImportedMeasurement(7, 7, 0, 0, 1).Value, Is.EqualTo(135.5027));
                Assert.That(GetImportedMeasurement(7, 8, 0, 0, 1).Value, Is.EqualTo(127.8892));
            }
        }

        /// <summary>
        /// Two non-absorbance headers must both give Wavelengths = {450}. The first lists 450
        /// directly with no emission value. The second lists 340 but supplies an emission value of
        /// 450, which replaces it.
        /// </summary>
        [Test]
        public void TestThatOnlyProperlyParsedEmissionWavelengthOverridesWavelength2Point3HeaderFormatForNonAbsorbanceReadMode()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams_2Point3();
            importHeaderTestParams.ReadMode = "Non-Absorbance";
            importHeaderTestParams.Wavelengths = "450";
            var testText1 = CreateImportFileContentsForTest(importHeaderTestParams);

            // The first text is already built, so these changes affect only the second one.
            importHeaderTestParams.Wavelengths = "340";
            importHeaderTestParams.EmissionWavelengths = "450";
            var testText2 = CreateImportFileContentsForTest(importHeaderTestParams);
            foreach (var text in new List<string> { testText1, testText2 })
            {
                // Act
                InitializeImportMembers();
                CreatePlateModelDataFromSmpExportFormat(text);

                // Assert
                Assert.That(Wavelengths, Is.EqualTo(new[] { 450 }));
            }
        }

        /// <summary>
        /// Blank name, data type, read mode and wavelength fields leave the string properties empty
        /// and the numeric ones at 0, while the well, timing and read type fields still parse.
        /// Points is never written in the 2.3 layout, so clearing it does not change the text.
        /// </summary>
        [Test]
        public void TestHeaderParsingDefaultsValuesToEmptyString()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams_2Point3();
            importHeaderTestParams.Name = string.Empty;
            importHeaderTestParams.DataType = string.Empty;
            importHeaderTestParams.ReadMode = string.Empty;
            importHeaderTestParams.Points = string.Empty;
            importHeaderTestParams.NumWavelengths = string.Empty;
            importHeaderTestParams.Wavelengths = string.Empty;
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            InitializeImportMembers();
            CreatePlateModelDataFromSmpExportFormat(testText);

            // Assert
            Assert.That(PlateName, Is.EqualTo(string.Empty));
            Assert.That(ExportFormatString, Is.EqualTo("PlateFormat"));
            Assert.That(ReadModeString, Is.EqualTo(string.Empty));
            Assert.That(ReadTypeString, Is.EqualTo("Kinetic"));
            Assert.That(DataTypeString, Is.EqualTo(string.Empty));
            // Still 1, even though the wavelength count field was cleared.
            Assert.That(NumberOfWavelengths, Is.EqualTo(1));
            Assert.That(Wavelengths, Is.Empty);
            Assert.That(ExcitationWavelengths, Is.Empty);
            Assert.That(FilterWavelengths, Is.Empty);
            Assert.That(SpectrumStartWavelength, Is.EqualTo(0));
            Assert.That(SpectrumStartWavelength, Is.EqualTo(0));
            Assert.That(SpectrumWavelengthStep, Is.EqualTo(0));
            Assert.That(SpectrumWavelengthStep, Is.EqualTo(0));
            Assert.That(SweepFixedWavelength, Is.EqualTo(0));
            Assert.That(SweepOption, Is.Empty);
            Assert.That(IntegrationTimeStart, Is.EqualTo(0));
            Assert.That(IntegrationTimeEnd, Is.EqualTo(0));
            Assert.That(ReadAreaStartColumn, Is.EqualTo(1));
            Assert.That(NumberOfReadColumns, Is.EqualTo(12));
            Assert.That(NumberOfWells, Is.EqualTo(96));
            Assert.That(ReadAreaStartRow, Is.EqualTo(1));
            Assert.That(NumberOfReadRows, Is.EqualTo(8));
            Assert.That(AvailableTimePoints, Is.EqualTo(2));
            Assert.That(KineticIntervalInSeconds, Is.EqualTo(2));
            Assert.That(KineticRunTimeInSeconds, Is.EqualTo(2));
            Assert.That(BlockEndFound, Is.True);
        }

        /// <summary>
        /// Time cells are filled only when IncludeTimeOrWavelength is set, and this test does not
        /// set it. The expected times, 0 and 2, are block index × the 2-second interval.
        /// </summary>
        [Test]
        public void Test_CalculatedTimeValueIsUsedWhenTimeTagsAreNotProvided()
        {
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.IncludeLabel = true;
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            InitializeImportMembers();
            CreatePlateModelDataFromSmpExportFormat(testText);

            // Assert
            Assert.That(GetImportedMeasurement(0, 0, 0, 0, 0).Time, Is.EqualTo(0));
            Assert.That(GetImportedMeasurement(0, 0, 0, 0, 1).Time, Is.EqualTo(02));
        }

        /// <summary>
        /// With time tags on and an offset of 5, CreateSampleKineticData writes index × (2 + 5)
        /// seconds, giving "00:00" and "00:07". Time point 1 is expected at 7 rather than the
        /// calculated 2, so the tag takes precedence.
        /// </summary>
        [Test]
        public void Test_TimeTagsAreGivenPrecendenceOverCalculatedTimeValue()
        {
            // Arrange
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.IncludeLabel = true;
            importHeaderTestParams.IncludeTimeOrWavelength = true;
            importHeaderTestParams.TimeOrSpectrumOffset = 5;
            var testText = CreateImportFileContentsForTest(importHeaderTestParams);

            // Act
            InitializeImportMembers();
            CreatePlateModelDataFromSmpExportFormat(testText);

            // Assert
            Assert.That(GetImportedMeasurement(0, 0, 0, 0, 0).Time, Is.EqualTo(0));
            Assert.That(GetImportedMeasurement(0, 0, 0, 0, 1).Time, Is.EqualTo(07));
        }

        #endregion

        #region support methods

        /// <summary>
        /// Runs the parse and, if it throws an ImportException, checks the exact message and then
        /// rethrows, so the test's ExpectedException attribute still sees the exception. If the
        /// parse does not throw, nothing is checked here and the attribute fails the test.
        /// </summary>
        public void TestForSpecificExceptionMessages(string testText, string expectedMessage)
        {
            try
            {
                CreatePlateModelDataFromSmpExportFormat(testText);
            }
            catch (Import.Interfaces.ImportException ex)
            {
                Assert.That(ex.Message, Is.EqualTo(expectedMessage));
                // A plain throw keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Builds a whole export from the parameters: an optional start line, the header, a blank
        /// line for the 2.3 layout, an optional label line, data blocks chosen by read type, and
        /// the trailer. Read types other than Kinetic, Spectrum or WellScan, such as XYZ, get a
        /// header and trailer with no data blocks.
        /// </summary>
        public static string CreateImportFileContentsForTest(ImportHeaderTestParams importHeaderTestParams)
        {
            var testText = new System.Text.StringBuilder();

            if (importHeaderTestParams.IncludeBlock)
            {
                AddStartOfBlock(testText);
            }

            AddHeaderInformation(testText, importHeaderTestParams);

            // Only the exact text "2.3" selects the newer layout, both here and in
            // AddHeaderInformation; any other version, such as 0.3 or 1.3, gets the legacy layout.
            if (importHeaderTestParams.TestVersion.Equals("2.3"))
            {
                testText.Append("\r\n");
            }

            if (importHeaderTestParams.IncludeLabel)
            {
                AddFakeLabels(testText);
            }

            // The read type is compared without regard to case, so "kinetic" would select the same
            // generator.
            if (importHeaderTestParams.ReadType.Equals("Kinetic", StringComparison.OrdinalIgnoreCase))
            {
                CreateSampleKineticData(importHeaderTestParams, testText);
            }
            else if (importHeaderTestParams.ReadType.Equals("Spectrum", StringComparison.OrdinalIgnoreCase))
            {
                CreateSampleSpectrumData(importHeaderTestParams, testText);
            }
            else if (importHeaderTestParams.ReadType.Equals("WellScan", StringComparison.OrdinalIgnoreCase))
            {
                // Well scans reuse the kinetic generator, so they get two blocks, one per scan
                // point.
                CreateSampleKineticData(importHeaderTestParams, testText);
            }

            // The trailer is always written, even when IncludeBlock leaves out the opening line.
            AddEndOfBlock(testText);

            return testText.ToString();
        }

        /// <summary>
        /// Writes one eight-row block for each entry of {3, 8}, adding that entry to every base
        /// reading in the block. If the interval fails to parse, timeInterval stays 0 and no time
        /// tags are written.
        /// </summary>
        private static void CreateSampleKineticData(ImportHeaderTestParams importHeaderTestParams, System.Text.StringBuilder sb)
        {
            var timeInterval = 0.0;
            double.TryParse(importHeaderTestParams.Interval, out timeInterval);

            // These offsets are the values the happy-path tests check: 3 at time point 0 and 8 at
            // time point 1.
            var valuesToAdd = new[] { 3, 8 };

            for (var index = 0; index < valuesToAdd.Length; index++)
            {
                var time = string.Empty;
                if (importHeaderTestParams.IncludeTimeOrWavelength && timeInterval > 0)
                {
                    // With interval 2 and offset 5, index 0 gives 0 s and index 1 gives 7 s,
                    // formatted as "00:00" and "00:07" (minutes and seconds only).
                    var seconds = index * (timeInterval + importHeaderTestParams.TimeOrSpectrumOffset);
                    time = TimeSpan.FromSeconds(seconds).ToString(@"mm\:ss");
                }
                // The time goes in the first row's label cell; the temperature is always blank.
                AddOneGoodTimePointData(sb, valuesToAdd[index], importHeaderTestParams.IncludeLabel, importHeaderTestParams.IsForFpData, time, string.Empty);
            }
        }

        /// <summary>
        /// Writes three blocks with offsets 3, 5 and 7, one per wavelength. Start, end or step
        /// values that fail to parse become 0, and a zero start or step leaves the wavelength cell
        /// blank. The end value is parsed but does not affect the output.
        /// </summary>
        private static void CreateSampleSpectrumData(ImportHeaderTestParams importHeaderTestParams, System.Text.StringBuilder sb)
        {
            double start, end;
            var step = 0.0;
            double.TryParse(importHeaderTestParams.StartSpectrumWavelength, out start);
            double.TryParse(importHeaderTestParams.EndSpectrumWavelength, out end);
            double.TryParse(importHeaderTestParams.SpectrumWavelengthStep, out step);
            var valuesToAdd = new[] { 3, 5, 7 };

            for (var index = 0; index < valuesToAdd.Length; index++)
            {
                var wavelength = string.Empty;
                if (importHeaderTestParams.IncludeTimeOrWavelength && start > 0 && step > 0)
                {
                    // With start 350, step 10 and a zero offset, indices 0 to 2 give 350, 360 and
                    // 370. ToString uses the current culture.
                    wavelength = ((index * step) + (start + importHeaderTestParams.TimeOrSpectrumOffset)).ToString();
                }
                AddOneGoodTimePointData(sb, valuesToAdd[index], importHeaderTestParams.IncludeLabel, importHeaderTestParams.IsForFpData, wavelength, string.Empty);
            }
        }

        /// <summary>
        /// Four unlabelled blocks with offsets 2, 4, 6 and 8 under the happy-path header.
        /// </summary>
        private string CreateImportFileContentsWithMoreDataPointsThanKineticTimePoints()
        {
            var sb = new System.Text.StringBuilder();

            AddStartOfBlock(sb);

            var importHeaderTestParams = HappyPathParams();
            AddHeaderInformation(sb, importHeaderTestParams);

            AddOneGoodTimePointData(sb, 2, false, false, string.Empty, string.Empty);
            AddOneGoodTimePointData(sb, 4, false, false, string.Empty, string.Empty);
            AddOneGoodTimePointData(sb, 6, false, false, string.Empty, string.Empty);
            AddOneGoodTimePointData(sb, 8, false, false, string.Empty, string.Empty);

            AddEndOfBlock(sb);

            return sb.ToString();
        }

        /// <summary>
        /// A block of short rows first, then eight base rows with no leading cell, from the
        /// one-argument overload.
        /// </summary>
        private string CreateImportFileContentsWithInsufficientValues()
        {
            var sb = new System.Text.StringBuilder();

            AddStartOfBlock(sb);

            var importHeaderTestParams = HappyPathParams();
            AddHeaderInformation(sb, importHeaderTestParams);

            AddOneTimePointDataWithInsufficientFields(sb);
            AddOneGoodTimePointData(sb);
            AddEndOfBlock(sb);

            return sb.ToString();
        }

        /// <summary>
        /// The first block has offset 5; the second holds the blank-value rows.
        /// </summary>
        private string CreateImportFileContentsWithBlankValues()
        {
            var sb = new System.Text.StringBuilder();

            AddStartOfBlock(sb);

            var importHeaderTestParams = HappyPathParams();
            AddHeaderInformation(sb, importHeaderTestParams);

            AddOneGoodTimePointData(sb, 5, false, false, string.Empty, string.Empty);
            AddOneTimePointDataWithBlankValue(sb);
            AddEndOfBlock(sb);

            return sb.ToString();
        }

        /// <summary>
        /// The first block has offset 3, followed by the rows with words in columns 3 to 5.
        /// </summary>
        private string CreateImportFileContentsWithNaNValues()
        {
            var sb = new System.Text.StringBuilder();

            AddStartOfBlock(sb);
            var importHeaderTestParams = HappyPathParams();
            AddHeaderInformation(sb, importHeaderTestParams);

            AddOneGoodTimePointData(sb, 3, false, false, string.Empty, string.Empty);
            AddOneTimePointDataWithNaNValue(sb);
            AddEndOfBlock(sb);

            return sb.ToString();
        }

        /// <summary>
        /// Everything except the ##BLOCKS line: the header, a block of base rows, a blank-value
        /// block and the trailer.
        /// </summary>
        public static string CreateImportFileContentsWithoutStartOfBlock()
        {
            var sb = new System.Text.StringBuilder();
            var importHeaderTestParams = HappyPathParams();
            AddHeaderInformation(sb, importHeaderTestParams);
            AddOneGoodTimePointData(sb);
            AddOneTimePointDataWithBlankValue(sb);
            AddEndOfBlock(sb);

            return sb.ToString();
        }

        /// <summary>
        /// Both blocks are complete, but neither ~End nor the instrument line is written.
        /// </summary>
        private string CreateImportFileContentsWithoutEndOfBlock()
        {
            var sb = new System.Text.StringBuilder();

            AddStartOfBlock(sb);
            var importHeaderTestParams = HappyPathParams();
            AddHeaderInformation(sb, importHeaderTestParams);
            AddOneGoodTimePointData(sb);
            AddOneTimePointDataWithBlankValue(sb);

            return sb.ToString();
        }

        /// <summary>
        /// One block of base rows, then a single extra row and nothing more. This leaves an
        /// incomplete second block and no trailer.
        /// </summary>
        private string CreateImportFileContentsWithTruncatedOrLostLines()
        {
            var sb = new System.Text.StringBuilder();

            AddStartOfBlock(sb);
            var importHeaderTestParams = HappyPathParams();
            AddHeaderInformation(sb, importHeaderTestParams);
            AddOneGoodTimePointData(sb);
            sb.AppendLine(mGoodLineOfData);

            return sb.ToString();
        }

        /// <summary>
        /// Labelled legacy (1.3) text with blocks offset 0 and 1. The label line is present, but
        /// the rows use the unlabelled single-cell prefix.
        /// </summary>
        private string CreateImportFileContentsWithLabels()
        {
            var sb = new System.Text.StringBuilder();

            AddStartOfBlock(sb);
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.TestVersion = "1.3";
            AddHeaderInformation(sb, importHeaderTestParams);
            AddFakeLabels(sb);
            AddOneGoodTimePointData(sb, 0, false, false, string.Empty, string.Empty);
            AddOneGoodTimePointData(sb, 1, false, false, string.Empty, string.Empty);
            AddEndOfBlock(sb);

            return sb.ToString();
        }

        /// <summary>
        /// Labelled legacy text in which each row is a leading empty cell followed by the
        /// unmodified base row.
        /// </summary>
        private static string CreateImportFileContentsWithLabelsAndExtraColumnInDataLine()
        {
            var sb = new System.Text.StringBuilder();

            AddStartOfBlock(sb);
            var importHeaderTestParams = HappyPathParams();
            importHeaderTestParams.TestVersion = "1.3";
            AddHeaderInformation(sb, importHeaderTestParams);
            AddFakeLabels(sb);
            AddOneGoodTimePointDataWithLabels(sb);
            AddOneGoodTimePointDataWithLabels(sb);
            AddEndOfBlock(sb);

            return sb.ToString();
        }

        /// <summary>
        /// Opening line declaring a single block.
        /// </summary>
        private static void AddStartOfBlock(System.Text.StringBuilder sb)
        {
            sb.AppendLine("##BLOCKS= 1");
        }

        private static void AddEndOfBlock(System.Text.StringBuilder sb)
        {
            // ~End closes the block, and the instrument line that follows is the last line of the
            // text.
            sb.AppendLine("~End");
            sb.AppendLine("Instrument type: Instrument serial number:");
        }

        /// <summary>
        /// Writes the header as one tab-separated line ending in CRLF. Both layouts start with
        /// section type, name, version, export format, read type, read mode and data type. The 2.3
        /// layout then has the five well fields, the wavelength and spectrum settings, two empty
        /// cells, run time, interval and integration times. The legacy layout has FALSE, points,
        /// run time, interval, three empty cells, the wavelength count, the wavelengths and, last,
        /// the well fields.
        /// </summary>
        private static void AddHeaderInformation(System.Text.StringBuilder sb, ImportHeaderTestParams importHeaderTestParams)
        {
            sb.Append(importHeaderTestParams.SectionType + "\t");
            sb.Append(importHeaderTestParams.Name + "\t");
            sb.Append((importHeaderTestParams.TestVersion) + "\t");
            sb.Append((importHeaderTestParams.ExportFormat) + "\t");
            sb.Append(importHeaderTestParams.ReadType + "\t");
            sb.Append(importHeaderTestParams.ReadMode + "\t");
            sb.Append(importHeaderTestParams.DataType + "\t");
            if (importHeaderTestParams.TestVersion.Equals("2.3"))
            {
                sb.Append(importHeaderTestParams.PlateWells + "\t");
                sb.Append(importHeaderTestParams.NumWavelengths + "\t");
                sb.Append(importHeaderTestParams.Wavelengths + "\t");
                sb.Append(importHeaderTestParams.StartSpectrumWavelength + "\t");
                sb.Append(importHeaderTestParams.EndSpectrumWavelength + "\t");
                sb.Append(importHeaderTestParams.SpectrumWavelengthStep + "\t");
                sb.Append(importHeaderTestParams.ExitationWavelengths + "\t");
                sb.Append(importHeaderTestParams.EmissionWavelengths + "\t");
                sb.Append(importHeaderTestParams.CutOffFilterWavelengths + "\t");
                sb.Append(importHeaderTestParams.SweepFixedWavelength + "\t");
                sb.Append(importHeaderTestParams.SweepOption + "\t");
                // Two fixed empty cells keep run time, interval and the integration times at fixed
                // positions from the start of the line.
                sb.Append("\t");
                sb.Append("\t");
                sb.Append(importHeaderTestParams.RunTime + "\t");
                sb.Append(importHeaderTestParams.Interval + "\t");
                sb.Append(importHeaderTestParams.StartIntegrationTime + "\t");
                sb.Append(importHeaderTestParams.EndIntegrationTime + "\t");
            }
            else
            {
                sb.Append("FALSE\t");
                sb.Append((importHeaderTestParams.Points) + "\t");
                sb.Append(importHeaderTestParams.RunTime + "\t");
                sb.Append(importHeaderTestParams.Interval + "\t");
                // Three empty cells between the interval and the wavelength count.
                sb.Append("\t\t\t");
                sb.Append(importHeaderTestParams.NumWavelengths + "\t");
                sb.Append(importHeaderTestParams.Wavelengths + "\t");
                // No trailing tab: PlateWells, itself five tab-separated values, closes the line.
                // An empty value leaves the line ending with the tab after the wavelengths.
                sb.Append(importHeaderTestParams.PlateWells);
            }
            // An explicit CRLF instead of AppendLine, so this break does not depend on
            // Environment.NewLine; the line splitter accepts either form.
            sb.Append("\r\n");

        }
        private static void AddFakeLabels(System.Text.StringBuilder sb)
        {
            // A label row with a time heading and one other heading.
            sb.AppendLine("Time\tWhatever\t");
        }

        /// <summary>
        /// One block of eight unmodified base rows with no leading cell, then a blank separator
        /// line.
        /// </summary>
        private static void AddOneGoodTimePointData(System.Text.StringBuilder sb)
        {
            for (var index = 0; index < 8; index++)
            {
                sb.AppendLine(mGoodLineOfData);
            }
            sb.AppendLine("");
        }

        /// <summary>
        /// Writes the eight rows of one block, where row i holds every base reading plus valueToAdd
        /// + i, followed by a blank separator line. Only row 0 gets the time and temperature
        /// values. The other rows get the same number of empty cells, so the columns stay aligned.
        /// </summary>
        private static void AddOneGoodTimePointData(System.Text.StringBuilder sb, double valueToAdd, bool includeLabel, bool isFPData, string timeValue, string temperature)
        {
            // Fourteen entries: twelve readings and the two empties from the trailing tabs.
            var values = mGoodLineOfData.Split('\t');
            for (var index = 0; index < 8; index++)
            {
                // Default prefix for rows 1 to 7: blank time and temperature cells when labelled,
                // one blank cell otherwise.
                var labelString = includeLabel ? string.Format(timeAndTemparatureFormat, string.Empty, string.Empty)
                                               : string.Format(temparatureFormat, string.Empty);
                if (index == 0)
                {
                    labelString = includeLabel ? string.Format(timeAndTemparatureFormat, timeValue, temperature)
                                               : string.Format(temparatureFormat, temperature);
                }

                // For valueToAdd 3, row 2 starts with 122.6862 + 5 = 127.6862.
                var lineOfData = labelString + CreateLineOfData(values, valueToAdd + index);

                sb.AppendLine(lineOfData);

                // The B line reuses the same label prefix and comes directly after its A line.
                if (isFPData)
                {
                    var lineOfDataB = labelString + CreateLineOfData(values, valueToAdd + index + FpDataOffset);
                    sb.AppendLine(lineOfDataB);
                }
            }

            // The blank line ends the block.
            sb.AppendLine("");
        }

        /// <summary>
        /// Adds valueToAdd to every non-empty cell and writes a tab after each cell. Empty cells
        /// stay empty, so the line ends with three tabs: one after the last reading and one for
        /// each of the two empties. double.Parse and the string concatenation both use the current
        /// culture.
        /// </summary>
        private static string CreateLineOfData(IEnumerable<string> values, double valueToAdd)
        {
            var newLineOfData = new System.Text.StringBuilder();
            foreach (var val in values)
            {
                if (string.IsNullOrEmpty(val))
                {
                    newLineOfData.Append("\t");
                }
                else
                {
                    newLineOfData.Append((double.Parse(val) + valueToAdd) + "\t");
                }
            }
            return newLineOfData.ToString();
        }

        private static void AddOneGoodTimePointDataWithLabels(System.Text.StringBuilder sb)
        {
            // Prefixes each unmodified base row with a single empty cell.
            var labels = "\t";
            for (var index = 0; index < 8; index++)
            {
                sb.AppendLine(labels + mGoodLineOfData);
            }
            sb.AppendLine("");
        }

        /// <summary>
        /// Eight blank-value rows and a separator line.
        /// </summary>
        private static void AddOneTimePointDataWithBlankValue(System.Text.StringBuilder sb)
        {
            for (var index = 0; index < 8; index++)
            {
                sb.AppendLine(mLineOfDataWithBlankValues);
            }
            sb.AppendLine("");
        }

        /// <summary>
        /// Eight rows with unparsable words and a separator line.
        /// </summary>
        private void AddOneTimePointDataWithNaNValue(System.Text.StringBuilder sb)
        {
            for (var index = 0; index < 8; index++)
            {
                sb.AppendLine(mLineOfDataWithNaNValues);
            }
            sb.AppendLine("");
        }

        /// <summary>
        /// Eight rows of only seven values each, and a separator line.
        /// </summary>
        private void AddOneTimePointDataWithInsufficientFields(System.Text.StringBuilder sb)
        {
            for (var index = 0; index < 8; index++)
            {
                sb.AppendLine(mLineOfDataWithNotEnoughValues);
            }
            sb.AppendLine("");
        }

        /// <summary>
        /// Happy-path header with two unlabelled blocks, offsets 2 and 5, between the block
        /// markers.
        /// </summary>
        public string CreateGoodImportFileContents()
        {
            var sb = new System.Text.StringBuilder();

            AddStartOfBlock(sb);
            var importHeaderTestParams = HappyPathParams();
            AddHeaderInformation(sb, importHeaderTestParams);
            AddOneGoodTimePointData(sb, 2, false, false, string.Empty, string.Empty);
            AddOneGoodTimePointData(sb, 5, false, false, string.Empty, string.Empty);
            AddEndOfBlock(sb);

            return sb.ToString();
        }

        #endregion
    }
}

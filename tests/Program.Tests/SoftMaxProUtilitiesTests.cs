/*
 * Exercises static helpers: NaN values that carry a reason code, number formatting, settings and
 * recent-document persistence through a config file, well label conversion and XML signature
 * checks. xUnit builds a new instance for each test and disposes it afterwards, so every test gets
 * its own temporary folder and loses it when done. The shared application data folder is made if
 * absent and removed at the end only when this instance made it.
 */
using System;
using System.IO;
using System.Linq;
using SoftMaxPro.Constants;
using SoftMaxPro.Utilities;
using Xunit;

namespace Program.Tests
{
    public class SoftMaxProUtilitiesTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes, which keeps each instance's folder
        /// apart from the others.
        /// </summary>
        private readonly string mFolder = Path.Combine(Path.GetTempPath(), "SmpUtilitiesTests" + Guid.NewGuid().ToString("N"));

        private readonly string mDataFolder = SMPConstants.GetSmpApplicationDataFolder();

        /// <summary>
        /// Read before the folder is created; Dispose deletes the data folder only when this is
        /// true.
        /// </summary>
        private readonly bool mDataFolderCreated;

        public SoftMaxProUtilitiesTests()
        {
            Directory.CreateDirectory(mFolder);
            // The installer creates the program data folder; SettingsPersistence sets Windows ACLs
            // on it only when it has to create it, which Mono does not support.
            mDataFolderCreated = !Directory.Exists(mDataFolder);
            // Runs even when the folder exists, which is why the flag has to be taken on the line
            // before.
            Directory.CreateDirectory(mDataFolder);
        }

        public void Dispose()
        {
            Directory.Delete(mFolder, true);
            if (mDataFolderCreated)
            {
                // Non-recursive, so Directory.Delete throws IOException if anything was left
                // inside instead of deleting it.
                Directory.Delete(mDataFolder);
            }
        }

        [Fact]
        public void NaNCarriesItsReasonInTwelveBits()
        {
            double value = SMPNaNUtility.MakeNAN(42);

            Assert.True(double.IsNaN(value));
            Assert.Equal(42, SMPNaNUtility.WhatNAN(value));
            // Only twelve bits of the reason are kept: 0x1005 loses its 0x1000 bit and reads back
            // as 5.
            Assert.Equal(5, SMPNaNUtility.WhatNAN(SMPNaNUtility.MakeNAN(0x1005)));
            Assert.Equal(0, SMPNaNUtility.WhatNAN(double.NaN));
        }

        [Fact]
        public void FormatNumberUsesSignificantFiguresAndScientificNotation()
        {
            // 0.1234 is rounded to three significant figures.
            Assert.Equal("0.123", NumericFormatter.FormatNumber(0.1234));
            Assert.Equal(string.Empty, NumericFormatter.FormatNumber(double.NaN));
            Assert.Equal("NaN", NumericFormatter.EndpointDisplayValue(double.NaN, 4, 2, false));
        }

        [Fact]
        public void PlateValuesAreFormattedByTheDocumentModelInEachOfTheirThreeForms()
        {
            // scientific short form, decimal places below one, significant figures otherwise
            Assert.Equal("1.23e4", NumericFormatter.EndpointDisplayValue(12345.678, 4, 3, true));
            Assert.Equal("0.12", NumericFormatter.EndpointDisplayValue(0.12345, 4, 3, true));
            Assert.Equal("1235", NumericFormatter.EndpointDisplayValue(1234.5678, 4, 3, true));
        }

        [Fact]
        public void SettingsAndRecentDocumentsRoundTripThroughTheConfigFile()
        {
            string configFile = Path.Combine(mFolder, "SoftMaxProExe.config");
            var persistence = new SettingsPersistence();
            // The config path is set before the object is installed through the static setter, so
            // both writes below land in the temporary file.
            persistence.SetConfigFileName(configFile);
            SettingsUtility.SetSettingsPersistence(persistence);

            SettingsUtility.AddOrUpdateAppSetting("AutoSave", "true");
            // The FileInfo objects only carry paths; a.sda and b.sda are never created.
            SettingsUtility.SetToConfig(new[] { new FileInfo(Path.Combine(mFolder, "a.sda")), new FileInfo(Path.Combine(mFolder, "b.sda")) });

            Assert.True(File.Exists(configFile));
            // A second, separate object reads the file, so the checks cover what reached disk and
            // not state held in memory.
            var reader = new SettingsPersistence();
            reader.SetConfigFileName(configFile);
            SerializableSmpConfiguration configuration;
            Assert.True(reader.DeserializeConfiguration(out configuration));
            // "false" is the fallback, so getting "true" shows the stored value was read.
            Assert.Equal("true", configuration.GetAppSetting("AutoSave", "false"));
            Assert.Equal(new[] { "a.sda", "b.sda" }, configuration.GetFromConfig().Select(file => file.Name).ToArray());
        }

        [Fact]
        public void MissingOrBrokenConfigFileIsNotLoaded()
        {
            var persistence = new SettingsPersistence();
            SerializableSmpConfiguration configuration;

            persistence.SetConfigFileName(Path.Combine(mFolder, "missing.config"));
            Assert.False(persistence.DeserializeConfiguration(out configuration));

            string broken = Path.Combine(mFolder, "broken.config");
            // Well-formed XML with the wrong root element is refused as well.
            File.WriteAllText(broken, "<NotAConfiguration/>");
            persistence.SetConfigFileName(broken);
            Assert.False(persistence.DeserializeConfiguration(out configuration));
        }

        [Fact]
        public void RecentDocumentsDropDuplicatePaths()
        {
            var recent = new SerializableRecentDocuments();
            string path = Path.Combine(mFolder, "a.sda");

            recent.SetToConfig(new[] { new FileInfo(path), new FileInfo(Path.Combine(mFolder, "b.sda")), new FileInfo(path) });

            // All three inputs are stored, numbered 0 to 2 in the order given, the repeated a.sda
            // included.
            Assert.Equal(new[] { "0", "1", "2" }, recent.RecentDocConfigElement.Select(element => element.Position).ToArray());
            // Reading back drops the repeated path and yields two files.
            Assert.Equal(2, recent.GetFromConfig().Length);
            // A null list leaves the stored elements as they were.
            recent.SetToConfig(null);
            Assert.Equal(3, recent.RecentDocConfigElement.Count);
        }

        [Fact]
        public void WellLabelsMapRowsAndColumns()
        {
            // Rows count from zero, so 0 is A and 26 goes on to AA.
            Assert.Equal("A", WellLabelGenerator.GetRowName(0));
            Assert.Equal("AA", WellLabelGenerator.GetRowName(26));
            Assert.Equal(2, WellLabelGenerator.GetRowNumberFromRowName("c"));
            // AB is 26 for the first letter plus 1 for B, so 27.
            Assert.Equal(27, WellLabelGenerator.GetRowNumberFromRowName("AB"));
            Assert.Equal(1, WellLabelGenerator.GetRowNumberFromWellLocation("B12"));
            Assert.Equal(11, WellLabelGenerator.GetColumnNumberFromWellLocation("B12"));
            // The letters are split from the digits before parsing: AC is 26 + 2 = 28, and 10
            // becomes column 9.
            Assert.Equal(28, WellLabelGenerator.GetRowNumberFromWellLocation("AC10"));
            Assert.Equal(9, WellLabelGenerator.GetColumnNumberFromWellLocation("AC10"));
        }

        [Fact]
        public void WellLabelsRejectRowsOutOfRange()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => WellLabelGenerator.GetRowName(51));
            // An out-of-range name, here AH (26 + 7 = 33), gives -1 instead of throwing, as does a
            // location that starts with one.
            Assert.Equal(-1, WellLabelGenerator.GetRowNumberFromRowName("AH"));
            Assert.Equal(-1, WellLabelGenerator.GetRowNumberFromWellLocation("BA10"));
        }

        [Fact]
        public void VerifyDocumentReportsMissingOrRepeatedSignatures()
        {
            string unsigned = Path.Combine(mFolder, "unsigned.xml");
            File.WriteAllText(unsigned, "<Audit><Entry/></Audit>");
            string twice = Path.Combine(mFolder, "twice.xml");
            File.WriteAllText(twice, "<Audit><Signature/><Signature/></Audit>");

            // The outcomes are no Signature element, more than one, and a file that cannot be
            // opened, which comes back as a result value rather than a thrown exception.
            Assert.Equal(XMLDocumentUtilities.VerificationResult.NoSignature, XMLDocumentUtilities.VerifyDocument(unsigned));
            Assert.Equal(XMLDocumentUtilities.VerificationResult.MultipleSignatures, XMLDocumentUtilities.VerifyDocument(twice));
            Assert.Equal(XMLDocumentUtilities.VerificationResult.Exception, XMLDocumentUtilities.VerifyDocument(Path.Combine(mFolder, "none.xml")));
            // Without the embedded signing certificate nothing is signed and the file is unchanged.
            Assert.False(XMLDocumentUtilities.SignDocument(unsigned));
            Assert.Equal("<Audit><Entry/></Audit>", File.ReadAllText(unsigned));
        }
    }
}

using NUnit.Framework;
using System;
using GALRARIX.Import.Interfaces;

namespace GALRARIX.FileImport.PlateFormat.Test
{
	// Helper class used to hold variable values for metadata header lines.
	// These values are inserted into the template text to produce "mutants"
	// of the base text. Tests can be run to see if the parser produces the
	// expected output.
	public class ImportHeaderTestParams
	{
		/// <summary>
		/// Defaults describe a kinetic absorbance export; tests override single fields to make one
		/// mutant at a time.
		/// </summary>
		public bool IncludeLabel;
		public bool IncludeBlock = true;
		public string SectionType = "Plate:";
		public string Name = "Data";
		public string ExportFormat = "PlateFormat";
		public string ReadMode = "Absorbance";
		public string ReadType = "Kinetic";
		public string DataType = "Raw";
		public string Points = "3450";
		public string RunTime = "2";
		public string Interval = "2";
		public string NumWavelengths = "1";
		public string Wavelengths = "340";
		/// <summary>
		/// Tab-separated fields, kept as one string so it can be inserted into the template as is.
		/// </summary>
		public string PlateWells = "1\t12\t96\t1\t8 None";
		public string TestVersion = "0.3";
		public string StartSpectrumWavelength = String.Empty;
		public string EndSpectrumWavelength = String.Empty;
		public string SpectrumWavelengthStep = String.Empty;
		public string ExitationWavelengths = String.Empty;
		public string EmissionWavelengths = String.Empty;
		public string CutOffFilterWavelengths = String.Empty;
		public string SweepFixedWavelength = String.Empty;
		public string SweepOption = String.Empty;
		public string StartIntegrationTime = String.Empty;
		public string EndIntegrationTime = String.Empty;
		public bool IncludeTimeOrWavelength;
		/// <summary>
		/// Shifts where the time or wavelength row is placed, since wavelength rows sit two lines
		/// above time rows.
		/// </summary>
		public int TimeOrSpectrumOffset = 0; // wavelengths occur 2 lines earlier than times do
		public bool IsForFpData;

		public ImportHeaderTestParams (bool includeBlock, string sectionType, string name, string exportFormat, string readMode, string readType,
		                               string dataType, string points, string runTime, string interval, string numWavelengths,
		                               string wavelengths, string plateWells, string testVersion)
		{
			// The constructor sets only the first fourteen fields; the spectrum, filter and
			// integration fields keep their defaults.
			IncludeBlock = includeBlock;
			SectionType = sectionType;
			Name = name;
			ExportFormat = exportFormat;
			ReadMode = readMode;
			ReadType = readType;
			DataType = dataType;
			Points = points;
			RunTime = runTime;
			Interval = interval;
			NumWavelengths = numWavelengths;
			Wavelengths = wavelengths;
			PlateWells = plateWells;
			TestVersion = testVersion;
		}
	}
	/// <summary>
	/// Inherits from the parser so tests can set the protected input lines and call ParseImportText
	/// directly, skipping file I/O.
	/// </summary>
	[TestFixture]
	public class PlateFormatFileParserDerivedTest : PlateFormatFileParser
	{
		[Test]
		[ExpectedException(typeof(ImportException))]
		public void TestImportFailsIfNoBlockFound ()
		{
			// Arrange
			var testParams = SmpPlateImporterDerivedTest.HappyPathParams (); 
			// Dropping the block markers from otherwise valid text isolates the missing-block
			// check.
			testParams.IncludeBlock = false;

			String importText = SmpPlateImporterDerivedTest.CreateImportFileContentsForTest (testParams);

			// Assert
			TestForSpecificExceptionMessages (importText, GALRARIX.FileImport.PlateFormat.Properties.Resources.MissingStartOrEndOfBlock);
		}

		[Test]
		[ExpectedException(typeof(ImportException))]
		public void TestImportWithDataStartOfBlockNotFound()
		{
			// Arrange
			String importText = SmpPlateImporterDerivedTest.CreateImportFileContentsWithoutStartOfBlock ();

			// Assert
			TestForSpecificExceptionMessages (importText, Properties.Resources.MissingStartOrEndOfBlock);
		}

		/// <summary>
		/// Empty input is reported as an unsupported export format, not as a missing block.
		/// </summary>
		[Test]
		[ExpectedException(typeof(ImportException))]
		public void TestImportFailsForBlankFile()
		{
			// Arrange
			String importText = String.Empty;

			// Assert
			TestForSpecificExceptionMessages (importText, GALRARIX.FileImport.PlateFormat.Properties.Resources.ImportTextContainsUnsupportedExportFormats);
		}

		// Helper method. Calls the test text, catches an exception and checks the
		// exception message. Then it throws the exception again for the unit test to catch.
		public void TestForSpecificExceptionMessages(String testText, String expectedMessage)
		{
			try
			{
				// Trailing whitespace is trimmed first so a final line break adds no empty last
				// line; all three line-ending styles are split.
				mInputTextLines = testText.TrimEnd(Array.Empty<char>()).Split(new [] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
				ParseImportText ();
			}
			catch(ImportException e)
			{
				Assert.That (e.Message, Is.EqualTo (expectedMessage));
				// Rethrown so ExpectedException sees the failure type; if nothing is thrown the
				// test fails, and a different message fails the assert instead.
				throw e;
			}
		}
	}
}

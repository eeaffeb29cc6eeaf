/*
 * Tests how PlateFormatReadMetaData turns the read mode and read type strings of a mocked
 * ISmpPlateImportData into unit labels. Each test passes one string to a helper, which sets up
 * only the mocked property it needs, builds the metadata object and compares the unit it returns.
 * Strings that are not recognized are expected to give an empty string.
 */
using System;
using Moq;
using NUnit.Framework;
using GALRARIX.FileImport.PlateFormat;

namespace GALRARIX.FileImport.PlateFormat_Test
{
	[TestFixture]
	public class PlateFormatMetaReadData_Test
	{
		[Test]
		public void GetMeasurementUnit_Absorbance_ExpectedOD()
		{
			AssertMeasurementUnit ("Absorbance", "OD");
		}

		[Test]
		public void GetMeasurementUnit_Fluorescence_ExpectedRFU()
		{
			AssertMeasurementUnit ("Fluorescence", "RFU");
		}

		[Test]
		public void GetMeasurementUnit_Luminescence_ExpectedRLU()
		{
			AssertMeasurementUnit ("Luminescence", "RLU");
		}

		[Test]
		public void GetMeasurementUnit_TimeResolved_ExpectedRFU()
		{
			AssertMeasurementUnit ("TimeResolved", "RFU");
		}

		[Test]
		public void GetMeasurementUnit_FluorescencePolarization_ExpectedRFU()
		{
			AssertMeasurementUnit ("FluorescencePolarization", "RFU");
		}

		[Test]
		public void GetMeasurementUnit_CaseInsensitiveFluorescence_ExpectedRFU()
		{
			// Mixed casing checks that the read mode comparison ignores case; no read type test
			// checks this.
			AssertMeasurementUnit ("fluoRescenCe", "RFU");
		}

		[Test]
		public void GetMeasurementUnit_UnrecognizedReadMode_ExpectedEmpty()
		{
			// Any read mode besides the five names above is expected to give an empty unit, not an
			// exception.
			AssertMeasurementUnit ("junk", string.Empty);
		}

		[Test]
		public void GetVariantUnit_Kinetic_ExpectedTime()
		{
			AssertVariantUnit ("Kinetic", "Time (Secs)");
		}

		[Test]
		public void GetVariantUnit_Spectrum_ExpectedWavelength()
		{
			AssertVariantUnit ("Spectrum", "Wavelength (nm)");
		}

		[Test]
		public void GetVariantUnit_UnrecognizedReadType_ExpectedEmpty()
		{
			AssertVariantUnit ("junk", string.Empty);
		}

		private static void AssertMeasurementUnit(string readModeString, string expectedMeasurementUnit)
		{
			// Only ReadModeString is set up, so the result is checked against that property alone.
			var mockImport = new Mock<ISmpPlateImportData>();
			mockImport.Setup(import => import.ReadModeString).Returns (readModeString);
			var testee = new PlateFormatReadMetaData (mockImport.Object);

			Assert.That (testee.GetMeasurementUnit(), Is.EqualTo(expectedMeasurementUnit));
		}

		private static void AssertVariantUnit(string readTypeString, string expectedVariantUnit)
		{
			var mockImport = new Mock<ISmpPlateImportData>();
			mockImport.Setup(import => import.ReadTypeString).Returns (readTypeString);
			var testee = new PlateFormatReadMetaData (mockImport.Object);

			Assert.That (testee.GetVariantUnit(), Is.EqualTo(expectedVariantUnit));
		}
	}
}

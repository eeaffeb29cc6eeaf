/*
 * Builds reader settings from imported plate data and checks what they derive from it. Each import
 * is assembled from Fake objects, each told through chained Answer calls what a named getter
 * returns. CreateImport supplies a common absorbance read in OD on an 8 by 12 plate, and the
 * helpers add the read-type flag and type-specific data. The tests cover well-scan geometry,
 * rejection of inconsistent data, a serialization round trip, cloning with sparse metadata, the
 * text-export header and display maxima per read mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using GALRARIX.Import.Interfaces;
using GALRARIX.Import.Interfaces.Utility;
using GALRARIX.Utilities;
using SoftMaxPro.Import.ReaderSettings;
using SoftMaxPro.ReaderInterface;
using Xunit;

namespace Program.Tests
{
    // Reader settings built from imported plate data (part 031).
    public class ImportedPlateDataSettingsTests
    {
        /// <summary>
        /// An 8 by 12 plate read in the given read type; the read-type-specific metadata is set by
        /// the caller through the plate data and metadata fakes.
        /// </summary>
        private static IImportData CreateImport(Fake<IReadMetaData> read, Fake<IImportPlateData> plate, double[] wavelengths,
            ITimePointMetaData timePoints = null, IWellScanMetaData wellScan = null)
        {
            read.Answer("GetReadMode", "Absorbance").Answer("GetMeasurementUnit", "OD").Answer("GetVariantUnit", "");
            // The wavelength count is taken from the array so plate data and wavelength metadata
            // always agree.
            plate.Answer("GetNumRows", 8).Answer("GetNumCols", 12).Answer("GetNumWavelengths", wavelengths.Length);
            var wavelengthMetaData = new Fake<IWavelengthMetaData>()
                .Answer("GetMeasureWavelengths", wavelengths)
                .Answer("GetExcitationWavelengths", new double[0])
                .Answer("GetCutOffWavelengths", new double[0]);
            // Time-point and well-scan metadata stay null unless the caller passes them.
            var metaData = new Fake<IImportMetaData>()
                .Answer("GetReadMetaData", read.Object)
                .Answer("GetWavelengthMetaData", wavelengthMetaData.Object)
                .Answer("GetTimePointMetaData", timePoints)
                .Answer("GetWellScanMetaData", wellScan)
                .Answer("GetNameValuePairs", new[] { new KeyValuePair<string, string>("Operator", "Ann") })
                .Answer("GetFormulaSystemValues", new KeyValuePair<string, string>[0]);
            return new Fake<IImportData>()
                .Answer("GetMetaData", metaData.Object)
                .Answer("GetImportedPlateData", plate.Object)
                .Object;
        }

        private static ImportedPlateDataSettings CreateKinetic()
        {
            // A 600 s run at 30 s intervals; the 21 time points below equal 600 / 30 + 1.
            var timePoints = new Fake<ITimePointMetaData>().Answer("GetRunTimeInSeconds", 600.0).Answer("GetTimeIntervalInSeconds", 30.0);
            return new ImportedPlateDataSettings(CreateImport(
                new Fake<IReadMetaData>().Answer("IsKineticData", true),
                new Fake<IImportPlateData>().Answer("GetNumTimePoints", 21),
                new[] { 405.0, 490.0 },
                timePoints.Object));
        }

        /// <summary>An endpoint read of an 8 by 12 plate at 405 and 490 nm.</summary>
        internal static ImportedPlateDataSettings CreateEndpoint()
        {
            // One time point for an endpoint read.
            return new ImportedPlateDataSettings(CreateImport(
                new Fake<IReadMetaData>().Answer("IsEndPointData", true),
                new Fake<IImportPlateData>().Answer("GetNumTimePoints", 1),
                new[] { 405.0, 490.0 }));
        }

        private static ImportedPlateDataSettings CreateWellScan(int pointsPerWell, XYPair[] pointPositions)
        {
            // Four read wells, rows 1 to 2 and columns 2 to 3, with density 2, a "Fill" pattern
            // and one 500 nm wavelength.
            var plate = new Fake<IImportPlateData>()
                .Answer("GetNumWellPoints", pointsPerWell)
                .Answer("GetWellPointPositions", pointPositions)
                .Answer("GetReadWellPositions", new[] { new XYPair(1, 2), new XYPair(1, 3), new XYPair(2, 2), new XYPair(2, 3) });
            var wellScan = new Fake<IWellScanMetaData>().Answer("GetWellPointsDensity", 2).Answer("GetWellScanPattern", "Fill");
            return new ImportedPlateDataSettings(CreateImport(new Fake<IReadMetaData>().Answer("IsWellScan", true), plate, new[] { 500.0 }, null, wellScan.Object));
        }

        [Fact]
        public void WellScanImport_TakesReadAreaAndPointPositionsFromTheImport()
        {
            // Two points per well and two positions, so the counts agree.
            var settings = CreateWellScan(2, new[] { new XYPair(-100, 0), new XYPair(100, 50) });

            Assert.Equal(ReadType.WellScan, settings.ReadType);
            // The wells to read are the four from the import, in the import's order.
            Assert.Equal(new[] { "1,2", "1,3", "2,2", "2,3" }, settings.GetWellsToRead().Select(well => well.RowIndex + "," + well.ColumnIndex));
            // The first well's column 2 is the lowest column among the read wells.
            Assert.Equal(2, settings.FirstWell.ColumnIndex);
            int x, y;
            // Index 1 is the second position, (100, 50), so point indexes count from zero.
            settings.GetPositionInformationForWellScanPoint(1, out x, out y);
            Assert.Equal(100, x);
            Assert.Equal(50, y);
            // Index 2 is past the two points; Assert.Throws demands exactly Exception, not a
            // subtype.
            Assert.Throws<Exception>(() => settings.GetPositionInformationForWellScanPoint(2, out x, out y));
        }

        [Fact]
        public void Import_RejectsDataThatDoesNotDescribeItsReadType()
        {
            // Two well points but one position; and seven wavelengths for an endpoint read.
            Assert.Throws<ImportException>(() => CreateWellScan(2, new[] { new XYPair(0, 0) }));
            // The plate fake gets no answers of its own; seven wavelengths are too many for an
            // endpoint read.
            Assert.Throws<ImportException>(() => new ImportedPlateDataSettings(CreateImport(
                new Fake<IReadMetaData>().Answer("IsEndPointData", true),
                new Fake<IImportPlateData>(),
                new[] { 405.0, 450.0, 490.0, 550.0, 600.0, 650.0, 700.0 })));
        }

        [Fact]
        public void SerializedSettings_RestoreTheImportedRead()
        {
            var original = CreateWellScan(2, new[] { new XYPair(-100, 0), new XYPair(100, 50) });

            var restored = new ImportedPlateDataSettings();
            // A fresh default instance gets its state only from the serialized text of the
            // original.
            restored.SetSerializedSettings(original.GetSerializedSettings(false));

            Assert.Equal(ReadType.WellScan, restored.ReadType);
            Assert.Equal(2, restored.PointsPerWell);
            Assert.Equal("Fill", restored.WellScanPattern);
            Assert.Equal(new[] { 500.0 }, restored.GetWavelengths());
            // Wells are compared as flat indexes over 12 columns in order, e.g. row 1, column 2
            // gives 14.
            Assert.Equal(original.GetWellsToRead().Select(well => well.RowIndex * 12 + well.ColumnIndex), restored.GetWellsToRead().Select(well => well.RowIndex * 12 + well.ColumnIndex));
            int x, y;
            restored.GetPositionInformationForWellScanPoint(0, out x, out y);
            // Point 0 comes back as the first position, x = -100.
            Assert.Equal(-100, x);
            // The imported name-value pairs come back into the settings summary.
            IParameterBase suite, value;
            // The imported name-value pairs sit in a parameter suite keyed "Settings".
            restored.GetSettingsParameters().TryGetValue("Settings", out suite);
            ((ParameterSuite)suite).TryGetValue("Operator", out value);
            Assert.Equal("Ann", ((ValueParameter)value).Value);
        }

        [Fact]
        public void Import_WithoutNameValuePairsFormulaValuesOrWavelengthsCanBeClonedAndSaved()
        {
            // Only the read metadata is given; every other metadata getter returns null.
            var read = new Fake<IReadMetaData>().Answer("IsEndPointData", true).Answer("GetReadMode", "Absorbance")
                .Answer("GetMeasurementUnit", "OD").Answer("GetVariantUnit", "");
            var plate = new Fake<IImportPlateData>().Answer("GetNumRows", 8).Answer("GetNumCols", 12).Answer("GetNumTimePoints", 1);
            var metaData = new Fake<IImportMetaData>().Answer("GetReadMetaData", read.Object);
            var import = new Fake<IImportData>().Answer("GetMetaData", metaData.Object).Answer("GetImportedPlateData", plate.Object);

            var settings = new ImportedPlateDataSettings(import.Object);
            // Cloning and serializing must both cope with null name-value, formula and wavelength
            // metadata.
            var copy = (ImportedPlateDataSettings)settings.Clone();
            var restored = new ImportedPlateDataSettings();
            restored.SetSerializedSettings(settings.GetSerializedSettings(false));

            Assert.Equal(ReadType.Endpoint, copy.ReadType);
            // With no read-well list the whole plate is read: 8 × 12 = 96 wells.
            Assert.Equal(96, copy.GetWellsToRead().Count);
            Assert.Equal(ReadType.Endpoint, restored.ReadType);
            Assert.Equal(96, restored.GetWellsToRead().Count);
        }

        [Fact]
        public void TextExportHeader_ListsTheKineticReadOfTheWholePlate()
        {
            var settings = CreateKinetic();

            // Pre-read, points, run time, interval, three empty spectrum fields, wavelength count
            // and list, first column, columns, plate wells, first row, rows.
            Assert.Equal("FALSE\t21\t600\t30\t\t\t\t2\t405 490 \t1\t12\t96\t1\t8\t", settings.GetTabDelimitedSettingsHeaderForTextExport());
        }

        [Fact]
        public void MaximumDataDisplayValues_DependOnTheReadMode()
        {
            var settings = CreateKinetic();
            // The absorbance mode from CreateImport gives the maxima 0, 1, 2 and 4.
            Assert.Equal(new[] { 0, 1.0, 2.0, 4.0 }, settings.GetMaximumDataDisplayValueList());

            settings.SetReadMode(ReadMode.Luminescence);
            // After switching to luminescence the list changes, so it follows the current read
            // mode.
            Assert.Equal(new double[] { 0, 10, 100, 1000, 10000, 100000, 2000000 }, settings.GetMaximumDataDisplayValueList());
        }
    }
}

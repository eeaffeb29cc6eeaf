/*
 * Tests the Gimli JSON object layer: loading a document from a DocumentDs data set, the microplate
 * library, plate change text, parameter generation and validation, and the decoding of filter
 * tags. AddRow, Zip and MakePlate build the data-set rows, gzipped blocks and plates that the
 * tests feed in. Each test builds its own inputs and shares only the TypedJson settings. The
 * library test writes its XML file next to the test assembly and deletes it in a finally block, so
 * a failed assertion still removes it.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using GALRARIX.Nfc.Basic.StrTagConverting;
using Gimli.JsonObjects;
using Gimli.JsonObjects.Datasets;
using Gimli.JsonObjects.FiltersMngmnt;
using Gimli.JsonObjects.Labware;
using Gimli.JsonObjects.Load;
using Gimli.JsonObjects.Parameter;
using Gimli.JsonObjects.Settings;
using Newtonsoft.Json;
using Xunit;

namespace Program.Tests
{
    public class GimliJsonObjectsTests
    {
        /// <summary>
        /// With TypeNameHandling.Auto, Newtonsoft writes a $type entry whenever the runtime type
        /// differs from the declared one, so a GimliParameter subclass keeps its concrete type name
        /// in the JSON.
        /// </summary>
        private static readonly JsonSerializerSettings TypedJson = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        /// <summary>
        /// Takes alternating column names and values and expects an even count: ("Id", docId,
        /// "Notes", "n") sets two columns. The row is added to the table before it is returned.
        /// </summary>
        private static DataRow AddRow(DataTable table, params object[] namesAndValues)
        {
            var row = table.NewRow();
            for (int i = 0; i < namesAndValues.Length; i += 2)
                row[(string)namesAndValues[i]] = namesAndValues[i + 1];
            table.Rows.Add(row);
            return row;
        }

        /// <summary>
        /// The out size is the byte count before compression, so "{}" gives 2 and "[{},{},{}]"
        /// gives 10; the caller writes it to the row's Size column.
        /// </summary>
        private static byte[] Zip(string json, out int size)
        {
            var raw = Encoding.UTF8.GetBytes(json);
            size = raw.Length;
            using (var memory = new MemoryStream())
            {
                // The GZipStream is disposed before ToArray so its final block and footer reach
                // the memory stream; reading the memory stream inside this using would return an
                // unfinished stream.
                using (var zip = new GZipStream(memory, CompressionMode.Compress))
                    zip.Write(raw, 0, raw.Length);
                return memory.ToArray();
            }
        }

        /// <summary>
        /// Only the name, group and well count vary; every plate gets the same height, so
        /// GetChanges between two such plates never reports PlateHeight.
        /// </summary>
        private static Microplate MakePlate(string name, string group, int wells)
        {
            return new Microplate
            {
                MicroplateName = name,
                MicroplateGroup = group,
                PlateSpecification = new MicroplateSpecification { NumberOfWells = wells, PlateHeight = 14000 }
            };
        }

        [Fact]
        public void LoadBuildsDocumentFromTheDataSet()
        {
            Guid docId = Guid.NewGuid(), expId = Guid.NewGuid(), plateId = Guid.NewGuid(), settingsId = Guid.NewGuid();
            Guid zippedWellsId = Guid.NewGuid(), wellRowsId = Guid.NewGuid();
            var lastUsed = new DateTime(2020, 5, 4, 3, 2, 1);
            // Builds one document with one experiment, one plate and one settings row, so the
            // Single calls below hold.
            var ds = new DocumentDs();
            // LastUsedDate is stored as ticks and must come back as the DateTime asserted below;
            // the column names are used exactly as the data set spells them.
            AddRow(ds.DocumentGeneral, "Id", docId, "ProtoclName", "Proto", "DisplayName", "Display", "Timestamp", lastUsed,
                   "IsSynchronized", true, "HasData", true, "NumberOfPlates", 1, "PercentMeasured", 50, "UserId", Guid.Empty,
                   "Notes", "n", "IsProtected", false, "LastUsedDate", lastUsed.Ticks, "IsPinned", false, "PinName", "pin",
                   "Category", "General", "PinDate", 0L, "Version", "1.2.3");
            AddRow(ds.Experiments, "ExperiemtnGuid", expId, "DocumentId", docId, "ExperimentName", "Exp1");
            AddRow(ds.Plates, "PlateGuid", plateId, "ExperimentGuid", expId, "PlateName", "Plate1");
            AddRow(ds.Settings, "Id", settingsId, "PlateGuid", plateId);
            var lidded = GimliParameter.Generate("IsLidded", true);
            // The parameter is serialized against the base type GimliParameter, so TypedJson adds
            // the subclass name and IsLidded can be read back as a bool value.
            AddRow(ds.SettingsParameter, "SettingsId", settingsId, "Name", "IsLidded", "Data", JsonConvert.SerializeObject(lidded, typeof(GimliParameter), TypedJson));
            // Two Barcode rows: one has no data and one holds "BC-7". The load must end with
            // "BC-7", so the empty row cannot override the filled one.
            AddRow(ds.SettingsParameter, "SettingsId", settingsId, "Name", "Barcode", "Data", DBNull.Value);
            AddRow(ds.SettingsParameter, "SettingsId", settingsId, "Name", "Barcode", "Data", JsonConvert.SerializeObject("BC-7"));
            AddRow(ds.Microplate, "SettingsId", settingsId, "Data", JsonConvert.SerializeObject(MakePlate("96 Std", "Gimli", 96)));
            var settingsJson = JsonConvert.SerializeObject(new MeasurementSettingsSerialize { MeasurementMode = Mode.Fl, MeasurementType = MeasurementType.Kinetic, Unit = "RFU" });
            // Two snapshots that read their wells in different ways. The "block" snapshot carries
            // one gzipped array of three wells in SerializedData. The "rows" snapshot has
            // WellBasedSerialization set, no block, and gets its wells from separate
            // WellSerialization rows.
            foreach (var snapId in new[] { zippedWellsId, wellRowsId })
            {
                bool perWell = snapId == wellRowsId;
                int size;
                var block = Zip("[{},{},{}]", out size);
                AddRow(ds.SnapShots, "Id", snapId, "PlateGuid", plateId, "IncrementX", 1.0, "IncrementY", 1.0, "MaxXPos", 2.0, "MaxYPos", 2.0,
                       "MinXPos", 0.0, "MinYPos", 0.0, "MaxValue", 9.5, "MinValue", 0.5, "ReducedMaxValue", 9.0, "ReducedMinValue", 1.0,
                       "SnapShotDataName", perWell ? "rows" : "block", "WellBasedSerialization", perWell,
                       "SerializedData", perWell ? (object)DBNull.Value : block, "Size", size);
                // Each snapshot gets the same settings JSON, which sets the mode, type and unit
                // but no WellScan or ReadArea.
                AddRow(ds.SnapshotSettings, "SnapShotId", snapId, "SettingsName", "Settings", "Data", settingsJson);
            }
            // Two per-well rows for the "rows" snapshot, so its well count is 2 against the
            // block's 3.
            for (int i = 0; i < 2; i++)
            {
                int size;
                var well = Zip("{}", out size);
                AddRow(ds.WellSerialization, "SnapShotId", wellRowsId, "SerializedData", well, "Size", size);
            }

            Document doc = LoadDocumentFromDataSet.Load(ds);

            // A null data set gives a null document rather than an exception.
            Assert.Null(LoadDocumentFromDataSet.Load(null));
            Assert.Equal(docId, doc.Id);
            Assert.Equal("Proto", doc.ProtocolName);
            Assert.Equal(lastUsed, doc.LastUsedDate);
            Assert.Equal(-1, doc.PinSlot);
            Assert.Equal("pin", doc.PinName);
            Assert.Equal(new Version(1, 2, 3), doc.Version);
            var plate = doc.Experiments.Single().Plates.Single();
            Assert.Equal("Exp1", doc.Experiments[0].ExpName);
            Assert.Equal("Plate1", plate.PlateName);
            Assert.Equal(true, plate.Settings.IsLidded.Value);
            Assert.Equal("BC-7", plate.Settings.Barcode);
            // No UserName or MeasureDate row exists, so these defaults come from the loader: an
            // empty string and DateTime.MinValue.
            Assert.Equal(string.Empty, plate.Settings.UserName);
            Assert.Equal(DateTime.MinValue, plate.Settings.MeasureDate);
            Assert.Equal("96 Std", plate.Settings.Plate.MicroplateName);
            Assert.Equal(Mode.Fl, plate.Settings.ReadMode);
            // Snapshots keep their insertion order, block first; counts 3 and 2 match the array
            // length and the number of WellSerialization rows.
            Assert.Equal(new[] { "block", "rows" }, plate.SnapShot.Select(s => s.SnapshotDataName));
            Assert.Equal(new[] { 3, 2 }, plate.SnapShot.Select(s => s.Wells.Count));
            var snapshot = plate.SnapShot[0];
            Assert.Equal(9.5, snapshot.MaxValue);
            Assert.Equal(MeasurementType.Kinetic, snapshot.Settings.MeasurementType);
            Assert.Equal("RFU", snapshot.Settings.Unit);
            // The settings JSON set neither property, yet after loading WellScan is present while
            // ReadArea stays null.
            Assert.NotNull(snapshot.Settings.WellScan);
            Assert.Null(snapshot.Settings.ReadArea);
        }

        /// <summary>
        /// The plate has no Settings, SettingsParameter or Microplate rows, and loading must still
        /// give it a settings object.
        /// </summary>
        [Fact]
        public void LoadTakesAPlateThatHasNoSettingsRows()
        {
            Guid docId = Guid.NewGuid(), expId = Guid.NewGuid();
            var ds = new DocumentDs();
            AddRow(ds.DocumentGeneral, "Id", docId, "ProtoclName", "Proto", "DisplayName", "Display", "Timestamp", DateTime.Now,
                   "IsSynchronized", true, "HasData", false, "NumberOfPlates", 1, "PercentMeasured", 0, "UserId", Guid.Empty,
                   "Notes", "n", "IsProtected", false, "LastUsedDate", 0L, "IsPinned", false, "PinName", "pin",
                   "Category", "General", "PinDate", 0L, "Version", "1.2.3");
            AddRow(ds.Experiments, "ExperiemtnGuid", expId, "DocumentId", docId, "ExperimentName", "Exp1");
            AddRow(ds.Plates, "PlateGuid", Guid.NewGuid(), "ExperimentGuid", expId, "PlateName", "Plate1");

            var plate = LoadDocumentFromDataSet.Load(ds).Experiments.Single().Plates.Single();

            Assert.Equal("Plate1", plate.PlateName);
            // Here Barcode stays null, while MeasureDate still falls back to DateTime.MinValue.
            Assert.Null(plate.Settings.Barcode);
            Assert.Equal(DateTime.MinValue, plate.Settings.MeasureDate);
        }

        [Fact]
        public void MicroplateLibrarySavesRemovesAndListsPlates()
        {
            // A unique file name keeps parallel or repeated runs from sharing a library file; the
            // constructor at 267 gets only the name, with the file placed in BaseDirectory.
            var fileName = "GimliPlates-" + Guid.NewGuid() + ".xml";
            var path = AppDomain.CurrentDomain.BaseDirectory + fileName;
            var stored = new MicroplateLibrary { Plates = new Collection<Microplate> { MakePlate("Internal 96", "Gimli", 96) } };
            using (var stream = File.Create(path))
                new XmlSerializer(typeof(MicroplateLibrary)).Serialize(stream, stored);
            try
            {
                var library = new MicroplateLibrary(fileName);
                var plate = MakePlate("Mine 96", "Gimli", 96);

                Assert.True(library.SaveMicroplate(plate));
                Assert.True(library.SaveMicroplate(MakePlate("Mine 384", "Gimli", 384)));
                // A 3456-well plate and a null plate are refused, while 96 and 384 wells are
                // accepted.
                Assert.False(library.SaveMicroplate(MakePlate("Huge", "Gimli", 3456)));
                Assert.False(library.SaveMicroplate(null));
                // Saving under the same name (any case) and group replaces the stored copy.
                var changed = MakePlate("MINE 96", "gimli", 96);
                changed.PlateSpecification.WellDepth = 10;
                Assert.True(library.SaveMicroplate(changed));
                // "MINE 96"/"gimli" replaced "Mine 96"/"Gimli", leaving two saved plates.
                // "Internal 96" from the file is not counted in Plates, though GetPlates lists it.
                Assert.Equal(2, library.Plates.Count);
                // The library stores its own copy, not the passed instance, yet the copy carries
                // the new WellDepth of 10.
                Assert.NotSame(changed, library.Plates[0]);
                Assert.Equal(10, library.Plates[0].PlateSpecification.WellDepth);

                Assert.Equal(new[] { "Internal 96", "MINE 96" }, library.GetPlates(96).Select(p => p.MicroplateName));
                // The default plate is the one read from the file, not a saved one.
                Assert.Equal("Internal 96", library.GenerateDefaultPlate().MicroplateName);

                // The passed plate is named "Mine 96" and the stored one "MINE 96", so removal
                // matches regardless of case; a second removal finds nothing and returns false.
                Assert.True(library.RemoveMicroplate(plate));
                Assert.False(library.RemoveMicroplate(plate));
                Assert.Equal(new[] { "Internal 96" }, library.GetPlates(96).Select(p => p.MicroplateName));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void PlateChangesNameEachChangedFieldOnce()
        {
            var changed = MakePlate("Mine 384", "Gimli", 384);
            changed.PlateSpecification.IsClearBottom = true;

            // The names differ ("Mine 96" against "Mine 384") but are not listed; only
            // specification fields appear, one line each, ending with \r\n.
            Assert.Equal("NumberOfWells changed from 96 to 384\r\nIsClearBottom changed from False to True\r\n",
                         MakePlate("Mine 96", "Gimli", 96).GetChanges(changed));
        }

        [Fact]
        public void GenerateMakesTheParameterTypeOfTheValue()
        {
            Assert.IsType<GimliParameterString>(GimliParameter.Generate("s", "text"));
            Assert.IsType<GimliParameterInt>(GimliParameter.Generate("i", 3));
            Assert.IsType<GimliParameterDouble>(GimliParameter.Generate("d", 3.5));
            Assert.IsType<GimliParameterBool>(GimliParameter.Generate("b", false));
            Assert.IsType<GimliParameterTimeSpan>(GimliParameter.Generate("t", TimeSpan.FromSeconds(1)));
            // A float value and a string with limits both give null instead of a parameter.
            Assert.Null(GimliParameter.Generate("f", 1.5f));
            Assert.Null(GimliParameter.Generate("s", "text", 0, 10));

            var wavelength = (GimliParameterWavelength)GimliParameter.Generate<GimliParameterWavelength>("Excitation1", 485);
            Assert.Equal("nm", wavelength.Units);
            // The limits 1.6, 10.2 and 2.5 are rounded to whole numbers for an int parameter: 2,
            // 10 and 2 (2.5 rounds to even).
            var ranged = (GimliParameterInt)GimliParameter.Generate("Flashes", 5, 1.6, 10.2, 2.5);
            Assert.Equal(new[] { 2.0, 10.0, 2.0 }, new[] { ranged.Minimum, ranged.Maximum, ranged.Step });
        }

        [Fact]
        public void ValidationChecksLimitsOnlyForUsedParameters()
        {
            // The value 15 is above the maximum of 10, yet the parameter is valid until it is
            // marked as used.
            var flashes = (GimliParameterInt)GimliParameter.Generate("Flashes", 15, 1, 10);
            Assert.True(flashes.IsValid);

            flashes.SetToUsed(true);
            Assert.False(flashes.IsValid);
            Assert.Equal("Flashes: Highest Wavelength (15 > 10)", flashes.ErrorMessage.Single());

            flashes.Value = 5;
            Assert.True(flashes.IsValid);
            Assert.Empty(flashes.ErrorMessage);

            // TimeSpan limits are given in ticks: the maximum is one second (10,000,000 ticks), so
            // two seconds fails once used.
            var time = (GimliParameterTimeSpan)GimliParameter.Generate("Duration", TimeSpan.FromSeconds(2), 0, TimeSpan.FromSeconds(1).Ticks);
            time.SetToUsed(true);
            Assert.False(time.IsValid);
        }

        [Fact]
        public void LegalValuesDecideForLegalDoubleAndFilterWavelengths()
        {
            // For a legal-value double only list membership counts: 2.0 is not in {1.0, 3.0}; 3.0
            // is.
            var gain = new GimliParameterLegalDouble { Name = "Gain", Value = 2.0, LegalValues = new ArrayList { 1.0, 3.0 } };
            gain.SetToUsed(true);
            Assert.False(gain.IsValid);
            Assert.Equal("Gain: is not in the legal value range", gain.ErrorMessage.Single());
            gain.Value = 3.0;
            Assert.True(gain.IsValid);

            var filter = (GimliParameterWavelength)GimliParameter.Generate<GimliParameterWavelength>("Emission1", 520);
            // With the monochromator on, 520 against a maximum of 500 fails the limit check.
            filter.Maximum = 500;
            filter.SetToUsed(true);
            Assert.False(filter.IsValid);
            // Without a monochromator only the filter list counts, and a filter name skips the limits.
            filter.UseMonocromator = false;
            filter.LegalValues = new ArrayList { "520 nm" };
            filter.Value = "520 nm";
            Assert.True(filter.IsValid);
        }

        [Fact]
        public void FilterTagDataDecodesTypeAndFluorescencePolarizationPairs()
        {
            // Builds a single-pass filter with one 20 nm band at the given wavelength; only the
            // name, wavelength, measure type and polarization vary.
            Func<string, short, byte, byte, FilterTagData> make = (name, wavelength, measure, polarization) =>
            {
                var f = new FilterTagData { Name = name, Type = (byte)FilterType.Singlepass, MeasureType = measure, Polarization = polarization };
                f.Band[0].CentralWavelengthOrTransition = wavelength;
                f.Band[0].Bandwidth = 20;
                return f;
            };
            Assert.Equal(FilterType.Singlepass, make("F", 485, 2, 0).IntrpretFilterType());
            // An empty name or a zero wavelength makes the filter type None; a measure type of 0
            // gives exactly one mode, None.
            Assert.Equal(FilterType.None, make("", 485, 2, 0).IntrpretFilterType());
            Assert.Equal(FilterType.None, make("F", 0, 2, 0).IntrpretFilterType());
            Assert.Equal(Mode.None, Assert.Single(make("F", 485, 0, 0).IntrpretMeasurementType()));

            var slide = new SliderTagData();
            slide.Filter[0] = make("535 V", 535, 8, 1);
            slide.Filter[1] = make("535 H", 535, 8, 2);
            slide.Filter[2] = make("590 H", 590, 8, 2);
            slide.Filter[3] = make("450 Abs", 450, 1, 0);

            // With true, the two 535 filters give one horizontal entry at 535; with false, all
            // three filters of that measure type are returned. Only the 450 filter answers for
            // Abs.
            var emission = slide.GetTransformedFilterInfos(Mode.Fp, true);
            var pair = Assert.Single(emission);
            Assert.Equal(535, pair.FirstWavelength);
            Assert.Equal(Polarization.Horizontal, pair.Polarization);
            Assert.Equal(3, slide.GetTransformedFilterInfos(Mode.Fp, false).Count);
            Assert.Equal(new[] { 450 }, slide.GetTransformedFilterInfos(Mode.Abs, true).Select(f => f.FirstWavelength));
            // Called on a null slider, the method returns an empty list instead of throwing.
            Assert.Empty(((SliderTagData)null).GetTransformedFilterInfos(Mode.Fl, false));
        }
    }
}

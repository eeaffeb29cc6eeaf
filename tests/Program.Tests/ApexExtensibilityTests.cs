/*
 * Exercises the plate data and layout types through xUnit facts. Raw data containers are
 * round-tripped through bytes, files, text files and a data set. Layouts and well identifier maps
 * number, replicate, blank and dilute wells. Application settings gain a missing sample control,
 * sequence groups split, merge and follow list changes, and method parameters convert and
 * range-check their values. Most raw data facts start from FilledContainer, whose value formula
 * lets every asserted number be traced back to its cycle, row, column and point. The static
 * constructor moves the all-users folder to a temporary location before any fact of the class
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Apex.Extensibility;
using Apex.Extensibility.Data;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using Apex.Extensibility.Utils;
using Nordanix.Controls;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Plate layouts, raw data containers and the sequence grouping of Apex.Extensibility (part 022).
    /// </summary>
    public class ApexExtensibilityTests
    {
        /// <summary>
        /// A static constructor runs once, before the first fact touches the class. xUnit builds a
        /// new instance for each fact, but every fact still shares this one temporary folder.
        /// </summary>
        static ApexExtensibilityTests()
        {
            // The well identifier types are read from (and first written to) Templates\Analysis.XML
            // below the all-users folder.
            ApexAllUsersFolder.UseTemporary("ApexExtensibilityTests");
        }

        /// <summary>
        /// Builds a new container on each call, so facts that change or serialize it never share
        /// state. Every point of every well is filled and marked OK, while only well (1, 2) is
        /// flagged as used.
        /// </summary>
        private static RawDataContainer FilledContainer()
        {
            // 2 cycles on a 2 x 3 plate, 1 x 2 points per well; value = cycle*100 + row*10 + col + point/10
            var rdc = new RawDataContainer(2, 2, 3, 1, 2, false, MeasureTypes.Kinetic, MeasureTech.Absorbance, 0);
            for (int c = 0; c < 2; c++)
            {
                // Distinct per-cycle values give later facts something to check. Cycle 1 has
                // temperature 26 and cycle time 30.
                rdc.CycleDataArray[c].Temperature = 25 + c;
                rdc.CycleDataArray[c].CycleTime = 30 * c;
                for (int r = 0; r < 2; r++)
                    for (int col = 0; col < 3; col++)
                        for (int p = 0; p < 2; p++)
                        {
                            // For cycle 1, row 1, column 2, point 1 this stores 100 + 10 + 2 + 0.1
                            // = 112.1. Dividing by 10.0 keeps the step in floating point, so point
                            // 1 adds 0.1 instead of an integer 0.
                            rdc.CycleDataArray[c].WellArray[r, col].put(0, p, c * 100 + r * 10 + col + p / 10.0);
                            rdc.CycleDataArray[c].WellArray[r, col].putStatus(0, p, WellStatus.OK);
                        }
            }
            // Only this one well is marked used, so a round trip can show that both a true flag
            // and the false flag at (0, 0) survive.
            rdc.WellIsUsed[1, 2] = true;
            // The notes string is compared verbatim after loading, so any separator change would
            // show up.
            rdc.Notes = "Raw|Smoothed|";
            return rdc;
        }

        #region Raw data

        [Fact]
        public void RawDataContainer_SerializedToBytes_LoadsBackWithValuesAndStructure()
        {
            // Serializes into a byte array in memory; the loader below reads that same array, and
            // no file is involved.
            byte[] bytes = RawDataContainerDeSerializationUtil.SerializeRawDataContainer(FilledContainer());

            RawDataContainer back = RawDataContainerDeSerializationUtil.LoadDataFromStream(bytes);

            Assert.Equal(2, back.Cycles);
            Assert.Equal(2, back.ValuesPerWellX);
            Assert.Equal(1, back.ValuesPerWellY);
            Assert.Equal(MeasureTypes.Kinetic, back.MeasType);
            Assert.Equal("Raw|Smoothed|", back.Notes);
            Assert.True(back.WellIsUsed[1, 2]);
            Assert.False(back.WellIsUsed[0, 0]);
            // Traces cycle 1, row 1, column 2, point 1: 100 + 10 + 2 + 0.1 = 112.1. It is compared
            // to 10 decimal places because 0.1 has no exact binary form.
            Assert.Equal(112.1, back.CycleDataArray[1].WellArray[1, 2].get(0, 1), 10);
            Assert.Equal(WellStatus.OK, back.CycleDataArray[1].WellArray[1, 2].getStatus(0, 1));
            Assert.Equal(26.0, back.CycleDataArray[1].Temperature);
        }

        [Fact]
        public void RawDataContainer_SavedToFile_LoadsBack_AndMissingOrBrokenInputGivesNull()
        {
            // The GUID in "N" form (32 hex digits) keeps the file name unique, so concurrent runs
            // never collide.
            string file = Path.Combine(Path.GetTempPath(), "ApexRawData_" + Guid.NewGuid().ToString("N") + ".raw");
            try
            {
                // The save method reports success as a boolean, which must be true here.
                Assert.True(RawDataContainerDeSerializationUtil.SerializeAndSaveRawDataContainer(FilledContainer(), file));

                RawDataContainer back = RawDataContainerDeSerializationUtil.LoadFromFile(file);

                // Cycle 0, row 1, column 2, point 0 gives 0 + 10 + 2 + 0 = 12, an exact value, so
                // no precision argument is needed.
                Assert.Equal(12.0, back.CycleDataArray[0].WellArray[1, 2].get(0, 0));
            }
            finally
            {
                // Deleting in finally removes the file even when an assert fails; File.Delete does
                // not throw for a file that is already gone.
                File.Delete(file);
            }
            // Runs after the file has been deleted, so it checks that a missing file yields null
            // rather than an exception.
            Assert.Null(RawDataContainerDeSerializationUtil.LoadFromFile(file));
            // Four arbitrary bytes are not a serialized container; the loader answers null instead
            // of throwing.
            Assert.Null(RawDataContainerDeSerializationUtil.LoadDataFromStream(new byte[] { 1, 2, 3, 4 }));
        }

        [Fact]
        public void RawDataContainer_StateAndCompleteness_FollowTheUsedWells()
        {
            var rdc = new RawDataContainer(1, 1, 2, 1, 1, false, MeasureTypes.Monochromatic, MeasureTech.Absorbance);
            // Every point is forced to NotMeasured, so the container starts without data whatever
            // status the constructor set.
            rdc.SetAllDataState(WellStatus.NotMeasured);
            rdc.WellIsUsed[0, 0] = true;
            // The only used well is still NotMeasured, so the container reports neither data nor
            // completeness.
            Assert.False(rdc.HasData);
            Assert.False(rdc.IsComplete);

            rdc.CycleDataArray[0].WellArray[0, 0].putStatus(0, 0, WellStatus.OK);

            // The unused well (0, 1) is still not measured, but only used wells count.
            Assert.True(rdc.HasData);
            Assert.True(rdc.IsComplete);
            // As the asserts below show, CopyStructure keeps the used-well flags but sets each
            // point's status to Unused instead of copying OK.
            RawDataContainer copy = rdc.CopyStructure();
            Assert.True(copy.WellIsUsed[0, 0]);
            Assert.Equal(WellStatus.Unused, copy.CycleDataArray[0].WellArray[0, 0].getStatus(0, 0));
        }

        [Fact]
        public void RawDataContainer_WrittenAsText_IsReadBackByFileReader()
        {
            string file = Path.Combine(Path.GetTempPath(), "ApexRawData_" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                // Writes the filled container as a text file; the reader below has to recover all
                // dimensions from that text.
                new FileWriter(file).WriteDataToFile(2, 3, FilledContainer(), "Method1", 1);

                var reader = new FileReader(file, false, false);
                // The zero sizes passed here do not shape the result: the asserts show that
                // cycles, rows, columns and points per well all come from the file.
                RawDataContainer back = reader.LoadDataContainer(0, 0, 0, 0, 0, MeasureTech.Absorbance, MeasureTypes.Kinetic, false);
                // Disposed before the asserts and the finally block, so the reader no longer holds
                // the file when it is deleted.
                reader.Dispose();

                Assert.Equal(2, back.Cycles);
                Assert.Equal(2, back.CycleDataArray[0].Rows);
                Assert.Equal(3, back.CycleDataArray[0].Columns);
                Assert.Equal(2, back.ValuesPerWellX);
                Assert.Equal(26.0, back.CycleDataArray[1].Temperature);
                Assert.Equal(30.0, back.CycleDataArray[1].CycleTime);
                // The same trace as the byte round trip, 100 + 10 + 2 + 0.1 = 112.1, must survive
                // text formatting to 10 decimal places.
                Assert.Equal(112.1, back.CycleDataArray[1].WellArray[1, 2].get(0, 1), 10);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void RawDataLoops_CloneAllToOneLoop_StacksEachLoopBelowThePrevious()
        {
            var loops = new RawDataLoops(2);
            for (int l = 0; l < 2; l++)
            {
                // Each loop gets a one-cycle, 2 x 1 plate. Loop 0 stores 1 and 2 and loop 1 stores
                // 11 and 12, so the source loop of each value can be told apart.
                var rdc = new RawDataContainer(1, 2, 1, 1, 1, false, MeasureTypes.Monochromatic, MeasureTech.Absorbance);
                rdc.CycleDataArray[0].WellArray[0, 0].put(0, 0, l * 10 + 1);
                rdc.CycleDataArray[0].WellArray[1, 0].put(0, 0, l * 10 + 2);
                loops[l].RawData = new[] { rdc };
            }

            // Merging stacks the rows: loop 0's rows become rows 0 and 1 and loop 1's become rows
            // 2 and 3. The result is a single 4 x 1 plate reading 1, 2, 11, 12.
            RawDataLoops one = loops.CloneAllToOneLoop();

            PlateData plate = one[0].RawData[0].CycleDataArray[0];
            Assert.Single(one);
            Assert.Equal(4, plate.Rows);
            Assert.Equal(new double[] { 1, 2, 11, 12 }, new[] { plate.WellArray[0, 0].get(0, 0), plate.WellArray[1, 0].get(0, 0), plate.WellArray[2, 0].get(0, 0), plate.WellArray[3, 0].get(0, 0) });
        }

        [Fact]
        public void PlateData_SavedToRawDataDS_LoadsIntoAnotherPlate()
        {
            var ds = new RawDataDS();
            var wd = new int[1, 2];
            for (int c = 0; c < 2; c++)
            {
                // One well row is added per plate column, so the data set already knows both wells
                // before the plate is saved.
                var well = (RawDataDS.RawDataWellRow)ds.RawDataWell.NewRow();
                well.Row = 0;
                well.Col = c;
                ds.RawDataWell.Rows.Add(well);
                // wd records, for each plate position, the Index of the well row just added; Save
                // receives this map together with the data set.
                wd[0, c] = well.Index;
            }
            var plate = new PlateData(1, 2, 1, 2);
            // Only point (0, 1) of well (0, 1) gets a value and a non-default status, so the load
            // can be checked against one distinctive point.
            plate.WellArray[0, 1].put(0, 1, 4.5);
            plate.WellArray[0, 1].putStatus(0, 1, WellStatus.Overflow);
            plate.Temperature = 37;

            // The 3 passed here becomes the Cycle of the stored cycle row, as asserted below.
            plate.Save(ds, wd, 3, 1);

            var loaded = new PlateData(1, 2, 1, 2);
            var cycleRow = (RawDataDS.RawDataCycleRow)ds.RawDataCycle.Rows[0];
            loaded.Load(cycleRow);
            Assert.Equal(37.0, cycleRow.CycleTemperature);
            Assert.Equal(3, cycleRow.Cycle);
            // Two wells times two points each gives 4 well data rows, so every point is stored,
            // not only the one that was set.
            Assert.Equal(4, ds.RawDataWellData.Rows.Count);
            Assert.Equal(4.5, loaded.WellArray[0, 1].get(0, 1));
            Assert.Equal(WellStatus.Overflow, loaded.WellArray[0, 1].getStatus(0, 1));
        }

        #endregion

        #region Layouts

        [Fact]
        public void Layout_RowDirection_NumbersSamplesDownEachColumn()
        {
            // With 2 rows, 3 columns and 4 samples in Row mode, S1 and S2 fill column 1 top to
            // bottom and S3 and S4 fill column 2. Column 3 is left unmeasured. Well indexes here
            // are 1-based.
            var layout = new Layout(2, 3, 4, (int)ProcModes.Row, "L");

            Assert.Equal("S1", layout.Wells[1, 1].Name);
            Assert.Equal("S2", layout.Wells[2, 1].Name);
            Assert.Equal("S3", layout.Wells[1, 2].Name);
            Assert.Equal("S4", layout.Wells[2, 2].Name);
            Assert.False(layout.MeasureWell(1, 3));
            Assert.Equal(4, layout.WellsUsed);
            // MaxCol is 2 because column 2 is the last one that holds a sample.
            Assert.Equal(2, layout.MaxCol);
            Assert.Equal(4, layout.MaxSampleNr);
        }

        [Fact]
        public void Layout_BadDimensionsOrTooManyWells_Throw()
        {
            // Zero rows or zero columns are refused with a plain Exception. Assert.Throws requires
            // the exact type, so a derived exception would fail these asserts.
            Assert.Throws<Exception>(() => new Layout(0, 12));
            Assert.Throws<Exception>(() => new Layout(8, 0));
            // Five samples cannot fit on a 2 x 2 plate of four wells.
            Assert.Throws<Exception>(() => new Layout(2, 2, 5, 0, "L"));
        }

        [Fact]
        public void Layout_LabelsAndPlateFormats()
        {
            // An 8 x 12 plate is recognised as the 96-well format, as asserted further down.
            var layout = new Layout(8, 12);
            layout.LabelType = PlateLabel.Alpha;
            // Alpha labels turn row 2 into the letter B and keep the column number, giving B3;
            // Numeric joins row and column with a dot.
            Assert.Equal("B3", layout.WellLabel(2, 3));
            layout.LabelType = PlateLabel.Numeric;
            Assert.Equal("2.3", layout.WellLabel(2, 3));

            Assert.Equal(PlateFormats.P96, layout.PlateFormat);
            // A 3 x 5 plate matches no standard format and is reported as Custom.
            Assert.Equal(PlateFormats.Custom, new Layout(3, 5).PlateFormat);
            // With no layout passed, the counts come from the format itself: 16 rows for 384 wells
            // and 72 columns for 3456.
            Assert.Equal(16, Layout.GetRows(PlateFormats.P384, null));
            Assert.Equal(72, Layout.GetCols(PlateFormats.P3456, null));
            // Given a 2 x 3 layout, GetCols returns the layout's 3 columns instead of the 12 that
            // P96 would have.
            Assert.Equal(3, Layout.GetCols(PlateFormats.P96, new Layout(2, 3)));
        }

        [Fact]
        public void Layout_SerializedIntoDataRow_LoadsBackItsWells()
        {
            // The layout starts with no samples, so the only wells are the two added by hand: S7
            // at (1, 2) and blank B1 at (2, 1).
            var layout = new Layout(2, 2, 0, 0, "L");
            layout.Wells.Add(1, 2, "S", 7);
            layout.Wells.Add(2, 1, "B", 1);
            long size;
            // Returns the serialized wells as a stream and reports the uncompressed length through
            // size; both are stored in the row below.
            MemoryStream zipped = layout.SerialzeContainer(out size);

            var table = new DataTable("Layout");
            // The table mirrors the column names of a stored layout row. Every cell starts as
            // DBNull, and only dimensions, labware name, size and serialized bytes are filled.
            foreach (string name in new[] { "PlateID", "LabwareName", "Wells_Y", "Wells_X", "LabelType", "ReplicatesDirection",
                "FillingDirection", "Lidded", "ReplicatesCount", "RepeatNumber", "MultiLayout", "MeasDirection", "PlateOrientation",
                "OptimizationTechnic", "InstrumentName", "InstrumentClass", "InstrumentSerialNr", "StartReadingHeight",
                "DateReadingHeight", "UnCompressedSize", "Serialized" })
                table.Columns.Add(name, typeof(object));
            DataRow row = table.NewRow();
            foreach (DataColumn col in table.Columns)
                row[col] = DBNull.Value;
            row["Wells_Y"] = 2;
            row["Wells_X"] = 2;
            row["LabwareName"] = "L";
            row["UnCompressedSize"] = size;
            row["Serialized"] = zipped.ToArray();

            // Loading from the row rebuilds the wells from the serialized bytes. Well (1, 1) was
            // never added and stays null.
            var back = new Layout(row);

            Assert.True(back.isLoaded);
            Assert.Equal("S7", back.Wells[1, 2].Name);
            Assert.IsType<Blank>(back.Wells[2, 1]);
            Assert.Null(back.Wells[1, 1]);
            Assert.Equal(2, back.WellsUsed);
        }

        [Fact]
        public void WellIdentifierMap_HorizontalFill_GivesEachIdItsReplicatesAlongTheRow()
        {
            var map = new WellIdentifierMap(2, 4);
            var grid = new Platemap(2, 4);
            // Every well is selected, so the group may spread over the whole 2 x 4 plate.
            grid.SelectAll(true);

            // With a replicate count of 2 and horizontal filling, each ID takes two neighbouring
            // wells of a row. Row 1 reads S1 S1 S2 S2 and row 2 continues from S3, so S4 ends up
            // with two replicates.
            map.AddGroup(grid, "S", true, 1, 2, true, false);

            Assert.Equal(new[] { "S1", "S1", "S2", "S2" }, new[] { map[1, 1].Name, map[1, 2].Name, map[1, 3].Name, map[1, 4].Name });
            Assert.Equal("S3", map[2, 1].Name);
            Assert.Equal(2, map.GetReplicate("S4").Replicates.Count);
            Assert.True(map.HasReplicates());
            // IDs 1 to 4 are in use, so the next legal ID is 5.
            Assert.Equal(5, map.GetNextLegalID("Sample"));
        }

        [Fact]
        public void WellIdentifierMap_ReplicatesDownTheColumn_FillBlocks_OrThrowWithoutRoom()
        {
            var map = new WellIdentifierMap(2, 3);
            var grid = new Platemap(2, 3);
            grid.SelectAll(true);

            // Replicates run down the columns here. On a 2-row plate each column holds one ID: S1
            // in column 1, S2 in column 2 and S3 in column 3.
            map.AddGroup(grid, "S", true, 1, 2, false, false);

            Assert.Equal("S1", map[2, 1].Name);
            Assert.Equal("S3", map[1, 3].Name);
            Assert.Equal("S3", map[2, 3].Name);

            var single = new Platemap(2, 3);
            single.SelectRow(1, true);
            var empty = new WellIdentifierMap(2, 3);
            // Only row 1 is selected, so no column offers the two wells that a replicate count of
            // 2 needs.
            Assert.Throws<Exception>(() => empty.AddGroup(single, "S", true, 1, 2, false, false));
            // A replicate count of 0 is rejected as well.
            Assert.Throws<Exception>(() => empty.AddGroup(grid, "S", true, 1, 0, false, false));
            // Both failed calls leave the map empty, so no partial group is kept.
            Assert.Equal(0, empty.Count);
        }

        [Fact]
        public void WellIdentifierMap_BlankValidityRow_GivesOneBlankPerRowLinkedToThatRow()
        {
            var map = new WellIdentifierMap(2, 3);
            map.Add(1, 1, "B", 1);
            map.Add(2, 1, "B", 1);
            map.Add(1, 2, "S", 1);
            map.Add(2, 2, "S", 2);
            map.Add(2, 3, "S", 3);

            // Row validity gives each row its own blank. The blank in row 2 is renumbered to ID 2
            // and covers that row's two samples, (2, 2) and (2, 3).
            map.BlankValidity = BlankValidity.Row;

            Assert.Equal(1, map[1, 1].ID);
            Assert.Equal(2, map[2, 1].ID);
            var blank2 = (Blank)map[2, 1];
            Assert.Equal(2, blank2.BlankedWells.Count);
            Assert.True(blank2.BlankedWells.Contains(map[2, 3]));
            Assert.True(map.HasBlanks());
        }

        [Fact]
        public void WellIdentifierMap_DiluteGroupWithIncrement_UsesPowersOfTheFactor()
        {
            var map = new WellIdentifierMap(1, 3);
            for (int c = 1; c <= 3; c++)
                map.Add(1, c, "S", c);
            var grid = new Platemap(1, 3);
            grid.SelectAll(true);

            // Each following selected well gets the next higher power of the factor: 2^0 = 1, 2^1
            // = 2, 2^2 = 4.
            map.DiluteGroup(grid, 2, true, true, true);

            Assert.Equal(new[] { 1.0, 2.0, 4.0 }, new[] { map[1, 1].DilutionFactor, map[1, 2].DilutionFactor, map[1, 3].DilutionFactor });
            Assert.True(map.HasDilution());
        }

        [Fact]
        public void WellIdentifierMap_DiluteGroupWithIncrementWithoutPower_DividesTheFactorStepByStep()
        {
            var map = new WellIdentifierMap(3, 1);
            for (int r = 1; r <= 3; r++)
                map.Add(r, 1, "S", r);
            var grid = new Platemap(3, 1);
            grid.SelectAll(true);

            // Without powers the factor is divided by the well's position in the group: 2 / 1 = 2,
            // 2 / 2 = 1, 2 / 3 ≈ 0.667. The expected 2.0 / 3 is computed the same way, so exact
            // equality holds.
            map.DiluteGroup(grid, 2, false, true, false);

            Assert.Equal(new[] { 2.0, 1.0, 2.0 / 3 }, new[] { map[1, 1].DilutionFactor, map[2, 1].DilutionFactor, map[3, 1].DilutionFactor });
        }

        [Fact]
        public void WellIdentifier_Parse_SplitsAcronymAndNumber_AndBlankIdDefaultsToOne()
        {
            // The leading letters become the identifier type and the trailing digits the ID, and
            // the type S maps to the Sample category.
            WellIdentifier s = WellIdentifier.Parse("S12");
            Assert.Equal("S", s.IdentifierType);
            Assert.Equal(12, s.ID);
            Assert.Equal(IdentifierCategories.Sample, s.Category);

            // A blank asked for ID 0 is given ID 1, while a plain WellIdentifier with ID 0 throws
            // ArgumentException.
            WellIdentifier b = WellIdentifier.CreateWellIdentifier("B", 0);
            Assert.IsType<Blank>(b);
            Assert.Equal(1, b.ID);
            Assert.Throws<ArgumentException>(() => new WellIdentifier("S", 0));
        }

        #endregion

        #region Application settings

        [Fact]
        public void ApplicationSettings_TemplateWithoutSample_GetsTheSampleControlOnce()
        {
            // A unique template name keeps this file from meeting one left by another run.
            string name = "NoSample" + Guid.NewGuid().ToString("N");
            var template = new ApplicationSettingsDataSet();
            // The template holds only a blank control, so any sample control in the result must
            // have been added on loading.
            template.Controls.AddControlsRow("Blank", "B", "White", (int)IdentifierCategories.Blank, "B", 0, false, false, false, string.Empty);
            template.WriteXml(Nordanix.ResourceReader.DirectoryLookup.GetTemplateDir + name + ".XML");

            var settings = new ApplicationSettings(name);

            // The loaded settings list B followed by S, with exactly one S.
            Assert.Equal(new[] { "B", "S" }, Array.ConvertAll(settings.WellIdentifiers, w => w.Acronym));
        }

        #endregion

        #region Sequence groups

        /// <summary>
        /// Lets a fact announce list changes by hand, since a plain List raises no events.
        /// </summary>
        private class Notifier : INotifiesOnChanges<string>
        {
            public event SequenceChangedEventHandler<string> Changed;

            public void Raise(SequenceChangedEventArgs<string> args)
            {
                // Raises the change as if the list had reported it; each fact first changes the
                // list itself and then calls this.
                Changed(args);
            }
        }

        [Fact]
        public void GroupsInSequence_SplitAndMerge()
        {
            var groups = new GroupsInSequence<string>(new List<string> { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j" });

            // Splitting 10 items at indexes 3 and 4 gives groups 0..2, 3..6 and 7..9.
            groups.SplitAt(3, 4);

            Assert.Equal(3, groups.Count);
            Assert.Equal(new[] { 0, 3, 7 }, new[] { groups[0].StartIndex, groups[1].StartIndex, groups[2].StartIndex });
            Assert.Equal(6, groups[1].EndIndex);
            // Index 5 lies in 3..6, which is group 1.
            Assert.Equal(1, groups.GetGroupForMethodIndex(5));

            // Merging group 2 into group 1 leaves 0..2 and 3..9, and the merged group is named
            // Group1.
            groups.Merge(2, 1);

            Assert.Equal(2, groups.Count);
            Assert.Equal(3, groups[1].StartIndex);
            Assert.Equal(9, groups[1].EndIndex);
            Assert.Equal("Group1", groups[1].Name);
        }

        [Fact]
        public void GroupsInSequence_FollowsItemsAddedAndDeleted()
        {
            var list = new List<string> { "a", "b", "c", "d" };
            var notifier = new Notifier();
            var groups = new GroupsInSequence<string>(list, notifier);
            // Splitting four items at 2 gives groups 0..1 and 2..3.
            groups.SplitAt(2);

            list.Insert(1, "x");
            // An item inserted at index 1 falls in group 0, which grows to 0..2 and pushes group 1
            // to 3..4.
            notifier.Raise(new SequenceChangedEventArgs<string>("x", 1, SequenceChangedReason.ItemAdded));

            Assert.Equal(2, groups[0].EndIndex);
            Assert.Equal(3, groups[1].StartIndex);
            Assert.Equal(4, groups[1].EndIndex);

            // The list shrinks first, then one ItemDeleted event is raised per removed item. Each
            // event names index 0, because after every deletion the next removed item sits at the
            // front.
            list.RemoveAt(0);
            list.RemoveAt(0);
            list.RemoveAt(0);
            notifier.Raise(new SequenceChangedEventArgs<string>("a", 0, SequenceChangedReason.ItemDeleted));
            notifier.Raise(new SequenceChangedEventArgs<string>("x", 0, SequenceChangedReason.ItemDeleted));
            notifier.Raise(new SequenceChangedEventArgs<string>("b", 0, SequenceChangedReason.ItemDeleted));

            // The first group lost its last item and is gone; the other moved down to 0..1.
            Assert.Equal(1, groups.Count);
            Assert.Equal(0, groups[0].StartIndex);
            Assert.Equal(1, groups[0].EndIndex);
        }

        [Fact]
        public void GroupsInSequence_IllegalIndexes_Throw()
        {
            var groups = new GroupsInSequence<int>(new List<int> { 1, 2, 3 });

            // Index 3 equals the list's length, so there is nothing to split there.
            Assert.Throws<ArgumentException>(() => groups.SplitAt(3));
            // A fresh sequence has only group 0, so there is no group 1 to merge.
            Assert.Throws<ArgumentException>(() => groups.Merge(0, 1));
            // Grow refuses a negative amount.
            Assert.Throws<ArgumentException>(() => new GroupInSequence(0, 1).Grow(-1));
        }

        #endregion

        #region Method parameters

        [Fact]
        public void MethodParameter_Value_ConvertsToItsTypeAndRejectsOutOfRange()
        {
            // Counts how often the change callback runs.
            int changes = 0;
            var p = new MethodParameter("Reads", "Number of reads", 5, 1, 10, 1, () => changes++);

            // The string "7" is converted to the parameter's integer type; Value then reads back
            // the int 7, and the callback has run once.
            p.Value = "7";

            Assert.Equal(7, p.Value);
            Assert.Equal(1, changes);
            // A value above the range and a string that cannot be converted each throw, and
            // afterwards the stored value is still 7.
            Assert.Throws<ArgumentOutOfRangeException>(() => p.Value = 11);
            Assert.Throws<InvalidCastException>(() => p.Value = "many");
            Assert.Equal(7, p.Value);
            Assert.False(p.IsValueLegal(0));

            // Raising the range to 8..10 leaves 7 out of range, so the value is pulled up to the
            // new minimum, 8.
            p.RefreshRange(8, 10);

            Assert.Equal(8, p.Value);
        }

        [Fact]
        public void MethodParameter_LegalValues_AcceptOnlyListedEntries()
        {
            // A parameter built with a list of legal values accepts only entries from that list.
            var p = new MethodParameter("Filter", "Filter", "405", new object[] { "405", "450" });

            p.Value = "450";

            Assert.Equal("450", p.Value);
            // "490" is not in the list, so it is rejected even though it has the same form as the
            // legal entries.
            Assert.Throws<ArgumentOutOfRangeException>(() => p.Value = "490");
        }

        #endregion
    }
}

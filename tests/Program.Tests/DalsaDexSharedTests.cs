/*
 * Checks the shared DalsaDex helpers and models only through what they return or change: how
 * addresses are split and rebuilt with defaults, how numbers, CSV rows and timestamps are
 * formatted, how rectangles, zones and source images are clipped and drawn into byte buffers, and
 * how template changes and labware validation act on model objects. Each test builds its own
 * inputs inline. The labware tests share two private helpers: one builds a 96-well plate with a
 * chosen cavity pitch, and the other runs DataAnnotations validation with a context that carries
 * the culture and the labware type. The formatting test switches the current culture and restores
 * it in a finally block, so later tests still see the original culture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using DalsaDex.Common.Messages.Errors;
using DalsaDex.Shared.Helpers;
using DalsaDex.Shared.Models;
using DalsaDex.Shared.Models.Analysis;
using DalsaDex.Shared.Models.Experiment;
using DalsaDex.Shared.Models.ExperimentTemplate;
using DalsaDex.Shared.Models.Image;
using DalsaDex.Shared.Models.Labware;
using DalsaDex.Shared.Models.Library;
using DalsaDex.Shared.Models.Storage;
using Xunit;
using SharedRectangle = DalsaDex.Shared.Models.Rectangle;

namespace Program.Tests
{
    public class DalsaDexSharedTests
    {
        [Fact]
        public void AddressHelper_ParsesDeviceAddressAndFillsDefaults()
        {
            // The surrounding spaces are trimmed, so neither the parts nor the rebuilt address
            // contain them. Port 8080 is reported as not the default.
            var full = new AddressHelper(" https://dev1:8080/api ", AddressType.Device);
            Assert.Equal(new[] { "https", "dev1", "8080", "api" }, new[] { full.Scheme, full.Host, full.Port, full.Path });
            Assert.False(full.IsDefaultPort);
            Assert.Equal("https://dev1:8080/api", full.CreateFullAddress());

            // Only a host is given, so the scheme, port and path are filled from
            // DefaultAddressPart and the port counts as the default.
            var bare = new AddressHelper("dev2", AddressType.Device);
            Assert.True(bare.IsDefaultPort);
            Assert.Equal("dev2", bare.HostName);
            Assert.Equal($"{DefaultAddressPart.DeviceScheme}://dev2:{DefaultAddressPart.DevicePort}/{DefaultAddressPart.DevicePath}", bare.CreateFullAddress());
        }

        [Fact]
        public void AddressHelper_ParsesServiceAddressWithAndWithoutUser()
        {
            // For a service address the part before "@" becomes User. The rebuilt address drops
            // the trailing slash.
            var full = new AddressHelper("akka.tcp://Analysis@srv:2600/", AddressType.AnalysisService);
            Assert.Equal(new[] { "akka.tcp", "Analysis", "srv", "2600" }, new[] { full.Scheme, full.User, full.Host, full.Port });
            Assert.Equal("akka.tcp://Analysis@srv:2600", full.CreateFullAddress());

            // Without "@" the rest is the host, even with a port in it.
            var noUser = new AddressHelper("srv:2600", AddressType.StorageService);
            Assert.Equal("srv:2600", noUser.Host);
            // The user falls back to the storage service's default actor system name, and the port
            // counts as the default because none was split off.
            Assert.Equal(DefaultAddressPart.StorageServiceActorSystemName, noUser.User);
            Assert.True(noUser.IsDefaultPort);

            // An AddressType outside the known values makes the constructor throw. Assert.Throws
            // matches the exact type Exception, not a subclass.
            Assert.Throws<Exception>(() => new AddressHelper("x", (AddressType)9));
        }

        [Fact]
        public void StorageFoldersResult_StatusAndPortFollowValidityAndAddress()
        {
            // An invalid result reports status off, keeps the raw address as its host, and has an
            // empty port and no folders.
            var invalid = new StorageFoldersResult("loc", "store1", false);
            Assert.Equal(ServiceStatusEnum.off, invalid.Status);
            Assert.Equal("store1", invalid.Host);
            Assert.Equal(string.Empty, invalid.Port);
            Assert.Empty(invalid.Folders);

            // A valid location parses its address like a service address, which gives host store2
            // and port 9000.
            var valid = new StorageLocationData("loc", "akka.tcp://S@store2:9000", true);
            Assert.Equal(ServiceStatusEnum.on, valid.Status);
            Assert.Equal("store2", valid.Host);
            Assert.Equal("9000", valid.Port);
        }

        [Fact]
        public void FormatNumberHelper_FormatsAndComparesNumbers()
        {
            // The label formatting follows the current culture. Invariant culture fixes the
            // decimal separator to ".", and the finally block restores the culture even if an
            // assert fails.
            var saved = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // A numeric string is rounded to two decimals (123.456789 gives "123.46"), and a
                // non-numeric string passes through unchanged.
                Assert.Equal("123.46", FormatNumberHelper.GetLabelString("123.456789"));
                Assert.Equal("abc", FormatNumberHelper.GetLabelString("abc"));
                Assert.Equal(123.46f, FormatNumberHelper.GetLabelFloat(123.456789));
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }

            // With the flag set, 8 maps to 3 and 0 maps to float.MinValue. Without the flag, a
            // negative value comes back unchanged.
            Assert.Equal(3f, FormatNumberHelper.ReorgValue(8f, true));
            Assert.Equal(float.MinValue, FormatNumberHelper.ReorgValue(0f, true));
            Assert.Equal(-5f, FormatNumberHelper.ReorgValue(-5f));
            // A difference of about 0.0001 at 1000 counts as equal, but 0.01 at 1 does not.
            Assert.True(FormatNumberHelper.FloatEq(1000f, 1000.0001f));
            Assert.False(FormatNumberHelper.FloatEq(1f, 1.01f));
        }

        [Fact]
        public void ExportCSVDataHelper_QuotesCellsAndDoublesInnerQuotes()
        {
            // Every cell is quoted and any inner quote is doubled, so a comma inside a cell stays
            // in that cell. The row ends with Environment.NewLine.
            Assert.Equal("\"a\"\"b\",\"c,d\"" + Environment.NewLine,
                ExportCSVDataHelper.GetCsvFormatRow(new[] { "a\"b", "c,d" }));
            Assert.Equal("attachment; filename=x.csv", ExportCSVDataHelper.GetHeaders("x.csv")["Content-Disposition"]);
        }

        [Fact]
        public void DateTimeHelper_TruncatesToWholeSeconds()
        {
            // 1970-01-02 00:00:01.900 UTC is 86400 + 1 seconds after the epoch. The 900 ms are
            // dropped rather than rounded up to 86402.
            Assert.Equal(86401L, new DateTime(1970, 1, 2, 0, 0, 1, 900, DateTimeKind.Utc).ToUnixTimestamp());
        }

        [Fact]
        public void RectangleAndZone_Intersect()
        {
            // The spans [0,10) and [5,15) overlap in [5,10) on both axes, which gives origin 5,5
            // and size 5 by 5.
            var r = SharedRectangle.Intersect(new SharedRectangle(0, 0, 10, 10), new SharedRectangle(5, 5, 10, 10));
            Assert.Equal(new[] { 5, 5, 5, 5 }, new[] { r.X, r.Y, r.SizeX, r.SizeY });
            // Rectangles that only touch give a zero-width rectangle at x 10, not Empty. Fully
            // disjoint ones return the shared Empty instance, which is why Assert.Same is used.
            var touching = SharedRectangle.Intersect(new SharedRectangle(0, 0, 10, 10), new SharedRectangle(10, 0, 5, 5));
            Assert.Equal(new[] { 10, 0, 0, 5 }, new[] { touching.X, touching.Y, touching.SizeX, touching.SizeY });
            Assert.Same(SharedRectangle.Empty, SharedRectangle.Intersect(new SharedRectangle(0, 0, 1, 1), new SharedRectangle(5, 5, 1, 1)));

            // The result has Exclude set, like the zone Intersect is called on and unlike the
            // argument. A zone that does not overlap gives null.
            var zone = new Zone { Left = 0, Top = 0, Width = 10, Height = 10, Exclude = true };
            var z = zone.Intersect(new Zone { Left = 5, Top = 5, Width = 10, Height = 10 });
            Assert.Equal(new[] { 5f, 5f, 5f, 5f }, new[] { z.Left, z.Top, z.Width, z.Height });
            Assert.True(z.Exclude);
            Assert.Null(zone.Intersect(new Zone { Left = 20, Top = 20, Width = 1, Height = 1 }));
        }

        [Fact]
        public void SourceImageMatrix_DrawCopiesAtFullScaleAndSkipsAtHalfScale()
        {
            // The 16 bytes are laid out row by row, so the value at row r and column c is 4r + c.
            var image = new SourceImageFull { CoordX = 0, CoordY = 0, SizeX = 4, SizeY = 4, Data = Enumerable.Range(0, 16).Select(i => (byte)i).ToArray() };
            var matrix = new SourceImageMatrix(image);

            var dest = new byte[4];
            int x = 1, y = 1;
            // The ref x and y pick where in the image reading starts. At scale 1 the 2 by 2 block
            // from row 1, column 1 gives 5, 6, 9, 10, and y moves on by the two rows drawn, from 1
            // to 3.
            matrix.Draw(dest, new SharedRectangle(0, 0, 2, 2), 2, ref x, ref y, 1m, 8);
            Assert.Equal(new byte[] { 5, 6, 9, 10 }, dest);
            Assert.Equal(3, y);

            dest = new byte[4];
            x = 0; y = 0;
            // At scale 0.5 every other column and row is skipped: rows 0 and 2, columns 0 and 2
            // give 0, 2, 8, 10.
            matrix.Draw(dest, new SharedRectangle(0, 0, 2, 2), 2, ref x, ref y, 0.5m, 8);
            Assert.Equal(new byte[] { 0, 2, 8, 10 }, dest);
        }

        [Fact]
        public void SourceImageMatrix_DrawFillsEveryRowOfARectangleBelowTheTop()
        {
            // The 6-byte destination holds three rows of two bytes. Because the rectangle starts
            // at y 1, row 0 stays zero and the two image rows fill rows 1 and 2.
            var image = new SourceImageFull { CoordX = 0, CoordY = 0, SizeX = 2, SizeY = 2, Data = new byte[] { 1, 2, 3, 4 } };
            var dest = new byte[6];
            int x = 0, y = 0;
            new SourceImageMatrix(image).Draw(dest, new SharedRectangle(0, 1, 2, 2), 2, ref x, ref y, 1m, 8);
            Assert.Equal(new byte[] { 0, 0, 1, 2, 3, 4 }, dest);
        }

        [Fact]
        public void SourceImageRunList_DrawsRunsAsBitsAndAlignsToTiles()
        {
            // As the expected bytes show, each tuple reads as start column, row, run length.
            var runs = new SourceImageRunList
            {
                Meta = new SourceImageBase { CoordX = 0, CoordY = 0, SizeX = 16, SizeY = 2 },
                Data = new List<Tuple<int, int, int>>
                {
                    Tuple.Create(2, 0, 4),  // inside one byte
                    Tuple.Create(4, 1, 12), // partial first byte, then a whole byte
                    Tuple.Create(0, 5, 3)   // below the rectangle, skipped
                }
            };
            var dest = new byte[4];
            int x = 0, y = 0;
            // At one bit a pixel, a 16-pixel row takes two bytes with the leftmost pixel in the
            // high bit. Row 0 sets bits 2 to 5, giving 0x3C. Row 1 sets bits 4 to 15, giving 0x0F
            // then 0xFF. x ends at the width of 16.
            runs.Draw(dest, new SharedRectangle(0, 0, 16, 2), 16, ref x, ref y, 1m, 1);
            Assert.Equal(new byte[] { 0x3C, 0x00, 0x0F, 0xFF }, dest);
            Assert.Equal(16, x);

            var tiled = new SourceImageRunList
            {
                Meta = new SourceImageBase { CoordX = 1030, CoordY = 0, SizeX = 500, SizeY = 10 },
                Data = new List<Tuple<int, int, int>> { Tuple.Create(1, 2, 3) }
            };
            // CoordX 1030 snaps down to 1024, the nearest multiple of 256, and each run's start
            // shifts by the 6 pixels gained (1 becomes 7). Width 500 becomes 512 and height 10
            // becomes 256, both whole multiples of the tile size.
            tiled.PrepareForPyramid(256, 256);
            Assert.Equal(new[] { 1024, 512, 256 }, new[] { tiled.Meta.CoordX, tiled.Meta.SizeX, tiled.Meta.SizeY });
            Assert.Equal(Tuple.Create(7, 2, 3), tiled.Data[0]);
        }

        [Fact]
        public void AnalysisTemplateHelper_AppliesValueSelectionAndTargetChanges()
        {
            // Each change is matched by Id: "a" is a top-level item, "b" an item inside a target,
            // and "c" the Min of a target object's shape. The unknown "zz" is ignored.
            var topItem = new UiItem { Id = "a", Value = 1 };
            var targetItem = new UiItem { Id = "b", Value = 1 };
            var shapeMin = new UiItem { Id = "c", Value = 1 };
            var cell = new CellMeasurement { Id = "m", Selected = false };
            var target = new UiTargetItem
            {
                Id = "t",
                Items = new List<UiItem> { targetItem },
                Objects = new List<UiObjectItem> { new UiObjectItem { Items = new List<UiItem>(), Shape = new ClickToFindItem { Min = shapeMin } } }
            };
            var model = new AnalysisTemplateRep
            {
                Items = new List<UiItem> { topItem },
                Targets = new List<UiTargetItem> { target },
                CellMeasurements = new List<CellMeasurement> { cell }
            };

            // The changes land in the pending ValueCurrent, SelectedCurrent and ChannelCurrent
            // fields, while Value and Selected keep their saved values.
            model.ApplyAnalysisTemplateChanges(new AnalysisTemplateChanges
            {
                CellSegmentation = true,
                ChangedValues = new[] { new IdValuePairDouble("a", 2), new IdValuePairDouble("b", 3), new IdValuePairDouble("c", 4), new IdValuePairDouble("zz", 9) },
                ChangedSelections = new[] { new IdValuePairBool("m", true) },
                Targets = new[] { new IdValuePairString("t", "DAPI") }
            });

            Assert.Equal(new double?[] { 2, 3, 4 }, new[] { topItem.ValueCurrent, targetItem.ValueCurrent, shapeMin.ValueCurrent });
            Assert.True(cell.SelectedCurrent);
            Assert.Equal("DAPI", target.ChannelCurrent);
            Assert.True(model.CellSegmentation);

            // Committing moves pending values into the saved ones and clears them.
            model.SaveAndResetCurrentValues();
            Assert.Equal(2, topItem.Value);
            Assert.Null(topItem.ValueCurrent);
            Assert.True(cell.Selected);

            // Without value changes the cell segmentation is left alone.
            model.ApplyAnalysisTemplateChanges(new AnalysisTemplateChanges { CellSegmentation = false });
            Assert.True(model.CellSegmentation);
        }

        [Fact]
        public void LabwareModel_ValidPlatePassesEveryConstraint()
        {
            // At a 9 mm pitch the last column ends at 14.38 + 11 × 9 + 3.2 = 116.58 mm and the
            // last row at 11.24 + 7 × 9 + 3.2 = 77.44 mm, both inside the plate. The clearance is
            // 14.35 − 10.9 − 1 = 2.45.
            var model = _Plate96(9m);
            var results = new List<ValidationResult>();

            Assert.True(_Validate(model, results));
            Assert.Equal(2.45m, model.PlateClearance);
        }

        [Fact]
        public void LabwareModel_GridLongerOrWiderThanThePlateIsRefused()
        {
            var results = new List<ValidationResult>();

            // Twelve columns 11 mm apart end at 14.38 + 121 + 3.2 = 138.58 mm, past the 127.76 mm
            // plate; eight rows end at 11.24 + 77 + 3.2 = 91.44 mm, past its 85.48 mm width.
            Assert.False(_Validate(_Plate96(11m), results));
            // One result is reported for the length and one for the width.
            Assert.Equal(2, results.Count);
        }

        private static LabwareModel _Plate96(decimal cavityDistance)
        {
            // The fourth argument matches the key under which _Validate puts the labware type in
            // the context items.
            return new LabwareModel("id", "plate", false, "t96")
            {
                MaterialId = "ps",
                Length = 127.76m,
                Width = 85.48m,
                Height = 14.35m,
                CavityFirstLength = 14.38m,
                CavityFirstWidth = 11.24m,
                CavityDistanceLength = cavityDistance,
                CavityDistanceWidth = cavityDistance,
                CavitySizeWidth = 6.4m,
                CavityBottomThickness = 1m,
                CavityDepth = 10.9m
            };
        }

        private static bool _Validate(LabwareModel model, List<ValidationResult> results)
        {
            // The 12 by 8 sections give the column and row counts that the grid-fit checks use.
            var type = new LabwareType("t96", "96 wells", LabwareCategory.Plate) { SectionX = 12, SectionY = 8 };
            // The validation context items carry the culture under "userCulture" and the type
            // under its id. The final true also validates every property, not only the required
            // ones.
            var items = new Dictionary<object, object> { { "userCulture", CultureInfo.InvariantCulture }, { "t96", type } };
            return Validator.TryValidateObject(model, new ValidationContext(model, null, items), results, true);
        }

        [Fact]
        public void AcquisitionRep_FromExperimentWithoutPixelSizes_TakesTheDefaults()
        {
            var experiment = new AcquisitionExp { Objective = 10m, SensorSizeXPixels = 2048, SensorSizeYPixels = 2048, TubeLensMagnification = 1m };

            // With no pixel sizes in the experiment, the pixel size and the default objective's
            // pixel size both fall to 3.1. The objective's magnification comes from the
            // experiment, and SensorSizeXMm stays 0 even though the sensor is 2048 pixels wide.
            var acquisition = new AcquisitionRep(experiment, new LabwareData { Type = LabwareCategory.Plate }, null);

            Assert.Equal(3.1m, acquisition.PixelSizeUm);
            Assert.Equal(3.1m, acquisition.ObjectiveDefault.PixelSizeUm);
            Assert.Equal(10m, acquisition.ObjectiveDefault.Magnification);
            Assert.Equal(0m, acquisition.SensorSizeXMm);
        }

        [Fact]
        public void ErrorHelper_AppendsToExistingErrorAndKeepsItsMessage()
        {
            // A second call appends to the existing Validation list instead of replacing it, and
            // the Message that was already set is left alone.
            var error = new ErrorInfo { Message = "kept" };
            ErrorHelper.AddValidationResult(error, new List<DalsadexValidationResult> { new DalsadexValidationResult("one") }, CultureInfo.InvariantCulture);
            ErrorHelper.AddValidationResult(error, new List<DalsadexValidationResult> { new DalsadexValidationResult("two") }, CultureInfo.InvariantCulture);
            Assert.Equal("kept", error.Message);
            Assert.Equal(2, error.Validation.Count());
        }

        [Fact]
        public void CellDataAndStainModels_KeepTheirValueRules()
        {
            // Adding key 1 twice keeps one entry, which holds the later value 2. ToArray lists the
            // keys 1 and 3 as bytes, in the order they were added.
            var zone = new AnalysisCellDataZone();
            zone.AddFloatValue(1, 1f);
            zone.AddFloatValue(1, 2f);
            zone.AddFloatValue(3, 5f);
            Assert.Equal(new byte[] { 1, 3 }, zone.ToArray());
            Assert.Equal(2f, zone[1]);

            // The size constructor makes two zeroed values, and SetFloatValue writes by index.
            var copy = new AnalysisCellDataZone(2);
            copy.SetFloatValue(1, 7f);
            Assert.Equal(new[] { 0f, 7f }, copy.Values);

            var stain = new StainRepositoryModel { Filter = "FITC" };
            // An empty display string falls back to the Filter value. A non-empty one replaces it.
            stain.SetFilterDisplay("");
            Assert.Equal("FITC", stain.GetFilterDisplay());
            stain.SetFilterDisplay("Green");
            Assert.Equal("Green", stain.GetFilterDisplay());

            var record = new MonitoringRecord { JobId = "j", ProcessedFilesCount = 3 }.Clone();
            Assert.Equal("j", record.JobId);
            Assert.Equal(3, record.ProcessedFilesCount);
        }
    }
}

/*
 * Tests lookup-table loading from text files, the built-in table loader, image checksums and value
 * normalization. Each test gets its own temporary folder, made in the constructor and deleted in
 * Dispose. WriteLut writes a table file into that folder. Loaded finds a table by file path among
 * those the factory holds and returns null when loading skipped the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using GALRARIX.ImageUtility;
using GALRARIX.ImageUtility.BitmapSources;
using GALRARIX.ImageUtility.LookupTables;
using Xunit;

namespace Program.Tests
{
    public class ImageUtilityTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets a fresh, uniquely named
        /// folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ImageUtilityTests_" + Guid.NewGuid().ToString("N"));

        public ImageUtilityTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string WriteLut(string name, string header, int rows, Func<int, string> row)
        {
            var path = Path.Combine(_folder, name);
            var text = new StringBuilder();
            if (header != null) text.AppendLine(header);
            for (var i = 0; i < rows; i++) text.AppendLine(row(i));
            File.WriteAllText(path, text.ToString());
            return path;
        }

        private static ILookupTable Loaded(string path)
        {
            // Generate is called anew here, yet it finds tables loaded through an earlier call, so
            // the loaded tables are shared between calls.
            return LookupTablesFactory.Generate().GetLookupTables().FirstOrDefault(lut => lut.FileLocation == path);
        }

        [Fact]
        public void LutFileOfRgbRowsLoadsUnderItsFileName()
        {
            var path = WriteLut("Ramp.txt", "Red\tGreen\tBlue", 256, i => $"{i}\t{255 - i}\t7");

            LookupTablesFactory.Generate().LoadFile(path, "\t");

            var lut = Loaded(path);
            // The table takes its file name without the extension, and row 10 holds (10, 245, 7)
            // from the generator i, 255 - i, 7.
            Assert.Equal("Ramp", lut.Name);
            Assert.Equal(256, lut.GetColorList().Count);
            var color = lut.GetColorList()[10];
            Assert.Equal(new byte[] { 10, 245, 7 }, new[] { color.Red, color.Green, color.Blue });
        }

        [Fact]
        public void LutFolderReadsIndexedRowsAndSkipsBadFiles()
        {
            WriteLut("Indexed.csv", null, 256, i => $"{i},1,2,{i}");
            var shortPath = WriteLut("Short.csv", null, 255, i => "1,2,3");
            var mixedPath = WriteLut("Mixed.csv", null, 256, i => i == 100 ? "1,2" : "1,2,3");

            LookupTablesFactory.Generate().LoadFolder(_folder, ".csv", ",", SearchOption.AllDirectories);

            // In these four-field rows the colour comes from the last three fields, so row 200,
            // written as 200,1,2,200, gives 1, 2, 200.
            var color = Loaded(Path.Combine(_folder, "Indexed.csv")).GetColorList()[200];
            Assert.Equal(new byte[] { 1, 2, 200 }, new[] { color.Red, color.Green, color.Blue });
            // A file with only 255 rows, or with one row of two fields, is not loaded at all,
            // while the other files in the folder still load.
            Assert.Null(Loaded(shortPath));
            Assert.Null(Loaded(mixedPath));
        }

        [Fact]
        public void LutFileSkipsAOneFieldTitleRowBeforeTheColourRows()
        {
            var path = WriteLut("Titled.txt", "My colours", 256, i => $"{i}\t0\t{255 - i}");

            LookupTablesFactory.Generate().LoadFile(path, "\t");

            var lut = Loaded(path);
            Assert.NotNull(lut);
            Assert.Equal(256, lut.GetColorList().Count);
        }

        [Fact]
        public void LoaderFindsBuiltInRainbowIgnoringCase()
        {
            var rainbow = LookupTableLoader.GetLookupTable("RAINBOW");

            Assert.Equal("Rainbow", rainbow.Name);
            Assert.Equal(256, rainbow.GetColorList().Count);
            Assert.Contains("Rainbow", LookupTableLoader.LutNames);
            Assert.Null(LookupTableLoader.GetLookupTable("NoSuchLut"));
        }

        [Fact]
        public void CheckSumIsBase64Sha1UnderTheMembraneKey()
        {
            var data = Encoding.ASCII.GetBytes("abc");

            // The list form holds a single entry under a fixed key, carrying the same Base64
            // string that GetCheckSum returns.
            Assert.Equal("qZk+NkcGgWq6PiVxeFDCbJzQ2J0=", data.GetCheckSum());
            var entry = CheckSumUtility.GetCheckSumList(data).Single();
            Assert.Equal("softMaxPro.Membrane.checkSum", entry.Key);
            Assert.Equal("qZk+NkcGgWq6PiVxeFDCbJzQ2J0=", entry.Value);
            // The target file does not exist yet, only its folder.
            Assert.True(CheckSumUtility.CanSaveImageToFolder(Path.Combine(_folder, "new.tif")));
        }

        [Fact]
        public void NormalizationStretchesAndClampsBelowMinimum()
        {
            // 1000 is halfway across the 0 to 2000 input range, so it maps to half of 65535, with
            // the fraction of 32767.5 dropped.
            Assert.Equal(32767, ImageConverterUtility.GetNormalizedValue(1000, 2000, 0, 65535, 0));
            Assert.Equal(65535, ImageConverterUtility.GetNormalizedValue(5, 2000, 10, 65535, 0));
        }
    }
}

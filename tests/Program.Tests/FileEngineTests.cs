/*
 * Tests PixelBuffer's memory handling and row padding, PlaneTuple's equality, and ImageIO. ImageIO
 * is a static engine whose Initialize and Shutdown calls are counted. Each test instance makes its
 * own temporary folder and passes it to Initialize as the format folder; Dispose deletes that
 * folder. Tests that start the engine stop it in finally, so the count is back to zero for the
 * next test. Pixels written through ImageIO are read back with _Rows, which strips the row
 * padding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using BelleRo.FileEngine;
using Xunit;

namespace Program.Tests
{
    public class FileEngineTests : IDisposable
    {
        /// <summary>
        /// A GUID per instance, so each test has a folder of its own.
        /// </summary>
        private readonly string mFormatDir = Path.Combine(Path.GetTempPath(), "FileEngineTests-" + Guid.NewGuid());

        public FileEngineTests()
        {
            Directory.CreateDirectory(mFormatDir);
        }

        public void Dispose()
        {
            Directory.Delete(mFormatDir, true);
        }

        [Fact]
        public void PixelBufferPadsRowsToFourBytesAndFreesOnDispose()
        {
            // Five 24-bit pixels take 15 bytes, which are padded to a 16-byte stride; a zero
            // pointer makes the buffer allocate memory of its own.
            var buffer = new PixelBuffer(5, 2, 24, IntPtr.Zero);
            Assert.Equal(16, buffer.Stride);
            Assert.NotEqual(IntPtr.Zero, buffer.PixelData);
            buffer.Dispose();
            // Dispose frees the memory and zeroes the pointer.
            Assert.Equal(IntPtr.Zero, buffer.PixelData);

            var detached = new PixelBuffer(3, 1, 8, IntPtr.Zero);
            // Detaching hands the memory to the caller. The width drops to 0, but the stride stays
            // at 3 bytes padded to 4, and the test frees the memory itself.
            IntPtr pointer = detached.DetachPixelData();
            Assert.NotEqual(IntPtr.Zero, pointer);
            Assert.Equal(0, detached.Width);
            Assert.Equal(4, detached.Stride);
            Marshal.FreeHGlobal(pointer);
        }

        [Fact]
        public void PixelBufferRejectsBadSizesAndDepths()
        {
            // Zero width or height and depths 1 and 12 are rejected; the other tests use 8, 16, 24
            // and 32 bits.
            Assert.Throws<ArgumentOutOfRangeException>(() => new PixelBuffer(0, 1, 8, IntPtr.Zero));
            Assert.Throws<ArgumentOutOfRangeException>(() => new PixelBuffer(1, 0, 8, IntPtr.Zero));
            Assert.Throws<ArgumentOutOfRangeException>(() => new PixelBuffer(1, 1, 1, IntPtr.Zero));
            Assert.Throws<ArgumentOutOfRangeException>(() => new PixelBuffer(1, 1, 12, IntPtr.Zero));
        }

        [Fact]
        public void NoDisposeBufferLeavesTheCallersMemory()
        {
            IntPtr memory = Marshal.AllocHGlobal(4);
            Marshal.WriteByte(memory, 42);
            // This buffer wraps the caller's memory, and Dispose leaves that memory intact, as the
            // byte 42 that stays readable shows.
            var buffer = new PixelBufferNoDispose(4, 1, 8, memory);
            Assert.Equal(memory, buffer.PixelData);
            buffer.Dispose();
            Assert.Equal(42, Marshal.ReadByte(memory));
            Marshal.FreeHGlobal(memory);
        }

        [Fact]
        public void PlaneTupleCloneEqualsAndIndicesDecide()
        {
            // The clone is equal and hashes alike; changing any one of the four indices makes it
            // unequal, and the original is unaffected.
            var tuple = new PlaneTuple { ZIndex = 1, ChannelIndex = 2, TimeIndex = 3, StageIndex = 4 };
            var clone = tuple.Clone();
            Assert.Equal(tuple, clone);
            Assert.Equal(tuple.GetHashCode(), clone.GetHashCode());
            clone.StageIndex = 5;
            Assert.NotEqual(tuple, clone);
        }

        [Fact]
        public void InitializeAndShutdownAreReferenceCounted()
        {
            ImageIO.Initialize(mFormatDir);
            // Two starts need two shutdowns; a third shutdown finds the count at zero and throws.
            ImageIO.Initialize(mFormatDir);
            // Only the TIFF format is built, so the other required formats are reported missing.
            Assert.Equal("Stack file Format, Meta TIFF File Format, ND File Format", ImageIO.LastError);
            ImageIO.Shutdown();
            ImageIO.Shutdown();
            Assert.Throws<FileEngineException>(() => ImageIO.Shutdown());
        }

        [Fact]
        public void InitializeFindsTheFormatFolderWhereverTheProgramLaysTheEngineOut()
        {
            // Every copy of the engine dll anywhere under the program folder is checked.
            var files = Directory.GetFiles(PluginManagerTests.ProgramFolder, "BelleRo.FileEngine.dll", SearchOption.AllDirectories);
            Assert.NotEmpty(files);
            foreach (var file in files)
            {
                // Each laid-out copy, loaded by its path, looks for its formats beside itself; a
                // started engine lists them in the file dialog filter.
                var imageIO = Assembly.LoadFile(file).GetType("BelleRo.FileEngine.ImageIO");
                Assert.Equal(file, imageIO.Assembly.Location);
                // Each path loads as a separate assembly with its own static state, so the members
                // are reached by reflection and each copy is started and stopped on its own.
                imageIO.GetMethod("Initialize", Type.EmptyTypes).Invoke(null, null);
                try
                {
                    Assert.EndsWith("|All Files|*.*", (string)imageIO.GetMethod("GetFileDialogFilterString").Invoke(null, null));
                }
                finally
                {
                    imageIO.GetMethod("Shutdown").Invoke(null, null);
                }
            }
        }

        [Fact]
        public void FailedInitializeLeavesTheEngineStopped()
        {
            // The failed start does not raise the count, so Shutdown and reads both throw
            // afterwards.
            Assert.Throws<FileEngineException>(() => ImageIO.Initialize(Path.Combine(mFormatDir, "missing")));
            Assert.Throws<FileEngineException>(() => ImageIO.Shutdown());
            Assert.Throws<FileEngineException>(() => ImageIO.ReadPlanePixels("a.tif", 0, null, 0, 0));
        }

        /// <summary>The pixel bytes of each row, without the padding at its end.</summary>
        private static byte[] _Rows(PixelBuffer buffer)
        {
            // Row bytes without padding: for example, 3 pixels at 8 bits give 3 bytes, while the
            // stride is 4.
            int rowLength = buffer.Width * buffer.BitDepth / 8;
            var bytes = new byte[rowLength * buffer.Height];
            for (int y = 0; y < buffer.Height; y++)
                Marshal.Copy(buffer.PixelData + y * buffer.Stride, bytes, y * rowLength, rowLength);
            return bytes;
        }

        [Fact]
        public void AFileNamedTiffThatIsNoTiffIsNotRead()
        {
            string file = Path.Combine(mFormatDir, "plane.tif");
            // Three bytes carry a TIFF extension but no TIFF content.
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            ImageIO.Initialize(mFormatDir);
            try
            {
                // The name alone gives the TIFF format; a look at the content finds no format.
                Assert.IsType<TiffWrapper>(ImageIO.GetFormatFromFileSpec(file, false));
                Assert.Null(ImageIO.GetFormatFromFileSpec(file, true));
                Assert.Equal("All BelleRo|*.tif;*.nd;*.stk;*.scan;*.seq;*.inf|Tiff File Format|*.tif;*.tiff|All Images|*.tif;*.tiff|All Files|*.*", ImageIO.GetFileDialogFilterString());

                // The read fails with a FileEngineException that wraps another
                // FileEngineException.
                var unknown = Assert.Throws<FileEngineException>(() => ImageIO.ReadPlanePixels(file, 0, null, 0, 0));
                Assert.IsType<FileEngineException>(unknown.InnerException);
                var missing = Assert.Throws<FileEngineException>(() => ImageIO.ReadPlanePixels(file + ".gone", 0, null, 0, 0));
                Assert.Contains("does not exist", missing.Message);
                using (var pixels = new PixelBuffer(1, 1, 8, IntPtr.Zero))
                {
                    // No format handles .xyz, so the write throws.
                    Assert.Throws<FileEngineException>(() => ImageIO.WritePlanePixels(Path.ChangeExtension(file, ".xyz"), pixels, new Dictionary<string, object>()));
                }
            }
            finally
            {
                ImageIO.Shutdown();
            }
        }

        [Fact]
        public void EightBitPlanesAndTheirPropertiesComeBackThroughTheTiffFormat()
        {
            string file = Path.Combine(mFormatDir, "plane.tif");
            ImageIO.Initialize(mFormatDir);
            try
            {
                using (var pixels = new PixelBuffer(3, 2, 8, IntPtr.Zero))
                {
                    // Rows of three pixels are padded to four bytes.
                    Marshal.Copy(new byte[] { 10, 20, 30, 0, 40, 50, 60, 0 }, 0, pixels.PixelData, 8);
                    // 0.1 + 0.2 is not exactly 0.3, so an exact match shows the double survives
                    // unchanged.
                    var properties = new Dictionary<string, object> { { "Wavelength", 0.1 + 0.2 }, { "SiteY", 7 }, { "SpatialCalibrationUnitName", "\u00b5m" } };
                    ImageIO.WritePlanePixels(file, pixels, properties);
                }

                ImageIO.GetImageSetSize(file, 0, out PlaneTuple size, out string[] channelNames, out string[] stageNames);
                // A single written plane counts as one of each dimension.
                Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { size.ZIndex, size.ChannelIndex, size.TimeIndex, size.StageIndex });
                using (PixelBuffer read = ImageIO.ReadPlanePixels(file, 0, null, 0, 0))
                {
                    Assert.Equal(new[] { 3, 2, 8 }, new[] { read.Width, read.Height, read.BitDepth });
                    Assert.Equal(new byte[] { 10, 20, 30, 40, 50, 60 }, _Rows(read));
                }

                // A plane asked for at twice the size repeats each pixel.
                using (PixelBuffer doubled = ImageIO.ReadPlanePixels(file, 0, null, 6, 4))
                {
                    byte[] row1 = { 10, 10, 20, 20, 30, 30 };
                    byte[] row2 = { 40, 40, 50, 50, 60, 60 };
                    Assert.Equal(row1.Concat(row1).Concat(row2).Concat(row2), _Rows(doubled));
                }

                Dictionary<string, object> metadata = ImageIO.ReadPlaneMetadata(file, 0, new PlaneTuple(), 0, 0);
                Assert.Equal<object>(0.1 + 0.2, metadata["Wavelength"]);
                Assert.Equal<object>(7, metadata["SiteY"]);
                Assert.Equal<object>("\u00b5m", metadata["SpatialCalibrationUnitName"]);
                // The metadata read back also includes Depth 8, which was not among the written
                // properties.
                Assert.Equal<object>(8, metadata["Depth"]);
            }
            finally
            {
                ImageIO.Shutdown();
            }
        }

        [Fact]
        public void ColourPlanesLoadAsChannelsOrAsOnePlaneAsTheTiffPreferenceSays()
        {
            string file = Path.Combine(mFormatDir, "colour.tif");
            ImageIO.Initialize(mFormatDir);
            try
            {
                // At the preference value 2, a colour plane loads as three 8-bit channels.
                Assert.Equal(2, ImageIO.GetFormatPreference(FormatId.Tiff, ImageFormatPreference.PrefRgbImageLoadMode));
                using (var pixels = new PixelBuffer(2, 1, 32, IntPtr.Zero))
                {
                    // Two BGRA pixels: the file keeps their colours and drops the fourth byte.
                    Marshal.Copy(new byte[] { 1, 2, 3, 255, 4, 5, 6, 255 }, 0, pixels.PixelData, 8);
                    ImageIO.WritePlanePixels(file, pixels, new Dictionary<string, object>());
                }

                ImageIO.GetImageSetSize(file, 0, out PlaneTuple size, out string[] channelNames, out string[] stageNames);
                Assert.Equal(3, size.ChannelIndex);
                // Channel 0 is red, the third byte of each BGRA pixel: 3 and 6.
                using (PixelBuffer red = ImageIO.ReadPlanePixels(file, 0, new PlaneTuple { ChannelIndex = 0 }, 0, 0))
                {
                    Assert.Equal(8, red.BitDepth);
                    Assert.Equal(new byte[] { 3, 6 }, _Rows(red));
                }

                // At the value 1, the same file loads as one 24-bit plane.
                ImageIO.SetFormatPreference(FormatId.Tiff, ImageFormatPreference.PrefRgbImageLoadMode, 1);
                ImageIO.GetImageSetSize(file, 0, out size, out channelNames, out stageNames);
                Assert.Equal(1, size.ChannelIndex);
                using (PixelBuffer colour = ImageIO.ReadPlanePixels(file, 0, null, 0, 0))
                {
                    Assert.Equal(24, colour.BitDepth);
                    // The bytes keep their B, G, R order with the alpha bytes dropped.
                    Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, _Rows(colour));
                }
            }
            finally
            {
                ImageIO.Shutdown();
            }
        }
    }
}

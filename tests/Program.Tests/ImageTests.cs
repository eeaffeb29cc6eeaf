/*
 * Tests the pixel buffer types and the helpers that copy, crop, interpolate, separate colours and
 * paint runs. It also covers colour maps, morphometry column names and reference-counted release.
 * Two helpers convert between a row-major list of 16-bit values and a Pixels16 image, so each test
 * can state an image as a flat array and compare results the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using Xunit;

namespace Program.Tests
{
    public class ImageTests
    {
        private static Pixels16 Image16(int width, params int[] values)
        {
            // Height is the value count divided by the width. Index i goes to column i % width and
            // row i / width: with width 3, the fourth value (i = 3) lands at column 0, row 1.
            var pixels = new Pixels16(width, values.Length / width);
            for (int i = 0; i < values.Length; i++)
            {
                pixels.SetPixelValue(i % width, i / width, (ushort)values[i]);
            }
            return pixels;
        }

        private static int[] Values(Pixels16 pixels)
        {
            var values = new int[pixels.Width * pixels.Height];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = pixels.GetPixelValue(i % pixels.Width, i / pixels.Width);
            }
            return values;
        }

        [Fact]
        public void Factory_MakesTheBufferOfEachBitDepthWithRowsPaddedToFourBytes()
        {
            var pixels24 = Pixels.Factory(5, 3, 24);
            var pixels16 = Pixels.Factory(3, 2, 16);

            Assert.IsType<Pixels24>(pixels24);
            Assert.IsType<Pixels8>(Pixels.Factory(1, 1, 8));
            Assert.IsType<Pixels32>(Pixels.Factory(1, 1, 32));
            Assert.IsType<Pixels48>(Pixels.Factory(1, 1, 48));
            // A 5-pixel row at 24 bits is 15 bytes, padded to 16, and three rows make 48. A
            // 3-pixel row at 16 bits is 6 bytes, padded to 8.
            Assert.Equal(16, pixels24.Stride);
            Assert.Equal(48, pixels24.BufferSize);
            Assert.Equal(8, pixels16.Stride);
            // Ids grow with creation order, so the later buffer has the larger id.
            Assert.True(pixels16.Id > pixels24.Id);
            Assert.Throws<ArgumentException>(() => Pixels.Factory(2, 2, 12));
            Assert.Throws<ArgumentOutOfRangeException>(() => Pixels.Factory(0, 2, 8));
        }

        [Fact]
        public void Pixels16_ReadsWhatWasWrittenAndRejectsCoordinatesOutside()
        {
            var pixels = Image16(3, 1, 2, 3, 4, 5, 65535);

            Assert.Equal(new[] { 1, 2, 3, 4, 5, 65535 }, Values(pixels));
            // Writing and reading outside the image fail with different exception types.
            Assert.Throws<ArgumentOutOfRangeException>(() => pixels.SetPixelValue(3, 0, 1));
            Assert.Throws<PixelsUtilitiesFailureException>(() => pixels.GetPixelValue(0, 2));
        }

        [Fact]
        public void CopyFromAndCrop_CopyThePixels()
        {
            var source = Image16(4, 0, 1, 2, 3, 10, 11, 12, 13, 20, 21, 22, 23);
            // The copy gets its own buffer: its values match, but its PixelData pointer differs.
            var copy = new Pixels16(source);

            // The expected 11, 12, 21 and 22 are the 2 by 2 block that starts at column 1, row 1.
            var cropped = (Pixels16)PixelUtilities.Crop(source, 1, 1, 2, 2);

            Assert.Equal(Values(source), Values(copy));
            Assert.NotEqual(source.PixelData, copy.PixelData);
            Assert.Equal(new[] { 11, 12, 21, 22 }, Values(cropped));
            // CopyFrom needs matching sizes, so a 2 by 2 target cannot take the 4 by 3 source.
            Assert.Throws<ArgumentOutOfRangeException>(() => new Pixels16(2, 2).CopyFrom(source));
            Assert.Throws<ArgumentOutOfRangeException>(() => PixelUtilities.Crop(source, 3, 0, 2, 1));
        }

        [Fact]
        public void GetInterpolatedPixelValue_WeighsTheFourNeighbouringPixels()
        {
            var pixels = Image16(2, 0, 100, 200, 300);

            // Coordinates address pixel centres. (0.5, 0.5) is the centre of the first pixel and
            // gives its value 0. (1.0, 1.0) sits between all four pixels, giving (0 + 100 + 200 +
            // 300) / 4 = 150.
            Assert.Equal(150, pixels.GetInterpolatedPixelValue(1.0, 1.0));
            Assert.Equal(0, pixels.GetInterpolatedPixelValue(0.5, 0.5));
            Assert.Throws<PixelsUtilitiesFailureException>(() => pixels.GetInterpolatedPixelValue(2.5, 0));
        }

        [Fact]
        public void ColorSeparateRgb_SplitsTheChannelsIntoThreeImages()
        {
            var color = new Pixels24(2, 1);
            var bytes = new byte[] { 1, 2, 3, 4, 5, 6 };   // blue, green, red per pixel
            Marshal.Copy(bytes, 0, color.PixelData, bytes.Length);
            var red = new Pixels16(2, 1);
            var green = new Pixels16(2, 1);
            var blue = new Pixels16(2, 1);

            // Red receives the third byte of each pixel, 3 and 6. All three outputs must match the
            // source size, or ArgumentException follows.
            PixelUtilities.ColorSeparateRgb(color, red, green, blue);

            Assert.Equal(new[] { 3, 6 }, Values(red));
            Assert.Equal(new[] { 2, 5 }, Values(green));
            Assert.Equal(new[] { 1, 4 }, Values(blue));
            Assert.Throws<ArgumentException>(() => PixelUtilities.ColorSeparateRgb(color, red, green, new Pixels16(1, 1)));
        }

        [Fact]
        public void ColorMap_RampsFromBlackToTheColour()
        {
            using (var map = ColorMap.CreateFromRgb(200, 100, 0))
            {
                Assert.Equal(256, map.Length);
                Assert.Equal(unchecked((int)0xFF000000), map[0]);
                // Entry i scales each component by i / 255, so at 51 the values 200 and 100 become
                // 40 and 20. Every entry is opaque, with 0xFF in the top byte.
                Assert.Equal(ColorMap.Rgb2Int32(40, 20, 0), map[51]);
                Assert.Equal(unchecked((int)0xFFC86400), map[255]);
            }
            // Components outside 0 to 255 are clamped: 300 becomes 255 and -5 becomes 0.
            Assert.Equal(unchecked((int)0xFFFF0000), ColorMap.Rgb2Int32(300, -5, 0));
        }

        [Fact]
        public void PaintRunListInPixels_PaintsTheRunsInsideTheImage()
        {
            var pixels = Image16(4, 0, 0, 0, 0, 0, 0, 0, 0);
            // The expected values match runs given as start column, row and length. The first
            // covers columns 1 and 2 of row 0; the second starts at column 3 of row 1 and is cut
            // at the image edge.
            var runs = new List<PixelRun> { new PixelRun(1, 0, 2), new PixelRun(3, 1, 5) };

            // 70000 does not fit in 16 bits, and the painted pixels hold 65535.
            RunListUtilities.PaintRunListInPixels(pixels, runs, 70000);

            Assert.Equal(new[] { 0, 65535, 65535, 0, 0, 0, 0, 65535 }, Values(pixels));
        }

        [Fact]
        public void CalculateRunListHeightAndPixelCount_SpansEveryRowBetweenTheRuns()
        {
            var runs = new List<PixelRun> { new PixelRun(4, 5, 3), new PixelRun(0, 2, 2), new PixelRun(1, 3, 1) };

            // Rows 2 to 5 make a height of 4, even though row 4 has no run, and the count is 3 + 2
            // + 1 = 6. The first run's End is its last column, 4 + 3 - 1 = 6.
            RunListUtilities.CalculateRunListHeightAndPixelCount(runs, out int height, out int pixelCount);

            Assert.Equal(4, height);
            Assert.Equal(6, pixelCount);
            Assert.Equal(6, runs[0].End);
            Assert.Throws<ArgumentOutOfRangeException>(() => new PixelRun(-1, 0, 1));
        }

        [Fact]
        public void MorphometryCalculations_NamesItsMeasurementColumnsInOrder()
        {
            var names = MorphometryCalculations.ColumnNames;

            Assert.Equal(28, names.Count);
            Assert.Equal(MorphometryCalculations.ObjectIdColumnName, names[0]);
            Assert.Equal(new[] { "ObjectID", "TotalArea", "HoleArea", "ObjectArea" }, names.Take(4));
            Assert.Equal("LineLength", names.Last());
        }

        [Fact]
        public void AutoDisposable_FreesThePixelsWhenTheLastHoldIsReleased()
        {
            var pixels = new Pixels16(2, 2);
            // A new buffer already holds one reference, so after this extra hold two Release calls
            // are needed before the memory is freed and PixelData is zeroed.
            pixels.Hold();

            pixels.Release();
            Assert.False(pixels.IsReleased);
            Assert.NotEqual(IntPtr.Zero, pixels.PixelData);

            pixels.Release();
            Assert.True(pixels.IsReleased);
            Assert.Equal(IntPtr.Zero, pixels.PixelData);
        }
    }
}

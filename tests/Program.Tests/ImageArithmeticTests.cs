/*
 * Tests for the pixel arithmetic, conversion, histogram, threshold and colour routines, run on
 * small images whose expected output can be checked by hand. Two helpers do all the raw memory
 * access: Image builds a Pixels buffer from a row-major list of values, and Values reads any
 * buffer back into such a list. Both step rows by the stride, so the row padding never shows up in
 * a comparison. Each test builds its inputs, calls one routine and compares the values it reads
 * back, or checks which exception is thrown for an argument the routine rejects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core.DisplayOperations;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using Xunit;

namespace Program.Tests
{
    public class ImageArithmeticTests
    {
        /// <summary>
        /// Builds an image of the given depth and width, with as many rows as the values fill, and
        /// writes the values in row-major order. Values that do not fill a last row are dropped by
        /// the integer division: 7 values at width 3 give 2 rows.
        /// </summary>
        private static Pixels Image(int bitDepth, int width, params int[] values)
        {
            var pixels = Pixels.Factory(width, values.Length / width, bitDepth);
            for (int i = 0; i < values.Length; i++)
            {
                // A pixel's address is the row times the stride plus the column times the byte
                // depth, so padding at the end of each row is skipped rather than written.
                var at = pixels.PixelData + (i / width) * pixels.Stride + (i % width) * pixels.ByteDepth;
                if (bitDepth == 8)
                {
                    Marshal.WriteByte(at, (byte)values[i]);
                }
                else
                {
                    // 16-bit values above 32767, such as 40000, do not fit a short, so their bit
                    // pattern is kept through ushort with an unchecked cast.
                    Marshal.WriteInt16(at, unchecked((short)(ushort)values[i]));
                }
            }
            return pixels;
        }

        private static int[] Values(IPixels pixels)
        {
            var values = new int[pixels.Width * pixels.Height];
            for (int i = 0; i < values.Length; i++)
            {
                var at = pixels.PixelData + (i / pixels.Width) * pixels.Stride + (i % pixels.Width) * pixels.ByteDepth;
                // The ushort cast undoes the sign of ReadInt16, so 16-bit values read back as
                // 0..65535.
                values[i] = pixels.BitDepth == 8 ? Marshal.ReadByte(at) : (ushort)Marshal.ReadInt16(at);
            }
            return values;
        }

        [Fact]
        public void PerformArithmeticOperation_AddsTwoImagesAndAConstantIntoA16BitResult()
        {
            var a = Image(8, 3, 10, 20, 250, 0, 1, 2);
            var b = Image(16, 3, 1000, 2000, 3000, 4, 5, 6);
            var result = new Pixels16(3, 2);

            // The expected values are A + B + 5 per pixel: 10 + 1000 + 5 = 1015 and 250 + 3000 + 5
            // = 3255, with the 8-bit and 16-bit inputs mixed into a 16-bit result.
            Assert.True(PixelOperations.PerformArithmeticOperation(a, b, 5, result, ImageArithmeticOperationType.AddImage, false));

            Assert.Equal(new[] { 1015, 2025, 3255, 9, 11, 13 }, Values(result));
        }

        [Fact]
        public void PerformArithmeticOperation_ClipsToTheSixteenBitRange()
        {
            var a = Image(16, 2, 40000, 3);
            var b = Image(16, 2, 30000, 10);
            var result = new Pixels16(2, 1);

            Assert.True(PixelOperations.PerformArithmeticOperation(a, b, 0, result, ImageArithmeticOperationType.AddImage, false));
            // 40000 + 30000 = 70000 is over 65535 and is clipped to it, while 3 + 10 = 13 passes
            // through.
            Assert.Equal(new[] { 65535, 13 }, Values(result));

            Assert.True(PixelOperations.PerformArithmeticOperation(b, a, 0, result, ImageArithmeticOperationType.SubtractImage, false));
            // With the operands swapped, 30000 - 40000 clips to 0 instead of wrapping, and 10 - 3
            // gives 7.
            Assert.Equal(new[] { 0, 7 }, Values(result));
        }

        [Fact]
        public void PerformArithmeticOperation_DividesWithAZeroDivisorGivingZero()
        {
            var a = Image(16, 3, 100, 90, 7);
            var b = Image(16, 3, 4, 0, 2);
            var result = new Pixels16(3, 1);

            Assert.True(PixelOperations.PerformArithmeticOperation(a, b, 2, result, ImageArithmeticOperationType.DivideImage, false));

            // The expected values equal A times the constant 2 divided by B: 100 · 2 / 4 = 50 and
            // 7 · 2 / 2 = 7, while the zero divisor in the middle gives 0.
            Assert.Equal(new[] { 50, 0, 7 }, Values(result));
        }

        [Fact]
        public void PerformArithmeticOperation_NormalizeKeepsTheSumOfTheFirstImage()
        {
            var a = Image(16, 2, 100, 300);
            var result = new Pixels16(2, 1);

            // Without normalising, 100 and 300 times 3 would be 300 and 900 (sum 1200). Scaled
            // back to A's sum of 400, they come out as 100 and 300 again.
            Assert.True(PixelOperations.PerformArithmeticOperation(a, null, 3, result, ImageArithmeticOperationType.MultiplyConstant, true));

            Assert.Equal(new[] { 100, 300 }, Values(result));
        }

        [Fact]
        public void PerformArithmeticOperation_NormalizeScalesAnAddToTheSumOfTheFirstImage()
        {
            // 100 + 100 and 300 + 100 give 200 and 400, scaled by 400 / 600 to keep A's sum.
            var a = Image(16, 2, 100, 300);
            var b = Image(16, 2, 100, 100);
            var result = new Pixels16(2, 1);

            Assert.True(PixelOperations.PerformArithmeticOperation(a, b, 0, result, ImageArithmeticOperationType.AddImage, true));

            // 200 · 400 / 600 = 133.3 and 400 · 400 / 600 = 266.7, so the expected 133 and 266
            // show the scaled values are truncated, not rounded.
            Assert.Equal(new[] { 133, 266 }, Values(result));
        }

        [Fact]
        public void PerformArithmeticOperation_RefusesMismatchedImagesAndOperationsWithoutAManagedForm()
        {
            var a = Image(16, 2, 1, 2);
            var result = new Pixels16(2, 1);

            // A 2 x 1 image against a 1 x 2 image has the same pixel count but a different shape,
            // and the call gives false.
            Assert.False(PixelOperations.PerformArithmeticOperation(a, Image(16, 1, 1, 2), 0, result, ImageArithmeticOperationType.MaxImage, false));
            // An 8-bit result buffer also gives false. The result is not filled and no exception
            // is thrown.
            Assert.False(PixelOperations.PerformArithmeticOperation(a, null, 0, Pixels.Factory(2, 1, 8), ImageArithmeticOperationType.AddConstant, false));
            Assert.False(PixelOperations.PerformArithmeticOperation(a, a, 0, result, ImageArithmeticOperationType.ConditionalAssign, false));
        }

        [Fact]
        public void CalculateMean_AveragesEveryPixelAndSkipsRowPadding()
        {
            // (1 + 2 + ... + 6) / 6 = 3.5. The 8-bit rows are padded, so the padding bytes must be
            // left out of both the sum and the count.
            Assert.Equal(3.5, PixelOperations.CalculateMean(Image(8, 3, 1, 2, 3, 4, 5, 6)));
            // The mean of 40000 and 40001 is 40000.5 only if 16-bit values are read unsigned.
            Assert.Equal(40000.5, PixelOperations.CalculateMean(Image(16, 1, 40000, 40001)));
            Assert.Throws<NotImplementedException>(() => PixelOperations.CalculateMean(Pixels.Factory(2, 2, 24)));
        }

        [Fact]
        public void PixelOperations_CheckTheirArgumentsBeforeCallingThePixelRoutines()
        {
            var pixels16 = new Pixels16(4, 4);

            // A 16-bit destination is rejected because this routine writes 8-bit pixels.
            Assert.Throws<ArgumentException>(() => PixelOperations.ScaleTo8BitsUsingRange(pixels16, 0, 4095, new Pixels16(4, 4)));
            // 70000 is beyond the 16-bit range, so the upper limit is rejected even with a valid
            // 8-bit destination.
            Assert.Throws<ArgumentException>(() => PixelOperations.ScaleTo8BitsUsingRange(pixels16, 0, 70000, Pixels.Factory(4, 4, 8)));
            Assert.Throws<ArgumentOutOfRangeException>(() => PixelOperations.Convert16BitPixelsTo8BitPixels(Pixels.Factory(4, 4, 8)));
            Assert.Throws<NotSupportedException>(() => PixelOperations.ThresholdTo8Bits(Pixels.Factory(4, 4, 32), 1, 2, true));
            Assert.Throws<ArgumentOutOfRangeException>(() => PixelOperations.SubsamplePixels(pixels16, 0));
            // The histogram of 32-bit pixels fails from inside the routine with
            // ImageArithmeticFailureException, not with an argument exception.
            Assert.Throws<ImageArithmeticFailureException>(() => PixelOperations.CalculateHistogram(Pixels.Factory(4, 4, 32), 12, 0, out _, out _, out _));
            Assert.Throws<ArgumentNullException>(() => PixelOperations.IsodataAutoThreshold(null));
            Assert.Throws<ArgumentNullException>(() => PixelOperations.BinarizeImage(null));
            // The 3 x 4 destination does not match the 4 x 4 source, and the call throws before
            // the lookup-table pointer is used.
            Assert.Throws<ArgumentException>(() => ImageConverter.Convert8BitImageToArgb(Pixels.Factory(4, 4, 8), Pixels.Factory(3, 4, 32), new IntPtr(1)));
        }

        [Fact]
        public void IsodataAutoThreshold_PutsTheThresholdOfTwoBrightBlobsBetweenBackgroundAndBlobs()
        {
            // A 12 x 8 camera image: a background of 100..103 holding two 3 x 3 blobs of 900..908.
            var image = new Pixels16(12, 8);
            // The background cycles through 100..103 along the diagonals, so even the background
            // has four distinct levels.
            for (int y = 0; y < 8; y++)
                for (int x = 0; x < 12; x++)
                    image.SetPixelValue(x, y, (ushort)(100 + (x + y) % 4));
            for (int i = 0; i < 9; i++)
            {
                // The two blobs sit at columns 1..3, rows 1..3 and columns 7..9, rows 4..6,
                // holding 900..908 in row-major order.
                image.SetPixelValue(1 + i % 3, 1 + i / 3, (ushort)(900 + i));
                image.SetPixelValue(7 + i % 3, 4 + i / 3, (ushort)(900 + i));
            }

            // As the auto-threshold transform takes it: converted to 16 bits, then thresholded.
            var pixels16 = PixelOperations.ConvertAnyBitPixelsTo16BitPixels(image);

            // Any threshold from the top background level 103 up to just below the lowest blob
            // value 900 separates the two classes, so the test asks only for that range.
            Assert.InRange(PixelOperations.IsodataAutoThreshold(pixels16), 103, 899);
        }

        [Fact]
        public void IsodataAutoThreshold_IsTheMidpointOfTheClassMeansAndAFlatImagesOwnValue()
        {
            // Mean 26: the classes 10, 10, 10 and 30, 50, 50 have means 10 and 43.3, midpoint 26.
            Assert.Equal(26, PixelOperations.IsodataAutoThreshold(Image(8, 3, 10, 10, 10, 30, 50, 50)));
            // In a flat image both classes have the same mean, so the threshold is that one value.
            Assert.Equal(7, PixelOperations.IsodataAutoThreshold(Image(16, 2, 7, 7)));
        }

        [Fact]
        public void CalculateHistogram_CountsEachValueInItsBinAndWidensBinsToTheSignificantDepth()
        {
            // 12-bit data in the 4096 bins of a 16-bit image: each value has its own bin.
            var histogram = Image(16, 3, 0, 1000, 1000, 4095, 7, 1000).GetHistogramInfo();
            // A 16-bit image whose values all fit in 12 bits gets 4096 bins, one per value.
            Assert.Equal(4096, histogram.HistogramData.Length);
            Assert.Equal(3, histogram.HistogramData[1000]);
            Assert.Equal(new[] { 1, 1, 1 }, new[] { histogram.HistogramData[0], histogram.HistogramData[7], histogram.HistogramData[4095] });
            Assert.Equal(6, histogram.HistogramData.Sum());
            Assert.Equal(0, histogram.MinimumPixelValue);
            Assert.Equal(4095, histogram.MaximumPixelValue);

            // 16-bit data: 16 values to a bin, and a bin maps back to its first value.
            histogram = Image(16, 2, 1000, 40000).GetHistogramInfo();
            // At 16 values to a bin, 1000 / 16 = 62.5 falls in bin 62 and 40000 / 16 = 2500 in bin
            // 2500.
            Assert.Equal(1, histogram.HistogramData[62]);
            Assert.Equal(1, histogram.HistogramData[2500]);
            // Bin 2500 maps back to 2500 · 16 = 40000, the first value of that bin.
            Assert.Equal(40000, histogram.BinToIntensity(2500));

            // A 14-bit camera spreads even a dim image over its whole range: 64 values to each of 256 bins.
            histogram = Image(16, 2, 1000, 100).GetHistogramInfo(14, 8);
            // With 14 bits spread over 256 bins (8 bits), each bin holds 64 values: 1000 / 64 =
            // 15.6 gives bin 15 and 100 / 64 = 1.6 gives bin 1.
            Assert.Equal(new[] { 1, 1 }, new[] { histogram.HistogramData[15], histogram.HistogramData[1] });
        }

        [Fact]
        public void PixelRoutines_StepRowsByTheStrideAndLeaveTheRowPaddingOut()
        {
            // Three 8-bit pixels a row, padded to four bytes; the padding holds 200.
            var pixels = Image(8, 3, 1, 2, 3, 4, 5, 6);
            // Bytes 3 and 7 are the padding of the two 4-byte rows, and nothing in the image reads
            // them as pixels.
            Marshal.WriteByte(pixels.PixelData + 3, 200);
            Marshal.WriteByte(pixels.PixelData + 7, 200);

            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Values(PixelOperations.ConvertAnyBitPixelsTo16BitPixels(pixels)));
            // Inclusive limits 3 and 4 mark exactly those two pixels with 255. A routine that read
            // the padding would also be thrown off by the 200s.
            Assert.Equal(new[] { 0, 0, 255, 255, 0, 0 }, Values(PixelOperations.ThresholdTo8Bits(pixels, 3, 4, true)));
            // If padding were counted, bin 200 would hold 2.
            Assert.Equal(0, pixels.GetHistogramInfo().HistogramData[200]);
        }

        [Fact]
        public void ScaleTo8BitsUsingRange_ClampsOutsideTheRangeAndScalesInside()
        {
            var pixels16 = Image(16, 5, 500, 1000, 2000, 3000, 4000);
            var pixels8 = Pixels.Factory(5, 1, 8);

            PixelOperations.ScaleTo8BitsUsingRange(pixels16, 1000, 3000, pixels8);
            // Values at or below 1000 map to 0 and values at or above 3000 map to 255. 2000 gives
            // (2000 - 1000) · 255 / 2000 = 127.5, truncated to 127.
            Assert.Equal(new[] { 0, 0, 127, 255, 255 }, Values(pixels8));

            // An empty range, as the fixed-range display makes of crossed limits, splits at its value.
            PixelOperations.ScaleTo8BitsUsingRange(pixels16, 2000, 2000, pixels8);
            // With the range collapsed to 2000, values up to and including 2000 give 0 and those
            // above it give 255.
            Assert.Equal(new[] { 0, 0, 0, 255, 255 }, Values(pixels8));

            // Each colour component is scaled on its own.
            var pixels24 = Pixels.Factory(1, 1, 24);
            // The little-endian write stores the components as 0x32, 0x64 and 0xC8, that is 50,
            // 100 and 200.
            Marshal.WriteInt32(pixels24.PixelData, 0x00C86432);
            var scaled24 = Pixels.Factory(1, 1, 24);
            PixelOperations.ScaleTo24BitsUsingRange(pixels24, 50, 150, scaled24);
            // Over the range 50..150, 50 maps to 0, 100 to 127 and 200 clamps to 255. The
            // 0x00FF7F00 read back is those bytes in the same order.
            Assert.Equal(0x00FF7F00, Marshal.ReadInt32(scaled24.PixelData) & 0xFFFFFF);
        }

        [Fact]
        public void SubsamplePixelsAndTryConvertTo8Bit_PicksTheNearestPixelsAndStretchesThem()
        {
            // A 4 x 2 image at a factor of 0.5 becomes 2 x 1.
            var thumbnail = PixelOperations.SubsamplePixelsAndTryConvertTo8Bit(Image(16, 4, 0, 10, 20, 30, 40, 50, 60, 70), 0.5);

            Assert.Equal(8, thumbnail.BitDepth);
            // The two picked values are stretched over the 8-bit range, with the lower one at 0
            // and the higher at 255.
            Assert.Equal(new[] { 0, 255 }, Values(thumbnail));
        }

        [Fact]
        public void ThresholdTo8Bits_MarksTheRangeOrItsComplementAndBinarizeImageMakesAZeroOneMask()
        {
            var pixels = Image(16, 4, 9, 10, 20, 21);
            // With inclusive limits, both ends 10 and 20 are marked and 9 and 21 are not.
            Assert.Equal(new[] { 0, 255, 255, 0 }, Values(PixelOperations.ThresholdTo8Bits(pixels, 10, 20, true)));
            // With false, the marking is the complement of the inclusive result.
            Assert.Equal(new[] { 255, 0, 0, 255 }, Values(PixelOperations.ThresholdTo8Bits(pixels, 10, 20, false)));

            var labels = Image(16, 4, 0, 3, 700, 0);
            PixelOperations.BinarizeImage(labels);
            // BinarizeImage works in place, turning every nonzero label into 1 and leaving zero as
            // 0.
            Assert.Equal(new[] { 0, 1, 1, 0 }, Values(labels));
        }

        [Fact]
        public void ColourConversions_KeepTheBgrOrderAndMakeThePixelsOpaque()
        {
            var pixels24 = Pixels.Factory(1, 1, 24);
            Marshal.WriteInt32(pixels24.PixelData, 0x00030201);
            var pixels32 = PixelOperations.Convert24BitPixelsTo32BitPixels(pixels24);
            // Converting to 32 bits keeps the three component bytes in place and sets the fourth
            // byte to 0xFF.
            Assert.Equal(unchecked((int)0xFF030201), Marshal.ReadInt32(pixels32.PixelData));
            Assert.Equal(0x030201, Marshal.ReadInt32(PixelOperations.Convert32BitPixelsTo24BitPixels(pixels32).PixelData) & 0xFFFFFF);

            // The gray layer lightens the colour layer component by component.
            var gray = Image(8, 1, 0x02);
            // Each component becomes the larger of its colour value and the gray value 2: 0x01 is
            // raised to 0x02, and 0x02 and 0x03 stay.
            Assert.Equal(unchecked((int)0xFF030202), Marshal.ReadInt32(PixelOperations.CombineComposites(pixels32, gray).PixelData));
            // With no colour layer, the gray value fills all three components of an opaque pixel.
            Assert.Equal(unchecked((int)0xFF020202), Marshal.ReadInt32(PixelOperations.CombineComposites(null, gray).PixelData));

            using (var map = ColorMap.CreateFromRgb(200, 100, 0))
            {
                var argb = Pixels.Factory(1, 1, 32);
                Assert.True(ImageConverter.Convert8BitImageToArgb(Image(8, 1, 255), argb, map.LookupTable));
                // The map built from 200, 100, 0 sends the full-scale value 255 to 0xFFC86400,
                // that is 200 (0xC8), 100 (0x64) and 0 (0x00) behind an opaque alpha.
                Assert.Equal(unchecked((int)0xFFC86400), Marshal.ReadInt32(argb.PixelData));
            }
        }

        [Fact]
        public void SaturationMarkers_PaintTheEndsOfTheCameraRangeAndTheWarningBandsNextToThem()
        {
            // 12-bit data: 2 percent of 0..4095 gives warning bands of 81 values.
            var original = Image(16, 5, 0, 40, 2000, 4050, 4095);
            var rendered = Image(8, 5, 1, 2, 3, 4, 5);

            // The camera bit depth is passed by name in the options dictionary, and the bands are
            // sized from it.
            var marked = new SaturationMarkerProcessor().Render(original, rendered, new Dictionary<string, object> { { "CameraBitDepth", 12 } });

            var colours = Enumerable.Range(0, 5).Select(x => Marshal.ReadInt32(marked.PixelData + 4 * x)).ToArray();
            // The low band runs 0..81 and the high band 4014..4095, so 0 and 4095 get the end
            // markers, 40 and 4050 get the band markers, and 2000 keeps its rendered gray 3 as an
            // opaque pixel.
            Assert.Equal(new[] { unchecked((int)0xFF0000FF), unchecked((int)0xFF00FFFF), unchecked((int)0xFF030303), unchecked((int)0xFFFFFF00), unchecked((int)0xFFFF0000) }, colours);
        }

        [Fact]
        public void PixelRoutines_FailOnWhatTheyCannotDo()
        {
            // Crossed limits (3000 above 1000) throw, unlike the collapsed range that is accepted.
            Assert.Throws<ImageArithmeticFailureException>(() => PixelOperations.ScaleTo8BitsUsingRange(Image(16, 1, 5), 3000, 1000, Pixels.Factory(1, 1, 8)));
            Assert.Throws<ImageArithmeticFailureException>(() => PixelOperations.BinarizeImage(Pixels.Factory(2, 2, 24)));
            Assert.Throws<ImageArithmeticFailureException>(() => PixelOperations.IsodataAutoThreshold(Pixels.Factory(2, 2, 32)));
            // Mismatched 32-bit original and 24-bit rendered images throw before the options are
            // read, so passing null here is never a problem.
            Assert.Throws<ImageArithmeticFailureException>(() => new SaturationMarkerProcessor().Render(Pixels.Factory(2, 2, 32), Pixels.Factory(2, 2, 24), null));
        }

        [Fact]
        public void ConvertAnyBitPixelsTo16BitPixels_ReturnsA16BitImageItself()
        {
            var pixels16 = new Pixels16(2, 2);

            // A 16-bit input comes back as the same object, not a copy, so writes to the result
            // also change the input.
            Assert.Same(pixels16, PixelOperations.ConvertAnyBitPixelsTo16BitPixels(pixels16));
            Assert.Throws<NotSupportedException>(() => PixelOperations.ConvertAnyBitPixelsTo16BitPixels(Pixels.Factory(2, 2, 32)));
        }

        [Fact]
        public void CombineComposites_WithoutAGrayLayerReturnsACopyOfTheColorLayer()
        {
            var color = Pixels.Factory(2, 1, 32);
            Marshal.WriteInt32(color.PixelData, 0x11223344);
            Marshal.WriteInt32(color.PixelData + 4, 0x55667788);

            var combined = PixelOperations.CombineComposites(color, null);

            // The color layer is copied, not returned, so the caller owns a separate buffer.
            Assert.NotSame(color, combined);
            Assert.Equal(0x55667788, Marshal.ReadInt32(combined.PixelData + 4));
            Assert.Null(PixelOperations.CombineComposites(null, null));
        }
    }
}

using System;
using System.Runtime.InteropServices;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using Xunit;

namespace Program.Tests
{
    public class ImageArithmeticTests
    {
        private static Pixels Image(int bitDepth, int width, params int[] values)
        {
            var pixels = Pixels.Factory(width, values.Length / width, bitDepth);
            for (int i = 0; i < values.Length; i++)
            {
                var at = pixels.PixelData + (i / width) * pixels.Stride + (i % width) * pixels.ByteDepth;
                if (bitDepth == 8)
                {
                    Marshal.WriteByte(at, (byte)values[i]);
                }
                else
                {
                    Marshal.WriteInt16(at, unchecked((short)(ushort)values[i]));
                }
            }
            return pixels;
        }

        private static int[] Values16(Pixels16 pixels)
        {
            var values = new int[pixels.Width * pixels.Height];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = pixels.GetPixelValue(i % pixels.Width, i / pixels.Width);
            }
            return values;
        }

        [Fact]
        public void PerformArithmeticOperation_AddsTwoImagesAndAConstantIntoA16BitResult()
        {
            var a = Image(8, 3, 10, 20, 250, 0, 1, 2);
            var b = Image(16, 3, 1000, 2000, 3000, 4, 5, 6);
            var result = new Pixels16(3, 2);

            Assert.True(PixelOperations.PerformArithmeticOperation(a, b, 5, result, ImageArithmeticOperationType.AddImage, false));

            Assert.Equal(new[] { 1015, 2025, 3255, 9, 11, 13 }, Values16(result));
        }

        [Fact]
        public void PerformArithmeticOperation_ClipsToTheSixteenBitRange()
        {
            var a = Image(16, 2, 40000, 3);
            var b = Image(16, 2, 30000, 10);
            var result = new Pixels16(2, 1);

            Assert.True(PixelOperations.PerformArithmeticOperation(a, b, 0, result, ImageArithmeticOperationType.AddImage, false));
            Assert.Equal(new[] { 65535, 13 }, Values16(result));

            Assert.True(PixelOperations.PerformArithmeticOperation(b, a, 0, result, ImageArithmeticOperationType.SubtractImage, false));
            Assert.Equal(new[] { 0, 7 }, Values16(result));
        }

        [Fact]
        public void PerformArithmeticOperation_DividesWithAZeroDivisorGivingZero()
        {
            var a = Image(16, 3, 100, 90, 7);
            var b = Image(16, 3, 4, 0, 2);
            var result = new Pixels16(3, 1);

            Assert.True(PixelOperations.PerformArithmeticOperation(a, b, 2, result, ImageArithmeticOperationType.DivideImage, false));

            Assert.Equal(new[] { 50, 0, 7 }, Values16(result));
        }

        [Fact]
        public void PerformArithmeticOperation_NormalizeKeepsTheSumOfTheFirstImage()
        {
            var a = Image(16, 2, 100, 300);
            var result = new Pixels16(2, 1);

            Assert.True(PixelOperations.PerformArithmeticOperation(a, null, 3, result, ImageArithmeticOperationType.MultiplyConstant, true));

            Assert.Equal(new[] { 100, 300 }, Values16(result));
        }

        [Fact]
        public void PerformArithmeticOperation_RefusesMismatchedImagesAndOperationsWithoutAManagedForm()
        {
            var a = Image(16, 2, 1, 2);
            var result = new Pixels16(2, 1);

            Assert.False(PixelOperations.PerformArithmeticOperation(a, Image(16, 1, 1, 2), 0, result, ImageArithmeticOperationType.MaxImage, false));
            Assert.False(PixelOperations.PerformArithmeticOperation(a, null, 0, Pixels.Factory(2, 1, 8), ImageArithmeticOperationType.AddConstant, false));
            Assert.False(PixelOperations.PerformArithmeticOperation(a, a, 0, result, ImageArithmeticOperationType.ConditionalAssign, false));
        }

        [Fact]
        public void CalculateMean_AveragesEveryPixelAndSkipsRowPadding()
        {
            Assert.Equal(3.5, PixelOperations.CalculateMean(Image(8, 3, 1, 2, 3, 4, 5, 6)));
            Assert.Equal(40000.5, PixelOperations.CalculateMean(Image(16, 1, 40000, 40001)));
            Assert.Throws<NotImplementedException>(() => PixelOperations.CalculateMean(Pixels.Factory(2, 2, 24)));
        }

        [Fact]
        public void PixelOperations_CheckTheirArgumentsBeforeCallingTheNativeLibrary()
        {
            var pixels16 = new Pixels16(4, 4);

            Assert.Throws<ArgumentException>(() => PixelOperations.ScaleTo8BitsUsingRange(pixels16, 0, 4095, new Pixels16(4, 4)));
            Assert.Throws<ArgumentException>(() => PixelOperations.ScaleTo8BitsUsingRange(pixels16, 0, 70000, Pixels.Factory(4, 4, 8)));
            Assert.Throws<ArgumentOutOfRangeException>(() => PixelOperations.Convert16BitPixelsTo8BitPixels(Pixels.Factory(4, 4, 8)));
            Assert.Throws<NotSupportedException>(() => PixelOperations.ThresholdTo8Bits(Pixels.Factory(4, 4, 32), 1, 2, true));
            Assert.Throws<ArgumentOutOfRangeException>(() => PixelOperations.SubsamplePixels(pixels16, 0));
            Assert.Throws<ImageArithmeticFailureException>(() => PixelOperations.CalculateHistogram(Pixels.Factory(4, 4, 32), 12, 0, out _, out _, out _));
            Assert.Throws<ArgumentNullException>(() => PixelOperations.IsodataAutoThreshold(null));
            Assert.Throws<ArgumentNullException>(() => PixelOperations.BinarizeImage(null));
            Assert.Throws<ArgumentException>(() => ImageConverter.Convert8BitImageToArgb(Pixels.Factory(4, 4, 8), Pixels.Factory(3, 4, 32), new IntPtr(1)));
        }

        [Fact]
        public void ConvertAnyBitPixelsTo16BitPixels_ReturnsA16BitImageItself()
        {
            var pixels16 = new Pixels16(2, 2);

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

            Assert.NotSame(color, combined);
            Assert.Equal(0x55667788, Marshal.ReadInt32(combined.PixelData + 4));
            Assert.Null(PixelOperations.CombineComposites(null, null));
        }
    }
}

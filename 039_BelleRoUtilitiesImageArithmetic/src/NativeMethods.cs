using System;
using System.Runtime.InteropServices;

namespace BelleRo.Utilities.Image.Arithmetic
{
    /// <summary>
    /// Entry points of the native pixel library. Buffers are passed as raw pointers with their
    /// width, height and stride in bytes; every routine returns false on failure.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        private const string PixelLibrary = "BelleRo.ImageArithmetic.Native.dll";

        [DllImport(PixelLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool Convert8BitImageToArgb(char* source8, int width, int height, int sourceStride,
            int* destination32, int destinationStride, int* colorTable);

        [DllImport(PixelLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool Fill8BitPixelsWithSingleValue(char* buffer, int width, int height, int stride, byte fillValue);

        [DllImport(PixelLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool ZeroPixels(char* buffer, int width, int height, int stride);

        [DllImport(PixelLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool ScaleTo8BitsUsingRange(char* source, int width, int height, int sourceStride,
            int sourceBitDepth, char* destination8, int destinationStride, int minimumPixelValue, int maximumPixelValue);

        [DllImport(PixelLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool ScaleTo24BitsUsingRange(char* source24, int width, int height, int sourceStride,
            int sourceBitDepth, char* destination24, int destinationStride, int minimumPixelValue, int maximumPixelValue);

        [DllImport(PixelLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool Convert24BitPixelsTo32BitPixels(char* source24, int width, int height, int sourceStride,
            char* destination32, int destinationStride);

        [DllImport(PixelLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool Convert32BitPixelsTo24BitPixels(char* source32, int width, int height, int sourceStride,
            char* destination24, int destinationStride);

        [DllImport(PixelLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool Convert8BitPixelsTo32BitPixels(char* source8, int width, int height, int sourceStride,
            char* destination32, int destinationStride);

        [DllImport(PixelLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool ThresholdTo8Bits(char* source, int width, int height, int bitDepth, int sourceStride,
            char* destination8, int destinationStride, int thresholdLow, int thresholdHigh,
            [MarshalAs(UnmanagedType.I1)] bool inclusive);

        [DllImport(PixelLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool CombineComposites(char* color32, int width, int height, int colorStride,
            char* gray8, int grayStride, char* destination32, int destinationStride);

        [DllImport(PixelLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool SubsamplePixels(char* source, int sourceWidth, int sourceHeight, int sourceStride,
            int bitDepth, char* destination, int destinationWidth, int destinationHeight, int destinationStride,
            double scaleFactor);

        [DllImport(PixelLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool GetMinimumAndMaximumPixelValueOf16BitBuffer(ushort* source16, int width, int height,
            int stride, int* minimumPixelValue, int* maximumPixelValue);

        [DllImport(PixelLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool ConvertAnyBitPixelsTo16BitPixels(char* source, int width, int height, int sourceStride,
            int sourceBitDepth, short* destination16, int destinationStride);

        [DllImport(PixelLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool CalculateHistogram(char* buffer, int width, int height, int stride,
            int imageBitDepth, int cameraBitDepth, int* histogram, int numberOfBins,
            int* significantBitDepth, int* minimumPixelValue, int* maximumPixelValue);

        [DllImport(PixelLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool IsodataAutoThreshold(char* buffer, int width, int height, int bitDepth, int stride,
            int* threshold);

        [DllImport(PixelLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool BinarizeImage(char* buffer, int width, int height, int bitDepth, int stride);

        [DllImport(PixelLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool CombineSaturationMarkersWith24BitPixels(char* original, int width, int height,
            int bitDepth, int originalStride, int minimum, int maximum, Rgb24* underexposureColor, Rgb24* saturationColor,
            int warningPercent, Rgb24* underexposureWarningColor, Rgb24* saturationWarningColor,
            char* rendered24, int renderedStride);

        [DllImport(PixelLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool CombineSaturationMarkersWith32BitPixels(char* original, int width, int height,
            int bitDepth, int originalStride, int minimum, int maximum, Rgb24* underexposureColor, Rgb24* saturationColor,
            int warningPercent, Rgb24* underexposureWarningColor, Rgb24* saturationWarningColor,
            char* rendered32, int renderedStride);
    }
}

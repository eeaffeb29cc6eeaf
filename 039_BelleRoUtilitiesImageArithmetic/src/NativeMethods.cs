using System;

namespace BelleRo.Utilities.Image.Arithmetic
{
    /// <summary>
    /// The pixel routines behind PixelOperations and ImageConverter. Buffers are passed as raw
    /// pointers with their width, height and stride in bytes; every routine returns false on
    /// failure: a null buffer, a size below 1x1, a stride shorter than a row, a bit depth it does
    /// not handle or a range it cannot use. The char pointers address bytes. A 24-bit pixel is
    /// three bytes in B, G, R order and a 32-bit pixel four in B, G, R, A order; where a routine
    /// needs one value for a 24-bit pixel it takes the mean of the three components.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        #region Helpers

        /// <summary>
        /// Bytes per pixel of the depths these routines read: 1, 2, 3, 4 or 6, and 0 for any other
        /// depth.
        /// </summary>
        private static int _BytesPerPixel(int bitDepth)
        {
            switch (bitDepth)
            {
                case 8:
                case 16:
                case 24:
                case 32:
                case 48:
                    return bitDepth / 8;
                default:
                    return 0;
            }
        }

        private static bool _IsValidBuffer(void* buffer, int width, int height, int stride, int bytesPerPixel)
        {
            return buffer != null && bytesPerPixel > 0 && width > 0 && height > 0 && stride >= width * bytesPerPixel;
        }

        /// <summary>
        /// The value of pixel x in a row of 8, 16, 24 or 48 bits; a colour pixel gives the mean of
        /// its components, e.g. B 10, G 20, R 60 gives 30.
        /// </summary>
        private static int _PixelValue(byte* row, int x, int bitDepth)
        {
            switch (bitDepth)
            {
                case 8:
                    return row[x];
                case 16:
                    return ((ushort*)row)[x];
                case 24:
                    var pixel24 = row + 3 * x;
                    return (pixel24[0] + pixel24[1] + pixel24[2]) / 3;
                default:
                    var pixel48 = (ushort*)row + 3 * x;
                    return (pixel48[0] + pixel48[1] + pixel48[2]) / 3;
            }
        }

        /// <summary>
        /// The smallest and largest _PixelValue of an image of 8, 16, 24 or 48 bits.
        /// </summary>
        private static void _MinimumAndMaximum(byte* buffer, int width, int height, int stride, int bitDepth,
            out int minimum, out int maximum)
        {
            minimum = int.MaxValue;
            maximum = int.MinValue;
            for (var y = 0; y < height; ++y)
            {
                var row = buffer + y * stride;
                for (var x = 0; x < width; ++x)
                {
                    var value = _PixelValue(row, x, bitDepth);
                    minimum = Math.Min(minimum, value);
                    maximum = Math.Max(maximum, value);
                }
            }
        }

        /// <summary>
        /// Maps value onto 0..255 over [minimum, maximum]: values at or below minimum give 0,
        /// values at or above maximum give 255, the rest are scaled and rounded down. With
        /// minimum 0 and maximum 4095, 2048 gives 127.
        /// </summary>
        private static byte _Scale(int value, int minimum, int maximum)
        {
            if (value <= minimum)
                return 0;
            if (value >= maximum)
                return 255;
            return (byte)((value - minimum) * 255L / (maximum - minimum));
        }

        /// <summary>
        /// The number of bits value needs, at least 1: 255 needs 8 and 4096 needs 13.
        /// </summary>
        private static int _BitsNeeded(int value)
        {
            var bits = 1;
            while ((value >> bits) != 0)
                ++bits;
            return bits;
        }

        private static void _SetColor(byte* pixel, Rgb24* color)
        {
            pixel[0] = color->B;
            pixel[1] = color->G;
            pixel[2] = color->R;
        }

        #endregion

        #region Fill and conversion

        /// <summary>
        /// Looks each 8-bit pixel up in a 256-entry table of 32-bit ARGB values.
        /// </summary>
        internal static bool Convert8BitImageToArgb(char* source8, int width, int height, int sourceStride,
            int* destination32, int destinationStride, int* colorTable)
        {
            if (!_IsValidBuffer(source8, width, height, sourceStride, 1) ||
                !_IsValidBuffer(destination32, width, height, destinationStride, 4) || colorTable == null)
                return false;

            for (var y = 0; y < height; ++y)
            {
                var source = (byte*)source8 + y * sourceStride;
                var destination = (int*)((byte*)destination32 + y * destinationStride);
                for (var x = 0; x < width; ++x)
                    destination[x] = colorTable[source[x]];
            }
            return true;
        }

        internal static bool Fill8BitPixelsWithSingleValue(char* buffer, int width, int height, int stride, byte fillValue)
        {
            if (!_IsValidBuffer(buffer, width, height, stride, 1))
                return false;

            for (var y = 0; y < height; ++y)
            {
                var row = (byte*)buffer + y * stride;
                for (var x = 0; x < width; ++x)
                    row[x] = fillValue;
            }
            return true;
        }

        /// <summary>
        /// Clears every row over its whole stride; the depth does not matter.
        /// </summary>
        internal static bool ZeroPixels(char* buffer, int width, int height, int stride)
        {
            if (!_IsValidBuffer(buffer, width, height, stride, 1))
                return false;

            var bytes = (byte*)buffer;
            for (long i = 0; i < (long)height * stride; ++i)
                bytes[i] = 0;
            return true;
        }

        /// <summary>
        /// Scales 8 or 16-bit pixels into 8 bits over [minimumPixelValue, maximumPixelValue]; a
        /// negative bound or a minimum above the maximum fails.
        /// </summary>
        internal static bool ScaleTo8BitsUsingRange(char* source, int width, int height, int sourceStride,
            int sourceBitDepth, char* destination8, int destinationStride, int minimumPixelValue, int maximumPixelValue)
        {
            if ((sourceBitDepth != 8 && sourceBitDepth != 16) ||
                !_IsValidBuffer(source, width, height, sourceStride, sourceBitDepth / 8) ||
                !_IsValidBuffer(destination8, width, height, destinationStride, 1) ||
                minimumPixelValue < 0 || minimumPixelValue > maximumPixelValue)
                return false;

            for (var y = 0; y < height; ++y)
            {
                var sourceRow = (byte*)source + y * sourceStride;
                var destinationRow = (byte*)destination8 + y * destinationStride;
                for (var x = 0; x < width; ++x)
                    destinationRow[x] = _Scale(_PixelValue(sourceRow, x, sourceBitDepth), minimumPixelValue, maximumPixelValue);
            }
            return true;
        }

        /// <summary>
        /// Scales each component of 24-bit pixels over the range, as the 8-bit routine does.
        /// </summary>
        internal static bool ScaleTo24BitsUsingRange(char* source24, int width, int height, int sourceStride,
            int sourceBitDepth, char* destination24, int destinationStride, int minimumPixelValue, int maximumPixelValue)
        {
            if (sourceBitDepth != 24 ||
                !_IsValidBuffer(source24, width, height, sourceStride, 3) ||
                !_IsValidBuffer(destination24, width, height, destinationStride, 3) ||
                minimumPixelValue < 0 || minimumPixelValue > maximumPixelValue)
                return false;

            for (var y = 0; y < height; ++y)
            {
                var sourceRow = (byte*)source24 + y * sourceStride;
                var destinationRow = (byte*)destination24 + y * destinationStride;
                for (var i = 0; i < width * 3; ++i)
                    destinationRow[i] = _Scale(sourceRow[i], minimumPixelValue, maximumPixelValue);
            }
            return true;
        }

        /// <summary>
        /// Copies B, G and R and makes each pixel opaque.
        /// </summary>
        internal static bool Convert24BitPixelsTo32BitPixels(char* source24, int width, int height, int sourceStride,
            char* destination32, int destinationStride)
        {
            return _CopyBgr(source24, 3, width, height, sourceStride, destination32, 4, destinationStride);
        }

        /// <summary>
        /// Copies B, G and R and drops the alpha byte.
        /// </summary>
        internal static bool Convert32BitPixelsTo24BitPixels(char* source32, int width, int height, int sourceStride,
            char* destination24, int destinationStride)
        {
            return _CopyBgr(source32, 4, width, height, sourceStride, destination24, 3, destinationStride);
        }

        /// <summary>
        /// Copies B, G and R between 24- and 32-bit pixels; a 32-bit destination pixel is made opaque.
        /// </summary>
        private static bool _CopyBgr(char* sourcePixels, int sourceBytesPerPixel, int width, int height, int sourceStride,
            char* destinationPixels, int destinationBytesPerPixel, int destinationStride)
        {
            if (!_IsValidBuffer(sourcePixels, width, height, sourceStride, sourceBytesPerPixel) ||
                !_IsValidBuffer(destinationPixels, width, height, destinationStride, destinationBytesPerPixel))
                return false;

            for (var y = 0; y < height; ++y)
            {
                var source = (byte*)sourcePixels + y * sourceStride;
                var destination = (byte*)destinationPixels + y * destinationStride;
                for (var x = 0; x < width; ++x, source += sourceBytesPerPixel, destination += destinationBytesPerPixel)
                {
                    destination[0] = source[0];
                    destination[1] = source[1];
                    destination[2] = source[2];
                    if (destinationBytesPerPixel == 4)
                        destination[3] = 255;
                }
            }
            return true;
        }

        /// <summary>
        /// Turns each gray value into an opaque gray ARGB pixel.
        /// </summary>
        internal static bool Convert8BitPixelsTo32BitPixels(char* source8, int width, int height, int sourceStride,
            char* destination32, int destinationStride)
        {
            if (!_IsValidBuffer(source8, width, height, sourceStride, 1) ||
                !_IsValidBuffer(destination32, width, height, destinationStride, 4))
                return false;

            for (var y = 0; y < height; ++y)
            {
                var source = (byte*)source8 + y * sourceStride;
                var destination = (byte*)destination32 + y * destinationStride;
                for (var x = 0; x < width; ++x, destination += 4)
                {
                    destination[0] = source[x];
                    destination[1] = source[x];
                    destination[2] = source[x];
                    destination[3] = 255;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes 255 for each pixel the threshold selects and 0 for the others. Inclusive selects
        /// thresholdLow..thresholdHigh; exclusive selects the values outside it, as the simple
        /// threshold transform does.
        /// </summary>
        internal static bool ThresholdTo8Bits(char* source, int width, int height, int bitDepth, int sourceStride,
            char* destination8, int destinationStride, int thresholdLow, int thresholdHigh,
            bool inclusive)
        {
            if ((bitDepth != 8 && bitDepth != 16 && bitDepth != 24) ||
                !_IsValidBuffer(source, width, height, sourceStride, bitDepth / 8) ||
                !_IsValidBuffer(destination8, width, height, destinationStride, 1))
                return false;

            for (var y = 0; y < height; ++y)
            {
                var sourceRow = (byte*)source + y * sourceStride;
                var destinationRow = (byte*)destination8 + y * destinationStride;
                for (var x = 0; x < width; ++x)
                {
                    var value = _PixelValue(sourceRow, x, bitDepth);
                    var inRange = value >= thresholdLow && value <= thresholdHigh;
                    destinationRow[x] = inRange == inclusive ? (byte)255 : (byte)0;
                }
            }
            return true;
        }

        /// <summary>
        /// Lays the gray composite over the colour one: each of B, G and R takes the brighter of
        /// the colour component and the gray value; alpha is the colour pixel's.
        /// </summary>
        internal static bool CombineComposites(char* color32, int width, int height, int colorStride,
            char* gray8, int grayStride, char* destination32, int destinationStride)
        {
            if (!_IsValidBuffer(color32, width, height, colorStride, 4) ||
                !_IsValidBuffer(gray8, width, height, grayStride, 1) ||
                !_IsValidBuffer(destination32, width, height, destinationStride, 4))
                return false;

            for (var y = 0; y < height; ++y)
            {
                var color = (byte*)color32 + y * colorStride;
                var gray = (byte*)gray8 + y * grayStride;
                var destination = (byte*)destination32 + y * destinationStride;
                for (var x = 0; x < width; ++x, color += 4, destination += 4)
                {
                    destination[0] = Math.Max(color[0], gray[x]);
                    destination[1] = Math.Max(color[1], gray[x]);
                    destination[2] = Math.Max(color[2], gray[x]);
                    destination[3] = color[3];
                }
            }
            return true;
        }

        /// <summary>
        /// Fills the destination with the nearest source pixels: destination pixel (x, y) takes
        /// source pixel (x / scaleFactor, y / scaleFactor), rounded down and kept inside the
        /// source. At 0.25, destination pixel 1 takes source pixel 4.
        /// </summary>
        internal static bool SubsamplePixels(char* source, int sourceWidth, int sourceHeight, int sourceStride,
            int bitDepth, char* destination, int destinationWidth, int destinationHeight, int destinationStride,
            double scaleFactor)
        {
            var bytesPerPixel = _BytesPerPixel(bitDepth);
            if ((bitDepth != 8 && bitDepth != 16 && bitDepth != 24) || scaleFactor <= 0 ||
                !_IsValidBuffer(source, sourceWidth, sourceHeight, sourceStride, bytesPerPixel) ||
                !_IsValidBuffer(destination, destinationWidth, destinationHeight, destinationStride, bytesPerPixel))
                return false;

            for (var y = 0; y < destinationHeight; ++y)
            {
                var sourceY = Math.Min((int)(y / scaleFactor), sourceHeight - 1);
                var sourceRow = (byte*)source + sourceY * sourceStride;
                var destinationPixel = (byte*)destination + y * destinationStride;
                for (var x = 0; x < destinationWidth; ++x)
                {
                    var sourcePixel = sourceRow + Math.Min((int)(x / scaleFactor), sourceWidth - 1) * bytesPerPixel;
                    for (var i = 0; i < bytesPerPixel; ++i)
                        *destinationPixel++ = sourcePixel[i];
                }
            }
            return true;
        }

        internal static bool GetMinimumAndMaximumPixelValueOf16BitBuffer(ushort* source16, int width, int height,
            int stride, int* minimumPixelValue, int* maximumPixelValue)
        {
            if (!_IsValidBuffer(source16, width, height, stride, 2) || minimumPixelValue == null || maximumPixelValue == null)
                return false;

            _MinimumAndMaximum((byte*)source16, width, height, stride, 16, out var minimum, out var maximum);
            *minimumPixelValue = minimum;
            *maximumPixelValue = maximum;
            return true;
        }

        /// <summary>
        /// Widens 8, 16, 24 or 48-bit pixels to 16 bits without rescaling: an 8-bit 200 stays 200
        /// and a colour pixel becomes the mean of its components.
        /// </summary>
        internal static bool ConvertAnyBitPixelsTo16BitPixels(char* source, int width, int height, int sourceStride,
            int sourceBitDepth, short* destination16, int destinationStride)
        {
            if ((sourceBitDepth != 8 && sourceBitDepth != 16 && sourceBitDepth != 24 && sourceBitDepth != 48) ||
                !_IsValidBuffer(source, width, height, sourceStride, _BytesPerPixel(sourceBitDepth)) ||
                !_IsValidBuffer(destination16, width, height, destinationStride, 2))
                return false;

            for (var y = 0; y < height; ++y)
            {
                var sourceRow = (byte*)source + y * sourceStride;
                var destinationRow = (ushort*)((byte*)destination16 + y * destinationStride);
                for (var x = 0; x < width; ++x)
                    destinationRow[x] = (ushort)_PixelValue(sourceRow, x, sourceBitDepth);
            }
            return true;
        }

        #endregion

        #region Histogram, threshold and binarize

        /// <summary>
        /// Counts the pixels of an 8, 16 or 24-bit image into numberOfBins bins, a power of two.
        /// The significant bit depth is the bits the brightest pixel needs, raised to the camera
        /// bit depth when that is given, and at most 8 for 8 and 24-bit images or 16 for 16-bit
        /// ones. Where it exceeds the bin bits, each bin spans 2^(significant - bin bits) values,
        /// the inverse of HistogramInfo.BinToIntensity; otherwise a value falls in its own bin.
        /// For example, 12-bit data in 4096 bins puts 1000 in bin 1000, and 16-bit data puts it in
        /// bin 62.
        /// </summary>
        internal static bool CalculateHistogram(char* buffer, int width, int height, int stride,
            int imageBitDepth, int cameraBitDepth, int* histogram, int numberOfBins,
            int* significantBitDepth, int* minimumPixelValue, int* maximumPixelValue)
        {
            if ((imageBitDepth != 8 && imageBitDepth != 16 && imageBitDepth != 24) ||
                !_IsValidBuffer(buffer, width, height, stride, imageBitDepth / 8) ||
                histogram == null || numberOfBins <= 0 || (numberOfBins & (numberOfBins - 1)) != 0 ||
                significantBitDepth == null || minimumPixelValue == null || maximumPixelValue == null)
                return false;

            _MinimumAndMaximum((byte*)buffer, width, height, stride, imageBitDepth, out var minimum, out var maximum);

            var significant = Math.Min(Math.Max(_BitsNeeded(maximum), cameraBitDepth), imageBitDepth == 16 ? 16 : 8);
            var binBits = _BitsNeeded(numberOfBins) - 1;
            var shift = Math.Max(significant - binBits, 0);

            for (var i = 0; i < numberOfBins; ++i)
                histogram[i] = 0;
            for (var y = 0; y < height; ++y)
            {
                var row = (byte*)buffer + y * stride;
                for (var x = 0; x < width; ++x)
                    ++histogram[_PixelValue(row, x, imageBitDepth) >> shift];
            }

            *significantBitDepth = significant;
            *minimumPixelValue = minimum;
            *maximumPixelValue = maximum;
            return true;
        }

        /// <summary>
        /// The isodata (intermeans) threshold of an 8, 16 or 24-bit image: starting from the mean,
        /// the threshold becomes the midpoint of the mean at or below it and the mean above it,
        /// rounded down, until it stays put. Pixels above the threshold are the bright class; a
        /// flat image gives its one value.
        /// </summary>
        internal static bool IsodataAutoThreshold(char* buffer, int width, int height, int bitDepth, int stride,
            int* threshold)
        {
            if ((bitDepth != 8 && bitDepth != 16 && bitDepth != 24) ||
                !_IsValidBuffer(buffer, width, height, stride, bitDepth / 8) || threshold == null)
                return false;

            var counts = new long[bitDepth == 16 ? 65536 : 256];
            var total = 0.0;
            for (var y = 0; y < height; ++y)
            {
                var row = (byte*)buffer + y * stride;
                for (var x = 0; x < width; ++x)
                {
                    var value = _PixelValue(row, x, bitDepth);
                    ++counts[value];
                    total += value;
                }
            }
            var minimum = 0;
            while (counts[minimum] == 0)
                ++minimum;
            var maximum = counts.Length - 1;
            while (counts[maximum] == 0)
                --maximum;

            // The threshold stays in minimum..maximum - 1, so neither class is ever empty.
            var current = minimum;
            if (minimum < maximum)
                current = Math.Min((int)(total / ((long)width * height)), maximum - 1);
            for (var iteration = 0; iteration < 1000 && minimum < maximum; ++iteration)
            {
                double lowCount = 0, lowSum = 0, highCount = 0, highSum = 0;
                for (var value = minimum; value <= maximum; ++value)
                {
                    if (value <= current)
                    {
                        lowCount += counts[value];
                        lowSum += (double)counts[value] * value;
                    }
                    else
                    {
                        highCount += counts[value];
                        highSum += (double)counts[value] * value;
                    }
                }
                var next = (int)((lowSum / lowCount + highSum / highCount) / 2);
                if (next == current)
                    break;
                current = next;
            }

            *threshold = current;
            return true;
        }

        /// <summary>
        /// Rewrites an 8 or 16-bit image in place as a 0/1 mask: every non-zero pixel becomes 1.
        /// </summary>
        internal static bool BinarizeImage(char* buffer, int width, int height, int bitDepth, int stride)
        {
            if ((bitDepth != 8 && bitDepth != 16) || !_IsValidBuffer(buffer, width, height, stride, bitDepth / 8))
                return false;

            for (var y = 0; y < height; ++y)
            {
                var row = (byte*)buffer + y * stride;
                for (var x = 0; x < width; ++x)
                {
                    if (bitDepth == 8)
                        row[x] = row[x] != 0 ? (byte)1 : (byte)0;
                    else
                        ((ushort*)row)[x] = ((ushort*)row)[x] != 0 ? (ushort)1 : (ushort)0;
                }
            }
            return true;
        }

        #endregion

        #region Saturation markers

        internal static bool CombineSaturationMarkersWith24BitPixels(char* original, int width, int height,
            int bitDepth, int originalStride, int minimum, int maximum, Rgb24* underexposureColor, Rgb24* saturationColor,
            int warningPercent, Rgb24* underexposureWarningColor, Rgb24* saturationWarningColor,
            char* rendered24, int renderedStride)
        {
            return _CombineSaturationMarkers(original, width, height, bitDepth, originalStride, minimum, maximum,
                underexposureColor, saturationColor, warningPercent, underexposureWarningColor, saturationWarningColor,
                rendered24, renderedStride, 3);
        }

        internal static bool CombineSaturationMarkersWith32BitPixels(char* original, int width, int height,
            int bitDepth, int originalStride, int minimum, int maximum, Rgb24* underexposureColor, Rgb24* saturationColor,
            int warningPercent, Rgb24* underexposureWarningColor, Rgb24* saturationWarningColor,
            char* rendered32, int renderedStride)
        {
            return _CombineSaturationMarkers(original, width, height, bitDepth, originalStride, minimum, maximum,
                underexposureColor, saturationColor, warningPercent, underexposureWarningColor, saturationWarningColor,
                rendered32, renderedStride, 4);
        }

        /// <summary>
        /// Paints the rendered pixel of each original 8, 16 or 24-bit pixel that lies at or
        /// beyond an end of [minimum, maximum] in the underexposure or saturation colour, and one
        /// within warningPercent of the range from an end in the matching warning colour; the
        /// others, and a 32-bit pixel's alpha, are left as rendered. With 0..4095 and 2 percent,
        /// 4095 is saturated and 4014..4094 are warned.
        /// </summary>
        private static bool _CombineSaturationMarkers(char* original, int width, int height,
            int bitDepth, int originalStride, int minimum, int maximum, Rgb24* underexposureColor, Rgb24* saturationColor,
            int warningPercent, Rgb24* underexposureWarningColor, Rgb24* saturationWarningColor,
            char* rendered, int renderedStride, int renderedBytesPerPixel)
        {
            if ((bitDepth != 8 && bitDepth != 16 && bitDepth != 24) ||
                !_IsValidBuffer(original, width, height, originalStride, bitDepth / 8) ||
                !_IsValidBuffer(rendered, width, height, renderedStride, renderedBytesPerPixel) ||
                minimum > maximum || underexposureColor == null || saturationColor == null ||
                underexposureWarningColor == null || saturationWarningColor == null)
                return false;

            var band = (maximum - minimum) * warningPercent / 100;
            for (var y = 0; y < height; ++y)
            {
                var originalRow = (byte*)original + y * originalStride;
                var renderedPixel = (byte*)rendered + y * renderedStride;
                for (var x = 0; x < width; ++x, renderedPixel += renderedBytesPerPixel)
                {
                    var value = _PixelValue(originalRow, x, bitDepth);
                    if (value <= minimum)
                        _SetColor(renderedPixel, underexposureColor);
                    else if (value >= maximum)
                        _SetColor(renderedPixel, saturationColor);
                    else if (value <= minimum + band)
                        _SetColor(renderedPixel, underexposureWarningColor);
                    else if (value >= maximum - band)
                        _SetColor(renderedPixel, saturationWarningColor);
                }
            }
            return true;
        }

        #endregion
    }
}

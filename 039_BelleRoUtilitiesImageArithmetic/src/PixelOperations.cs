/*
 * Wraps native image-arithmetic routines for IPixels buffers and keeps a managed, row-by-row
 * arithmetic path in its Obsolete region. Each native wrapper validates its IPixels arguments and
 * casts PixelData to a raw pointer, passing it with width, height and stride. Where a result is
 * needed, it allocates the destination through the source's own Create factory. After the
 * NativeMethods call it holds the sources alive with GC.KeepAlive and turns a false return into
 * ImageArithmeticFailureException. Some methods chain others: Convert16BitPixelsTo8BitPixels
 * measures the range and then fills or scales, SubsamplePixelsAndTryConvertTo8Bit subsamples and
 * then converts, and CombineComposites can fall back to a conversion. The class is static and
 * keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using BelleRo.Utilities.BaseTypes;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.Utilities.Image.Arithmetic
{
    /// <summary>
    /// All members are static and share no fields, so calls are independent of each other; the only
    /// coupling is that some public methods call others in this class.
    /// </summary>
    public static class PixelOperations
    {
        #region Public API

        /// <summary>
        /// Writes fillValue through the native routine into the caller's buffer in place. The bit
        /// depth is not checked here; the one caller in this class passes a freshly created 8-bit
        /// buffer.
        /// </summary>
        public static unsafe void Fill8BitPixelsWithSingleValue(IPixels pixels8, Byte fillValue)
        {
            if (pixels8 == null)
                throw new ArgumentNullException("pixels8");

            var sourceWidth = pixels8.Width;
            var sourceHeight = pixels8.Height;
            // The char* cast only gives the pointer the type the native signature takes; no
            // characters are involved, and the stride lets native code step from one row start to
            // the next.
            var srcPtr = (char*)pixels8.PixelData.ToPointer();
            var srcStride = pixels8.Stride;
            var returnValue = NativeMethods.Fill8BitPixelsWithSingleValue(srcPtr, sourceWidth, sourceHeight, srcStride, fillValue);
            // Called after the native call so that pixels8 stays reachable, and cannot be
            // collected or finalized, while native code still uses the raw pointer taken from it.
            GC.KeepAlive(pixels8);

            if (!returnValue)
                throw new ImageArithmeticFailureException("Fill8BitPixelsWithSingleValue failed");
        }

        /// <summary>
        /// Clears the caller's buffer in place by the same pattern as the fill: dimensions, pointer
        /// and stride go to native code, whose false return becomes an exception.
        /// </summary>
        public static unsafe void ZeroPixels(IPixels pixels)
        {
            if (pixels == null)
                throw new ArgumentNullException("pixels");

            var width = pixels.Width;
            var height = pixels.Height;
            var buffer = (char*)pixels.PixelData.ToPointer();
            var stride = pixels.Stride;

            var returnValue = NativeMethods.ZeroPixels(buffer, width, height, stride);
            GC.KeepAlive(pixels);
            if (!returnValue)
                throw new ImageArithmeticFailureException("ZeroPixels failed");
        }
        
        /// <summary>
        /// Writes an 8-bit rendering of an 8- or 16-bit source into a caller-supplied 8-bit buffer
        /// of equal size, with minimumPixelValue and maximumPixelValue as the range handed to
        /// native code.
        /// </summary>
        public static unsafe void ScaleTo8BitsUsingRange(IPixels sourcePixels,
            int minimumPixelValue,
            int maximumPixelValue, IPixels destinationPixels8)
        {
            if (sourcePixels == null)
                throw new ArgumentNullException("sourcePixels");
            if (destinationPixels8 == null)
                throw new ArgumentNullException("destinationPixels8");
            if (sourcePixels.Width != destinationPixels8.Width || sourcePixels.Height != destinationPixels8.Height)
                throw new ArgumentException("The width and height of the provided pixels must be the same");
            if (destinationPixels8.BitDepth != 8)
                throw new ArgumentException("The bit-depth of the destination pixels must be 8");
            if (sourcePixels.BitDepth != 16 && sourcePixels.BitDepth != 8)
                throw new ArgumentException("The bit-depth of the source pixels must be either 8 or 16");
            if (minimumPixelValue < 0 || maximumPixelValue < 0)
                throw new ArgumentException("The minimum and maximum values must be at least zero");
            // The ceiling follows the source depth: for a 16-bit source, min 100 with max 70000
            // throws because 70000 exceeds 65535, while for an 8-bit source a max of 300 already
            // throws.
            var cameraMaximumPixelValue = sourcePixels.BitDepth == 8 ? 255 : 65535;
            if (minimumPixelValue > cameraMaximumPixelValue || maximumPixelValue > cameraMaximumPixelValue)
                throw new ArgumentException("The minimum and maximum values must not exceed the bit depth capacity of the source image");

            var sourceWidth = sourcePixels.Width;
            var sourceHeight = sourcePixels.Height;

            // Both buffers keep their own strides, so source and destination rows may be padded
            // differently even though their width and height match.
            var srcPtr = (char*)sourcePixels.PixelData.ToPointer();
            var srcStride = sourcePixels.Stride;
            var dstPtr = (char*)destinationPixels8.PixelData.ToPointer();
            var dstStride = destinationPixels8.Stride;

            var returnValue = NativeMethods.ScaleTo8BitsUsingRange(
                srcPtr, sourceWidth, sourceHeight, srcStride, sourcePixels.BitDepth, dstPtr, dstStride,
                minimumPixelValue, maximumPixelValue
                );
            // Both objects must stay reachable because native code read one pointer and wrote the
            // other.
            GC.KeepAlive(sourcePixels);
            GC.KeepAlive(destinationPixels8);

            if (!returnValue)
                throw new ImageArithmeticFailureException("ScaleTo8BitsUsingRange failed");
        }
        
        /// <summary>
        /// Same shape as ScaleTo8BitsUsingRange, but both buffers must be 24-bit. Unlike the 8-bit
        /// variant, the minimum and maximum are passed on without a range check in this method.
        /// </summary>
        public static unsafe void ScaleTo24BitsUsingRange(IPixels sourcePixels24,
            int minimumPixelValue,
            int maximumPixelValue, IPixels destinationPixels24)
        {
            if (sourcePixels24 == null)
                throw new ArgumentNullException("sourcePixels24");
            if (destinationPixels24 == null)
                throw new ArgumentNullException("destinationPixels24");
            if (sourcePixels24.Width != destinationPixels24.Width || sourcePixels24.Height != destinationPixels24.Height)
                throw new ArgumentException("The width and height of the provided pixels must be the same");
            if (destinationPixels24.BitDepth != 24)
                throw new ArgumentException("The bit-depth of the destination pixels must be 24");
            if (sourcePixels24.BitDepth != 24)
                throw new ArgumentException("The bit-depth of the source pixels must be 24");

            var sourceWidth = sourcePixels24.Width;
            var sourceHeight = sourcePixels24.Height;
            var srcPtr = (char*)sourcePixels24.PixelData.ToPointer();
            var srcStride = sourcePixels24.Stride;
            var dstPtr = (char*)destinationPixels24.PixelData.ToPointer();
            var dstStride = destinationPixels24.Stride;

            var returnValue = NativeMethods.ScaleTo24BitsUsingRange(
                srcPtr, sourceWidth, sourceHeight, srcStride, sourcePixels24.BitDepth, dstPtr, dstStride,
                minimumPixelValue, maximumPixelValue
                );
            GC.KeepAlive(sourcePixels24);
            GC.KeepAlive(destinationPixels24);

            if (!returnValue)
                throw new ImageArithmeticFailureException("ScaleTo24BitsUsingRange failed");
        }

        /// <summary>
        /// Returns a new 32-bit object and leaves the source untouched; the caller owns the result.
        /// </summary>
        public static unsafe IPixels Convert24BitPixelsTo32BitPixels(IPixels sourcePixels24)
        {
            if (sourcePixels24 == null)
                throw new ArgumentNullException("sourcePixels24");
            // make sure we're given 24 bit pixels
            if (sourcePixels24.BitDepth != 24)
                throw new NotSupportedException("This converter only works on 24 bit Pixels objects");

            var width = sourcePixels24.Width;
            var height = sourcePixels24.Height;
            var srcPtr = (char*)sourcePixels24.PixelData.ToPointer();
            var srcStride = sourcePixels24.Stride;

            // Create is called on the source, so the destination comes from the same factory the
            // source provides, sized to match.
            var destination32 = sourcePixels24.Create(width, height, 32);
            var dstPtr = (char*)destination32.PixelData.ToPointer();
            var dstStride = destination32.Stride;

            var returnValue = NativeMethods.Convert24BitPixelsTo32BitPixels(srcPtr, width, height, srcStride, dstPtr, dstStride);
            // Only the source needs KeepAlive here; destination32 is still referenced by the
            // return statement below.
            GC.KeepAlive(sourcePixels24);

            if (!returnValue)
                throw new ImageArithmeticFailureException("Convert24BitPixelsTo32BitPixels failed");

            return destination32;
        }
        
        /// <summary>
        /// Mirror of the 24-to-32 conversion: validates a 32-bit source and returns a new 24-bit
        /// object of the same size.
        /// </summary>
        public static unsafe IPixels Convert32BitPixelsTo24BitPixels(IPixels sourcePixels32)
        {
            if (sourcePixels32 == null)
                throw new ArgumentNullException("sourcePixels32");
            // make sure we're given 32 bit pixels
            if (sourcePixels32.BitDepth != 32)
                throw new NotSupportedException("This converter only works on 32 bit Pixels objects");

            var width = sourcePixels32.Width;
            var height = sourcePixels32.Height;
            var srcPtr = (char*)sourcePixels32.PixelData.ToPointer();
            var srcStride = sourcePixels32.Stride;
            var destination24 = sourcePixels32.Create(width, height, 24);
            var dstPtr = (char*)destination24.PixelData.ToPointer();
            var dstStride = destination24.Stride;

            var returnValue = NativeMethods.Convert32BitPixelsTo24BitPixels(srcPtr, width, height, srcStride, dstPtr, dstStride);
            GC.KeepAlive(sourcePixels32);

            if (!returnValue)
                throw new ImageArithmeticFailureException("Convert32BitPixelsTo24BitPixels failed");

            return destination24;
        }

        /// <summary>
        /// Used by CombineComposites when only a grayscale composite exists. It returns a new
        /// 32-bit object built from an 8-bit source.
        /// </summary>
        public static unsafe IPixels Convert8BitPixelsTo32BitPixels(IPixels pixels8)
        {
            if (pixels8 == null)
                throw new ArgumentNullException("pixels8");
            // make sure we're given 8 bit pixels
            if (pixels8.BitDepth != 8)
                throw new NotSupportedException("This converter only works on 8 bit Pixels objects");

            var width = pixels8.Width;
            var height = pixels8.Height;
            var srcPtr = (char*)pixels8.PixelData.ToPointer();
            var srcStride = pixels8.Stride;
            var destination32 = pixels8.Create(width, height, 32);
            var dstPtr = (char*)destination32.PixelData.ToPointer();
            var dstStride = destination32.Stride;

            var returnValue = NativeMethods.Convert8BitPixelsTo32BitPixels(
                srcPtr, width, height, srcStride, dstPtr, dstStride);
            GC.KeepAlive(pixels8);

            if (!returnValue)
                throw new ImageArithmeticFailureException("Convert8BitPixelsTo32BitPixels failed");

            return destination32;
        }

        /// <summary>
        /// Produces a new 8-bit image from an 8-, 16- or 24-bit source. The low and high thresholds
        /// and the inclusive flag are passed unchanged to the native routine; this wrapper does not
        /// compare or check them.
        /// </summary>
        public static unsafe IPixels ThresholdTo8Bits(IPixels pixels, 
            Int32 thresholdLow, Int32 thresholdHigh, Boolean inclusive)
        {
            if (pixels == null)
                throw new ArgumentNullException("pixels");
            // make sure we're given 8, 16 or 24 bit pixels
            if (pixels.BitDepth != 8 
                && pixels.BitDepth != 16 
                && pixels.BitDepth != 24)
                throw new NotSupportedException("This function only works on 8, 16, and 24 bit Pixels objects");

            var width = pixels.Width;
            var height = pixels.Height;
            var srcPtr = (char*)pixels.PixelData.ToPointer();
            var srcStride = pixels.Stride;

            // The result is always 8-bit whatever the source depth, so its stride is read from the
            // new object rather than derived from the source stride.
            var result = pixels.Create(width, height, 8);
            var destinationPtr = (char*)result.PixelData.ToPointer();
            var destinationStride = result.Stride;

            var returnValue = NativeMethods.ThresholdTo8Bits(
                srcPtr, width, height, pixels.BitDepth, srcStride,
                destinationPtr, destinationStride,
                thresholdLow, thresholdHigh, inclusive);
            GC.KeepAlive(pixels);

            if (!returnValue)
                throw new ImageArithmeticFailureException("ThresholdTo8Bits failed");

            return result;
        }

        /// <summary>
        /// Merges a 32-bit color composite with an 8-bit grayscale composite into a new 32-bit
        /// image. When one of them is null, the other alone is returned in 32-bit form, and when
        /// both are null the result is null.
        /// </summary>
        public static unsafe IPixels CombineComposites(IPixels colorComposite32, IPixels grayscaleComposite8)
        {
            // we're combining 32 bit color and 8 gray to create a final 32 bit color
            if (colorComposite32 == null && grayscaleComposite8 == null)
                return null;
            // This branch returns a copy rather than the same instance, so the caller may change
            // the result without touching colorComposite32. No bit-depth check is made on this
            // path.
            if (grayscaleComposite8 == null)
            {
                var clone = colorComposite32.Create(colorComposite32.Width, colorComposite32.Height, colorComposite32.BitDepth);
                clone.CopyFrom(colorComposite32);
                return clone;
            }
            // The size and depth checks below apply only when both composites are present; here
            // the 8-bit check inside the conversion is the only one made.
            if (colorComposite32 == null)
                return Convert8BitPixelsTo32BitPixels(grayscaleComposite8);
            
            var width = colorComposite32.Width;
            var height = colorComposite32.Height;

            // make sure they're the same size
            if (width != grayscaleComposite8.Width || 
                height != grayscaleComposite8.Height)
                throw new ArgumentException("Both composites have to be of the same size");
            // make sure the color composite is 32 bits
            if (colorComposite32.BitDepth != 32 || grayscaleComposite8.BitDepth != 8)
                throw new ArgumentException("Wrong bit-depth for the composites");

            var colorPtr = (char*)colorComposite32.PixelData.ToPointer();
            var colorStride = colorComposite32.Stride;
            var grayPtr = (char*)grayscaleComposite8.PixelData.ToPointer();
            var grayStride = grayscaleComposite8.Stride;
            // The combined image is a third buffer, so neither input is modified.
            var combined = colorComposite32.Create(width, height, 32);
            var destinationPtr = (char*)combined.PixelData.ToPointer();
            var destinationStride = combined.Stride;

            var returnValue = NativeMethods.CombineComposites(colorPtr, width, height, colorStride,
                grayPtr, grayStride, destinationPtr, destinationStride);
            GC.KeepAlive(colorComposite32);
            GC.KeepAlive(grayscaleComposite8);

            if (!returnValue)
                throw new ImageArithmeticFailureException("CombineComposites failed");

            return combined;
        }

        /// <summary>
        /// Has no argument checks of its own; SubsamplePixels validates null, scaleFactor and bit
        /// depth before calling it. The destination keeps the source bit depth.
        /// </summary>
        private static unsafe IPixels _SubsamplePixels(IPixels sourcePixels, double scaleFactor)
        {
            var sourceBitDepth = sourcePixels.BitDepth;
            var sourceHeight = sourcePixels.Height;
            var sourceWidth = sourcePixels.Width;
            // The size is truncated and then clamped to at least 1. For a 1000x3 source with
            // scaleFactor 0.25, the width becomes 250 and the height 3*0.25 = 0.75, truncated to 0
            // and raised to 1.
            var dstWidth = Math.Max((Int32)(sourceWidth * scaleFactor), 1);
            var dstHeight = Math.Max((Int32)(sourceHeight * scaleFactor), 1);
            var sourcePtr = (char*)sourcePixels.PixelData.ToPointer();
            var sourceStride = sourcePixels.Stride;

            IPixels subsampled = sourcePixels.Create(dstWidth, dstHeight, sourceBitDepth);
            var dstPtr = (char*)subsampled.PixelData.ToPointer();
            var dstStride = subsampled.Stride;

            var returnValue = NativeMethods.SubsamplePixels(
                sourcePtr, sourceWidth, sourceHeight, sourceStride, sourceBitDepth,
                dstPtr, dstWidth, dstHeight, dstStride,
                scaleFactor);
            GC.KeepAlive(sourcePixels);

            if (!returnValue)
                throw new ImageArithmeticFailureException("SubsamplePixels failed");

            return subsampled;
        }
        
        /// <summary>
        /// Converts 16-bit to 8-bit by first asking native code for the actual minimum and maximum.
        /// It then stretches that measured range into the new 8-bit image through
        /// ScaleTo8BitsUsingRange.
        /// </summary>
        public static unsafe IPixels Convert16BitPixelsTo8BitPixels(IPixels sourcePixels)
        {
            if (sourcePixels == null)
                throw new ArgumentNullException("sourcePixels");
            if (sourcePixels.BitDepth != 16)
                throw new ArgumentOutOfRangeException("sourcePixels", "Source pixels must be 16 bit.");

            var rawSrcHeight = sourcePixels.Height;
            var rawSrcWidth = sourcePixels.Width;

            var minimumPixelValue = 0;
            var maximumPixelValue = 0;
            var sourcePtr = (char*)sourcePixels.PixelData.ToPointer();
            var sourceStride = sourcePixels.Stride;

            // The min and max locals are filled by the native call through their addresses; they
            // start at 0 only because C# needs them assigned.
            var returnValue = NativeMethods.GetMinimumAndMaximumPixelValueOf16BitBuffer((UInt16*)sourcePtr, rawSrcWidth, rawSrcHeight,
                sourceStride, &minimumPixelValue, &maximumPixelValue);
            if (!returnValue)
                throw new ImageArithmeticFailureException("Failed to get min/max pixel value from source pixels.");

            // The destination is created only after the range call succeeds, so a failure there
            // allocates nothing.
            IPixels convertedPixels = sourcePixels.Create(rawSrcWidth, rawSrcHeight, 8);

            // For example, an image whose every pixel is 1000 has min = max = 1000 and is filled
            // with 255, while an all-zero image stays 0. Any range with distinct ends goes to the
            // scaler.
            if (minimumPixelValue == maximumPixelValue)
            {
                // the images are entirely one color
                // ScaleTo8BitsUsingRange doesn't handle this correctly
                var fillValue = maximumPixelValue == 0 ? (Byte)0 : (Byte)255;
                Fill8BitPixelsWithSingleValue(convertedPixels, fillValue);
            }
            else
            {
                ScaleTo8BitsUsingRange(sourcePixels, minimumPixelValue, maximumPixelValue, convertedPixels);
            }
            
            // Keeps the source alive across the native min/max call above; the scale path holds
            // its own KeepAlive internally.
            GC.KeepAlive(sourcePixels);

            return convertedPixels;
        }

        /// <summary>
        /// Public entry point that enforces the preconditions _SubsamplePixels relies on: a
        /// non-null source, a positive scaleFactor, and a depth of 8, 16 or 24.
        /// </summary>
        public static IPixels SubsamplePixels(IPixels sourcePixels, Double scaleFactor)
        {
            if (sourcePixels == null)
                throw new ArgumentNullException("sourcePixels");
            if (scaleFactor <= 0)
                throw new ArgumentOutOfRangeException("scaleFactor");
            if (sourcePixels.BitDepth != 8 && sourcePixels.BitDepth != 16 && sourcePixels.BitDepth != 24)
                throw new NotSupportedException("SubsamplePixelsAnyBitDepth only supports 8, 16 & 24 bit images");

            var subsampled = _SubsamplePixels(sourcePixels, scaleFactor);

            return subsampled;
        }

        /// <summary>
        /// Since subsampling keeps the bit depth, only 16-bit inputs are converted; 8- and 24-bit
        /// results come back at their original depth.
        /// </summary>
        public static IPixels SubsamplePixelsAndTryConvertTo8Bit(IPixels sourcePixels, Double scaleFactor)
        {
            var subsampled = SubsamplePixels(sourcePixels, scaleFactor);

            // Reading sourcePixels.BitDepth is reached only after SubsamplePixels has returned, so
            // a null source has already thrown ArgumentNullException.
            if (sourcePixels.BitDepth == 16)
                subsampled = Convert16BitPixelsTo8BitPixels(subsampled);
            
            return subsampled;
        }

        /// <summary>
        /// Accepts 8, 24 and 48 bits for conversion and passes 16 through. Depth 1 and 32 raise
        /// NotSupportedException, and every other depth raises ArgumentException.
        /// </summary>
        public static unsafe IPixels ConvertAnyBitPixelsTo16BitPixels(IPixels pixels)
        {
            if (pixels == null)
                throw new ArgumentNullException("pixels");
            if (pixels.BitDepth == 1)
                throw new NotSupportedException("Binary images not yet implemented");
            if (pixels.BitDepth == 32)
                throw new NotSupportedException("We don't support 32 bit to 16 bit conversion");
            if (pixels.BitDepth != 8 && pixels.BitDepth != 16 && pixels.BitDepth != 24 && pixels.BitDepth != 48)
                throw new ArgumentException("Pixels object has unknown bit depth");

            // A 16-bit input is returned as the same instance, not a copy, so the caller then
            // shares the buffer with the argument.
            if (pixels.BitDepth == 16)
                return pixels;

            var width = pixels.Width;
            var height = pixels.Height;
            var srcPtr = (char*)pixels.PixelData.ToPointer();
            var srcStride = pixels.Stride;
            // The destination pointer is typed Int16* to match the native signature, while the
            // source keeps the generic char* cast because its depth varies.
            var destination16 = pixels.Create(width, height, 16);
            var dstPtr = (Int16*)destination16.PixelData.ToPointer();
            var dstStride = destination16.Stride;

            var returnValue = NativeMethods.ConvertAnyBitPixelsTo16BitPixels(
                srcPtr, width, height, srcStride, pixels.BitDepth,
                dstPtr, dstStride);
            GC.KeepAlive(pixels);

            if (!returnValue)
                throw new ImageArithmeticFailureException("ConvertAnyBitPixelsTo16BitPixels failed");

            return destination16;
        }

        /// <summary>
        /// Fills a histogram of 2^numberOfHistogramBinBits bins through native code. The minimum
        /// pixel value, maximum pixel value and significant bit depth that native code reports come
        /// back through the out parameters.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "3#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "4#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "5#")]
        public static unsafe Int32[] CalculateHistogram(IPixels pixels, Int32 cameraBitDepth, 
            Int32 numberOfHistogramBinBits, out Int32 minimumPixelValue, 
            out Int32 maximumPixelValue, out Int32 significantImageBitDepth)
        {
            if (pixels == null)
                throw new ArgumentNullException("pixels");
            
            var width = pixels.Width;
            var height = pixels.Height;
            var buffer = (char*)pixels.PixelData.ToPointer();
            var stride = pixels.Stride;
            var imageBitDepth = pixels.BitDepth;

            // A bin-bit count of 0 means use the default for the depth: 8 bits (256 bins) for 8-
            // and 24-bit images, 12 bits (4096 bins) for 16-bit. Any nonzero value is kept as
            // given, and other image depths throw.
            switch(imageBitDepth)
            {
                case 8:
                case 24:
                    if (numberOfHistogramBinBits == 0)
                        numberOfHistogramBinBits = 8;
                    break;
                case 16:
                    if (numberOfHistogramBinBits == 0)
                        numberOfHistogramBinBits = 12;
                    break;
                default:
                    throw new ImageArithmeticFailureException("CalculateHistogram failed: illegal image bit depth");
            }

            var minimum = 0;
            var maximum = 0;
            Int32 significantBitDepth;
            // For 12 bin bits this gives 2^12 = 4096 bins, so the native block below is 4096 * 4 =
            // 16384 bytes, four bytes per Int32 bin.
            var numberOfBins = (Int32)Math.Pow(2, numberOfHistogramBinBits);
            var histogram = new Int32[numberOfBins];
            // we have to pass the bins as an unmanaged pointer to an array
            var numberOfBinsBytes = numberOfBins*4;
            var histogramPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(numberOfBinsBytes);
            var histogramNativePointer = (Int32*)histogramPtr.ToPointer();
            // set everything to zero in the array
            for (var i = 0; i < numberOfBins; ++i)
            {
                // Marshal.AllocHGlobal does not zero its memory, so every bin is cleared before
                // native code accumulates counts into it.
                histogramNativePointer[i] = 0;
            }

            // cameraBitDepth is passed alongside the image's own depth; native code returns the
            // significant bit depth and the min/max by writing through the three local addresses.
            var returnValue  = NativeMethods.CalculateHistogram(buffer, width, height, stride,
                imageBitDepth, cameraBitDepth, histogramNativePointer, numberOfBins,
                &significantBitDepth, &minimum, &maximum);

            // copy the histogram data to the managed array
            System.Runtime.InteropServices.Marshal.Copy(histogramPtr, histogram, 0, numberOfBins);
            // we are responsible for releasing the native memory (and protecting pointers appropriately)
            System.Runtime.InteropServices.Marshal.FreeHGlobal(histogramPtr);

            // The copy and the free above run before returnValue is checked, so the native block
            // is released whether or not the native call reported success.
            minimumPixelValue = minimum;
            maximumPixelValue = maximum;
            significantImageBitDepth = significantBitDepth;

            GC.KeepAlive(pixels);

            // The histogram and out values are returned only when native code reports success;
            // otherwise an exception is thrown instead.
            if (!returnValue)
                throw new ImageArithmeticFailureException("CalculateHistogram failed");

            return histogram;
        }

        /// <summary>
        /// Returns the threshold native code computes for the image. The bit depth is passed
        /// through without a check here, so an unsupported depth surfaces as the failure exception.
        /// </summary>
        public static unsafe Int32 IsodataAutoThreshold(IPixels pixels)
        {
            if (pixels == null)
                throw new ArgumentNullException("pixels");

            var width = pixels.Width;
            var height = pixels.Height;
            var bitDepth = pixels.BitDepth;
            var inputBuffer = (char*)pixels.PixelData.ToPointer();
            var stride = pixels.Stride;

            Int32 threshold;
            var returnValue = NativeMethods.IsodataAutoThreshold(inputBuffer, width, height, bitDepth, stride, &threshold);
            GC.KeepAlive(pixels);

            if (!returnValue)
                throw new ImageArithmeticFailureException("IsodataAutoThreshold failed");

            return threshold;
        }

        /// <summary>
        /// Changes the caller's buffer in place; no new image is created and nothing is returned.
        /// </summary>
        public static unsafe void BinarizeImage(IPixels pixels)
        {
            if (pixels == null)
                throw new ArgumentNullException("pixels");
            
            var width = pixels.Width;
            var height = pixels.Height;
            var bitDepth = pixels.BitDepth;
            var inputBuffer = (Char*)pixels.PixelData.ToPointer();
            var inputStride = pixels.Stride;

            var returnValue = NativeMethods.BinarizeImage(inputBuffer, width, height, bitDepth, inputStride);
            GC.KeepAlive(pixels);

            if (!returnValue)
                throw new ImageArithmeticFailureException("BinarizeImage failed");
        }

        // -------------- 24-bit display support --------------

        public static unsafe void CombineSaturationMarkersWith24BitPixels(IPixels originalPixels, 
            Int32 min, Int32 max,
            RgbTriple24 underexposureColor, RgbTriple24 saturationColor, Int32 warningPercent,
            RgbTriple24 underexposureWarningColor, RgbTriple24 saturationWarningColor, IPixels renderedPixels24)
        {
            // This method dereferences both arguments without a null check, so a null argument
            // fails here with NullReferenceException rather than ArgumentNullException.
            var originalBufferPtr = (Char*)originalPixels.PixelData.ToPointer();
            var originalWidth = originalPixels.Width;
            var originalHeight = originalPixels.Height;
            var originalBitDepth = originalPixels.BitDepth;
            var originalStride = originalPixels.Stride;

            var renderBuffer = renderedPixels24.PixelData.ToPointer();
            var renderWidth = renderedPixels24.Width;
            var renderHeight = renderedPixels24.Height;
            var renderStride = renderedPixels24.Stride;

            // The dimensions must match exactly and the render target must be 24-bit; the original
            // may have any depth the native routine accepts.
            if (renderWidth != originalWidth || renderHeight != originalHeight)
                throw new ImageArithmeticFailureException("Incompatible render pixel width or height");
            if (renderedPixels24.BitDepth != 24)
                throw new ImageArithmeticFailureException("Incompatible render bit depth");
            
            // Each RgbTriple24 is copied field by field into an Rgb24 local so its address can be
            // handed to native code as a pointer; stack locals need no pinning.
            var ucolor = new Rgb24();
            ucolor.R = underexposureColor.R;
            ucolor.G = underexposureColor.G;
            ucolor.B = underexposureColor.B;

            var scolor = new Rgb24();
            scolor.R = saturationColor.R;
            scolor.G = saturationColor.G;
            scolor.B = saturationColor.B;

            var uwcolor = new Rgb24();
            uwcolor.R = underexposureWarningColor.R;
            uwcolor.G = underexposureWarningColor.G;
            uwcolor.B = underexposureWarningColor.B;

            var swcolor = new Rgb24();
            swcolor.R = saturationWarningColor.R;
            swcolor.G = saturationWarningColor.G;
            swcolor.B = saturationWarningColor.B;

            // A false return is reported as an unexpected original bit depth, which is the message
            // chosen for every native failure of this call.
            if (!NativeMethods.CombineSaturationMarkersWith24BitPixels(originalBufferPtr, originalWidth,
                originalHeight, originalBitDepth, originalStride, min, max, &ucolor, &scolor, warningPercent,
                &uwcolor, &swcolor, 
                (Char*)renderBuffer,
                renderStride))
                throw new ImageArithmeticFailureException("Unexpected original pixel bit depth");
            GC.KeepAlive(originalPixels);
            GC.KeepAlive(renderedPixels24);
        }

        /// <summary>
        /// Same steps as the 24-bit variant, but the render target must be 32-bit and the 32-bit
        /// native routine is called.
        /// </summary>
        public static unsafe void CombineSaturationMarkersWith32BitPixels(IPixels originalPixels, 
            Int32 min, Int32 max,
            RgbTriple24 underexposureColor, RgbTriple24 saturationColor, Int32 warningPercent,
            RgbTriple24 underexposureWarningColor, RgbTriple24 saturationWarningColor, IPixels renderedPixels32)
        {
            var originalBufferPtr = (Char*)originalPixels.PixelData.ToPointer();
            var originalWidth = originalPixels.Width;
            var originalHeight = originalPixels.Height;
            var originalBitDepth = originalPixels.BitDepth;
            var originalStride = originalPixels.Stride;

            var renderBuffer = renderedPixels32.PixelData.ToPointer();
            var renderWidth = renderedPixels32.Width;
            var renderHeight = renderedPixels32.Height;
            var renderStride = renderedPixels32.Stride;

            if (renderWidth != originalWidth || renderHeight != originalHeight)
                throw new ImageArithmeticFailureException("Incompatible render pixel width or height");
            if (renderedPixels32.BitDepth != 32)
                throw new ImageArithmeticFailureException("Incompatible render bit depth");

            // As in the 24-bit variant, the four marker colors are copied into addressable Rgb24
            // locals before the native call.
            var ucolor = new Rgb24();
            ucolor.R = underexposureColor.R;
            ucolor.G = underexposureColor.G;
            ucolor.B = underexposureColor.B;

            var scolor = new Rgb24();
            scolor.R = saturationColor.R;
            scolor.G = saturationColor.G;
            scolor.B = saturationColor.B;

            var uwcolor = new Rgb24();
            uwcolor.R = underexposureWarningColor.R;
            uwcolor.G = underexposureWarningColor.G;
            uwcolor.B = underexposureWarningColor.B;

            var swcolor = new Rgb24();
            swcolor.R = saturationWarningColor.R;
            swcolor.G = saturationWarningColor.G;
            swcolor.B = saturationWarningColor.B;

            if (!NativeMethods.CombineSaturationMarkersWith32BitPixels(originalBufferPtr, originalWidth,
                originalHeight, originalBitDepth, originalStride, min, max, &ucolor, &scolor, warningPercent,
                &uwcolor, &swcolor, 
                (Char*)renderBuffer,
                renderStride))
                throw new ImageArithmeticFailureException("Unexpected original pixel bit depth");
            GC.KeepAlive(originalPixels);
            GC.KeepAlive(renderedPixels32);
        }
        // ------------------------------------------------------
        
        #endregion

        #region Obsolete

        public static Boolean PerformArithmeticOperation(
            IPixels sourcePixelsA, IPixels sourcePixelsB, Double constant,
            IPixels resultPixels, ImageArithmeticOperationType operationType, Boolean normalize)
        {
            // Unlike the native wrappers, this method returns false for unsupported or mismatched
            // inputs instead of throwing. The result must be 16-bit and the same size as
            // sourcePixelsA.
            if (sourcePixelsA.BitDepth != 8 && sourcePixelsA.BitDepth != 16)
                return false;
            if (resultPixels.BitDepth != 16 ||
                sourcePixelsA.Width != resultPixels.Width ||
                sourcePixelsA.Height != resultPixels.Height)
                return false;
            // sourcePixelsB is optional and is checked only when present; a null B reaches the
            // operations as a null row list.
            if (sourcePixelsB != null)
                if ((sourcePixelsB.BitDepth != 8 && sourcePixelsB.BitDepth != 16) ||
                    sourcePixelsA.Width != sourcePixelsB.Width ||
                    sourcePixelsA.Height != sourcePixelsB.Height)
                    return false;

            // get a method reference to the operation we want to perform
            Action<IList<Int32>, IList<Int32>, Double, IList<Double>> operation;
            var imageOperation = operationType;
            // Each case selects a delegate that takes (row of A, row of B, constant, result row),
            // so the row loop below needs no knowledge of which operation runs. An unknown
            // operation type returns false.
            switch (imageOperation)
            {
                case ImageArithmeticOperationType.AddConstant:
                    operation = _AddConstantToBuffer;
                    break;
                case ImageArithmeticOperationType.AddImage:
                    operation = _AddBufferToBuffer;
                    break;
                case ImageArithmeticOperationType.ClipConstant:
                    operation = _ClipBufferByConstant;
                    break;
                case ImageArithmeticOperationType.DivideImage:
                    operation = _DivideBufferByBuffer;
                    break;
                case ImageArithmeticOperationType.MaxImage:
                    operation = _MaximumBufferToBuffer;
                    break;
                case ImageArithmeticOperationType.MinImage:
                    operation = _MinimumBufferToBuffer;
                    break;
                case ImageArithmeticOperationType.MultiplyConstant:
                    operation = _MultiplyBufferByConstant;
                    break;
                case ImageArithmeticOperationType.MultiplyImage:
                    operation = _MultiplyBufferByBuffer;
                    break;
                case ImageArithmeticOperationType.SubtractImage:
                    operation = _SubtractBufferFromBuffer;
                    break;
                default:
                    return false;
            }

            var width = sourcePixelsA.Width;
            var height = sourcePixelsA.Height;

            // These two Int32 row buffers are allocated once and refilled for every row, so
            // operations that modify buffer1 in place only ever affect the current row.
            var bufferA = new Int32[width];
            var bufferB = new Int32[width];
            Double[] resultBuffer = null;
            Double[][] resultBufferArray = null;
            var sum = 0.0;
            // Without normalization, a single result row is reused and written out immediately.
            // With normalization, every row's results must be kept until the whole-image total is
            // known, so one array per row is allocated.
            if (normalize)
                resultBufferArray = new Double[height][];
            else
                resultBuffer = new Double[width];

            for (var row = 0; row < height; ++row)
            {
                // For a null or non-8/16-bit source the returned list is null; otherwise it is the
                // same buffer passed in, now holding this row widened to Int32.
                var listA = _FillBufferWithPixelData(sourcePixelsA, bufferA, row);
                var listB = _FillBufferWithPixelData(sourcePixelsB, bufferB, row);

                if (normalize)
                {
                    // The sum of the original A values is taken before the operation runs, as
                    // subtract, add, max and min change listA in place.
                    sum += listA.Sum();
                    resultBuffer = new Double[width];
                    operation(listA, listB, constant, resultBuffer);
                    resultBufferArray[row] = resultBuffer;
                }
                else
                {
                    // The result row is clipped and stored into resultPixels before the next
                    // iteration overwrites resultBuffer.
                    operation(listA, listB, constant, resultBuffer);
                    _ClipResultRow(resultBuffer, resultPixels, row);
                }
            }

            // Normalization runs only after every row has been computed, because its scale factor
            // depends on the totals over the whole image.
            if (normalize)
                _NormalizeResult(sum, resultBufferArray, resultPixels);

            // true is returned only after every row has been written to resultPixels.
            return true;
        }

        /// <summary>
        /// Widens one row of an 8- or 16-bit image into the Int32 buffer. The row start is found by
        /// adding row * Stride bytes to the base pointer before any cast, because Stride is a byte
        /// count.
        /// </summary>
        private static unsafe IList<Int32> _FillBufferWithPixelData(
            IPixels pixels, IList<Int32> buffer, Int32 row)
        {
            // it's ok to pass a null pixels to this method
            if (pixels == null)
                return null;

            // Only the first Width entries are written, so the buffer must be at least that long;
            // PerformArithmeticOperation sizes it to the width of A, which B and the result are
            // required to share.
            if (pixels.BitDepth == 8)
            {
                var sourcePtr = (Byte*)pixels.PixelData.ToPointer() + row * pixels.Stride;
                for (var x = 0; x < pixels.Width; ++x)
                {
                    buffer[x] = sourcePtr[x];
                }
                return buffer;
            }
            if (pixels.BitDepth == 16)
            {
                var sourcePtr = (UInt16*)((Byte*)pixels.PixelData.ToPointer() + row * pixels.Stride);
                for (var x = 0; x < pixels.Width; ++x)
                {
                    buffer[x] = sourcePtr[x];
                }
                return buffer;
            }
            // Any other bit depth yields null, as a null pixels argument does.
            return null;
        }

        /// <summary>
        /// Writes one result row into a 16-bit image, clamping each value to 0..65535 before the
        /// cast truncates it. For example, -3.2 becomes 0, 70000 becomes 65535 and 12.9 becomes 12.
        /// </summary>
        private static unsafe void _ClipResultRow(IList<Double> data, IPixels result, Int32 row)
        {
            // The row address is computed in bytes from the stride and only then cast to UInt16*,
            // so padded strides are honoured.
            var sourcePtr = (UInt16*)((Byte*)result.PixelData.ToPointer() + result.Stride * row);
            for (var x = 0; x < data.Count; ++x)
                sourcePtr[x] = (UInt16)Math.Max(0, Math.Min(65535, data[x]));
        }

        /// <summary>
        /// Rescales all result rows by one factor so that their total equals sum, the total of the
        /// original A pixels. For instance, if A sums to 1000 and the results sum to 2000, every
        /// value is multiplied by 0.5 before clipping.
        /// </summary>
        private static void _NormalizeResult(Double sum, IList<Double[]> buffer, IPixels output)
        {
            // retrieve total 
            var imageSum = buffer.Sum(a => a.Sum());

            // normalize the result so the sum is the same as the original data
            var normalize = sum/imageSum;
            // Clipping happens after scaling, so the written image's total can still differ from
            // sum when some scaled values fall outside 0..65535.
            for (var row = 0; row < output.Height; ++row)
            {
                var buf = buffer[row];
                for (var i = 0; i < buf.Length; ++i)
                    buf[i] = buf[i]*normalize;
                _ClipResultRow(buf, output, row);
            }
        }

        /// <summary>
        /// Subtracts B from A in place in buffer1 when B is present, and then adds the constant
        /// into result; with B null this is just A + constant.
        /// </summary>
        private static void _SubtractBufferFromBuffer(
            IList<Int32> buffer1, IList<Int32> buffer2, Double constant, IList<Double> result)
        {
            if (buffer2 != null)
            {
                for (var i = 0; i < buffer1.Count; ++i)
                    buffer1[i] = buffer1[i] - buffer2[i];
            }
            _AddConstant(buffer1, constant, result);
        }

        /// <summary>
        /// The B row is ignored; the result is each A value plus the constant.
        /// </summary>
        private static void _AddConstantToBuffer(
            IList<Int32> buffer1, IList<Int32> unused, Double constant, IList<Double> result)
        {
            _AddConstant(buffer1, constant, result);
        }

        /// <summary>
        /// When B is present, buffer1 holds A + B afterwards and result holds A + B + constant; for
        /// example, 10 + 20 with constant 5 gives 35.
        /// </summary>
        private static void _AddBufferToBuffer(IList<Int32> buffer1, IList<Int32> buffer2, Double constant, IList<Double> result)
        {
            if (buffer2 != null)
            {
                for (var i = 0; i < buffer1.Count; ++i)
                    buffer1[i] = buffer1[i] + buffer2[i];
            }
            _AddConstant(buffer1, constant, result);
        }

        /// <summary>
        /// Computes A * constant / B per pixel and yields 0 wherever B is 0. For example, A = 10, B
        /// = 4 and constant 2 give 5. B must be non-null here.
        /// </summary>
        private static void _DivideBufferByBuffer(IList<Int32> buffer1, IList<Int32> buffer2, Double constant, IList<Double> result)
        {
            // Both branches produce the same values when the constant is 1; the second branch only
            // leaves out the multiplication.
            if (!constant.Equals(1))
            {
                for (var i = 0; i < buffer1.Count; ++i)
                {
                    if (buffer2[i] == 0)
                        result[i] = 0;
                    else
                        result[i] = (buffer1[i] * constant)/buffer2[i];
                }
            } else
            {
                for (var i = 0; i < buffer1.Count; ++i)
                {
                    if (buffer2[i] == 0)
                        result[i] = 0;
                    else
                        result[i] = (Double) buffer1[i]/buffer2[i];
                }
            }
        }

        /// <summary>
        /// Keeps the larger of A and B in buffer1 and then adds the constant; the B row must be
        /// present.
        /// </summary>
        private static void _MaximumBufferToBuffer(IList<Int32> buffer1, IList<Int32> buffer2, Double constant, IList<Double> result)
        {
            for (var i = 0; i < buffer1.Count; ++i)
                buffer1[i] = Math.Max(buffer1[i], buffer2[i]);
            _AddConstant(buffer1, constant, result);
        }

        /// <summary>
        /// Keeps the smaller of A and B in buffer1 and then adds the constant; as with the maximum,
        /// a null B row cannot be used.
        /// </summary>
        private static void _MinimumBufferToBuffer(IList<Int32> buffer1, IList<Int32> buffer2, Double constant, IList<Double> result)
        {
            for (var i = 0; i < buffer1.Count; ++i)
                buffer1[i] = Math.Min(buffer1[i], buffer2[i]);
            _AddConstant(buffer1, constant, result);
        }

        /// <summary>
        /// Scales each A value by the constant; buffer1 is not modified and B is ignored.
        /// </summary>
        private static void _MultiplyBufferByConstant(IList<Int32> buffer1, IList<Int32> unused, Double constant, IList<Double> result)
        {
            for (var i = 0; i < buffer1.Count; ++i)
                result[i] = buffer1[i] * constant;
        }

        /// <summary>
        /// The first operand is cast to Double before multiplying, so two 16-bit values such as
        /// 65535 * 65535 = 4294836225, which exceeds Int32.MaxValue, are computed without integer
        /// overflow.
        /// </summary>
        private static void _MultiplyBufferByBuffer(IList<Int32> buffer1, IList<Int32> buffer2, Double constant, IList<Double> result)
        {
            if (!constant.Equals(1))
            {
                for (var i = 0; i < buffer1.Count; ++i)
                    result[i] = (Double)buffer1[i] * buffer2[i] * constant;
            } else
            {
                for (var i = 0; i < buffer1.Count; ++i)
                    result[i] = (Double)buffer1[i] * buffer2[i];
            }
        }

        /// <summary>
        /// Shared tail of the add, subtract, maximum and minimum operations: result[i] = buffer[i]
        /// + constant for every element of buffer.
        /// </summary>
        private static void _AddConstant(IList<Int32> buffer, Double constant, IList<Double> result)
        {
            for (var i = 0; i < buffer.Count; ++i)
                result[i] = buffer[i] + constant;
        }

        /// <summary>
        /// Caps each A value at the constant; with constant 200, a pixel of 300 becomes 200 and a
        /// pixel of 150 stays 150.
        /// </summary>
        private static void _ClipBufferByConstant(IList<Int32> buffer1, IList<Int32> unused, Double constant, IList<Double> result)
        {
            for (var i = 0; i < buffer1.Count; ++i)
                result[i] = Math.Min(buffer1[i], constant);
        }

        /// <summary>
        /// Only 8- and 16-bit images are averaged; every other depth throws
        /// NotImplementedException.
        /// </summary>
        public static Double CalculateMean(IPixels pixels)
        {
            if (pixels == null)
                throw new ArgumentNullException("pixels");

            if (pixels.BitDepth == 8 || pixels.BitDepth == 16)
                return _CalculateMeanPixels(pixels);

            throw new NotImplementedException("CalculateMean is not implemented for the given input pixel bit depth");
        }

        /// <summary>
        /// Averages over Width * Height pixels; an empty image returns 0 instead of dividing by
        /// zero.
        /// </summary>
        private static unsafe Double _CalculateMeanPixels(IPixels pixels)
        {
            var area = pixels.Width * pixels.Height;
            if (area <= 0)
                return 0;

            var mean = 0.0;
            var rowPtr = (Byte*)pixels.PixelData.ToPointer();
            // rowPtr advances by Stride bytes, so the padding at the end of each row is skipped
            // and never summed.
            for (var i = 0; i < pixels.Height; ++i, rowPtr += pixels.Stride)
            {
                // Each row is summed as Int32 and accumulated into a double. For a 2x2 8-bit image
                // holding 10, 20, 30 and 40, the total is 100 and the mean is 25.
                mean += pixels.BitDepth != 16 ? _SumRow8(rowPtr, pixels.Width) : _SumRow16((UInt16*)rowPtr, pixels.Width);
            }
            return mean / area;
        }

        /// <summary>
        /// Sums count consecutive bytes starting at buffer; the pointer is a local copy, so the
        /// caller's rowPtr is unchanged.
        /// </summary>
        private static unsafe Int32 _SumRow8(Byte* buffer, Int32 count)
        {
            Int32 sum = 0;
            for (var i = 0; i < count; ++i)
                sum += *buffer++;
            return sum;
        }

        /// <summary>
        /// Sums count consecutive 16-bit values; the caller passes the row start already cast from
        /// its byte pointer.
        /// </summary>
        private static unsafe Int32 _SumRow16(UInt16* buffer, Int32 count)
        {
            Int32 sum = 0;
            for (var i = 0; i < count; ++i)
                sum += *buffer++;
            return sum;
        }
        #endregion
    }
}

/*
 * Writes the first well of the first cycle of a raw data container as a 16-bit grayscale TIFF. The
 * well data is cropped when a percentage crop rectangle is set. Each pixel then passes through the
 * NaN, background, log and normalization strategies into a uint array. A fixed value is
 * subtracted, and the array becomes a bitmap. That bitmap is resized by the selected resolution
 * strategy, using the aspect ratio read from the container notes, and saved uncompressed with
 * checksum metadata. Strategies come from shared singleton factories. Each stage writes its timing
 * to Trace through PrintTimeStamp.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Apex.Extensibility.Data;

using GALRARIX.ImageUtility.BitmapSources;

using SoftMaxPro.MembraneReadLibrary.BackgroundManipulation;
using SoftMaxPro.MembraneReadLibrary.LogManipulation;
using SoftMaxPro.MembraneReadLibrary.Normalization;
using SoftMaxPro.MembraneReadLibrary.NaNHandling;
using SoftMaxPro.MembraneReadLibrary.Subtraction;
using SoftMaxPro.MembraneReadLibrary.ResolutionManipulation;

namespace SoftMaxPro.MembraneReadLibrary
{
    internal static class RawContainerImageUtility
    {
        /// <summary>
        /// Singleton factories held statically; every call to this class uses the same strategy
        /// instances.
        /// </summary>
        private static readonly NaNHandlingFactory NanHandling = NaNHandlingFactory.Instance;
        private static readonly LogManipulationFactory LogFactory = LogManipulationFactory.Instance;
        private static readonly BackgroundManipulationFactory BackgroundFactory = BackgroundManipulationFactory.Instance;
        private static readonly ResolutionManipulationFactory ResolutionFactory = ResolutionManipulationFactory.Instance;
        private static readonly NormalizationManipulationFactory NormalizationFactory = NormalizationManipulationFactory.Instance;
        private static readonly SubtractFactory SubtractionFactory = SubtractFactory.Instance;

        /// <summary>
        /// Color depth for all images is always going to be 16 bit Gray datatype. Like the A450 measurement.
        /// </summary>
        private const int CDepth = 16;

        internal static void RawContainerToTiff16(this RawDataContainer container, string filePath, SoftMaxPro.MembraneReadLibrary.DisplayOptions.IMembraneImageDisplayOptions displayOptions)
        {
            // Only cycle 0 and well [0,0] are converted; the rest of the container is ignored.
            var wrdc = container.CycleDataArray[0].WellArray[0, 0];
            // Read from the notes; the default is 2.0 when the notes have no usable entry.
            var aspectRatio = GetAspectRatio(container.Notes);
            
            WellDataToTiff16(wrdc, filePath, displayOptions, aspectRatio);
        }

        private static void WellDataToTiff16(WellData wrdc, string fileName, SoftMaxPro.MembraneReadLibrary.DisplayOptions.IMembraneImageDisplayOptions displayOptions, double aspectRatio)
        {
            // A null well produces no file.
            if (wrdc == null)
            {
                return;
            }

            var start = DateTime.Now;

            // Returns the original well data when no crop is set, otherwise a cropped copy.
            var wellDataContainer = GetWellDataContainer(wrdc, displayOptions);

            if (wellDataContainer == null)
            {
                return;
            }

            // The maximum of the possibly cropped data is the parameter for NaN handling and the
            // upper bound for normalization.
            var maxValue = wellDataContainer.MaximumValue;
            var logManipulation = LogFactory.CreateLogManipulation(displayOptions.IsLog ? LogManipulationFactory.UseLog : LogManipulationFactory.NoLog);
            // NaN handling uses the SetToValue mode with the container maximum as its value.
            var nanHandling = NanHandling.CreateNaNHandling(NaNHandlingFactory.SetToValue, maxValue);
            // The background mode is fixed to the Nothing option with a value of 0.0.
            var backgroundManipulation = BackgroundFactory.CreateBackgroundManipulation(BackgroundManipulationFactory.Nothing, 0.0);

            // IsScale chooses between the Normalize strategy and the NoOp strategy.
            var normalizationStrategy = displayOptions.IsScale ? NormalizationManipulationFactory.Normalize : NormalizationManipulationFactory.NoOp;
            var normalization = NormalizationFactory.CreateNormalizationManipulationStrategy(normalizationStrategy);

            // One entry per pixel in row-major order; pixels skipped below stay 0.
            var array = new UInt32[wellDataContainer.Columns * wellDataContainer.Rows];
            // After the halving below, stride equals Columns, so each index is row * Columns +
            // col.
            var stride = wellDataContainer.Columns * 2;
            stride /= 2;

            // Min and max go through the same log step as the pixels, so normalization compares
            // values on the same scale.
            maxValue = logManipulation.Execute(maxValue);
            var minValue = logManipulation.Execute(wellDataContainer.MinimumValue);
            Trace.WriteLine(String.Format("Used Range: {0} - {1}", minValue, maxValue));
            System.Windows.Media.Imaging.BitmapSource bmp;

            for (var row = 0; row < wellDataContainer.Rows; row++)
            {
                for (var col = 0; col < wellDataContainer.Columns; col++)
                {
                    // NaN
                    var measuredDouble = nanHandling.Execute(wellDataContainer, row, col);

                    // Background 
                    measuredDouble = backgroundManipulation.Execute(measuredDouble);

                    // Values below double.Epsilon (zero or negative) never reach the log step and
                    // stay 0 in the array.
                    if (measuredDouble < double.Epsilon)
                    {
                        continue;
                    }

                    // Log
                    measuredDouble = logManipulation.Execute(measuredDouble);

                    //  scale
                    var index = row * stride + col;
                    // Normalization receives the log-transformed max and min computed above.
                    array[index] = normalization.Execute(measuredDouble, maxValue, minValue);
                }

                
            }

            ///
            /// Patch cropped value out of subtrahend
            /// 
            PrintTimeStamp(start, "Filling Array with Mesaurement Data");        
            // Subtraction clamps at zero, for example 800 - 500 = 300 and 300 - 500 = 0; a value
            // of 0 leaves the array untouched.
            array = Subtract(array, (uint)displayOptions.SubtractValue);

            // CDepth of 16 gives two bytes per pixel in the bitmap stride.
            bmp = ByteArrayToBitmap(array, wellDataContainer.Columns, wellDataContainer.Rows, CDepth);
            
            // The strategy receives true when the aspect ratio is above 1, for example with the
            // default 2.0.
            bmp = DoImageResolution(bmp, fileName, displayOptions, aspectRatio);             
            // The metadata is null when the checksum step failed, and the file is still saved.
            SaveBitmapAsTif(bmp, fileName, GetMetaDataChecksum(bmp));
        }

        /// <summary>
        /// CropRect is in percent of the well size, and a height below double.Epsilon means no
        /// crop. For example, with 1000 columns, Left 10 and Width 95: left = 100 and width =
        /// min(950, 900) = 900. The width and height are clamped to what remains past the offset
        /// and are at least 1.
        /// </summary>
        public static WellData GetWellDataContainer(WellData wrdc, SoftMaxPro.MembraneReadLibrary.DisplayOptions.IMembraneImageDisplayOptions displayOptions)
        {
            if (displayOptions.CropRect.Height < Double.Epsilon)
            {
                return wrdc;
            }

            var start = DateTime.Now;            

            var left = (int) Math.Round((wrdc.Columns/100d)*displayOptions.CropRect.Left, 0);
            var width = Math.Min((int) Math.Round((wrdc.Columns/100d)*displayOptions.CropRect.Width, 0), wrdc.Columns - left);

            var top = (int) Math.Round((wrdc.Rows/100d)*displayOptions.CropRect.Top, 0);
            var height = Math.Min((int) Math.Round((wrdc.Rows/100d)*displayOptions.CropRect.Height, 0), wrdc.Rows - top);

            // Rounding can give 0, for example 0.5% of 50 rows is 0.25, which rounds to 0. Forcing
            // 1 keeps the container from being empty.
            if (width == 0)
            {
                width = 1;
            }

            if (height == 0)
            {
                height = 1;
            }

            Trace.WriteLine(String.Format("Cropping Rectangle in Pixel Left: {0}, Top: {1}, Width: {2}, Height: {3}", left.ToString("0"), top.ToString("0"), width.ToString("0"), height.ToString("0")));
            // The constructor takes rows first and columns second, matching the row, col order
            // used by put and get.
            var result = new WellData(height, width);

            // cropping the WellData
            for (int row = top; row < top + height; row++)
            {
                for (int col = left; col < left + width; col++)
                {     
                    // Copies each value together with its status, shifted so the crop starts at
                    // 0,0.
                    result.put(row - top, col - left, wrdc.get(row, col));
                    result.putStatus(row - top, col - left, wrdc.getStatus(row, col));
                }
            }
            PrintTimeStamp(start, "Data Container copied, using Crop");

            return result;
        }

        private static UInt32[] Subtract(UInt32[] intValues, UInt32 value)
        {
            // With a value of 0 the NoOp strategy returns the same array; otherwise the array is
            // changed in place.
            var strategy = value > 0 ? SubtractFactory.Subtract : SubtractFactory.NoOp;

            return SubtractionFactory.CreateResolutionManipulationStrategy(strategy).Execute(intValues, value);
        }

        private static List<KeyValuePair<string, object>> GetMetaDataChecksum(System.Windows.Media.Imaging.BitmapSource bitmap)
        {
            var start = DateTime.Now;
            
            // Any failure while reading the bytes or computing the checksum is logged, and null is
            // returned.
            try
            {
                var result = bitmap.ToByteArray();

                // Calculate time to measure the Checksum
                start = PrintTimeStamp(start, "Creating Checksum bytearray");

                var meta = GALRARIX.ImageUtility.CheckSumUtility.GetCheckSumList(result);
                
                PrintTimeStamp(start, "Creating Checksum and MetaData");
                
                return meta;
            }
            catch (Exception ex)
            {
                PrintTimeStamp(start, "Error creating Checksum: " + ex.Message);
                return null;                
            }
        }

        private static System.Windows.Media.Imaging.BitmapSource DoImageResolution(System.Windows.Media.Imaging.BitmapSource source, string imageName, SoftMaxPro.MembraneReadLibrary.DisplayOptions.IMembraneImageDisplayOptions displayOptions, double aspectRatio)
        {
            // The strategy is looked up by the selected resolution value in the resolution
            // factory.
            var strategy = ResolutionFactory.CreateResolutionManipulationStrategy(displayOptions.SelectedImageResolution);          
            return strategy.Execute(source, imageName, aspectRatio > 1);           
        }

        public static DateTime PrintTimeStamp(DateTime start, string message)
        {
            // The message is padded to 40 characters and the milliseconds are right-aligned in 6
            // characters.
            var duration = DateTime.Now.Subtract(start);
            Trace.WriteLine(string.Format("{1} - {0} ms", duration.TotalMilliseconds.ToString("0").PadLeft(6), message.PadRight(40)));
            // Returning the current time lets callers chain stage timings.
            return DateTime.Now;
        }
        
        public static uint[] ToIntArray(byte[] sourcePixelBuffer)
        {
            var start = DateTime.Now;
            
            // Convert byte[] to UInt32
            var result = new uint[(sourcePixelBuffer.Length)/2];
            var resultPos = 0;
            // Reads little-endian byte pairs, for example 0x34, 0x12 gives 0x1234 = 4660. An odd
            // trailing byte is ignored because the result holds Length/2 entries and the loop
            // stops at Length - 1.
            for (int i = 0; i < sourcePixelBuffer.Length - 1; i++)
            {
                result[resultPos] = (UInt32)(sourcePixelBuffer[i + 1] * 256 + sourcePixelBuffer[i]);

                // increment the positions
                i++;
                resultPos++;
            }
            PrintTimeStamp(start, "Converting byte[] to uint[]");

            return result;
        }

        private static void SaveBitmapAsTif(System.Windows.Media.Imaging.BitmapSource bitmap, string fileName, IEnumerable<KeyValuePair<string, object>> metadata = null)
        {
            var start = DateTime.Now;

            try
            {
                // A null bitmap, for example after a failed bitmap creation, writes nothing.
                if (bitmap == null)
                {
                    return;
                }

                bitmap.SaveAsTiffUncompressed(fileName, metadata);
            }
            catch (Exception ex)
            {
                // Save errors are only logged; the finally block still logs the timing afterwards.
                PrintTimeStamp(start, "Exception saving BitmapSource as TIF: " + ex.Message);
            }
            finally
            {
                PrintTimeStamp(start, "Saving BitmapSource as Tif");
            }
        }

        ///
        /// 4x faster then Native Wpf
        /// 
        private static System.Windows.Media.Imaging.BitmapSource ByteArrayToBitmap(uint[] intValues, int width, int height, int depth)
        {
            var start = DateTime.Now;

            try
            {
                // 16 Bit Gray we need 16 bits per pixel and we need the stride based on a Data type byte (8 bits) 
                var stride = width * ((depth + 7) / 8);                
                // Any exception is logged and the method falls through to return null.
                return intValues.ArrayIntToGrayScaleBitmapSource(width, height, stride);
            }
            catch (Exception ex)
            {
                PrintTimeStamp(start, "Exception creating Bitmap from ByteArray: " + ex.Message);
            }
            finally
            {
                PrintTimeStamp(start, "Creating Bitmap from ByteArray");
            }

            return null;
        }

        /// <summary>
        /// The notes hold "|"-separated KEY:value entries. For example, "X:1|ASPECTRATIO_H/V:1.5"
        /// gives 1.5. Empty notes, a missing key or an unparseable value give the default.
        /// </summary>
        private static double GetAspectRatio(string notes, double defaultValue = 2.0)
        {
            if (string.IsNullOrEmpty(notes))
            {
                return defaultValue;
            }

            var stringInfoArray = notes.Split('|');

            var result = GetStringInfo(stringInfoArray, "ASPECTRATIO_H/V");
                        
            if (!Double.IsNaN(result))
            {
                return result;
            }

            return defaultValue;
        }

        private static double GetStringInfo(IEnumerable<string> stringInfoArray, string key)
        {
            double result;
            // The invariant culture makes "1.5" parse the same on any locale; the empty string
            // returned for a missing key fails to parse and gives NaN.
            if (!Double.TryParse(GetStringInfoString(stringInfoArray, key), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out result))
            {
                return Double.NaN;
            }
            
            return result;
        }

        private static string GetStringInfoString(IEnumerable<string> stringInfoArray, string key)
        {
            try
            {
                foreach (var s in stringInfoArray)
                {
                    // Prefix match, and the first entry with a colon wins. Only the text between
                    // the first and second colon is returned, so "ASPECTRATIO_H/V:1.5:x" gives
                    // "1.5".
                    if (s.StartsWith(key))
                    {
                        var stringArray = s.Split(':');
                        if (stringArray.Length > 1)
                        {
                            return stringArray[1];
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Returned when no entry matches or the loop throws.
            return "";
        }
    }
}

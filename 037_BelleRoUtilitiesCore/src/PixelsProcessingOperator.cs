using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Globals;

namespace BelleRo.Utilities.Core
{
    /// <summary>
    /// Operations over Pixels that require more knowledge of them those the Image module or the BaseType itself possesses. 
    /// </summary>
    /// <version> 1.0.0.0 </version>
    [CLSCompliant(true)]
    public static class PixelsProcessingOperator
    {
        /// <summary>
        /// Calculates the image focus of the pixels according the desired method
        /// </summary>
        /// <version> 1.0.0.0 </version>
        /// <exception cref="ArgumentException"> Raised when the instance is not a valid bitmap. </exception>
        public static unsafe double FocusEvaluator(Pixels pixels, AutofocusAlgorithm method)
        {
            double computedValue = 0.0; // the computed focus score we use to determine how focused the image is - we start with 0.0 for the darkest

            int usedPointCounter = 0; // counts the points we have used in the average calculation

            // Convert the image to 16 bit and work with that
            Pixels16 pixels16 = PixelOperations.ConvertAnyBitPixelsTo16BitPixels(pixels) as Pixels16;

            if (pixels16 != null)
            {
                pixels16.Hold();
                
                for (int y = 0; y < pixels.Height; y++)
                {
                    UInt16* p16Pixels = pixels16[y];
                    // Direction and run state reset on every row, so steps never chain across a
                    // row boundary.
                    bool direction = true; // true means decreasing, false means increasing
                    bool startedNonZero = false;
                    for (int x = 0; x < pixels.Width - 2; x++)
                    {
                        // Adding 4 bytes to a UInt16 pointer reaches the pixel two columns to the
                        // right, so delta is p[x+2] - p[x]; the loop stops at Width - 2 so this
                        // read stays within the row.
                        Int32 delta = *(UInt16*)((IntPtr)p16Pixels + 4) - *p16Pixels;
                        // check if we measure zero - we want to skip the zero values (in areas with no cells) as they will represent a step that is the sum of the steps to the left or to the right
                        if (delta == 0)
                        {
                            // check if we are already counting - might be a sequence of zeros - we ignore them
                            if (startedNonZero)
                            {
                                // A zero step ends the current run, so in Eberlein mode the next
                                // non-zero step is counted as a new run start whatever its sign.
                                startedNonZero = false; // end of zeros
                            }
                        }
                        if (delta != 0)
                        {
                            // Eberlein mode counts only the first step of a run and each sign
                            // reversal; a monotonic ramp 10, 20, 30, 40 adds 20 once, not twice.
                            if (method == AutofocusAlgorithm.DirectionalAverageAlgorithm)
                            {
                                if (!startedNonZero)
                                {
                                    startedNonZero = true; // from now on
                                    direction = (delta < 0); // is it increasing or decreasing
                                    // we are on a step up or down
                                    computedValue += Math.Abs(delta);
                                    usedPointCounter++; // we use this when computing average                   
                                }
                                else // started non zero - check if there is a direction change
                                {
                                    if (direction != (delta < 0)) // detect direction change
                                    {
                                        // we are on a step up since last step of the other direction
                                        computedValue += Math.Abs(delta);
                                        direction = !direction;
                                        usedPointCounter++; // we use this when computing average                   
                                    }
                                }
                            }

                            else // other mode - just add to the sum of points used
                            {
                                // Every other method averages all non-zero steps; zero steps are
                                // never part of the average in either mode.
                                usedPointCounter++; // we use this when computing average           
                                computedValue += Math.Abs(delta);
                            }
                        }

                        // Step one UInt16 (2 bytes) to the next column.
                        p16Pixels = (UInt16*)((IntPtr)p16Pixels + 2);
                    }
                }

                pixels16.Release();
            }
            else
            {
                throw new ArgumentException("Invalid pixel object");
            }

            // An image with no non-zero step, such as a flat field, returns 0.0 instead of
            // dividing by zero.
            if (usedPointCounter != 0)
            {
                computedValue /= usedPointCounter;
            }

            return computedValue;
        }

        /// <summary>
        /// This method returns the 64K array counting the number of pixels in that image at each intensity value of 0-65K range
        /// </summary>
        internal static unsafe Int32[] Get16BitHistogram(IPixels pixels)
        {
            // One bin per possible 16-bit value, 0 through 65535, so any converted pixel indexes
            // the array directly.
            Int32[] retval = new Int32[UInt16.MaxValue + 1];

            Pixels16 pixels16 = PixelOperations.ConvertAnyBitPixelsTo16BitPixels(pixels) as Pixels16;

            if (pixels16 != null)
            {
                pixels16.Hold();

                for (int y = 0; y < pixels.Height; y++)
                {
                    UInt16* pixel16 = pixels16[y];
                    for (int x = 0; x < pixels.Width; x++)
                    {
                        retval[*pixel16] += 1;
                        pixel16 = (UInt16*)((IntPtr)pixel16 + 2);
                    }
                }

                pixels16.Release();
            }
            else
            {
                const String message = "Invalid pixel object. Get16BitHistogram requires pixel that can be converted to 16bit";
                throw new ArgumentException(message);
            }

            return retval;
        }

        /// <summary>
        /// For each possible intensity (0-255) compute the number of pixels that have that intensity in R, G or B.
        /// Flatten this array to its MAX value (intensity of the highest part of the tips of the R G B color triple).
        /// </summary>
        private static unsafe Int32[] _GetColorMaxHistogram(Pixels24 pixels)
        {
            if (pixels == null)
            {
                throw new ArgumentNullException("pixels");
            }

            Int32[] retval = new Int32[256];
            for (Int32 row = 0; row < pixels.Height; row++)
            {
                RgbTriple24* rgbTriple = pixels[row];
                for (Int32 col = 0; col < pixels.Width; col++)
                {
                    RgbTriple24 currentTriple = *rgbTriple;

                    Byte max = currentTriple.R; // compute max of triple
                    max = Math.Max(max, currentTriple.G);
                    max = Math.Max(max, currentTriple.B);
                    // Color pixels are binned by their brightest channel; (10, 200, 50) counts
                    // once at 200.
                    retval[max]++;

                    rgbTriple++;
                }
            }

            return retval;
        }

        /// <summary>
        /// This method assumes a 16-bit rank. This does not handle color images very well since it uses one rank picked from R, G or B (the brightest of the triple)
        /// </summary>
        public static AutoExposeInfo CalculateAutoExposeInfo(BelleRo.Utilities.Image.Pixels pixels, Double rankPercentage)
        {
            // Hold is taken before the argument check, so an out-of-range rankPercentage throws
            // with the hold never released.
            pixels.Hold();

            if (rankPercentage < 0.0 || rankPercentage > 100.0)
            {
                throw new ArgumentException("intensity rank is a percentage and should be between 0 and 100", "rankPercentage");
            }

            AutoExposeInfo retval = new AutoExposeInfo();
            bool isColor = (pixels as Pixels24 != null);
            // Color images give a 256-bin histogram and all others 65536 bins, so the returned
            // intensities use the matching scale.
            Int32[] fullHistogram = isColor ? _GetColorMaxHistogram(pixels as Pixels24) : Get16BitHistogram(pixels);

            // scan the histogram   
            Int32 intensityValue = fullHistogram.GetLength(0) - 1; // top intensity
            Int32 pixelCount = pixels.Width * pixels.Height; // total pixel count

            // Number of brightest pixels the rank covers, at least 1; 1000 pixels at 0.5 gives 5.
            Double rankPixelCount = (Double)(pixelCount * rankPercentage / 100.0); //rank
            if (rankPixelCount < 1)
            {
                rankPixelCount = 1;
            }

            Int32 accumulatedPixelCount = 0; // current count for this intensity count
            Int32 maxIntensity = 0;
            Int32 maxIntensityCount = 0;

            // Walk down from the top bin until the rank count of pixels has been gathered.
            while (intensityValue >= 0 && accumulatedPixelCount < rankPixelCount) // any data around rank
            {
                Int32 currentIntensityPixelCount = fullHistogram[intensityValue];

                // The highest non-empty bin is recorded once; if that bin is 0, maxIntensity stays
                // 0 and the test can match a lower bin.
                if (maxIntensity == 0 && currentIntensityPixelCount > 0)
                {
                    maxIntensity = intensityValue;
                    maxIntensityCount = currentIntensityPixelCount;
                }

                accumulatedPixelCount += currentIntensityPixelCount;
                intensityValue--;
            }

            // The loop overshoots by one bin, so + 1 gives the last bin that was added; with bins
            // 255:3 and 254:4 and a rank of 5, the result is 254.
            retval.IntensityAtRank = intensityValue + 1; // the intensity by 99.5 percentile, 
            retval.MaxIntensity = maxIntensity; // the intensity by 99.5 percentile BUT with a condition that it is above highest intensity
            retval.PixelCountAtMax = maxIntensityCount; // the count of pixels that fulfills the condition

            pixels.Release();
            return retval;
        }
    }

    /// <summary>
    /// Results of live-expose computation
    /// </summary>
    /// <version> 1.0.0.0 </version>
    [CLSCompliant(true)]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class AutoExposeInfo
    {
        // intensity that is part of a rank(percentage) - say 95.5% (all pixels below 50 off the 100 in the image - 50 is the 95.5% intensity)        
        /// <summary>
        /// Gets or sets the value representing an intensity rank in an image.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public Int32 IntensityAtRank { get; set; }

        // max intensity in the image around the rank 
        /// <summary>
        /// Gets or sets an integer value representing the maximum intensity in an image co-centric with rank.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public Int32 MaxIntensity { get; set; }

        // count of pixel at maxIntensity
        /// <summary>
        /// Gets or sets an integer value representing the count of pixels with high intensity co-centric with rank.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public Int32 PixelCountAtMax { get; set; }
    }
}

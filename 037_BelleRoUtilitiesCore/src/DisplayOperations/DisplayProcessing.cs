using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using BelleRo.StatusOutput;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;

namespace BelleRo.Utilities.Core.DisplayOperations
{
    /// <summary>
    /// This class provides all the processing required to convert a set of channel images to color or grayscale  display composites.
    /// </summary>
    public static class DisplayProcessing
    {
        /// <summary>
        /// Physical size in bytes of a scaled image plane (8 bit)
        /// </summary>
        /// <param name="bitDepth">Bit depth of the scaled image plane</param>
        /// <returns>Number of bytes in the scaled image plane</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "bitDepth+7")]
        public static int CalculatePlaneByteDepth(int bitDepth)
        {
            // Rounds up to whole bytes, so 12-bit data takes 2 bytes and 24-bit takes 3; a bit
            // depth of 0 gives 0.
            int intBytesPerPixel = (bitDepth + 7) / 8;
            return intBytesPerPixel;
        }

        /// <summary>
        /// Physical size in bytes of the horizontal scan line for the scaled plane (8 bit)
        /// </summary>
        /// <param name="width">Full-width of the image plane</param>
        /// <param name="bitDepth">Bit depth of the scaled image plane</param>
        /// <returns>Number of bytes in each stride of the image plane</returns>
        public static int CalculatePlaneStride(int width, int bitDepth)
        {
            // Pads each row up to a multiple of 4 bytes, e.g. width 10 at 8 bits gives 10 bytes,
            // padded to 12.
            int stride = (width * CalculatePlaneByteDepth(bitDepth) + 3) / 4 * 4;
            return stride;
        }


        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(DisplayProcessing));

        public const int ThumbnailSize = 128;

        /// <summary>
        /// Generate a color composite from a collection of images.
        /// </summary>
        /// <param name="pixelsCollection">The source images.  Note that each component image in this collection 
        /// may be a different pixel type, and the collection may be a sparse dictionary, but all non-null entries in the image must be the
        /// same size.</param>
        /// <param name="renderSettings">The rendering settings.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">pixelsCollection or renderSettings are null</exception>
        /// <exception cref="System.ArgumentException">All of the Pixels in pixelsCollection must be the same width and height. -or- Not all Pixel images in renderSettings are supported.</exception>
        public static unsafe Pixels32 GenerateColorComposite(Dictionary<int, Pixels> pixelsCollection, Dictionary<int, ChannelRenderSettings> renderSettings)
        {
            if (pixelsCollection == null)
                throw new ArgumentNullException("pixelsCollection");
            if (renderSettings == null)
                throw new ArgumentNullException("renderSettings");
            // An empty collection yields null rather than an image, so callers must handle a null
            // composite.
            if (pixelsCollection.Count == 0)
                return null;

            int width = 0, height = 0;
            // The size comes from the first non-null entry; if every entry is null, width and
            // height stay 0 and the result is null.
            foreach (Pixels pixels in pixelsCollection.Select(pair => pair.Value).Where(pixels => pixels != null))
            {
                width = pixels.Width;
                height = pixels.Height;
                break;
            }

            Pixels32 combinedPixels = null;
            foreach (int channel in pixelsCollection.Keys)
            {
                Pixels pixels = pixelsCollection[channel];
                if (pixels == null) continue;
                // Hold is matched by a Release on every path that finishes normally; the throws
                // below exit while the hold is still taken.
                pixels.Hold();

                // Every non-null image must match the first one, because the combine loop below
                // walks rows and columns of both with raw pointers.
                if (pixels.Width != width || pixels.Height != height)
                    throw new ArgumentException("All images must be of the same height and width", "pixelsCollection");

                //- Skip processing for grayscale images of up to 16 bits
                if (renderSettings[channel].ColorFunction.IsGrayscale && pixels.BitDepth <= 16)
                {
                    pixels.Release();
                    continue;
                }

                int intBitDepth = pixels.BitDepth;
                // Any depth other than 8, 16, 24 or 32 is rejected before any scaling work is
                // done.
                switch (intBitDepth)
                {
                    case 8:
                    case 16:
                    case 24:
                    case 32:
                        break;
                    default: throw new ArgumentException("Only images of bit-depth 8,16,24 & 32 are supported", "pixelsCollection");
                }


                Pixels displayPixels = null;
                // A 32-bit image is already ARGB and is combined as it stands; every other depth
                // is first scaled to display range.
                if (intBitDepth != 32)
                {
                    var scaledPixels = renderSettings[channel].ScaleFunction.Render(pixels, null);
                    scaledPixels.Hold();
                    switch (intBitDepth)
                    {
                        case 8:
                        case 16:
                            // Here a colour function turns the scaled channel into a coloured
                            // image; otherwise the scaled plane is used directly and keeps the
                            // hold taken above.
                            if (renderSettings[channel].ColorFunction != null &&
                                !renderSettings[channel].ColorFunction.IsGrayscale)
                            {
                                displayPixels = renderSettings[channel].ColorFunction.Render(scaledPixels);
                                scaledPixels.Release();
                                displayPixels.Hold();
                            }
                            else
                            {
                                displayPixels = scaledPixels;
                            }
                            break;
                        case 24:
                            // If the conversion result is not a Pixels, displayPixels stays null
                            // and this channel adds nothing to the composite.
                            displayPixels = PixelOperations.Convert24BitPixelsTo32BitPixels(scaledPixels) as Pixels;
                            scaledPixels.Release();                            
                            if (displayPixels != null)
                            {
                                displayPixels.Hold();
                            }
                            break;
                    }
                }
                else
                {
                    displayPixels = pixels;
                    displayPixels.Hold();
                }



                //first select which of the displayPixels is RGBA and which is indexed color.
                Pixels32 displayRgbaPixels = displayPixels as Pixels32;
                // Only ARGB and indexed-colour results are merged; any other type gives two nulls
                // here and is skipped.
                PixelsIndexedColor displayIndexedColorPixels = displayPixels as PixelsIndexedColor;


                // The first channel to get this far starts the composite by copying its pixels, so
                // it is not merged against a black image.
                if (combinedPixels == null)
                {
                    combinedPixels = new Pixels32(width, height);
                    if (displayRgbaPixels != null)
                    {
                        combinedPixels.CopyFrom(displayRgbaPixels);
                    }
                    else if (displayIndexedColorPixels != null)
                    {
                        // Indexed pixels are expanded into ARGB through a lookup table built from
                        // their palette.
                        ColorMap colormap = new ColorMap(displayIndexedColorPixels.Palette.Colors);
                        ImageConverter.Convert8BitImageToArgb(displayIndexedColorPixels, combinedPixels, colormap.LookupTable);
                    }

                }
                else
                {
                    // Later channels merge by keeping the brighter value of each colour component
                    // at every pixel; alpha is never changed.
                    if (displayRgbaPixels != null)
                    {
                        //display pixels is RGBA
                        //Use the max value    
                        for (int yy = 0; yy < height; yy++)
                        {
                            ArgbQuad* pFrom = displayRgbaPixels.ArgbRow(yy);
                            ArgbQuad* pTo = combinedPixels.ArgbRow(yy);
                            for (int xx = 0; xx < width; xx++)
                            {
                                if (pFrom->R > pTo->R) pTo->R = pFrom->R;
                                if (pFrom->G > pTo->G) pTo->G = pFrom->G;
                                if (pFrom->B > pTo->B) pTo->B = pFrom->B;
                                pTo++;
                                pFrom++;
                            }
                        }
                    }
                    else if (displayIndexedColorPixels != null)
                    {
                        //display pixels is Indexed, therefore convert to RGBA
                        //Use the max value    
                        IList<Color> colors = displayIndexedColorPixels.Palette.Colors;
                        for (int yy = 0; yy < height; yy++)
                        {
                            byte* fromPixels = displayIndexedColorPixels[yy];
                            ArgbQuad* pTo = combinedPixels.ArgbRow(yy);
                            for (int xx = 0; xx < width; xx++)
                            {
                                // Each byte indexes the palette, so the palette must hold an entry
                                // for every index that appears in the image.
                                var clrTo = colors[*fromPixels];

                                if (clrTo.R > pTo->R) pTo->R = clrTo.R;
                                if (clrTo.G > pTo->G) pTo->G = clrTo.G;
                                if (clrTo.B > pTo->B) pTo->B = clrTo.B;
                                pTo++;
                                fromPixels++;
                            }
                        }
                    }

                }

                // This Release matches the Hold on displayPixels in whichever branch set it.
                if (displayPixels != null)
                    displayPixels.Release();
                pixels.Release();
            }

            s_log.Debug("Finished GenerateColorComposite combine");

            // This is null when every channel was skipped, for example when all channels are
            // greyscale of 16 bits or fewer.
            return combinedPixels;
        }

        /// <summary>
        /// Generate a grayscale composite from a collection of images.
        /// </summary>
        /// <param name="pixelsCollection">The source images.  Note that each component image in this collection 
        /// may be a different pixel type, and the collection may be a sparse dictionary, but all non-null entries in the image must be the
        /// same size.</param>
        /// <param name="renderSettings">The rendering settings.</param>
        /// <returns>Grayscale composite image containing the sum of all of the input images.  The compositing operates in a wrap-around fashion with
        /// 8 bit pixels.</returns>
        /// <exception cref="System.ArgumentNullException">pixelsCollection or renderSettings is null</exception>
        /// <exception cref="System.ArgumentException">pixelsCollection must have the same height and width.</exception>
        public static unsafe Pixels8 GenerateGrayscaleComposite(Dictionary<int, Pixels> pixelsCollection, Dictionary<int, ChannelRenderSettings> renderSettings)
        {
            s_log.Debug("Started GenerateGrayscaleComposite");

            if (pixelsCollection == null)
                throw new ArgumentNullException("pixelsCollection");
            if (renderSettings == null)
                throw new ArgumentNullException("renderSettings");
            if (pixelsCollection.Count == 0)
                return null;


            int width = 0, height = 0;
            var grayscaleCollection = new Collection<Pixels8>();
            foreach (var pair in pixelsCollection)
            {
                Pixels pixels = pair.Value;
                var channel = pair.Key;
                if (pixels == null) continue;
                // Size is taken from the first non-null image, and a later image of a different
                // size throws.
                if (width == 0)
                {
                    width = pixels.Width;
                    height = pixels.Height;
                }
                else if (pixels.Width != width || pixels.Height != height)
                    throw new ArgumentException("All images must be of the same height and width", "pixelsCollection");

                //- Only process if it's grayscale and below 24 bits
                if (renderSettings[channel].ColorFunction.IsGrayscale && pixels.BitDepth < 24)
                {
                    // If the scaled result is not a Pixels8, a null is added here, and the combine
                    // loop below would then fault on it.
                    var grayPixels = renderSettings[channel].ScaleFunction.Render(pixels,null) as Pixels8;
                    grayscaleCollection.Add(grayPixels);
                }
            }

            int totalChannels = grayscaleCollection.Count;

            //- Stays null if we didn't have any grayscale at all
            Pixels8 combinedPixels = null;
            if (totalChannels > 0)
            {
                combinedPixels = new Pixels8(width, height);
                byte*[] components = new byte*[totalChannels];
                for (int y = 0; y < height; y++)
                {
                    byte* pCombined = combinedPixels[y];
                    int offset = 0;
                    //- Get the line offset for all component images
                    foreach (var pixels in grayscaleCollection)
                    {
                        // Row pointers for all channels are gathered once per row so the inner
                        // loop reads them directly.
                        components[offset++] = pixels[y];
                    }
                    for (int x = 0; x < width; x++)
                    {
                        byte sum = 0;
                        //- Add the pixel values for each channel from the component channels
                        for (int c = 0; c < totalChannels; c++)
                        {
                            // The sum is a byte and wraps on overflow, e.g. 200 + 100 gives 44
                            // rather than clipping to 255.
                            sum += components[c][x];
                        }
                        pCombined[x] = sum;
                    }
                }
            }

            s_log.Debug("Finished GenerateGrayscaleComposite");

            return combinedPixels;
        }

        /// <summary>
        /// Create a thumbnail from the source pixels, which are scaled down to a maximum dimension of <see cref="DisplayProcessing.ThumbnailSize"/> pixels on the largest axis
        /// so that the thumbnail retains the original aspect ratio.
        /// </summary>
        /// <param name="sourcePixels">Source pixels to convert to a thumbnail</param>
        /// <returns></returns>
        public static Pixels CreateThumbnail(Pixels sourcePixels)
        {
            if (sourcePixels == null)
            {
                return null;
            }

            sourcePixels.Hold();
            int intHeight = sourcePixels.Height;
            int intWidth = sourcePixels.Width;
            double dblSubsample;
            // The longer side is scaled to ThumbnailSize, e.g. 512 x 256 gives a factor of 0.25
            // and a 128 x 64 thumbnail.
            if (intHeight > intWidth)
            {
                dblSubsample = (double)ThumbnailSize / intHeight;
            }
            else
            {
                // A zero width gives a factor of infinity; no guard is made here.
                dblSubsample = (double)ThumbnailSize / intWidth;
            }
            IPixels outPixels = PixelOperations.SubsamplePixelsAndTryConvertTo8Bit(sourcePixels, dblSubsample);
            sourcePixels.Release();
            // The cast throws if the subsampled result is not a Pixels.
            return (Pixels)outPixels;
        }
    }
}

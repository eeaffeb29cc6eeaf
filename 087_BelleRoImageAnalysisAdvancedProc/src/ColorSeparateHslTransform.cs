/*
 * Splits an image into hue, saturation and luminosity planes by handing ColorSeparateRun a
 * per-pixel converter. The converter first registers the three planes with the result sink, giving
 * the first plane the source metadata and the others their own clones. It then fills them
 * according to the source's pixel type. 8- and 16-bit sources are treated as gray, so hue and
 * saturation become zero and luminosity is a straight copy. 24-bit sources go through an RGB to
 * HSL conversion whose 0..1 fractions are scaled to 0..255, and any other pixel type throws.
 */
using System;
using System.ComponentModel.Composition;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>Separate one image into hue, saturation and luminosity images.</summary>
    /// <example><code source="..\Documentation\TransformBaseCode.cs" region="ExportDocumentedCustomType"/>
    /// <code source="..\Source\UnitTests\BelleRo.ImageAnalysis.AdvancedProcessing\ColorSeparateHslTransformTests.cs" region="DescriptionExample"/>
    /// </example>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ColorSeparateHslTransform : ColorSeparateBase
    {
        /// <summary>Incremented version designation of transfom.</summary>
        private const int _version = 1;

        /// <summary>
        /// Registers the transform under its id with version 1 and its localized name.
        /// </summary>
        public ColorSeparateHslTransform()
            : base("AdvancedProcessing.ColorSeparateHsl", _version, UserStrings.ColorSeparateHslTransformName)
        {
        }

        /// <summary>Create a set of default parameters.</summary>
        /// <returns>default parameters for transform.</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // The names are given in hue, saturation, luminosity order, matching the indices 0, 1
            // and 2 that the converter uses.
            return BaseCreateDefaultParameterList(
                UserStrings.ColorSeparateHslHueResultName,
                UserStrings.ColorSeparateHslSaturationResultName,
                UserStrings.ColorSeparateHslLuminosityResultName);
        }

        /// <summary>Apply current settings to transform.</summary>
        /// <param name="parameters">set of custom parameters.</param>
        /// <param name="sourceData">Source Data provider.</param>
        /// <param name="resultData">Result data destination.</param>
        public override void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            ColorSeparateRun(parameters, sourceData, resultData, _Convert24BitToHsl);
        }

        private unsafe void _Convert24BitToHsl(
            IPixels source,
            Pixels16 resultH,
            Pixels16 resultS,
            Pixels16 resultL,
            MultipleOutputImageNames resultImages,
            PlaneMetadata sourceMetadata,
            IDataSink resultData)
        {
            resultData.AddResultPixelsData(resultImages[0].GetValue(), resultH, sourceMetadata);
            // Each further plane gets its own clone, so its metadata is a separate object from the
            // first plane's.
            var metadataS = PlaneMetadata.ClonePlaneMetadata(sourceMetadata);
            resultData.AddResultPixelsData(resultImages[1].GetValue(), resultS, metadataS);
            var metadataL = PlaneMetadata.ClonePlaneMetadata(sourceMetadata);
            resultData.AddResultPixelsData(resultImages[2].GetValue(), resultL, metadataL);

            // Convert Image to HSL
            if (source is Pixels8)
            {
                // Assume grayscale luminance input, hue & saturation dont' exist
                var source8 = source as Pixels8;
                PixelOperations.ZeroPixels(resultH);
                PixelOperations.ZeroPixels(resultS);
                Copy8To16(source8, resultL);
            }
            else if (source is Pixels16)
            {
                // Assume grayscale luminance input, hue & saturation dont' exist
                var source16 = source as Pixels16;
                PixelOperations.ZeroPixels(resultH);
                PixelOperations.ZeroPixels(resultS);
                // The 16-bit values are copied as they are, so luminosity here can range beyond
                // the 0..255 that the 24-bit path produces.
                Copy16To16(source16, resultL);
            }
            else if (source is Pixels24)
            {
                var source24 = source as Pixels24;
                for (var row = 0; row < source24.Height; row++)
                {
                    var sourceRow = source24[row];
                    var resultHRow = resultH[row];
                    var resultSRow = resultS[row];
                    var resultLRow = resultL[row];
                    for (var col = 0; col < source24.Width; col++)
                    {
                        // Convert RGB to HSL
                        var r = sourceRow[col].R / 255.0;
                        var g = sourceRow[col].G / 255.0;
                        var b = sourceRow[col].B / 255.0;
                        // Channels are already scaled to 0..1, and lightness is the midpoint of
                        // the largest and smallest channel; for pure red (255, 0, 0) this gives
                        // max 1, min 0, delta 1 and l 0.5.
                        var min = Math.Min(Math.Min(r, g), b);
                        var max = Math.Max(Math.Max(r, g), b);
                        var delta = max - min;
                        var l = (max + min) / 2.0;
                        double h;
                        double s;
                        // Equal channels mean gray, so hue and saturation are both zero and only
                        // lightness varies; for (128, 128, 128), l is about 0.5.
                        if (delta == 0)
                        {
                            h = 0.0;
                            s = 0.0;
                        }
                        else
                        {
                            // Saturation divides the spread by the sum of the extremes in the dark
                            // half and by its complement in the light half; for pure red l is 0.5,
                            // so the second branch gives 1 / (2 - 1 - 0) = 1.
                            if (l < .5)
                            {
                                s = delta / (max + min);
                            }
                            else
                            {
                                s = delta / (2.0 - max - min);
                            }

                            // Each value is that channel's distance below max, scaled to a sixth
                            // of the hue circle and offset by half; hue is then measured from
                            // whichever channel is max, with green and blue starting a third and
                            // two thirds of the way round.
                            var deltaR = (((max - r) / 6.0) + (delta / 2.0)) / delta;
                            var deltaG = (((max - g) / 6.0) + (delta / 2.0)) / delta;
                            var deltaB = (((max - b) / 6.0) + (delta / 2.0)) / delta;
                            if (r == max)
                            {
                                h = deltaB - deltaG;
                            }
                            else if (g == max)
                            {
                                h = 1.0 / 3.0 + deltaR - deltaB;
                            }
                            else if (b == max)
                            {
                                h = 2.0 / 3.0 + deltaG - deltaR;
                            }
                            else
                            {
                                h = 0.0;
                            }

                            // Wrap
                            if (h < 0.0)
                            {
                                // h goes negative when red is max and blue exceeds green: for (1,
                                // 0, 0.5), deltaG 0.667 and deltaB 0.583 give h -0.083, which
                                // becomes 0.917.
                                h += 1.0;
                            }

                            if (h > 1.0)
                            {
                                h -= 1.0;
                            }
                        }

                        // Each 0..1 fraction is scaled to 0..255 and truncated by the byte cast;
                        // pure red stores hue 0, saturation 255 and luminosity 127.
                        resultHRow[col] = (byte)(h * 255);
                        resultSRow[col] = (byte)(s * 255);
                        resultLRow[col] = (byte)(l * 255);
                    }
                }
            }
            else
            {
                // Thrown for any pixel type other than Pixels8, Pixels16 or Pixels24, after the
                // planes have already been registered with the sink.
                throw new NotImplementedException("Can only operate on 8, 16, or 24 bit Pixels");
            }
        }
    }
}

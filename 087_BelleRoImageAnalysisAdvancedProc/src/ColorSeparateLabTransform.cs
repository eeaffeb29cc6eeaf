/*
 * Splits an image into CIE L*a*b* lightness, a and b planes through ColorSeparateRun. The
 * converter first registers the three planes with the sink, the first with the source metadata and
 * the others with clones, and then fills them by pixel type. 8- and 16-bit sources are treated as
 * gray, so a and b are cleared and lightness is copied unchanged. 24-bit pixels are linearized
 * from sRGB, mixed into XYZ, normalized to a reference white and mapped to Lab. The results are
 * then stored scaled or offset into 0..255.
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
    /// <summary>Separate one image into lightness, a and b images.</summary>
    /// <example>
    /// <code source="..\Source\UnitTests\BelleRo.ImageAnalysis.AdvancedProcessing\ColorSeparateLabTransformTests.cs" region="DescriptionExample"/>
    /// </example>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ColorSeparateLabTransform : ColorSeparateBase
    {
        /// <summary>Incremented version designation of transfom.</summary>
        private const int _version = 1;

        /// <summary>
        /// Registers the transform under its id with version 1 and its localized name.
        /// </summary>
        public ColorSeparateLabTransform()
            : base("AdvancedProcessing.ColorSeparateLab", _version, UserStrings.ColorSeparateLabTransformName)
        {
        }

        /// <summary>Create a set of default parameters.</summary>
        /// <returns>default parameters for transform.</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // This order fixes indices 0, 1 and 2 in the converter as lightness, a and b.
            return BaseCreateDefaultParameterList(
                UserStrings.ColorSeparateLabLightnessResultName,
                UserStrings.ColorSeparateLabAResultName,
                UserStrings.ColorSeparateLabBResultName);
        }

        /// <summary>Apply current settings to transform.</summary>
        /// <param name="parameters">set of custom parameters.</param>
        /// <param name="sourceData">Source Data provider.</param>
        /// <param name="resultData">Result data destination.</param>
        public override void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            ColorSeparateRun(parameters, sourceData, resultData, _Convert24BitToLab);
        }

        private unsafe void _Convert24BitToLab(
            IPixels source,
            Pixels16 resultL,
            Pixels16 resultA,
            Pixels16 resultB,
            MultipleOutputImageNames resultImages,
            PlaneMetadata sourceMetadata,
            IDataSink resultData)
        {
            // The planes are registered before they are filled, and the first plane uses the
            // source metadata object itself.
            resultData.AddResultPixelsData(resultImages[0].GetValue(), resultL, sourceMetadata);
            var metadataA = PlaneMetadata.ClonePlaneMetadata(sourceMetadata);
            resultData.AddResultPixelsData(resultImages[1].GetValue(), resultA, metadataA);
            var metadataB = PlaneMetadata.ClonePlaneMetadata(sourceMetadata);
            resultData.AddResultPixelsData(resultImages[2].GetValue(), resultB, metadataB);

            // Convert Image to LAB
            if (source is Pixels8)
            {
                // Assume grayscale luminance input, lab dont' exist
                var source8 = source as Pixels8;
                PixelOperations.ZeroPixels(resultA);
                PixelOperations.ZeroPixels(resultB);
                Copy8To16(source8, resultL);
            }
            else if (source is Pixels16)
            {
                // Assume grayscale luminance input, lab dont' exist
                var source16 = source as Pixels16;
                PixelOperations.ZeroPixels(resultA);
                PixelOperations.ZeroPixels(resultB);
                // The 16-bit values are copied as they are, so lightness here is not bounded by
                // the 0..255 of the 24-bit path.
                Copy16To16(source16, resultL);
            }
            else if (source is Pixels24)
            {
                var source24 = source as Pixels24;
                for (var row = 0; row < source24.Height; row++)
                {
                    var sourceRow = source24[row];
                    var resultLRow = resultL[row];
                    var resultARow = resultA[row];
                    var resultBRow = resultB[row];
                    for (var col = 0; col < source24.Width; col++)
                    {
                        // Convert RGB to LAB
                        var r = sourceRow[col].R / 255.0;
                        var g = sourceRow[col].G / 255.0;
                        var b = sourceRow[col].B / 255.0;
                        // Undoes the sRGB transfer curve, using a 2.4 power above 0.04045 and a
                        // straight division below it; a channel of 128 is about 0.502 and becomes
                        // about 0.216.
                        if (r > 0.04045)
                        {
                            r = Math.Pow(((r + 0.055) / 1.055), 2.4);
                        }
                        else
                        {
                            r /= 12.92;
                        }

                        if (g > 0.04045)
                        {
                            g = Math.Pow(((g + 0.055) / 1.055), 2.4);
                        }
                        else
                        {
                            g /= 12.92;
                        }

                        if (b > 0.04045)
                        {
                            b = Math.Pow(((b + 0.055) / 1.055), 2.4);
                        }
                        else
                        {
                            b /= 12.92;
                        }

                        // Scaling to 0..100 puts X, Y and Z on the same scale as the white-point
                        // divisors below.
                        r *= 100;
                        g *= 100;
                        b *= 100;

                        //Observer. = 2°, Illuminant = D65
                        var x = (r * 0.4124) + (g * 0.3576) + (b * 0.1805);
                        // Y is the luminance row of the mix; white (100, 100, 100) gives X 95.05,
                        // Y 100 and Z 108.9, so each ratio below comes out close to 1.
                        var y = (r * 0.2126) + (g * 0.7152) + (b * 0.0722);
                        var z = (r * 0.0193) + (g * 0.1192) + (b * 0.9505);
                        var refX = x / 95.047; // Observer= 2°, Illuminant= D65
                        var refY = y / 100.000;
                        var refz = z / 108.883;

                        if (refX > 0.008856)
                        {
                            refX = Math.Pow(refX, (1.0 / 3.0));
                        }
                        else
                        {
                            refX = 7.787 * refX + 16 / 116.0;
                        }

                        if (refY > 0.008856)
                        {
                            refY = Math.Pow(refY, (1.0 / 3.0));
                        }
                        else
                        {
                            refY = 7.787 * refY + 16 / 116.0;
                        }

                        if (refz > 0.008856)
                        {
                            refz = Math.Pow(refz, (1.0 / 3.0));
                        }
                        else
                        {
                            refz = 7.787 * refz + 16 / 116.0;
                        }

                        // L = 116 f(Y) - 16 runs over 0..100 and is stretched by 2.55 to 0..255;
                        // white gives f(Y) 1 and L 100, which is stored near 255.
                        resultLRow[col] = (byte)((116 * refY - 16) * 2.55);
                        // a and b run from about -128 to 127, so they are stored 128 higher to
                        // fit 0..255. For example, a = -86 gives 42.
                        resultARow[col] = (byte)((500 * (refX - refY)) + 128);
                        // b compares Y with Z just as a compares X with Y, with the same 128
                        // offset; for white both differences are near zero, so a and b are stored
                        // near 128.
                        resultBRow[col] = (byte)((200 * (refY - refz)) + 128);
                    }
                }
            }
        }
    }
}

/*
 * Creates pixel processors that either return images unchanged or apply shading correction. The
 * shading processor loads one reference image per non-zero excitation wavelength at construction,
 * using the pathfinder to locate each file, and caches it by wavelength. At processing time,
 * wavelength 0.0 self-corrects the input. Other wavelengths use the cached reference when it
 * exists, matches the input's size and is 8 or 16 bit; otherwise the input is only converted to 16
 * bits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;

namespace Pellalin.Analysis.Logic
{
    public static class PixelsProcessorFactory
    {
        private class PassThroughProcessor : IPixelsProcessor
        {
            public Pixels ProcessPixels(Pixels inputPixels, double wavelength)
            {
                // Returns the same reference it was given.
                return inputPixels;
            }
        }

        private class ShadingCorrectionProcessor : IPixelsProcessor
        {
            private readonly Dictionary<double, Pixels> _shadingPixels;
            private readonly IShadingCorrectionPathfinder _pathfinder;

            public ShadingCorrectionProcessor(IShadingCorrectionPathfinder pathfinder, IEnumerable<double> listOfExcitationWavelength)
            {
                _shadingPixels = new Dictionary<double, Pixels>();
                _pathfinder = pathfinder;
                _LoadShadingImage(listOfExcitationWavelength);
            }

            public Pixels ProcessPixels(Pixels inputPixels, double wavelength)
            {
                if (inputPixels == null)
                {
                    throw new ArgumentNullException("inputPixels");
                }

                // Equals compares exactly, so a tiny non-zero value such as 1e-9 takes the
                // reference path rather than self-correction.
                if (!wavelength.Equals(0.0))
                {
                    return _DoNonTransmittedLightProcessing(inputPixels, wavelength);
                }

                return ImageHelper.SelfCorrectShading(inputPixels);
            }

            private Pixels _DoNonTransmittedLightProcessing(Pixels inputPixels, double wavelength)
            {
                // Keys are exact doubles. If 488.0 was loaded and 488.0000001 is requested,
                // nothing is found and the input falls through to plain conversion.
                if (_shadingPixels.ContainsKey(wavelength))
                {
                    var shadingPixel = _shadingPixels[wavelength];
                    if (shadingPixel != null && inputPixels.Width == shadingPixel.Width &&
                        inputPixels.Height == shadingPixel.Height)
                    {
                        if (shadingPixel.BitDepth == 8 || shadingPixel.BitDepth == 16)
                        {
                            return ImageHelper.CorrectShading(inputPixels, shadingPixel);
                        }
                    }
                }
                
                return PixelOperations.ConvertAnyBitPixelsTo16BitPixels(inputPixels) as Pixels16;
            }

            private void _LoadShadingImage(IEnumerable<double> listOfExcitationWavelength)
            {
                foreach (var wavelength1 in listOfExcitationWavelength)
                {
                    var wavelength = wavelength1;
                    // Zero is skipped because ProcessPixels sends that wavelength to
                    // self-correction and never looks it up.
                    if (wavelength.Equals(0.0))
                    {
                        continue;
                    }

                    var shadingPath = _pathfinder.GetShadingPath(wavelength);
                    // A null path or a missing file stores null instead of leaving the key out,
                    // and lookup treats that null like a missing reference. A repeated wavelength
                    // overwrites the earlier entry through the indexer instead of throwing.
                    _shadingPixels[wavelength] = shadingPath != null && File.Exists(shadingPath) ? PixelsUtilities.Factory(shadingPath, 0, 0) : null;
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public static IPixelsProcessor GetPassThroughProcessor()
        {
            return new PassThroughProcessor();
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public static IPixelsProcessor GetShadingCorrectionProcessor(IShadingCorrectionPathfinder pathfinder, IList<double> listOfExcitationWavelength)
        {
            // The list is read once inside the constructor, so all reference images are loaded
            // now. Later changes to the list have no effect on this processor.
            return new ShadingCorrectionProcessor(pathfinder, listOfExcitationWavelength);
        }
    }
}

/*
 * Collects segmentation training samples in three parallel lists of images, masks and feature
 * handles. Each successful AddInputs call appends exactly one entry to each list, so index i
 * refers to the same sample in all three. Inputs are converted to 16-bit and must match their mask
 * and the first stored image in size. The grow distance and wavelength are single values that each
 * call overwrites, so the last call wins. IsValid reports whether any sample has been added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Primitives.MachineLearning;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;

namespace Pellalin.Transforms
{
    public class SegmentationTrainingInputs : ISegmentationTrainingInputs
    {
        private readonly List<Pixels16> _sourceImages;
        private readonly List<Pixels16> _trainingMask;
        private readonly List<ImageFeaturesHandle> _imageFeatures;

        public IEnumerable<Pixels16> Images
        {
            get { return this._sourceImages; }
        }

        public IEnumerable<Pixels16> Masks
        {
            get { return this._trainingMask; }
        }

        public IEnumerable<ImageFeaturesHandle> ImageFeatures
        {
            get { return this._imageFeatures; }
        }

        public double SegmentationWavelength { get; private set; }

        public int ObjectGrowDistance { get; private set; }

        public SegmentationTrainingInputs()
        {
            this._sourceImages = new List<Pixels16>();
            this._trainingMask = new List<Pixels16>();
            this._imageFeatures = new List<ImageFeaturesHandle>();
            this.SegmentationWavelength = 0.0;
            this.ObjectGrowDistance = 0;
        }

        /// <summary>
        /// Checks run in this order: null arguments, 16-bit conversion, then size. Nothing is
        /// appended until every check passes, so the three lists always keep the same length.
        /// </summary>
        public void AddInputs(IPixels image, IPixels mask, ImageFeaturesHandle imageFeatureHandle, int objectGrowDistance, double segmentationWavelength)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            if (mask == null)
            {
                throw new ArgumentNullException("mask");
            }

            if (imageFeatureHandle == null)
            {
                throw new ArgumentNullException("imageFeatureHandle");
            }

            Pixels16 image16Bits;
            Pixels16 mask16Bits;

            // Individual conversion to avoid the incompatibility issue of ConvertAnyBitPixelsTo16BitPixels between different overloads
            try
            {
                // A NotSupportedException from either conversion is logged and rethrown as a
                // TransformFunctionException.
                image16Bits = (PixelOperations.ConvertAnyBitPixelsTo16BitPixels(image) as Pixels16);
                mask16Bits = (PixelOperations.ConvertAnyBitPixelsTo16BitPixels(mask) as Pixels16);
            }
            catch (NotSupportedException e)
            {
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(e, BelleRo.Utilities.BaseTypes.ExceptionStatus.LoggedContinue);
                throw new TransformFunctionException("Source and mask images must be convertible to a 16-bit image");
            }

            // The as-casts give null when a conversion result is not a Pixels16, which this check
            // turns into an error.
            if (image16Bits == null || mask16Bits == null)
            {
                throw new TransformFunctionException("Image or mask should not be null after converted to 16 bit pixels");
            }

            if (!image16Bits.AreDimensionsEqual(mask16Bits))
            {
                throw new TransformFunctionException("Source image should have the same size as mask image");
            }

            // Every new image is compared with the first, so all stored images share one size. For
            // example, after a 512x512 image, a 256x256 image is rejected.
            if (this._sourceImages.Count > 0 && !this._sourceImages[0].AreDimensionsEqual(image16Bits))
            {
                throw new TransformFunctionException("Source image should have the same size as the other images in the list");
            }

            this._sourceImages.Add(image16Bits);
            this._trainingMask.Add(mask16Bits);

            this._imageFeatures.Add(imageFeatureHandle);

            this.ObjectGrowDistance = objectGrowDistance;
            this.SegmentationWavelength = segmentationWavelength;
        }

        public bool IsValid()
        {
            return this._sourceImages.Any();
        }
    }
}

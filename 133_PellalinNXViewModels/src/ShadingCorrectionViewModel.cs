/*
 * Lets the user pick an original and a reference image from disk, run shading correction on them,
 * and view all three as 8-bit images. Each open command loads a file and keeps the full-depth
 * image for the correction plus an 8-bit copy for display. It then raises the matching ...Source
 * property change so the view refreshes. Correction uses only the original when IsTransmittedLight
 * is set, and the original and reference otherwise. The result is kept only as its 8-bit copy.
 */
using Pellalin.Analysis.Logic;
using Microsoft.Win32;
using BelleRo.Utilities;
using BelleRo.Utilities.Core.DisplayOperations;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;

namespace Pellalin.NX.ViewModels
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ShadingCorrectionViewModel : ParameterSuite
    {
        //*********************************************************************
        // Constructor:  ShadingCorrectionViewModel
        //*********************************************************************
        public ShadingCorrectionViewModel()
            : base("ShadingCorrectionViewModel")
        {
            OpenOriginalImageCommand = CommandParameter.Create(this,
                "OpenOriginalImageCommand",
                UserStrings.ShadingCorrection_OpenOriginalDisplayName,
                UserStrings.ShadingCorrection_OpenOriginalDescription,
                _OpenOriginalImage);

            OpenReferenceImageCommand = CommandParameter.Create(this,
                "OpenReferenceImageCommand",
                UserStrings.ShadingCorrection_OpenReferenceDisplayName,
                UserStrings.ShadingCorrection_OpenReferenceDescription,
                _OpenReferenceImage);

            // This command reads whichever full-depth images the open commands last stored.
            CorrectShadingCommand = CommandParameter.Create(this,
                UserStrings.ShadingCorrection_CorrectShadingDisplayName,
                UserStrings.ShadingCorrection_CorrectShadingDescription, string.Empty,
                _CorrectShading);
        }

        //*********************************************************************
        // Command:  OpenReferenceImageCommand
        //*********************************************************************
        public CommandParameter OpenReferenceImageCommand { get; private set; }
        //*********************************************************************
        // Command:  OpenOriginalImageCommand
        //*********************************************************************
        public CommandParameter OpenOriginalImageCommand { get; private set; }
        //*********************************************************************
        // Command:  CorrectShadingCommand
        //*********************************************************************
        public CommandParameter CorrectShadingCommand { get; private set; }

        //*********************************************************************
        // Method:  _OpenOriginalImage
        //*********************************************************************
        private void _OpenOriginalImage(object obj)
        {
            // A cancelled dialog returns null, which _ScaleTo8BitPixels passes straight through,
            // so the displayed source becomes null.
            _originalImage = _LoadImage();
            // The as-cast yields null for any image that is not Pixels8 after scaling, such as an
            // image that is not 16-bit and of another pixel type.
            _originalImage8bit = _ScaleTo8BitPixels(_originalImage) as Pixels8;
            RaisePropertyChangedEvent("OriginalImageSource");
        }

        //*********************************************************************
        // Method:  _OpenReferenceImage
        //*********************************************************************
        private void _OpenReferenceImage(object obj)
        {
            _referenceImage = _LoadImage();
            _referenceImage8bit = _ScaleTo8BitPixels(_referenceImage) as Pixels8;
            RaisePropertyChangedEvent("ReferenceImageSource");
        }

        //*********************************************************************
        // property:  OriginalImageSource
        //*********************************************************************
        public Pixels OriginalImageSource
        {
            get { return _originalImage8bit; }
        }

        //*********************************************************************
        // property:  ReferenceImageSource
        //*********************************************************************
        public Pixels ReferenceImageSource
        {
            get { return _referenceImage8bit; }
        }

        //*********************************************************************
        // property:  ResultImageSource
        //*********************************************************************
        public Pixels ResultImageSource
        {
            get { return _resultImage8bit; }
        }

        //*********************************************************************
        // property:  IsTransmittedLight
        //*********************************************************************
        public bool IsTransmittedLight { get; set; }

        //*********************************************************************
        // Method:  _CorrectShading
        //*********************************************************************
        private void _CorrectShading(object obj)
        {
            // Transmitted light corrects the original against itself; otherwise the reference
            // image supplies the shading to correct for.
            var result = IsTransmittedLight
                         ? ImageHelper.SelfCorrectShading(_originalImage)
                         : ImageHelper.CorrectShading(_originalImage,
                                                      _referenceImage);
            // Unlike the open methods, this is an explicit cast, so the scaled result must be a
            // Pixels8.
            _resultImage8bit = (Pixels8)_ScaleTo8BitPixels(result);
            RaisePropertyChangedEvent("ResultImageSource");
        }

        //*********************************************************************
        // Method:  _LoadImage
        //*********************************************************************
        private Pixels _LoadImage()
        {
            // The filter accepts any file; the image factory decides whether it can be read.
            var openFileDialog = new OpenFileDialog
                                 {
                                     DefaultExt = "png",
                                     Filter = "Image documents|*.*"
                                 };

            bool? messageResult = openFileDialog.ShowDialog();
            // GetValueOrDefault treats a null dialog result the same as a cancel.
            if (!messageResult.GetValueOrDefault())
            {
                return null;
            }
            // Use generic factory
            return PixelsUtilities.Factory(openFileDialog.FileName, 0, 0);
        }

        //*********************************************************************
        // Method:  _ScaleTo8BitPixels
        //*********************************************************************
        private IPixels _ScaleTo8BitPixels(IPixels pixels)
        {
            // Only 16-bit images are converted, using the fixed input range 0 to 4095. Any other
            // bit depth, and null, are returned as the same object.
            if (pixels != null && pixels.BitDepth == 16)
            {
                // The 8-bit target matches the source size and is filled by the range scaling.
                var pixels8 = new Pixels8(pixels.Width, pixels.Height);
                PixelOperations.ScaleTo8BitsUsingRange(pixels, 0, 4095, pixels8);
                return pixels8;
            }
            return pixels;
        }

        //****************************************************************
        // fields
        //****************************************************************
        private Pixels _referenceImage;
        /// <summary>
        /// Full-depth images are kept for the correction, while the 8-bit copies below are what the
        /// view binds to.
        /// </summary>
        private Pixels _originalImage;
        private Pixels8 _referenceImage8bit;
        private Pixels8 _originalImage8bit;
        private Pixels8 _resultImage8bit;

    }
}

/*
 * Holds one processed image and the conditions it was taken under. The constructor copies
 * dimensions, pixel data, well and site position, exposure, Z position and channel wavelengths out
 * of a ProcessImageParams. Exposure, focus offset and well can later be overwritten, and the pixel
 * buffer must be freed explicitly through ReleaseImage.
 */
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.ImagingDeviceInterface;
using SoftMaxPro.LMBPlugIn.SettingsViewController;
using BelleRo.Utilities.Image;
using PlateUtility = GALRARIX.CommonComponents.PlateUtility;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    public class CapturedImageInfo
    {
        public CapturedImageInfo(ProcessImageParams image)
        {
            // A new ImageDimensions instance is built field by field rather than keeping the
            // source's dimensions object.
            Dimensions = new ImageDimensions
            {
                Width = image.Dimensions.Width,
                Height = image.Dimensions.Height,
                Stride = image.Dimensions.Stride,
                Depth = image.Dimensions.Depth
            };
            ImagePixels = PixelHelper.GetPixels(image.Image, image.Dimensions);
            // For both the well and the site, the Y coordinate is passed as the first argument and
            // X as the second.
            Well = new RowColumn(image.ImageInfo.SiteInfo.WellY, image.ImageInfo.SiteInfo.WellX);
            SiteInfo = new RowColumn(image.ImageInfo.SiteInfo.SiteY, image.ImageInfo.SiteInfo.SiteX);
            Exposure = image.ImageInfo.ExposureTime;
            // The cast drops the fraction of the Z position, so 12.7 becomes a focus offset of 12.
            FocusOffset = (int)image.ImageInfo.PositionZ;
            ExcitationWavelength = image.ImageInfo.Channel.ExcitationWavelength;
            EmissionWavelength = image.ImageInfo.Channel.EmissionWavelength;
            IsTransmittedLight = image.ImageInfo.Channel.IsTransmittedLight;
        }

        public bool IsTransmittedLight { get; private set; }

        public ImageDimensions Dimensions { get; private set; }

        public Pixels ImagePixels { get; private set; }

        public int Exposure { get; private set; }

        public int FocusOffset { get; private set; }

        public RowColumn Well { get; private set; }

        public PlateUtility.RowColumnBase SiteInfo { get; private set; }

        public double ExcitationWavelength { get; private set; }

        public double EmissionWavelength { get; private set; }

        /// <summary>
        /// Only exposure, focus offset and well change; pixels, site, wavelengths and
        /// transmitted-light flag keep their constructor values.
        /// </summary>
        public void SetImageCaptureInfo(int exposure, int focusOffset, RowColumn well)
        {
            Exposure = exposure;
            FocusOffset = focusOffset;
            Well = well;
        }

        public void ReleaseImage()
        {
            // The null and IsReleased checks make repeated calls, or calls on an image without
            // pixels, do nothing.
            if (ImagePixels != null && !ImagePixels.IsReleased)
            {
                ImagePixels.Release();
            }
        }
    }
}

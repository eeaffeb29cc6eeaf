/*
 * Copies a raw image byte array into a newly allocated Pixels buffer sized by width, height and
 * depth, and returns null when either input is missing.
 */
using BelleRo.Utilities.Image;
using GALRARIX.ImagingDeviceInterface;
using System.Runtime.InteropServices;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    internal static class PixelHelper
    {
        internal static Pixels GetPixels(byte[] imagebytes, ImageDimensions imageDimensions)
        {
            if (imagebytes == null || imageDimensions == null)
            {
                return null;
            }

            var pixels = Pixels.Factory(imageDimensions.Width, imageDimensions.Height,
                imageDimensions.Depth);

            pixels.Hold();

            // Exactly imagebytes.Length bytes are copied into the unmanaged buffer at PixelData,
            // so the array must be no larger than the buffer that Factory allocated.
            Marshal.Copy(imagebytes, 0, pixels.PixelData, imagebytes.Length);

            return pixels;
        }
    }
}

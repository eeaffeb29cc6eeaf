/*
 * Saves debug images produced during advanced processing as TIFF files in the scratch folder.
 * SendDebugImage wraps the raw pixel pointer in a buffer. It then asks _GetNextImageFileName for
 * candidate names until it finds a path that does not exist yet, and writes the plane there.
 */
using System;
using System.Collections.Generic;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using System.Globalization;
using BelleRo.Utilities;
using BelleRo.Utilities.Image;
using System.IO;
using BelleRo.StatusOutput;
using BelleRo.FileEngine;


namespace BelleRo.NX.Logic
{
#pragma warning disable 3021
    [CLSCompliant(false)]
    public class AdvancedProcessingSaveImageHelper : AdvancedProcessingCallbacks
    {
        /// <summary>
        /// Starts at 1 and is only ever incremented, so names from one helper do not repeat during
        /// its lifetime. For example, base name "raw" gives raw1.tif, then raw2.tif.
        /// </summary>
        private int _sequentialFilenameCounter = 1;

        unsafe string _GetNextImageFileName(sbyte* name)
        {
            string filename = new string(name);
            // Post-increment uses the current number and then advances it, so every call consumes
            // a number, including names rejected because the file already exists.
            string testString = String.Format(CultureInfo.InvariantCulture, "{0}{1}.tif", filename, _sequentialFilenameCounter++);
            return testString;
        }

        public override unsafe void SendDebugImage(ValueType imageData, int width, int height, int depth, sbyte* name)
        {
            PixelBufferNoDispose pixels = new PixelBufferNoDispose(width, height, depth, (IntPtr)imageData);

            string folderPath = ApplicationLogic.Acquisition.Settings.ScratchFolderPath.GetValue();
            string filePath;
            // Make sure file doesn't already exist
            do
            {
                string fileName = _GetNextImageFileName(name);

                filePath = Path.Combine(folderPath, fileName);
            }
            while (File.Exists(filePath));
            // Actually save the image
            ImageIO.WritePlanePixels(filePath, pixels, new Dictionary<string, object>());
        }
    }
#pragma warning restore 3021
}

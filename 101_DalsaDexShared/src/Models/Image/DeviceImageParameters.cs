using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Image
{
    /// <summary>
    /// Serializable device and experiment settings used to locate and read raw image files.
    /// </summary>
    [Serializable]
    public class DeviceImageParameters
    {
        public DeviceImageParameters()
        {
            XWells = 0;// always = 0
            YWells = 0;// always = 0
            // Sixteen bits per pixel by default, so each pixel takes two bytes when data is
            // copied.
            BitsPerPixel = 16; // always = 16 by default
            TiffOffset = 8;
            XSites = 0;
            YSites = 0;
            SensorSizeX = 0;
            SensorSizeY = 0;
            OffsetX = 0;
            OffsetY = 0;
            DeviceType = ImageDeviceType.Undefined;
            // Created here and the setter is private, so callers fill this map but can never
            // replace or null it.
            ImageFileMap = new Dictionary<string, ImageFileMapInfo>();
        }

        public int XWells { get; set; }  // from experiment
        public int YWells { get; set; }  // from experiment
        public int BitsPerPixel { get; set; }  // image device
        public int TiffOffset { get; set; } // image device
        public int XSites { get; set; }  // from experiment
        public int YSites { get; set; } // from experiment
        
        public int SensorSizeX { get; set; } // image device
        public int SensorSizeY { get; set; } // image device

        public int OffsetX { get; set; } // derived
        public int OffsetY { get; set; } // derived

        public ImageDeviceType DeviceType { get; set; }

        /// <summary>
        /// Relative path fo file -> (cavityX,cavityY,wavelength) and the reverse
        /// Filename contains channel not Numeric, but name. Channel has assotiation with Numeric
        /// </summary>
        public Dictionary<String, ImageFileMapInfo> ImageFileMap { get; private set; }

        /// <summary>
        /// Smallest region coordinates in nm, kept alongside the per-file region values in
        /// ImageFileMap.
        /// </summary>
        public Int64 MinRegionNmX { get; set; }
        public Int64 MinRegionNmY { get; set; }
    }
}

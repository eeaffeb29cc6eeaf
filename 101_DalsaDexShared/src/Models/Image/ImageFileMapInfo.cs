/*
 * Describes one image file: where to read it (subdirectory and file name) and where it belongs. It
 * holds cavity indices, RegionNmX/RegionNmY, the site within the acquisition area, the stain
 * wavelength, the magnification, the time point, the Z step, the zone and ParametersImageIndex.
 * Instances are the values of DeviceImageParameters.ImageFileMap.
 */
using System;

namespace DalsaDex.Shared.Models.Image
{
    [Serializable]
    public class ImageFileMapInfo
    {
        public string ReadSubDirectory { get; set; }

        public string ImageFileName { get; set; }

        public Int64 CavityIndexX { get; set; }
        public Int64 CavityIndexY { get; set; }

        public Int64 RegionNmX { get; set; }
        public Int64 RegionNmY { get; set; }

        public int AcqAreaSiteIndexX { get; set; }
        public int AcqAreaSiteIndexY { get; set; }

        public Int64 StainWavelengthNm { get; set; }

        public Double Magnification { get; set; }

        public Int64 TimePointIndex { get; set; }
        public Int64 ZStepIndex { get; set; }
        public Int64 AcquisitionAreaIndex { get; set; } // index of corresponding zone
        public int ParametersImageIndex { get; set; }
    }
}

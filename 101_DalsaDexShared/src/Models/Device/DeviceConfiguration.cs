/*
 * Describes a device's optics and sensor: autofocus ranges, objectives, filter cubes, excitation
 * sources, TL names and storages, plus pixel and sensor sizes, magnification, bit depth, exposure,
 * focus and histogram limits and identification strings.
 */
using DalsaDex.Shared.Models.Library;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Device
{
    [Serializable]
    public class DeviceConfiguration
    {
        #region Constructor
        /// <summary>
        /// Five of the six collections start as empty lists, so callers can add to them at once;
        /// Storages is not created and stays null until assigned.
        /// </summary>
        public DeviceConfiguration()
        {
            AutofocusRanges = new List<AutofocusRangeModel>();
            Objectives = new List<ObjectiveModel>();
            FilterCubes = new List<FilterCube>();
            ExcitationSources = new List<ExcitationSource>();
            TLs = new List<string>();
        }
        #endregion

        #region Properties
        public ICollection<AutofocusRangeModel> AutofocusRanges { get; set; }
        public ICollection<ObjectiveModel> Objectives { get; set; }
        public ICollection<FilterCube> FilterCubes { get; set; }
        public ICollection<ExcitationSource> ExcitationSources { get; set; }
        public ICollection<string> TLs { get; set; }
        /// <summary>
        /// Typed as IList rather than ICollection, so storages can be reached by index.
        /// </summary>
        public IList<DeviceStorage> Storages { get; set; }
        /// <summary>
        /// Physical sizes use decimal, while pixel counts and limits are int.
        /// </summary>
        public decimal PixelSizeUm { get; set; }
        public int SensorSizeXPixels { get; set; }
        public int SensorSizeYPixels { get; set; }
        public decimal SensorSizeXMm { get; set; }
        public decimal SensorSizeYMm { get; set; }
        public decimal TubeLensMagnification { get; set; }
        public int SensorBitness { get; set; }
        public int ExposureMax { get; set; }
        public int ExposureMin { get; set; }
        public int FocusMax { get; set; }
        public int FocusMin { get; set; }
        public int HistogramMin { get; set; }
        public int HistogramMax { get; set; }
        public string DeviceManufacturer { get; set; }
        public string DeviceName { get; set; }
        public string DeviceSerialNumber { get; set; }
        public string DeviceFirmwareVersion { get; set; }
        #endregion
    }
}

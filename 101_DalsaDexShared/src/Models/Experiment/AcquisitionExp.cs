using DalsaDex.Shared.Models.ExperimentTemplate;
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Acquisition experiment model.
    /// Minimum information required to create an experiment to be viewable in Biological Workstation with templates and system defaults and derived values filled in.
    /// </summary>
    [Serializable]
    public class AcquisitionExp
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the creator.
        /// </summary>
        public string Creator { get; set; }

        /// <summary>
        /// Gets or sets the date the experiment was created.
        /// </summary>
        public DateTime? DateCreated { get; set; }

        /// <summary>
        /// Gets or sets the modifier.
        /// </summary>
        public string Modifier { get; set; }

        /// <summary>
        /// Gets or sets the date modified.
        /// </summary>
        public DateTime? DateModified { get; set; }

        /// <summary>
        /// Gets or sets the stich overlap.
        /// </summary>
        public int? StichOverlap { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// Redundant information that could be deducted from Stains but it is useful to have.
        /// </summary>
        public AcquisitionType? Type { get; set; }

        /// <summary>
        /// Gets or sets the microscope objective magnification.
        /// </summary>
        public decimal? Objective { get; set; }

        /// <summary>
        /// Applicable only in scanning mode.
        /// </summary>
        public int CapturingMode { get; set; }

        /// <summary>
        /// Gets or sets the device identifier used by Optical Reader.
        /// This is redundant information but it is useful to have,
        /// however it should be set only after the Optical Reader app is fully
        /// initialized and once the device has been connected.
        /// </summary>        
        public string DeviceId { get; set; }

        /// <summary>
        /// Either X coordinate of the ROI top-left or X coordinate of the ROI bottom-right corner. Specified in usteps. Used only in ROI mode.
        /// </summary>
        public decimal? Coord1X { get; set; }

        /// <summary>
        /// Either Y coordinate of the ROI top-left or Y coordinate of the ROI bottom-right corner. Specified in usteps. Used only in ROI mode.
        /// </summary>
        public decimal? Coord1Y { get; set; }

        /// <summary>
        /// Either X coordinate of the ROI bottom-right or X coordinate of the ROI top-left corner. Specified in usteps. Used only in ROI mode.
        /// </summary>
        public decimal? Coord2X { get; set; }

        /// <summary>
        /// Either Y coordinate of the ROI bottom-right or Y coordinate of the ROI top-left corner. Specified in usteps. Used only in ROI mode.
        /// </summary>
        public decimal? Coord2Y { get; set; }

        /// <summary>
        /// Width of image sensor. Specified in pixels.
        /// </summary>
        public int? SensorSizeXPixels { get; set; }

        /// <summary>
        /// Height of image sensor. Specified in pixels.
        /// </summary>
        public int? SensorSizeYPixels { get; set; }

        /// <summary>
        /// Optics tube lens magnification.
        /// </summary>
        public decimal? TubeLensMagnification { get; set; }

        /// <summary>
        /// Gets or sets the optical reader microscope sensor pixel Width and Height in micrometers.
        /// </summary>
        public decimal? SensorPixelSizeUm { get; set; }

        /// <summary>
        /// Gets or sets the optical reader microscope final Pixel Width and Height in micrometers.
        /// </summary>
        public decimal? PixelSizeUm { get; set; }

        /// <summary>
        /// Gets or sets the device manufacturer.
        /// </summary>
        /// <value>
        /// The device manufacturer.
        /// </value>
        public string DeviceManufacturer { get; set; }

        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets the device serial number.
        /// </summary>
        /// <value>
        /// The device serial number.
        /// </value>
        public string DeviceSerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the device firmware version.
        /// </summary>
        /// <value>
        /// The device firmware version.
        /// </value>
        public string DeviceFirmwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the sensor bitness.
        /// </summary>
        /// <value>
        /// The sensor bitness.
        /// </value>
        public int SensorBitness { get; set; }

        /// <summary>
        /// Gets or sets the width of the snap image.
        /// </summary>
        /// <value>
        /// The width of the snap image.
        /// </value>
        public int? SnapImageWidth { get; set; }

        /// <summary>
        /// Gets or sets the height of the snap image.
        /// </summary>
        /// <value>
        /// The height of the snap image.
        /// </value>
        public int? SnapImageHeight { get; set; }

        /// <summary>
        /// Gets or sets the tl order.
        /// </summary>
        /// <value>
        /// The tl order.
        /// </value>
        public TlOrderEnum TlOrder { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AcquisitionExp"/> class.
        /// </summary>
        public AcquisitionExp()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AcquisitionExp"/> class.
        /// </summary>
        /// <param name="acquisition">The acquisition.</param>
        /// <exception cref="ArgumentNullException">acquisition</exception>
        public AcquisitionExp(AcquisitionExp acquisition)
        {
            // The copy fails fast on null, unlike the other copy constructors in these models,
            // which dereference their source without checking.
            if (acquisition == null)
                throw new ArgumentNullException(nameof(acquisition));

            // Each member is assigned one by one, so any property added to the class must also be
            // added here or copies will silently drop it.
            Id = acquisition.Id;
            Name = acquisition.Name;
            Description = acquisition.Description;
            Creator = acquisition.Creator;
            DateCreated = acquisition.DateCreated;
            Modifier = acquisition.Modifier;
            DateModified = acquisition.DateModified;
            StichOverlap = acquisition.StichOverlap;
            Type = acquisition.Type;
            Objective = acquisition.Objective;
            // The nullable sizes and coordinates are copied with their nulls intact; no defaults
            // are filled in at this point. Defaults are applied later when a template is built
            // from this record.
            PixelSizeUm = acquisition.PixelSizeUm;
            CapturingMode = acquisition.CapturingMode;
            DeviceId = acquisition.DeviceId;
            DeviceName = acquisition.DeviceName;
            Coord1X = acquisition.Coord1X;
            Coord1Y = acquisition.Coord1Y;
            Coord2X = acquisition.Coord2X;
            Coord2Y = acquisition.Coord2Y;
            SensorSizeXPixels = acquisition.SensorSizeXPixels;
            SensorSizeYPixels = acquisition.SensorSizeYPixels;
            SnapImageWidth = acquisition.SnapImageWidth;
            SnapImageHeight = acquisition.SnapImageHeight;
            TubeLensMagnification = acquisition.TubeLensMagnification;
            SensorBitness = acquisition.SensorBitness;
            SensorPixelSizeUm = acquisition.SensorPixelSizeUm;
            DeviceManufacturer = acquisition.DeviceManufacturer;
            // DeviceName is assigned a second time here from the same source, so the outcome is
            // the same as a single assignment.
            DeviceName = acquisition.DeviceName;
            DeviceSerialNumber = acquisition.DeviceSerialNumber;
            DeviceFirmwareVersion = acquisition.DeviceFirmwareVersion;
            TlOrder = acquisition.TlOrder;
        }
    }
}

using DalsaDex.Shared.Models.Analysis;
using DalsaDex.Shared.Models.Channels;
using DalsaDex.Shared.Models.Experiment;
using DalsaDex.Shared.Models.Labware;
using DalsaDex.Shared.Models.Library;
using DalsaDex.Shared.Models.Storage;
using DalsaDex.Shared.Validations.ExperimentTemplate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalsaDex.Shared.Models.ExperimentTemplate
{
    /// <summary>
    /// Serves as a container for all the data related to the acquisition experiment.
    /// Used for both: loading from Storage with full image data included and from Protocol.
    /// </summary>    
    [ExposureConstraint("exposure")]
    [FocusConstraint("focus")]
    [ChannelConstraint("channels")]
    [CapturingModeConstraint("capturingMode")]
    [SelectedImageIndexConstraint("selectedImageIndex")]
    [LabwareDataConstraint("LabwareData")]
    [Serializable]
    public class AcquisitionRep : ExperimentTemplateRep
    {        
        /// <summary>
        /// Gets or sets the histogram mode minimum.
        /// </summary>
        public int HistogramMin { get; set; }

        /// <summary>
        /// Gets or sets the histogram mode maximum.
        /// </summary>
        public int HistogramMax { get; set; }
        
        /// <summary>
        /// Gets or sets the acquisition capture (contains parameters for each channel).
        /// </summary>
        public CaptureParameters AcquisitionCapture { get; set; }

        /// <summary>
        /// Gets or sets the analysis capture (contains parameters for each channel
        /// during analysis to display the image with the correct focus).
        /// </summary>
        public CaptureParameters AnalysisCapture { get; set; }

        /// <summary>
        /// SummaryResult will never be initialized in Acquisition experiment.
        /// </summary>
        public ICollection<SummaryResult> SummaryProcessingResult { get; set; }       

        /// <summary>
        /// Gets or sets the device identifier.
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// Gets or sets the analysis service identifier used for image analysis.
        /// </summary>
        /// <value>
        /// The analysis service identifier.
        /// </value>
        public string AnalysisServiceId { get; set; }

        /// <summary>
        /// Gets or sets the minimum exposure value accepted by Optical Reader for acquisition.
        /// </summary>
        public int ExposureMin { get; set; }

        /// <summary>
        /// Gets or sets the maximum exposure value accepted by Optical Reader for acquisition.
        /// </summary>
        public int ExposureMax { get; set; }

        /// <summary>
        /// Gets or sets the minimum focus value accepted by Optical Reader for acquisition.
        /// </summary>
        /// <value>
        /// The focus minimum.
        /// </value>
        public int FocusMin { get; set; }

        /// <summary>
        /// Gets or sets the maximum focus value accepted by Optical Reader for acquisition.
        /// </summary>
        /// <value>
        /// The focus maximum.
        /// </value>
        public int FocusMax { get; set; }
        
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
        /// Gets or sets the optical reader microscope final Pixel Width and Height in Micrometers.       
        /// </summary>
        public decimal PixelSizeUm { get; set; }

        /// <summary>
        /// Gets or sets the width of image sensor.        
        /// </summary>
        public int SensorSizeXPixels { get; set; }

        /// <summary>
        /// Gets or sets the height of image sensor.       
        /// </summary>
        public int SensorSizeYPixels { get; set; }

        /// <summary>
        /// Gets or sets the width of the image sensor.       
        /// </summary>
        public decimal SensorSizeXMm { get; set; }

        /// <summary>
        /// Gets or sets the height of the image sensor.      
        /// </summary>
        public decimal SensorSizeYMm { get; set; }

        /// <summary>
        /// Gets or sets the optics tube lens magnification.        
        /// </summary>
        public decimal TubeLensMagnification { get; set; }

        /// <summary>
        /// Gets or sets the sensor bitness.
        /// </summary>
        /// <value>
        /// The sensor bitness.
        /// </value>
        public int SensorBitness { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AcquisitionRep"/> class.
        /// </summary>
        /// <seealso cref="AcquisitionRep" />
        public AcquisitionRep()
        {
            AcquisitionCapture = new CaptureParameters();
            AnalysisCapture = new CaptureParameters();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AcquisitionRep"/> class. Used for deserialization
        /// </summary>
        /// <param name="template">The template.</param>
        public AcquisitionRep(ExperimentTemplateBase template) : base(template)
        {
            // This path copies only when the template really is an AcquisitionRep; any other
            // template leaves both capture objects null, unlike the parameterless constructor.
            var src = template as AcquisitionRep;
            if (src == null)
                return;

            AcquisitionCapture = new CaptureParameters();
            AnalysisCapture = new CaptureParameters();
            
            // other parameters
            DeviceId = src.DeviceId;
            AnalysisServiceId = src.AnalysisServiceId;

            ExposureMin = src.ExposureMin;
            ExposureMax = src.ExposureMax;
            FocusMin = src.FocusMin;
            FocusMax = src.FocusMax;

            DeviceManufacturer = src.DeviceManufacturer;
            DeviceName = src.DeviceName;
            DeviceSerialNumber = src.DeviceSerialNumber;
            DeviceFirmwareVersion = src.DeviceFirmwareVersion;

            SensorSizeXPixels = src.SensorSizeXPixels;
            SensorSizeYPixels = src.SensorSizeYPixels;

            PixelSizeUm = src.PixelSizeUm;
            SensorSizeXMm = src.SensorSizeXMm;
            SensorSizeYMm = src.SensorSizeYMm;

            TubeLensMagnification = src.TubeLensMagnification;
            SensorBitness = src.SensorBitness;

            HistogramMin = src.HistogramMin;
            HistogramMax = src.HistogramMax;
            if (src.AcquisitionCapture != null)
            {
                // The capture object was just created above, so this branch is only a guard and
                // never creates one here.
                if (AcquisitionCapture == null)
                {
                    AcquisitionCapture = new CaptureParameters();
                }
                // The Coordinates array and the Images list are shared with the source rather than
                // copied, so an edit made through either template is seen by both.
                AcquisitionCapture.Coordinates = src.AcquisitionCapture.Coordinates;
                AcquisitionCapture.Images = src.AcquisitionCapture.Images;
                AcquisitionCapture.SelectedImageIndex = src.AcquisitionCapture.SelectedImageIndex;
                AcquisitionCapture.CapturingMode = src.AcquisitionCapture.CapturingMode;
            }
            // When the source has no analysis capture, the freshly made default one is kept
            // instead of null.
            if (src.AnalysisCapture != null)
            {
                if (AnalysisCapture == null)
                {
                    AnalysisCapture = new CaptureParameters();
                }
                AnalysisCapture.Coordinates = src.AnalysisCapture.Coordinates;
                AnalysisCapture.Images = src.AnalysisCapture.Images;
                AnalysisCapture.SelectedImageIndex = src.AnalysisCapture.SelectedImageIndex;
                AnalysisCapture.CapturingMode = src.AnalysisCapture.CapturingMode;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AcquisitionRep"/> class.
        /// </summary>
        /// <param name="acquisitionExp">The acquisition experiment.</param>
        /// <param name="labwareData">The labware.</param>
        /// <param name="labwareModel">The labware model.</param>
        public AcquisitionRep(AcquisitionExp acquisitionExp, LabwareData labwareData, LabwareModel labwareModel)
        {
            // Starts with an empty channel list so there is never a null, even when the input is
            // not an AcquisitionFull.
            Channels = new List<ChannelUiModel>();

            #region acquisition

            // A null experiment skips this block entirely, leaving the identity, device and sensor
            // fields at their defaults, while the defaults further down still apply.
            if (acquisitionExp != null)
            {
                Id = acquisitionExp.Id;
                Name = acquisitionExp.Name;
                Description = acquisitionExp.Description;
                Creator = acquisitionExp.Creator;
                DateCreated = acquisitionExp.DateCreated;
                Modifier = acquisitionExp.Modifier;
                DateModified = acquisitionExp.DateModified;
                // A missing overlap is treated as 0.
                StichOverlap = acquisitionExp.StichOverlap ?? 0;

                // labwareData is copied here, but it is dereferenced again later without any null
                // check.
                LabwareData = new LabwareData(labwareData);
                var labwareDataExp = labwareModel as LabwareModelExp;
                if (labwareDataExp != null)
                {
                    // Freeze and the frost area come only from the extended labware model; for a
                    // plain model the values copied from labwareData are kept.
                    LabwareData.Freeze = labwareDataExp.Freeze;
                    LabwareData.SlideFrostArea = labwareDataExp.SlideFrostArea;
                }

                // .Value on Objective throws InvalidOperationException when it is null. A null
                // SensorPixelSizeUm gives 0 and a null PixelSizeUm gives the 3.1 default.
                ObjectiveDefault = new ObjectiveModel
                {
                    Magnification = acquisitionExp.Objective.Value,
                    PhotoSizeXMm = acquisitionExp.SensorPixelSizeUm.GetValueOrDefault(),
                    PhotoSizeYMm = acquisitionExp.SensorPixelSizeUm.GetValueOrDefault(),
                    PixelSizeUm = acquisitionExp.PixelSizeUm ?? 3.1m
                };


                DeviceId = acquisitionExp.DeviceId;

                DeviceManufacturer = acquisitionExp.DeviceManufacturer;
                DeviceName = acquisitionExp.DeviceName;
                DeviceSerialNumber = acquisitionExp.DeviceSerialNumber;
                DeviceFirmwareVersion = acquisitionExp.DeviceFirmwareVersion;

                // Replaces the default capture with one that carries only the experiment's
                // capturing mode; its Images and Coordinates stay null.
                AcquisitionCapture = new CaptureParameters()
                {
                    CapturingMode = acquisitionExp.CapturingMode
                };
                // Falls back to 3.1 micrometers when no pixel size is stored, as the
                // ObjectiveModel built above does.
                PixelSizeUm = acquisitionExp.PixelSizeUm ?? 3.1m;
                // Both sensor sizes are required; a null in either throws.
                SensorSizeXPixels = acquisitionExp.SensorSizeXPixels.Value;
                SensorSizeYPixels = acquisitionExp.SensorSizeYPixels.Value;
                if (acquisitionExp.SensorPixelSizeUm != null)
                {
                    // Converts micrometers to millimeters. For example, a 6.5 um pixel times 2048
                    // pixels divided by 1000 gives 13.312 mm. Without a pixel size the millimeter
                    // sizes stay at 0.
                    SensorSizeXMm = acquisitionExp.SensorPixelSizeUm.Value * SensorSizeXPixels / 1000;
                    SensorSizeYMm = acquisitionExp.SensorPixelSizeUm.Value * SensorSizeYPixels / 1000;
                }
                // A null tube lens magnification throws.
                TubeLensMagnification = acquisitionExp.TubeLensMagnification.Value;
                SensorBitness = acquisitionExp.SensorBitness;

                TlOrder = acquisitionExp.TlOrder;
                // The null check is not strictly needed, because comparing a null nullable enum
                // with a value gives false.
                Colorimetric = acquisitionExp.Type != null && acquisitionExp.Type == AcquisitionType.Colorimetric;
            }

            // set default values for objective magnification
            ObjectiveMagnificationMin = 1;
            // These are fixed defaults for every template, whatever the experiment's objective is.
            ObjectiveMagnificationMax = 99;

            // set default values for focus
            FocusDefault = new Focus(0);
            // These fixed limits overwrite anything an earlier step might have set; the device
            // range is not consulted.
            FocusMin = -2000;
            FocusMax = 10000;

            // set default values for exposure
            ExposureDefault = new Exposure(10, true);
            // The default exposure of 10 falls inside these limits of 1 to 8000.
            ExposureMin = 1;
            ExposureMax = 8000;

            // set default values for channels
            minChannels = 1;

            #endregion

            // The model is copied so the template does not share it with the caller; a null model
            // leaves LabwareModel unset.
            if (labwareModel != null)
                LabwareModel = new LabwareModel(labwareModel);

            TargetAreas = new TargetAreas();
            // This throws if labwareData is null, even when acquisitionExp was also null. The
            // assignments inside repeat the defaults that TargetAreas already set.
            if (labwareData.Type == LabwareCategory.Slide)
            {
                TargetAreas.AcquisitionMode = AcquisitionMode.Custom;
                TargetAreas.AnalysisMode = AnalysisMode.Custom;
            }

            #region analysis

            // Histogram limits and channels are filled in only for the full acquisition type; a
            // plain AcquisitionExp keeps the empty channel list.
            var acquisitionFull = acquisitionExp as AcquisitionFull;
            if (acquisitionFull != null)
            {
                HistogramMin = acquisitionFull.HistogramMin;
                HistogramMax = acquisitionFull.HistogramMax;
                // Each experiment channel becomes a UI channel and a stain in the stored order.
                // The channel name is used as the stain name, and a null Channels list throws.
                Channels = acquisitionFull.Channels.Select(expChannel => new ChannelUiModel()
                {
                    Name = expChannel.Name,
                    Exposure = new Exposure { Value = expChannel.ExposureValue, Auto = expChannel.ExposureAuto },

                    Focus = new Focus(expChannel.FocusValue),
                    IsTl = expChannel.IsTl,
                    Stain = new StainRepositoryModel
                    {
                        Color = expChannel.Color,
                        ColorName = expChannel.ColorName,
                        Filter = expChannel.Filter,

                        Dye = expChannel.Dye,
                        Name = expChannel.Name,
                        Emission = expChannel.Emission,
                        EmissionColor = expChannel.EmissionColor,
                        EmissionColorName = expChannel.EmissionColorName,

                        Excitation = expChannel.Excitation
                    }
                }).ToArray();
            }
                #endregion
        }
    }
}

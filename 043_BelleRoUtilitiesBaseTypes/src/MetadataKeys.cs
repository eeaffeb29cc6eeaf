namespace BelleRo.Utilities.BaseTypes {
   /// <summary>
   /// Common, critical metadata keys.
   /// </summary>
   public static class MetadataKeys {

      /// <summary>
      /// Unit width.
      /// </summary>
      public const string Width = "Width";

      /// <summary>
      /// Unit height.
      /// </summary>
      public const string Height = "Height";

      /// <summary>
      /// Unit depth.
      /// </summary>
      public const string Depth = "Depth";

      /// <summary>
      /// Absolute Z position.
      /// </summary>
      public const string AbsoluteZPosition = "AbsoluteZPosition";

      /// <summary>
      /// Absolute Z2 position.
      /// </summary>
      public const string AbsoluteZ2Position = "AbsoluteZ2Position";

      /// <summary>
      /// Annotation.
      /// </summary>
      public const string Annotation = "Annotation";

      /// <summary>
      /// Camera binning X factor.
      /// </summary>
      public const string CameraBinningX = "CameraBinningX";

      /// <summary>
      /// Camera binning Y factor.
      /// </summary>
      public const string CameraBinningY = "CameraBinningY";

      /// <summary>
      /// Camera bit depth.
      /// </summary>
      public const string CameraBitDepth = "CameraBitDepth";

      /// <summary>
      /// Camera chip offset X factor.
      /// </summary>
      public const string CameraChipOffsetX = "CameraChipOffsetX";

      /// <summary>
      /// Camera chip offset Y factor.
      /// </summary>
      public const string CameraChipOffsetY = "CameraChipOffsetY";

      /// <summary>
      /// Channel step number.
      /// </summary>
      public const string ChannelStep = "ChannelStep";

      /// <summary>
      /// Creation day.
      /// </summary>
      public const string CreationDay = "CreationDay";

      /// <summary>
      /// Creation month.
      /// </summary>
      public const string CreationMonth = "CreationMonth";

      /// <summary>
      /// Creation time.
      /// </summary>
      public const string CreationTime = "CreationTime";

      /// <summary>
      /// Creation year.
      /// </summary>
      public const string CreationYear = "CreationYear";

      /// <summary>
      /// Exposure time in millis.
      /// </summary>
      public const string ExposureTimeMilliseconds = "ExposureTimeMilliseconds";

      /// <summary>
      /// Illumination setting name.
      /// </summary>
      public const string IlluminationSettingName = "IlluminationSettingName";

      /// <summary>
      /// Objective lens magnification.
      /// </summary>
      public const string MagnificationNA = "MagnificationNA";

      /// <summary>
      /// Objective lens type, "Air", "Water",...
      /// </summary>
      public const string MagnificationRI = "MagnificationRI";

      /// <summary>
      /// Objective lens name.
      /// </summary>
      public const string MagnificationSettingName = "MagnificationSettingName";

      /// <summary>
      /// Calibration state annotation.
      /// </summary>
      public const string SpatialCalibrationState = "SpatialCalibrationState";

      /// <summary>
      /// Calibration X factor.
      /// </summary>
      public const string SpatialCalibrationX = "SpatialCalibrationX";

      /// <summary>
      /// Calibration Y factor.
      /// </summary>
      public const string SpatialCalibrationY = "SpatialCalibrationY";

      /// <summary>
      /// Name of calib units.
      /// </summary>
      public const string SpatialCalibrationUnitName = "SpatialCalibrationUnitName";

      /// <summary>
      /// User label for the stage.
      /// </summary>
      public const string StageLabel = "StageLabel";

      /// <summary>
      /// Step number in a stage move.
      /// </summary>
      public const string StagePositionStep = "StagePositionStep";

      /// <summary>
      /// Stage X position.
      /// </summary>
      public const string StagePositionX = "StagePositionX";

      /// <summary>
      /// Stage Y position.
      /// </summary>
      public const string StagePositionY = "StagePositionY";

      /// <summary>
      /// Time step number.
      /// </summary>
      public const string TStep = "TStep";

      /// <summary>
      /// Illumination wavelength.
      /// </summary>
      public const string Wavelength = "Wavelength";

      /// <summary>
      /// Z step number.
      /// </summary>
      public const string ZStep = "ZStep";

      /// <summary>
      /// X-axis index for tiled images.
      /// </summary>
      public const string SiteX = "SiteX";

      /// <summary>
      /// Y-axis index for tiled images.
      /// </summary>
      public const string SiteY = "SiteY";
      }
   }

using System;

namespace BelleRo.FileEngine
{
   /// <summary>
   /// String keys for the metadata dictionaries passed to SavePlane and returned by the property
   /// loaders. Each key's text equals its name, so renaming a constant does not change the key
   /// unless the string changes too.
   /// </summary>
   [CLSCompliant(true)]
   public static class MetadataKeys
   {
      /// <summary>
      ///   Absolute z position of plane.
      /// </summary>
      public const string AbsoluteZPosition = "AbsoluteZPosition";

      /// <summary>
      ///   Absolute z middle lens position of plane
      /// </summary>
      public const string AbsoluteZ2Position = "AbsoluteZ2Position";

      /// <summary>
      ///   Annotation of plane
      /// </summary>
      public const string Annotation = "Annotation";

      /// <summary>
      ///   CameraBinningX of plane
      /// </summary>
      public const string CameraBinningX = "CameraBinningX";

      /// <summary>
      ///   CameraBinningY of plane
      /// </summary>
      public const string CameraBinningY = "CameraBinningY";

      /// <summary>
      ///   CameraBitDepth of plane
      /// </summary>
      public const string CameraBitDepth = "CameraBitDepth";

      /// <summary>
      ///   CameraChipOffsetX in microns
      /// </summary>
      public const string CameraChipOffsetX = "CameraChipOffsetX";

      /// <summary>
      ///   Camera ChipOffsetY in microns
      /// </summary>
      public const string CameraChipOffsetY = "CameraChipOffsetY";

      /// <summary>
      ///   between channels (defaults to 0)
      /// </summary>
      public const string ChannelStep = "ChannelStep";

      /// <summary>
      ///   Creation Day
      /// </summary>
      public const string CreationDay = "CreationDay";

      /// <summary>
      ///   Creation Month
      /// </summary>
      public const string CreationMonth = "CreationMonth";

      /// <summary>
      ///   Creation Time
      /// </summary>
      public const string CreationTime = "CreationTime";

      /// <summary>
      ///   Creation Year
      /// </summary>
      public const string CreationYear = "CreationYear";

      /// <summary>
      ///   Exposure time in milliseconds
      /// </summary>
      public const string ExposureTimeMilliseconds = "ExposureTimeMilliseconds";

      /// <summary>
      ///   Illumination Setting name
      /// </summary>
      public const string IlluminationSettingName = "IlluminationSettingName";

      /// <summary>
      ///   Magnification NA
      /// </summary>
      public const string MagnificationNA = "MagnificationNA";

      /// <summary>
      ///   Magnification RI
      /// </summary>
      public const string MagnificationRI = "MagnificationRI";

      /// <summary>
      ///   Magnification Setting Name
      /// </summary>
      public const string MagnificationSettingName = "MagnificationSettingName";

      /// <summary>
      ///   Spatial calibration name
      /// </summary>
      public const string SpatialCalibrationState = "SpatialCalibrationState";

      /// <summary>
      ///   spatial calibration X
      /// </summary>
      public const string SpatialCalibrationX = "SpatialCalibrationX";

      /// <summary>
      ///   Spatial calibration Y
      /// </summary>
      public const string SpatialCalibrationY = "SpatialCalibrationY";

      /// <summary>
      ///   Spatial calibration unit
      /// </summary>
      public const string SpatialCalibrationUnitName = "SpatialCalibrationUnitName";

      /// <summary>
      ///   Stage label
      /// </summary>
      public const string StageLabel = "StageLabel";

      /// <summary>
      ///   between stage position levels
      /// </summary>
      public const string StagePositionStep = "StagePositionStep";

      /// <summary>
      ///   stage position X (in microns)
      /// </summary>
      public const string StagePositionX = "StagePositionX";

      /// <summary>
      ///   stage position Y (in microns)
      /// </summary>
      public const string StagePositionY = "StagePositionY";

      /// <summary>
      ///   between t levels (defaults to 0)
      /// </summary>
      public const string TStep = "TStep";

      /// <summary>
      ///   Illumination wavelength in nm.
      /// </summary>
      public const string Wavelength = "Wavelength";

      /// <summary>
      ///   between z levels in Z steps
      /// </summary>
      public const string ZStep = "ZStep";

      /// <summary>
      ///   Site x index.
      /// </summary>
      public const string SiteX = "SiteX";

      /// <summary>
      ///   Site y index
      /// </summary>
      public const string SiteY = "SiteY";
   }
}

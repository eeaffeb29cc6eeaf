using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;

namespace BelleRo.FileEngine
{
   /// <summary>
   /// Enumeration of Preferences which select various file engine behavior describing how the file engine will
   /// behave when processing a file.  Generally, some sort of Preference will influence how a format will convert
   /// or adjust an image it will load from file, or how it handles a particular dimension in a multi-dimensional
   /// image.
   /// </summary>
   [CLSCompliant(true)]
   public enum ImageFormatPreference
   {
      /// <summary>
      /// Every preference code is an explicit number; the values run from 0x03e8 up, with gaps, and
      /// must stay fixed.
      /// </summary>
      NoImageFormatPreferences = 0x0000,
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pref")]
      PrefRgbImageLoadMode = 0x03e8,		// default 0x02 - how to interpret RGB images:
                                          // 0x01 = 3 planes, 0x02 = 3 channels, 0x03 = 3 channels with LUTs (not implemented)
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pref")]
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Fluoview")]
      PrefFluoviewImageOpenMode = 0x03e9,	// open OIF file as: 0x00 = z series, 0x01 = time series (default)
      /// <summary>
      /// Any nonzero value turns this on; zero leaves the info tags read.
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pref")]
      PrefSkipInfoTags = 0x03ea,				// if nonzero, skip reading TIFFTAG_MM_INFO, to avoid invalid Syledor tags
      /// <summary>
      /// Takes the same values as PrefFluoviewImageOpenMode but holds its own separate number.
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pref")]
      PrefOifOpenMode = 0x03ee,				// open OIF file as: 0x00 = z series, 0x01 = time series (default)
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pref")]
      PrefMultiWaveImageSetOpenMode = 0x03f0,	// multi-wave image set mode: 0x00 = separate wave images,
                                             //	0x01 = first wave only, 0x02 = second wave only, 0x03 = both waves
                                             //  also affects opening of CWT and SDT file as a b/w image (the default).
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pref")]
      PrefTileScanImageSetOpenMode = 0x03f1, // tile scan image set mode: 0x00 = single big image, 0x01 = separate images
      /// <summary>
      /// The wording says X inverts top-to-bottom and Y inverts left-to-right; the values are just
      /// 0 for off and 1 for on.
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pref")]
      PrefTileScanImageSetInvertXMode = 0x03f2,  // tile scan image set invert X: 0x00 = don't invert, 0x01 = invert top-to-bottom
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pref")]
      PrefTileScanImageSetInvertYMode = 0x03f3, // tile scan image set invert Y: 0x00 = don't invert, 0x01 = invert left-to-right
      /// <summary>
      /// The matching 0/1 constants live in ImageFormatPreferenceValue.
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pref")]
      PrefTileScanImageSetSwapXYMode = 0x03f4,	// tile scan image set swap X and Y: 0x00 = don't swap,
                                                // 0x01 = normalize left-to-right then top-to-bottom"
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pref")]
      PrefMultiWellImageSetOpenMode = 0x03f5,   // multi-well image set mode: see same-same PrefMultiWaveImageSet values
   }

   /// <summary>
   /// Enumeration of legal preference values.
   /// </summary>
   // ReSharper disable once CheckNamespace
	public static class ImageFormatPreferenceValue
	{
      /// <summary>
      ///  PrefLeicaOpenTileScanNoInvertXMode: no need to invert  X axis.
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pref")]
      public const int PrefLeicaOpenTileScanNoInvertXMode = 0;

      /// <summary>
      /// PrefLeicaOpenTileScanInvertXMode: invert X axis.
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pref")]
      public const int PrefLeicaOpenTileScanInvertXMode = 1;

      /// <summary>
      /// PrefLeicaOpenTileScanNoInvertYMode: no need to invert Y axis.
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pref")]
      public const int PrefLeicaOpenTileScanNoInvertYMode = 0;

      /// <summary>
      /// PrefLeicaOpenTileScanInvertYMode: invert Y axis.
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pref")]
      public const int PrefLeicaOpenTileScanInvertYMode = 1;

      /// <summary>
      /// PrefLeicaOpenTileScanNoSwapXYMode: no need to swap  X and Y axes.
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pref")]
      public const int PrefLeicaOpenTileScanNoSwapXYMode = 0;

      /// <summary>
      /// PrefLeicaOpenTileScanSwapXYMode: Swap X and Y axes ( normalize left-to-right then top-to-bottom).
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pref")]
      public const int PrefLeicaOpenTileScanSwapXYMode = 1;

      /// <summary>
      /// PrefOlympusOifOpenAsZSeries: open Olympus Oif as z series.
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pref")]
      public const int PrefOlympusOifOpenAsZSeries = 0;

      /// <summary>
      /// PrefOlympusOifOpenAsTimeSeries: open Olympus Oif as time series.
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pref")]
      public const int PrefOlympusOifOpenAsTimeSeries = 1;
	}

   /// <summary>
   /// Enumeration of all Properties defined with respect to the file engine that describe the saving and loading
   /// fields of specified file formats.
   /// </summary>
   [CLSCompliant(true)]
   public enum ImageFormatProperty
   {
      /// <summary>
      /// Property codes begin at 0x03e8, the same number as the first preference code, so the two
      /// enums must not be mixed when passed as ints.
      /// </summary>
      NoImageFormatProperties = 0x0000,
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
      MultiFile = 0x03e8,
      /// <summary>
      /// Unlike the Saves entries, this code reads as a priority rather than a yes/no capability.
      /// </summary>
      LoadPriority = 0x03e9,
      SequentialFiles = 0x03ea,

      /// <summary>
      /// Codes from 0x03eb to 0x0400 describe what a format can write; changing their values
      /// changes what callers test.
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
      SavesMultiImage = 0x03eb,
      SavesImageName = 0x03ec,
      SavesAnnotation = 0x03ed,
      SavesSpatialCalibration = 0x03ee,
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Lossy")]
      LossyPixels = 0x03ef,
      SavesThreshold = 0x03f0,
      SavesStagePosition = 0x03f1,
      SavesChipOffset = 0x03f2,
      SavesImageProperties = 0x03f3,
      SavesScalingInfo = 0x03f4,
      SavesCameraBinning = 0x03f5,
      SavesGamma = 0x03f6,
      SavesStageLabel = 0x03f7,
      SavesAbsoluteZ = 0x03f8,
      SavesWavelength = 0x03f9,
      SavesGrayCalibration = 0x03fa,
      SavesDisplayZoom = 0x03fb,
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Lut")]
      SavesLutModel = 0x03fc,
      [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly")]
      SavesCreateTimeStamp = 0x03fd,
      [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly")]
      SavesLastSavedTimeStamp = 0x03fe,
      SavesOverlayImages = 0x03ff,
      SavesWithCompression = 0x0400,
      /// <summary>
      /// Codes from here to 0x0405 describe the shape of the format as a whole rather than single
      /// saved fields.
      /// </summary>
      SupportsImageSaving = 0x0401,
      [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "MultiDimensional")]
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
      MultiDimensional = 0x0402,
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
      MultiPlane = 0x0403,
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
      MultiSet = 0x0404,
      /// <summary>
      /// Last defined code; new properties would need new numbers to avoid clashing with stored
      /// values.
      /// </summary>
      LargeFileSupport = 0x0405,
   }

   /// <summary>
   /// Interface of properties which all image format wrapper classes must provide.
   /// </summary>
   [CLSCompliant(true)]
   public interface IImageFormatWrapper : IDisposable
   {
      /// <summary>
      /// Are wrapper's native libraries loaded?
      /// </summary>
      bool IsFormatLoaded();

      /// <summary>
      /// Shutdown the wrapper.
      /// </summary>
      void ShutdownWrappers();

      /// <summary>
      /// Create an image format instance.
      /// </summary>
      IImageFormatWrapper CreateImageFormat();

      /// <summary>
      /// Converts an image pixel buffer from 32-bit format to 24-bit
      /// WARNING: this modifies the incoming parameter onsite!
      /// </summary>
      /// <param name="sourcePixelBuffer">Pixel buffer to convert.</param>
      /// <returns>Converted pixel buffer.</returns>
      PixelBuffer Convert32BitPixelsTo24BitPixels(PixelBuffer sourcePixelBuffer);

      /// <summary>
      /// Get the number of image sets in the current image file.
      /// </summary>
      /// <returns>On success, the number of image sets, otherwise 0.</returns>
      [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
      int GetNumberOfContainedImageSets();

      /// <summary>
      /// Prepares the image file for use while setting the imageset.
      /// </summary>
      /// <param name="imageSetNumber">The 1-based imageset number.</param>
      /// <remarks>Ex: You must call this method before loading alternate image sets, etc.</remarks>
      void SetActiveContainedImageSet(int imageSetNumber);

      /// <summary>
      /// The image set name of the current memory block image.
      /// </summary>
      /// <returns>If successful, name of the image, otherwise null.</returns>
      [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
      string GetImageSetName();

      /// <summary>
      /// Retrieves human-readable name the image format.
      /// </summary>
      /// <returns>name of current image format</returns>
      [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
      string GetFormatName();

      /// <summary>
      /// Retrieves the file extension of the image format.
      /// </summary>
      /// <returns>extension of current image format</returns>
      [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
      string GetFormatExtension();

      /// <summary>
      ///  Retrieves an image format property and its corresponding value.
      /// </summary>
      /// <param name="propertyName">The property to test.</param>
      /// <returns>Result of applying property. If successful, if format supports propert, returns one,
      /// 0 otherwise.</returns>
      int GetFormatProperty(ImageFormatProperty propertyName);

      /// <summary>
      /// Gets preferences for behavior of specific formats.
      /// </summary>
      /// <param name="preference">The format preference you want to get.</param>
      /// <returns>The desired preference value.</returns>
      int GetFormatPreference(ImageFormatPreference preference);

      /// <summary>
      /// Sets preferences for behavior of specific formats.
      /// </summary>
      /// <param name="preference">The format preference you want to set.</param>
      /// <param name="value">The value to set the format preference to.</param>
      void SetFormatPreference(ImageFormatPreference preference, int value);

      /// <summary>
      /// Check if this is a valid image file.
      /// </summary>
      /// <param name="stFileSpec">Image file absolute path.</param>
      /// <returns>True if the file is a valid image.</returns>
      [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
      bool IsValid(string stFileSpec);

      /// <summary>
      /// Set base file specification on which other repository operations method can work.
      /// </summary>
      /// <param name="fileSpec">The image file to use.</param>
      [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
      void SetFileSpec(string fileSpec);

      /// <summary>
      /// Gets the info for the given PlaneTuple.
      /// </summary>
      /// <param name="planeSpec">The PlaneTuple that identifies the page (field, stage) to use.</param>
      /// <param name="fileSpec">If successful, the virtual file name of the plane.</param>
      /// <param name="currentPlaneSpec">If successful, the PlaneTuple that identifies the current page (field, stage) in use.</param>
      /// <param name="idFormat">If successful, the format id of the given image.</param>
      [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "3#")]
      [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
      [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "2#")]
      void GetPlaneInfo(PlaneTuple planeSpec, ref string fileSpec, ref PlaneTuple currentPlaneSpec, ref FormatId idFormat);

      /// <summary>
      /// Get the image size for the given PlaneTuple.
      /// </summary>
      /// <param name="planeSpec">The PlaneTuple that identifies the plane (field, stage) to use.</param>
      /// <param name="width">If successful, the width of the plane.</param>
      /// <param name="height">If successful, the height of the plane.</param>
      /// <param name="depth">If successful, the bitdepth of the plane.</param>
      [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "2#")]
      [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "3#")]
      [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
      void GetImageSize(PlaneTuple planeSpec, ref int width, ref int height, ref int depth);

      /// <summary>
      /// Get the image properties for the entire image (independent of image set, dimensions.)
      /// </summary>
      /// <returns>If successful, a dictionary of properties, otherwise null.</returns>
      Dictionary<string, object> LoadImageProperties();

      /// <summary>
      /// Load image properties for a given PlaneTuple in a multi-dimensional image set.
      /// </summary>
      /// <param name="planeSpec">The PlaneTuple that identifies the page (field, stage) to use.</param>
      /// <returns>If successful, a dictionary of properties, otherwise null.</returns>
      Dictionary<string, object> LoadPlaneProperties(PlaneTuple planeSpec);

      /// <summary>
      /// Load the image for a given PlaneTuple.
      /// </summary>
      /// <param name="planeSpec">The PlaneTuple that identifies the page (field, stage) to use.</param>
      /// <param name="loadProperties">true if you want the image properties to be loaded in as well, otherwise false.</param>
      /// <param name="desiredPixelWidth">The desired width in pixels to define the thumbnail size.</param>
      /// <param name="desiredPixelHeight">The desired height in pixels to define the thumbnail size.</param>
      /// <returns>If successful, a pixel buffer of the plane, otherwise null.</returns>
      PixelBuffer LoadPlane(PlaneTuple planeSpec, bool loadProperties, int desiredPixelWidth, int desiredPixelHeight);

      /// <summary>
      /// Save the image in its appropriate format.
      /// </summary>
      /// <param name="pixelData">The PixelData to write to file.</param>
      /// <param name="metadata">Metadata dictionary describing items in this image.</param>
      void SavePlane(PixelBuffer pixelData, Dictionary<string, object> metadata);

      /// <summary>
      /// The number of dimensions in this image.
      /// </summary>
      /// <returns>If successful, number of dimensions in the image,
      /// otherwise 0.</returns>
      [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
      int GetNumberOfDimensions();

      /// <summary>
      /// The total number of one-dimensional planes (not counting thumbnails)
      /// in this image.
      /// </summary>
      /// <returns>If successful, number of planes, otherwise 0.</returns>
      [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
      int GetNumberOfPlanes1D();

      /// <summary>
      /// The number of dimension-based planes (not counting thumbnails) in
      /// a particular dimension type in this image.
      /// </summary>
      /// <param name="dimensionType">Requested planes in this dimension.</param>
      [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
      int GetNumberOfPlanes(DimensionType dimensionType);

      /// <summary>
      /// Format a string describing a certain plane in a dimension.  It is
      /// assumed that the string will be displayed to the user.
      /// </summary>
      /// <param name="dimensionType">Dimension type picked by the user.</param>
      /// <param name="planeNumber">Index number (actually ordinal number) of the dimension.</param>
      string GetDimensionIndexName(DimensionType dimensionType, int planeNumber);

      /// <summary>
      /// The format id and file specification of the last file name used.
      /// </summary>
      /// <param name="formatId">If successful, the format id of the given image plane.</param>
      /// <param name="fileSpec">If successful, the virtual file name of the image plane.</param>
      [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "0#")]
      [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
      void GetImageInfo(ref FormatId formatId, ref string fileSpec);

      /// <summary>
      /// The current image format id used by the format's library.
      /// </summary>
      /// <returns>If successful, current format's id, otherwise Unknown.</returns>
      [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
      FormatId GetFormatId();
   }
   #pragma warning restore 1591
}

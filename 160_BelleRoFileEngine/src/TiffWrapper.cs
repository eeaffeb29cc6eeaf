namespace BelleRo.FileEngine
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Xml.Linq;
    using BitMiracle.LibTiff.Classic;

    /// <summary>
    /// The TIFF image format: single- and multi-page TIFF files of 8 and 16 bit grey or RGB
    /// pixels. Pages are the Z planes of the file; an RGB page is read as one plane per colour
    /// channel or as one colour plane, as PrefRgbImageLoadMode says. The plane properties are
    /// kept in the page's image description.
    /// </summary>
    [CLSCompliant(true)]
    [Export(typeof(IImageFormatWrapper))]
    public sealed class TiffWrapper : IImageFormatWrapper
    {
        private const string PropertiesElementName = "Properties";
        private const string PropertyElementName = "Property";

        /// <summary>
        /// Shared by the exported format and every instance it creates, so preferences set on the
        /// loaded format apply to the files it opens.
        /// </summary>
        private readonly Dictionary<ImageFormatPreference, int> _preferences;
        private string _fileSpec;

        /// <summary>
        /// The format as MEF exports it; RGB pages load as separate channels by default.
        /// </summary>
        public TiffWrapper()
            : this(new Dictionary<ImageFormatPreference, int> { { ImageFormatPreference.PrefRgbImageLoadMode, ImageIO.PrefOpenRgbAsSeparateChannels } })
        {
        }

        private TiffWrapper(Dictionary<ImageFormatPreference, int> preferences)
        {
            _preferences = preferences;
        }

        #region Format
        /// <summary>
        /// The format is managed code over LibTiff.NET, so it is always loaded.
        /// </summary>
        public bool IsFormatLoaded()
        {
            return true;
        }

        /// <summary>
        /// There are no native libraries to unload.
        /// </summary>
        public void ShutdownWrappers()
        {
        }

        public IImageFormatWrapper CreateImageFormat()
        {
            return new TiffWrapper(_preferences);
        }

        public string GetFormatName()
        {
            return "Tiff File Format";
        }

        public string GetFormatExtension()
        {
            return ".tif;.tiff";
        }

        public FormatId GetFormatId()
        {
            return FormatId.Tiff;
        }

        public int GetFormatProperty(ImageFormatProperty propertyName)
        {
            switch (propertyName)
            {
                case ImageFormatProperty.LoadPriority:
                case ImageFormatProperty.SupportsImageSaving:
                case ImageFormatProperty.SavesImageProperties:
                case ImageFormatProperty.MultiPlane:
                    return 1;
                default:
                    return 0;
            }
        }

        public int GetFormatPreference(ImageFormatPreference preference)
        {
            int value;
            _preferences.TryGetValue(preference, out value);
            return value;
        }

        public void SetFormatPreference(ImageFormatPreference preference, int value)
        {
            _preferences[preference] = value;
        }
        #endregion

        #region File
        public bool IsValid(string stFileSpec)
        {
            using (Tiff tiff = Tiff.Open(stFileSpec, "r"))
            {
                return tiff != null;
            }
        }

        public void SetFileSpec(string fileSpec)
        {
            _fileSpec = fileSpec;
        }

        public void GetImageInfo(ref FormatId formatId, ref string fileSpec)
        {
            formatId = FormatId.Tiff;
            fileSpec = _fileSpec;
        }

        /// <summary>
        /// A TIFF file holds one image set.
        /// </summary>
        public int GetNumberOfContainedImageSets()
        {
            return 1;
        }

        public void SetActiveContainedImageSet(int imageSetNumber)
        {
        }

        /// <summary>
        /// The one image set is named after the file.
        /// </summary>
        public string GetImageSetName()
        {
            return Path.GetFileNameWithoutExtension(_fileSpec);
        }

        /// <summary>
        /// A TIFF file holds its own planes.
        /// </summary>
        public void GetPlaneInfo(PlaneTuple planeSpec, ref string fileSpec, ref PlaneTuple currentPlaneSpec, ref FormatId idFormat)
        {
            fileSpec = _fileSpec;
            currentPlaneSpec = planeSpec.Clone();
            idFormat = FormatId.Tiff;
        }
        #endregion

        #region Dimensions
        public int GetNumberOfDimensions()
        {
            int pages;
            int channels;
            _CountPlanes(out pages, out channels);
            return (pages > 1 ? 1 : 0) + (channels > 1 ? 1 : 0);
        }

        public int GetNumberOfPlanes1D()
        {
            int pages;
            int channels;
            _CountPlanes(out pages, out channels);
            return pages * channels;
        }

        public int GetNumberOfPlanes(DimensionType dimensionType)
        {
            int pages;
            int channels;
            _CountPlanes(out pages, out channels);
            switch (dimensionType)
            {
                case DimensionType.Z:
                    return pages;
                case DimensionType.Wavelength:
                    return channels;
                case DimensionType.Thumbnail:
                    return 0;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// TIFF files name no planes; the file engine gives its default names.
        /// </summary>
        public string GetDimensionIndexName(DimensionType dimensionType, int planeNumber)
        {
            return null;
        }
        #endregion

        #region Planes
        public void GetImageSize(PlaneTuple planeSpec, ref int width, ref int height, ref int depth)
        {
            using (Tiff tiff = _OpenPage(planeSpec))
            {
                int bitsPerSample;
                int samplesPerPixel;
                _GetLayout(tiff, out width, out height, out bitsPerSample, out samplesPerPixel);
                depth = _IsRgbAsChannels(samplesPerPixel) ? bitsPerSample : bitsPerSample * samplesPerPixel;
            }
        }

        /// <summary>
        /// TIFF keeps its properties per page, so the image as a whole has none of its own.
        /// </summary>
        public Dictionary<string, object> LoadImageProperties()
        {
            return new Dictionary<string, object>();
        }

        public Dictionary<string, object> LoadPlaneProperties(PlaneTuple planeSpec)
        {
            var properties = new Dictionary<string, object>();
            using (Tiff tiff = _OpenPage(planeSpec))
            {
                FieldValue[] description = tiff.GetField(TiffTag.IMAGEDESCRIPTION);
                string text = (description == null) ? null : description[0].ToString();
                // A description that other software wrote holds no properties of ours.
                if (text != null && text.StartsWith("<" + PropertiesElementName, StringComparison.Ordinal))
                {
                    foreach (XElement property in XElement.Parse(text).Elements(PropertyElementName))
                    {
                        var typeCode = (TypeCode)Enum.Parse(typeof(TypeCode), (string)property.Attribute("Type"));
                        properties[(string)property.Attribute("Name")] = (typeCode == TypeCode.Empty)
                            ? null
                            : Convert.ChangeType((string)property.Attribute("Value"), typeCode, CultureInfo.InvariantCulture);
                    }
                }
            }

            return properties;
        }

        /// <summary>
        /// Reads the page of the plane's Z index (and, for RGB pages read as channels, the colour
        /// of its channel index), scaled to the desired size where one is given.
        /// </summary>
        public PixelBuffer LoadPlane(PlaneTuple planeSpec, bool loadProperties, int desiredPixelWidth, int desiredPixelHeight)
        {
            using (Tiff tiff = _OpenPage(planeSpec))
            {
                int width;
                int height;
                int bitsPerSample;
                int samplesPerPixel;
                _GetLayout(tiff, out width, out height, out bitsPerSample, out samplesPerPixel);

                int bytesPerSample = bitsPerSample / 8;
                bool rgbAsChannels = _IsRgbAsChannels(samplesPerPixel);
                int bytesPerPixel = rgbAsChannels ? bytesPerSample : bytesPerSample * samplesPerPixel;

                // Each row in the buffer's order: one colour of each pixel, or the whole pixel with
                // its colours turned from the file's RGB to the buffer's BGR.
                var rows = new byte[height][];
                var scanline = new byte[tiff.ScanlineSize()];
                for (int y = 0; y < height; y++)
                {
                    if (!tiff.ReadScanline(scanline, y))
                    {
                        throw new ImageFormatWrapperException(string.Format(CultureInfo.CurrentCulture, "Row {0} of {1} cannot be read", y, _fileSpec));
                    }

                    var row = new byte[width * bytesPerPixel];
                    if (rgbAsChannels)
                    {
                        for (int x = 0; x < width; x++)
                        {
                            Buffer.BlockCopy(scanline, ((x * samplesPerPixel) + planeSpec.ChannelIndex) * bytesPerSample, row, x * bytesPerSample, bytesPerSample);
                        }
                    }
                    else
                    {
                        Buffer.BlockCopy(scanline, 0, row, 0, row.Length);
                        if (samplesPerPixel >= 3)
                        {
                            _SwapFirstAndThirdColour(row, width, bytesPerPixel, bytesPerSample);
                        }
                    }

                    rows[y] = row;
                }

                int planeWidth = (desiredPixelWidth == 0) ? width : desiredPixelWidth;
                int planeHeight = (desiredPixelHeight == 0) ? height : desiredPixelHeight;
                var buffer = new PixelBuffer(planeWidth, planeHeight, bytesPerPixel * 8, IntPtr.Zero);
                for (int y = 0; y < planeHeight; y++)
                {
                    // A plane of another size takes the nearest pixel of the file.
                    byte[] line = rows[y * height / planeHeight];
                    if (planeWidth != width)
                    {
                        byte[] row = line;
                        line = new byte[planeWidth * bytesPerPixel];
                        for (int x = 0; x < planeWidth; x++)
                        {
                            Buffer.BlockCopy(row, (x * width / planeWidth) * bytesPerPixel, line, x * bytesPerPixel, bytesPerPixel);
                        }
                    }

                    Marshal.Copy(line, 0, buffer.PixelData + (y * buffer.Stride), line.Length);
                }

                return buffer;
            }
        }

        /// <summary>
        /// Writes the pixels as a one-page TIFF file, grey for 8 and 16 bits, RGB for 24 and 48
        /// bits, with the metadata in its image description.
        /// </summary>
        public void SavePlane(PixelBuffer pixelData, Dictionary<string, object> metadata)
        {
            int samplesPerPixel = (pixelData.BitDepth == 24 || pixelData.BitDepth == 48) ? 3 : 1;
            int bitsPerSample = pixelData.BitDepth / samplesPerPixel;
            int bytesPerSample = bitsPerSample / 8;
            int bytesPerPixel = pixelData.BitDepth / 8;

            using (Tiff tiff = Tiff.Open(_fileSpec, "w"))
            {
                if (tiff == null)
                {
                    throw new ImageFormatWrapperException(string.Format(CultureInfo.CurrentCulture, "File {0} cannot be created", _fileSpec));
                }

                tiff.SetField(TiffTag.IMAGEWIDTH, pixelData.Width);
                tiff.SetField(TiffTag.IMAGELENGTH, pixelData.Height);
                tiff.SetField(TiffTag.BITSPERSAMPLE, bitsPerSample);
                tiff.SetField(TiffTag.SAMPLESPERPIXEL, samplesPerPixel);
                tiff.SetField(TiffTag.PHOTOMETRIC, (samplesPerPixel == 3) ? Photometric.RGB : Photometric.MINISBLACK);
                tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                tiff.SetField(TiffTag.COMPRESSION, Compression.NONE);
                tiff.SetField(TiffTag.ROWSPERSTRIP, tiff.DefaultStripSize(0));
                if (metadata.Count > 0)
                {
                    tiff.SetField(TiffTag.IMAGEDESCRIPTION, _PropertiesText(metadata));
                }

                var row = new byte[pixelData.Width * bytesPerPixel];
                for (int y = 0; y < pixelData.Height; y++)
                {
                    Marshal.Copy(pixelData.PixelData + (y * pixelData.Stride), row, 0, row.Length);
                    if (samplesPerPixel == 3)
                    {
                        // The buffer holds BGR pixels; TIFF stores RGB.
                        _SwapFirstAndThirdColour(row, pixelData.Width, bytesPerPixel, bytesPerSample);
                    }

                    if (!tiff.WriteScanline(row, y))
                    {
                        throw new ImageFormatWrapperException(string.Format(CultureInfo.CurrentCulture, "Row {0} of {1} cannot be written", y, _fileSpec));
                    }
                }
            }
        }

        /// <summary>
        /// Drops the fourth byte of each pixel, moving the pixels down within the source buffer's
        /// own memory; the returned buffer uses that memory and does not free it.
        /// </summary>
        public PixelBuffer Convert32BitPixelsTo24BitPixels(PixelBuffer sourcePixelBuffer)
        {
            var converted = new PixelBufferNoDispose(sourcePixelBuffer.Width, sourcePixelBuffer.Height, 24, sourcePixelBuffer.PixelData);
            unsafe
            {
                var pixels = (byte*)sourcePixelBuffer.PixelData;
                for (int y = 0; y < sourcePixelBuffer.Height; y++)
                {
                    byte* source = pixels + (y * sourcePixelBuffer.Stride);
                    byte* target = pixels + (y * converted.Stride);
                    for (int x = 0; x < sourcePixelBuffer.Width; x++)
                    {
                        target[3 * x] = source[4 * x];
                        target[(3 * x) + 1] = source[(4 * x) + 1];
                        target[(3 * x) + 2] = source[(4 * x) + 2];
                    }
                }
            }

            return converted;
        }
        #endregion

        public void Dispose()
        {
        }

        #region Private helpers
        private bool _IsRgbAsChannels(int samplesPerPixel)
        {
            return samplesPerPixel > 1 && GetFormatPreference(ImageFormatPreference.PrefRgbImageLoadMode) == ImageIO.PrefOpenRgbAsSeparateChannels;
        }

        /// <summary>
        /// Turns each pixel of a row from RGB to BGR or back: its first and third colour samples
        /// change places.
        /// </summary>
        private static void _SwapFirstAndThirdColour(byte[] row, int width, int bytesPerPixel, int bytesPerSample)
        {
            for (int x = 0; x < width; x++)
            {
                int first = x * bytesPerPixel;
                int third = first + (2 * bytesPerSample);
                for (int b = 0; b < bytesPerSample; b++)
                {
                    byte swap = row[first + b];
                    row[first + b] = row[third + b];
                    row[third + b] = swap;
                }
            }
        }

        private Tiff _OpenPage(PlaneTuple planeSpec)
        {
            Tiff tiff = Tiff.Open(_fileSpec, "r");
            if (tiff == null)
            {
                throw new ImageFormatWrapperException(string.Format(CultureInfo.CurrentCulture, "File {0} cannot be read as a TIFF file", _fileSpec));
            }

            if (!tiff.SetDirectory((short)planeSpec.ZIndex))
            {
                tiff.Dispose();
                throw new ImageFormatWrapperException(string.Format(CultureInfo.CurrentCulture, "File {0} has no plane {1}", _fileSpec, planeSpec.ZIndex));
            }

            return tiff;
        }

        private static void _GetLayout(Tiff tiff, out int width, out int height, out int bitsPerSample, out int samplesPerPixel)
        {
            width = tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
            height = tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
            bitsPerSample = tiff.GetFieldDefaulted(TiffTag.BITSPERSAMPLE)[0].ToInt();
            samplesPerPixel = tiff.GetFieldDefaulted(TiffTag.SAMPLESPERPIXEL)[0].ToInt();
        }

        /// <summary>
        /// Pages are the Z planes; the channels are the colours of an RGB page read as channels.
        /// </summary>
        private void _CountPlanes(out int pages, out int channels)
        {
            using (Tiff tiff = _OpenPage(new PlaneTuple()))
            {
                pages = tiff.NumberOfDirectories();
                int samplesPerPixel = tiff.GetFieldDefaulted(TiffTag.SAMPLESPERPIXEL)[0].ToInt();
                channels = _IsRgbAsChannels(samplesPerPixel) ? samplesPerPixel : 1;
            }
        }

        /// <summary>
        /// Each property keeps its type, so it reads back as the same kind of value; an enum is
        /// kept as its number and a value of another kind as its text.
        /// </summary>
        private static string _PropertiesText(Dictionary<string, object> metadata)
        {
            var properties = new XElement(PropertiesElementName);
            foreach (KeyValuePair<string, object> pair in metadata)
            {
                TypeCode typeCode = Convert.GetTypeCode(pair.Value);
                string text;
                if (typeCode == TypeCode.Object)
                {
                    typeCode = TypeCode.String;
                    text = pair.Value.ToString();
                }
                else
                {
                    // "R" keeps every digit of a floating-point value.
                    object value = (pair.Value is Enum) ? Convert.ChangeType(pair.Value, typeCode, CultureInfo.InvariantCulture) : pair.Value;
                    text = (value is double || value is float)
                        ? ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture)
                        : Convert.ToString(value, CultureInfo.InvariantCulture);
                }

                properties.Add(new XElement(
                    PropertyElementName,
                    new XAttribute("Name", pair.Key),
                    new XAttribute("Type", typeCode),
                    new XAttribute("Value", text)));
            }

            return properties.ToString(SaveOptions.DisableFormatting);
        }
        #endregion
    }
}

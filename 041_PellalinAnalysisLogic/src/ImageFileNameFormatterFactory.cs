/*
 * Builds the file name and paths for one image plane: the factory only constructs the formatter,
 * whose constructor computes all three strings once, so the properties just return stored values.
 */
using System.Globalization;
using System.IO;

namespace Pellalin.Analysis.Logic
{
    /// <summary>
    /// Factory for filename formatting
    /// </summary>
    internal static class ImageFileNameFormatterFactory
    {
        internal static IImageFileNameFormatter GetFileNameFormatter(WellDataset dataset, int channel, int siteX, int siteY, string relativeImagePath)
        {
            return new ImageFileNameFormatterImpl(dataset, channel, siteX, siteY, relativeImagePath);
        }
    }

    /// <summary>
    /// Implementation of image folder naming convention
    /// </summary>
    internal class ImageFileNameFormatterImpl : IImageFileNameFormatter
    {
        private readonly WellDataset _dataset;
        private readonly int _channel;
        private readonly int _siteX;
        private readonly int _siteY;
        private readonly string _fileName;

        internal ImageFileNameFormatterImpl(WellDataset dataset, int channel, int siteX,
                                            int siteY, string relativeImageFolder)
        {
            _dataset = dataset;
            _channel = channel;
            _siteX = siteX;
            _siteY = siteY;

            // Invariant culture keeps the numbers stable, e.g. dataset A01, site 2,3 and channel 1
            // give A01_x2_y3_w1.tif.
            _fileName = string.Format(CultureInfo.InvariantCulture,
                                            "{0}_x{1}_y{2}_w{3}.tif",
                                            _dataset.Name,
                                            _siteX,
                                            _siteY,
                                            _channel);
            string relativeImageFolder1 = relativeImageFolder;
            // Without a relative folder the image goes straight into the dataset's data directory
            // and the relative path is the bare file name; otherwise the folder is nested under
            // the data directory and also prefixed to the relative path.
            if (string.IsNullOrEmpty(relativeImageFolder))
            {
                relativeImageFolder1 = dataset.DataDirectory;
                RelativeImagePath = _fileName;
            }
            else
            {
                relativeImageFolder1 = Path.Combine(_dataset.DataDirectory, relativeImageFolder1);
                RelativeImagePath = Path.Combine(relativeImageFolder, _fileName);
            }
            // The full path is the data directory, plus the optional subfolder, joined with the
            // file name; the relative path leaves out the data directory.
            ImagePath = Path.Combine(relativeImageFolder1, _fileName);
        }

        public string ImageFileName
        {
            get
            {
                return _fileName;
        }
        }

        public string ImagePath
        {
            get;
            private set;
        }

        public string RelativeImagePath
        {
            get;
            private set;
        }

    }
}

using System;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Represents a snap image.
    /// </summary>
    [Serializable]
    public class SourceImageBase
    {
        /// <summary>
        /// Image Id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Optical Reader channel Id from active Optical Reader device library.
        /// </summary>
        public int ChannelId { get; set; }

        /// <summary>
        /// Image resolution level index number in a mip-map.
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// Ordinal of the horizontal coordinate of the left corner of the image within the experiment.
        /// </summary>
        public int CoordX { get; set; }

        /// <summary>
        /// Ordinal of the vertical coordinate of the left corner of the image within the experiment.
        /// </summary>
        public int CoordY { get; set; }

        /// <summary>
        /// Image width.
        /// </summary>
        public int SizeX { get; set; }

        /// <summary>
        /// Image height.
        /// </summary>
        public int SizeY { get; set; }

        /// <summary>
        /// Image bit depth.
        /// </summary>
        public int BitsPerPixel { get; set; }

        /// <summary>
        /// Source image index in a source data file where it is stored(indexing starts from 1).
        /// </summary>
        public long ImageIndex { get; set; }

        /// <summary>
        /// Slide index on original observed field of view.
        /// </summary>
        public int? ZoneIndex { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SourceImageBase"/> class.
        /// </summary>
        public SourceImageBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SourceImageBase"/> class from a copy.
        /// </summary>
        /// <param name="image">The copy.</param>
        public SourceImageBase(SourceImageBase image)
        {
            // Every field is copied by value, so the new instance starts with the same Id as the
            // source; callers that need a distinct image must assign a new Id themselves. The
            // source must not be null, since no check is made before the first read.
            Id = image.Id;
            ChannelId = image.ChannelId;
            Level = image.Level;
            CoordX = image.CoordX;
            CoordY = image.CoordY;
            SizeX = image.SizeX;
            SizeY = image.SizeY;
            BitsPerPixel = image.BitsPerPixel;
            ImageIndex = image.ImageIndex;
            ZoneIndex = image.ZoneIndex;
        }
    }

    /// <summary>
    /// Represents a snap image enhanced with data.
    /// </summary>
    [Serializable]
    public class SourceImageFull : SourceImageBase
    {
        /// <summary>
        /// Gets or sets the pixel 1d array of the snap. Note: may be large.
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SourceImageFull"/> class.
        /// </summary>
        public SourceImageFull()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SourceImageFull"/> class using a source image.
        /// </summary>
        /// <param name="image">The image used to initialize the class.</param>
        public SourceImageFull(SourceImageBase image) : base(image)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SourceImageFull"/> class using another instance of the same type.
        /// </summary>
        /// <param name="image">An instance of a <see cref="SourceImageFull"/> to initialize this instance from.</param>
        public SourceImageFull(SourceImageFull image) : base(image)
        {
            // Only the array reference is copied, not the pixels, so both instances share one
            // buffer and a write through either is seen by the other. This keeps copies cheap for
            // large snaps.
            Data = image.Data;
        }
    }
}

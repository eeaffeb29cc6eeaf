/*
 * Holds the position, size and an optional byte payload, with a long offset and length, for one
 * image. The constructor taking a SourceImageBase copies its coordinates and size, and leaves idx,
 * off, len and image at their defaults.
 */
namespace DalsaDex.Shared.Models.Image
{
    using System;

    using DalsaDex.Shared.Models.Experiment;

    /// <summary>
    /// CellImageMeta
    /// </summary>
    [Serializable]
    public class CellImageMeta
    {
        public int idx { get; set; }

        public int x { get; set; }

        public int y { get; set; }

        public int dx { get; set; }

        public int dy { get; set; }

        public long off { get; set; }
        
        public long len { get; set; }

        public byte[] image { get; set; }

        public CellImageMeta()
        {
            
        }
        
        public CellImageMeta(SourceImageBase image)
        {
            x = image.CoordX;
            y = image.CoordY;
            dx = image.SizeX;
            dy = image.SizeY;
        }
    }
}

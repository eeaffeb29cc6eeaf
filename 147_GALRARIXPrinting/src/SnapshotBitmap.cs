using System.Windows;
using System.Windows.Media.Imaging;

namespace GALRARIX.Printing
{
    /// <summary>
    /// Holds a bitmap snapshot and the position at which it is placed.
    /// </summary>
    public class SnapshotBitmap
    {
        /// <summary>
        /// The bitmap of the snapshot.
        /// </summary>
        public BitmapSource SourceBitmap { get; set; }

        /// <summary>
        /// The position of the snapshot.
        /// </summary>
        public Rect Position { get; set; }
    }
}

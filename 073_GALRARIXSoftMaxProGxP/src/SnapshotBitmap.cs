/*
 * Pairs a bitmap source with a Rect position as settable data.
 */
using System.Windows;
using System.Windows.Media.Imaging;

namespace GALRARIX.SoftMaxProGxP
{
    public class SnapshotBitmap
    {
        public BitmapSource SourceBitmap { get; set; }
        public Rect Position { get; set; }
    }
}

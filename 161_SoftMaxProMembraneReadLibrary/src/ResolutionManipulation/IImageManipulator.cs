/*
 * Scales a bitmap by whole-number factors, separately along x and y.
 */
using System.Windows.Media.Imaging;

namespace SoftMaxPro.MembraneReadLibrary.ResolutionManipulation
{
    public interface IImageManipulator
    {
        BitmapSource Scale(BitmapSource bitmapSource, int scaleX, int scaleY);
    }
}

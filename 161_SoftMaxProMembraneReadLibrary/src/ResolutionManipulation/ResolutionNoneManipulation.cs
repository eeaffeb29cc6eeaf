/*
 * Resolution strategy named "None" that returns the input bitmap itself. It does not use the
 * shared base, so there is no scaling, re-encoding, locking or trace output, and
 * horizontalDuplication is ignored.
 */
using System.Windows.Media.Imaging;

namespace SoftMaxPro.MembraneReadLibrary.ResolutionManipulation
{
    internal class ResolutionNoneManipulation : IResolutionManipulationStrategy
    {
        public BitmapSource Execute(BitmapSource bitmapSource, string name, bool horizontalDuplication)
        {
            return bitmapSource;
        }

        public int GetDuplicationMultiplier()
        {
            return 1;
        }

        public string GetResolutionName
        {
            get
            {
                return "None";
            }
        }
    }
}

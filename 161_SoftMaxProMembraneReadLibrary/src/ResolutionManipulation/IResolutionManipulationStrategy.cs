using System.Windows.Media.Imaging;

namespace SoftMaxPro.MembraneReadLibrary.ResolutionManipulation
{
    /// <summary>
    /// Implementation of the stratgy pattern.
    /// Sepcialization of this class calculates a bitmap source based on
    /// a bitmapsource and a given image resolution.
    /// </summary>
    public interface IResolutionManipulationStrategy
    {
        /// <summary>
        /// Gets a BitmapSource and returns a resulting bitmapsource.
        /// </summary>
        /// <param name="bitmapSource">the current bitmapsource</param>
        /// <param name="name">a name for the current kind of resolution</param>
        /// <returns>The bitmapsource in the configured resolution.</returns>/
        /// <param name="horizontalDuplication">a property /parameter whether duplication needs to occur in the horizontal dimension</param>
        BitmapSource Execute(BitmapSource bitmapSource, string name, bool horizontalDuplication);

        /// <summary>
        /// The vertical factor; the horizontal factor is doubled when horizontal duplication is
        /// used.
        /// </summary>
        int GetDuplicationMultiplier();

        /// <summary>
        /// The exact name that CreateResolutionManipulationStrategy(string) looks up.
        /// </summary>
        string GetResolutionName { get; }
    }
}

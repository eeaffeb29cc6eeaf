namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// An interface to convert image information from an acquisition device to
  /// a complete file name and file path.
  /// </summary>
  public interface IImageFileNameFormatter
  {
    /// <summary>
    /// Gets the image file name (without a directory).
    /// </summary>
    string ImageFileName { get; }

    /// <summary>
    /// Gets the complete image path.
    /// </summary>
    string ImagePath { get; }

    /// <summary>
    /// Gets the image path relative to the dataset.
    /// </summary>
    string RelativeImagePath { get; }
  }
}

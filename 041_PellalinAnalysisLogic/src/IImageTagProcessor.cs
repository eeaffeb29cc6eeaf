using GALRARIX.ImageAcquisitionInterface;

namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// Processes incoming image tags to extract data.
  /// </summary>
  public interface IImageTagProcessor
  {
    /// <summary>
    /// Converts the data in the tag to a file path.
    /// </summary>
    /// <param name="tag">The image information.</param>
    /// <returns>A file path.</returns>
    string ConvertTagToFile(ImageTag tag);
  }
}

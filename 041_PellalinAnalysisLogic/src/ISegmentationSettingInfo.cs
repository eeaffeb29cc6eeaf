using System.Windows.Media.Imaging;

namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// Provided more information about a Segmentation settings, including the display name and an image to display.
  /// </summary>
  public interface ISegmentationSettingInfo
  {
    /// <summary>
    /// Gets the page name.
    /// </summary>
    string SettingName { get; }

    /// <summary>
    /// Gets the page display name.
    /// </summary>
    string SettingDisplayName { get; }

    /// <summary>
    /// Gets the Hand Paint icon.
    /// </summary>
    BitmapImage SettingGraphic { get; }
  }
}

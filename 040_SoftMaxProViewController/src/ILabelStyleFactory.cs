namespace SoftMaxPro.ViewController
{
  using System.Collections.Generic;
  /// <summary>
  /// Provides access to all the known label styles
  /// </summary>
  public interface ILabelStyleFactory
  {
    /// <summary>
    /// Gets all the known Labels Styles i.e. Default, Maximum, Minimum and Custom styles
    /// </summary>
    /// <returns>Collection of IAxisLabelStyle</returns>

    IEnumerable<IAxisLabelStyle> GetAxisLabelStyles();

    /// <summary>
    /// Gets the default label style
    /// </summary>
    /// <returns>IAxisLabelStyle</returns>

    IAxisLabelStyle GetDefaultLabelStyle();

    /// <summary>
    /// Gets the label style for the name
    /// </summary>
    /// <param name="labelStyleName">Label style name</param>
    /// <returns>IAxisLabelStyle for the given label style</returns>
    IAxisLabelStyle GetLabelStyle(string labelStyleName);

    /// <summary>
    /// Gets a
    /// editable label style i.e. Custom label style
    /// </summary>
    /// <returns>IAxisLabelStyle</returns>
    IAxisLabelStyle GetEditableLabelStyle();
    /// <summary>
    /// Returns the default axis label details.
    /// </summary>
    IAxisLabelDetails GetDefaultAxisLabelDetails();
  }
}

namespace SoftMaxPro.ViewController
{
  using System;

  /// <summary>
  /// Interface for view related document data.
  /// </summary>
  public interface IDocumentViewRelated
  {
    /// <summary>
    /// Event to notify for view changed
    /// </summary>
    event EventHandler ViewChanged;

    /// <summary>
    /// Sets selected view
    /// </summary>
    /// <param name="selectedExtendedViewId">view Id</param>
    void SetExtendedView(string selectedExtendedViewId);
    /// <summary>
    /// Switches back to the classic view. This corresponds to IDocument.IsClassicView being set to
    /// true.
    /// </summary>
    void SetClassicView();
    /// <summary>
    /// Switches to the comparison view.
    /// </summary>
    void SetComparisonView();

    /// <summary>
    /// Gets or sets the active content size
    /// </summary>
    double ContentScale { get; set; }

  }
}

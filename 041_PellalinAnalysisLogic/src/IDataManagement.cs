namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// Provides operations to remove stored data.
  /// </summary>
  public interface IDataManagement
  {
    /// <summary>
    /// Deletes the cell data.
    /// </summary>
    void DeleteCellData();

    /// <summary>
    /// Deletes the data.
    /// </summary>
    void Delete();

    /// <summary>
    /// Deletes the images.
    /// </summary>
    void DeleteImages();
  }
}

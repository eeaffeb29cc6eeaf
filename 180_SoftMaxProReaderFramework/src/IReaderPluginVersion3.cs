namespace SoftMaxPro.ReaderFramework
{
  using SoftMaxPro.ReaderInterface;
  using System;

  /// <summary>
  /// This interface is for devices that are not the standard plugin interface,
  /// but which implement this interface.
  /// </summary>
  public interface IReaderPluginVersion3
  {
    /// <summary>
    /// Opens or closes the designated drawer.
    /// </summary>
    /// <param name="drawerType">displayable drawer type string</param>
    void OpenDrawer(String drawerType);

    /// <summary>
    /// Closes the designated drawer.
    /// </summary>
    /// <param name="drawerType">displayable drawer type string</param>
    void CloseDrawer(String drawerType);

    /// <summary>
    /// Gets the designated drawer's status.
    /// </summary>
    /// <param name="drawerType">displayable drawer type string</param>
    /// <returns></returns>
    DrawerStatus GetDrawerStatus(String drawerType);
  }
}

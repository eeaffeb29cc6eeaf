namespace SoftMaxPro.ReaderFramework
{
  /// <summary>
  /// This interface allows for plugins adding external drawer control.
  /// </summary>
  public interface IReaderPluginVersion4
  {
    /// <summary>
    /// True when the drawer can also be closed by a button on the instrument itself.
    /// </summary>
    bool HasExternalCloseDrawerButton { get; }

    bool GxPLockStatus { get; set;}
  }
}

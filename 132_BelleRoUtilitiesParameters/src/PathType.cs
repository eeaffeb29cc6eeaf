namespace BelleRo.Utilities.Parameters {
  public enum PathType {
    FileSave,
    FileOpen,
    FileChoose,
    Directory,
    // Other names callers use for the same kinds.
    FilePath = FileSave,
    FileNamePrefix = FileSave,
    File = FileOpen,
    DirectoryPath = Directory,
    Folder = Directory,
    ExistingFolder = Directory
  }

  /// <summary>
  /// Size policy used when a collection copies values from a source.
  /// </summary>
  public enum DestinationResizeMode {
    ExactSize,
    None,
    GrowAsNeeded,
    // The names 082 (BelleRo.NX.DataVisualizationControls) uses: the copy of a channel list
    // takes the source's size, and the copy back keeps the destination's size.
    DisposeMissing = ExactSize,
    ExpandWhenNeeded = None
  }
}

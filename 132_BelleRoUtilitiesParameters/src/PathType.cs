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
    GrowAsNeeded
  }
}

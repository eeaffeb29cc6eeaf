/*
 * Declares two enums: the kinds of path choice, and the resize modes that CopyValuesFrom takes for
 * the destination.
 */
namespace BelleRo.Utilities.Parameters {
  public enum PathType {
    FileSave,
    FileOpen,
    FileChoose,
    Directory
  }

  public enum DestinationResizeMode {
    ExactSize,
    None,
    GrowAsNeeded
  }
}

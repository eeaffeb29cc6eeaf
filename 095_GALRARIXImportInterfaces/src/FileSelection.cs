/*
 * Holds a chosen file path with its filter index; both are set once by the constructor and are
 * read-only outside the class.
 */
namespace GALRARIX.Import.Interfaces
{
  public class FileSelection
  {
    public FileSelection(int filterIndex, string filePath)
    {
      FilterIndex = filterIndex;
      FilePath = filePath;
    }

    public int FilterIndex
    {
      get;
      private set;
    }

    public string FilePath
    {
      get;
      private set;
    }
  }
}

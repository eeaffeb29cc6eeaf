/*
 * Signals a failed import, as documented for IImportOperation.Import, and can carry a description
 * of the import source besides the message and an optional inner exception.
 */
using System;

namespace GALRARIX.Import.Interfaces
{
  [Serializable]
  public class ImportException : Exception
  {
    /// <summary>
    /// Null when either constructor without importSourceInformation is used, so readers of
    /// ImportSourceInformation must allow for null.
    /// </summary>
    private readonly string _importSourceInformation;

    public ImportException(string message, string importSourceInformation) : base(message)
    {
      _importSourceInformation = importSourceInformation;
    }

    public ImportException(
      string message, string importSourceInformation, Exception innerException)
      : base(message, innerException)
    {
      _importSourceInformation = importSourceInformation;
    }

    public ImportException(string message)
      : base(message)
    {
    }

    public ImportException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    public string ImportSourceInformation
    {
      get { return _importSourceInformation; }
    }
  }
}

/*
 * Imports a file by choosing a parser from the registered extensions and handing it the file path.
 * With no parameters it asks the user for a file, starting in the folder last used. That folder
 * comes from config, falls back to the personal folder and is saved back. The chosen filter index
 * then picks the extension. With one parameter it uses that path and the first registered
 * extension. The file must exist, and parser failures are rethrown as ImportException carrying the
 * path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GALRARIX.Import.FileBased.Interfaces;
using GALRARIX.Import.FileBased.Properties;
using GALRARIX.Import.Interfaces;

namespace GALRARIX.Import.FileBased
{
  /// <summary>
  /// import operation to import a file
  /// </summary>
  public class FileImportOperation : IImportOperation
  {
    private readonly IEnumerable<IFileImportExtension> _fileImportExtensions;
    private readonly IImportConfig _importConfig;
    private readonly IImportUserInteractivity _importUserInteractivity;

    public FileImportOperation(
      IEnumerable<IFileImportExtension> fileImportExtensions,
      IImportConfig importConfig,  IImportUserInteractivity importUserInteractivity)
    {
      _fileImportExtensions = fileImportExtensions;
      _importConfig = importConfig;
      _importUserInteractivity = importUserInteractivity;
    }

    /// <inheritdoc />
    public string GetOperationName()
    {
      return Resources.FileImportOperation_OperationName;
    }

    /// <inheritdoc />
    public IEnumerable<IImportData> Import(string[] parameter)
    {
      string fileToImport = string.Empty;
      IFileParser fileParser;

      // A null array means interactive selection; any non-null array is treated as a supplied
      // path.
      if(parameter == null)
      {
        string defaultFileLocation =
          Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        defaultFileLocation = 
          _importConfig.GetAppSetting(Resources.ConfigKey_LastImportLocation, defaultFileLocation);

        string filter = _fileImportExtensions.BuildFilterDisplayString();

        var selectionResult =
          _importUserInteractivity.GetFileSelection(defaultFileLocation, filter);

        // A cancelled selection makes Import return null rather than throw.
        if(selectionResult == null)
          return null;
        fileToImport = selectionResult.FilePath;

        // This is stored before the existence check, so a chosen but missing file still updates
        // the last location.
        _importConfig.AddOrUpdateAppSetting(
          Resources.ConfigKey_LastImportLocation, Path.GetDirectoryName(fileToImport));

        // The index is a zero-based position in the same sequence the filter string was built
        // from, so both must keep the same order.
        fileParser =
          _fileImportExtensions
            .GetFileExtensionForFilterIndex(selectionResult.FilterIndex)
            .GetParser();
      }
      else
      {
        // For example, two arguments or a single "  " are rejected.
        if(parameter.Length != 1 || string.IsNullOrEmpty(parameter[0].Trim()))
        {
          throw new ImportException(Resources.FileImportParameterError);
        }

        fileToImport = parameter[0];

        var firstExtension = _fileImportExtensions.FirstOrDefault();
        
        if(firstExtension == null)
        {
          throw new ImportException(Resources.ParserNotFoundError);
        }
        
        // The supplied file's extension is not consulted; the first registered parser is always
        // used.
        fileParser = firstExtension.GetParser();
      }

      if(!File.Exists(fileToImport))
      {
        throw new ImportException(
          string.Format(CultureInfo.CurrentCulture, Resources.FileDoesNotExist, fileToImport),
          fileToImport);
      }

      try
      {
        return fileParser.ParseFile(fileToImport);
      }
      catch(ImportException ex)
      {
        // The original exception is not kept as inner here, unlike the general case below.
        throw new ImportException(ex.Message, fileToImport);
      }
      catch(Exception ex)
      {
        throw new ImportException(
          Resources.UnexpectedErrorDuringImport, fileToImport, ex);
      }
    }
  }
}

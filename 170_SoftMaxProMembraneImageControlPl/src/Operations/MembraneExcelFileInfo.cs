using SoftMaxPro.ReaderInterface;
using System;
using System.IO;

namespace SoftMaxPro.MembraneImageControlPlugIn.Operations
{
  /// <summary>
  /// The analysis workbook of a plate: a copy of the add-in's ScanLaterAnalysis.xlsm template named
  /// after the plate, in the document's folder or else in the given folder.
  /// </summary>
  internal class MembraneExcelFileInfo : IFileLocationInfo
  {
    private const string CDefaultFileName = "ScanLaterAnalysis";
    private const string CDefaultExtFileName = ".xlsm";

    string mDefaultFolder;
    string mFileName;

    internal static IFileLocationInfo Generate(IPlateInfo plateInfo, String defaultFolder)
    {
      string folder = String.IsNullOrEmpty(plateInfo.DocumentPath) ? defaultFolder : plateInfo.DocumentPath;
      return new MembraneExcelFileInfo() { mDefaultFolder = folder, mFileName = ExportedDocumentNameGenerator.Generate(plateInfo, CDefaultFileName) };
    }

    public String FilePath
    {
      get { return Path.Combine(mDefaultFolder, mFileName + CDefaultExtFileName); }
    }

    public String FileName
    {
      get { return mFileName; }
    }

    public String Extension
    {
      get { return CDefaultExtFileName; }
    }

    public String FileDirectory
    {
      get { return mDefaultFolder; }
    }
  }
}

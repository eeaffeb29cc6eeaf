/*
 * Works out where an exported membrane image should go. The name comes from
 * ExportedDocumentNameGenerator, with "ImageData" as the default and ".tif" appended. The folder
 * is the plate's document path, or else the given path, or else the user's Personal folder.
 * Generate sets the inputs and computes everything at once, and the values do not change
 * afterwards.
 */
using SoftMaxPro.ReaderInterface;
using System;
using System.IO;

namespace SoftMaxPro.MembraneImageControlPlugIn.Operations
{
  internal class MembraneImageFileInfo : IFileLocationInfo
  {
    private const string CDefaultFileName = "ImageData";
    private const string CDefaultExtFileName = ".tif";

    private string mOriginalPath;
    private IPlateInfo mPlateInfo;
    string mDefaultFolder;
    string mFileName;
    
    internal static IFileLocationInfo Generate(String originalPath, IPlateInfo plateInfo)
    {
      // The object initializer sets the plate and path before Initialize reads them, so this order
      // must be kept.
      MembraneImageFileInfo membraneImageFileInfo = new MembraneImageFileInfo() { mPlateInfo = plateInfo, mOriginalPath = originalPath };
      membraneImageFileInfo.Initialize();
      return membraneImageFileInfo;
    }
 
    private void Initialize()
    {
      // With all plate names empty this gives "ImageData", and FilePath becomes that folder joined
      // with "ImageData.tif".
      mFileName = ExportedDocumentNameGenerator.Generate(mPlateInfo, CDefaultFileName);

      mDefaultFolder = mPlateInfo.DocumentPath;
      if (String.IsNullOrEmpty(mDefaultFolder))
      {
        // Fallback order: the document path, then the original path if it is non-empty, then the
        // Personal folder.
        mDefaultFolder = string.IsNullOrEmpty(mOriginalPath) ? Environment.GetFolderPath(Environment.SpecialFolder.Personal) : mOriginalPath;
      }
    }

    public String FilePath
    {
      // FileName has no extension, while FilePath adds ".tif" through Path.Combine.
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

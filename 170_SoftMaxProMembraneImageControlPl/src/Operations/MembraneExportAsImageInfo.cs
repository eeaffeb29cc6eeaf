/*
 * Describes the export-as-image operation to the host: a fixed id, a localized name and tooltip
 * read from resources, and a small icon. One static instance serves as both the operation info and
 * the operation, and Generate returns that same object on every call, so it holds no per-call
 * state.
 */
using SoftMaxPro.MembraneImageControlPlugIn.Properties;
using SoftMaxPro.MembraneReadLibrary.Utilities;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using System.Windows.Media.Imaging;

namespace SoftMaxPro.MembraneImageControlPlugIn.Operations
{
  internal class MembraneExportAsImageInfo : IExternalOperationInfo, IExternalOperation
  {
    /// <summary>
    /// Unlike Name and Description, this id does not depend on the resource culture, so it stays
    /// the same in every display language.
    /// </summary>
    private const string c_uniqueId = "ExternalData.Operations.ExportAsImage";

    private static MembraneExportAsImageInfo s_operationInfo = new MembraneExportAsImageInfo();

    internal static IExternalOperationInfo Generate()
    {
      return s_operationInfo;
    }

    public string OperationID
    {
      get { return c_uniqueId; }
    }

    public string Name
    {
      get { return Resources.MembraneExportAsImageName; }
    }

    public string Description
    {
      get { return Resources.MembraneExportAsImageToolTip; }
    }

    /// <summary>
    /// The icon of the file type the image is exported as by default (TIF).
    /// </summary>
    public BitmapImage SmallBitmap()
    {
      return ImageUtilitiy.GetFileExtensionDefaulBitmap(FileExtension.Tif.Name);
    }
  }
}

/*
 * Describes the open-in-external-editor operation to the host: a fixed id, a localized name and
 * tooltip read from resources, and a small icon. One static instance serves as both the operation
 * info and the operation, and Generate returns that same object on every call, so it holds no
 * per-call state.
 */
using SoftMaxPro.MembraneImageControlPlugIn.Properties;
using SoftMaxPro.MembraneReadLibrary.Utilities;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using System.Windows.Media.Imaging;

namespace SoftMaxPro.MembraneImageControlPlugIn.Operations
{
  internal class OpenExternalEditorOperationInfo : IExternalOperationInfo, IExternalOperation
  {
    /// <summary>
    /// Unlike Name and Description, this id does not depend on the resource culture, so it stays
    /// the same in every display language.
    /// </summary>
    private const string c_uniqueId = "ExternalData.Operations.OpenExternalEditor";

    private static OpenExternalEditorOperationInfo s_operationInfo = new OpenExternalEditorOperationInfo();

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
      get { return Resources.OperationOpenExternalEditor; }
    }

    public string Description
    {
      get { return Resources.OperationOpenExternalEditorToolTip; }
    }

    /// <summary>
    /// The icon of the program the system opens TIF files with, i.e. the editor the command starts.
    /// </summary>
    public BitmapImage SmallBitmap()
    {
      return ImageUtilitiy.GetBitmapForIconOfDefaultAppForExtension(FileExtension.Tif);
    }
  }
}

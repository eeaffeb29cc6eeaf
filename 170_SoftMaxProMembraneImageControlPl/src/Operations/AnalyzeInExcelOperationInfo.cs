/*
 * Describes the Analyze in Excel operation. One shared instance, handed out by Generate, reports a
 * fixed operation ID, a name and tooltip taken from localized resources, and an icon for the
 * program associated with the Xls extension.
 */
using SoftMaxPro.MembraneImageControlPlugIn.Properties;
using SoftMaxPro.MembraneReadLibrary.Utilities;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media.Imaging;

namespace SoftMaxPro.MembraneImageControlPlugIn.Operations
{
  //Being provided though the encapsulation of the Command.
  [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
  internal class AnalyzeInExcelOperationInfo : IExternalOperationInfo, IExternalOperation
  {
    private const string c_uniqueId = "ExternalData.Operations.AnalyzeInExcel";

    /// <summary>
    /// Created once when the class is first used, so every caller of Generate gets this same
    /// object.
    /// </summary>
    private static AnalyzeInExcelOperationInfo s_operationInfo = new AnalyzeInExcelOperationInfo();

    internal static IExternalOperationInfo Generate()
    {
      return s_operationInfo;
    }

    #region properties

    public string OperationID
    {
      get { return c_uniqueId; }
    }

    public string Name
    {
      get { return Resources.OperationAnalyzeInExcel; }
    }

    public string Description
    {
      get { return Resources.OperationAnalyzeInExcelToolTip; }
    }

    #endregion

    #region methods

    public BitmapImage SmallBitmap()
    {
      // The icon follows the user's file association, so it changes with whatever program opens
      // Xls files on this machine.
      return ImageUtilitiy.GetBitmapForIconOfDefaultAppForExtension(FileExtension.Xls);
    }

    #endregion
  }
}

/*
 * Lets the user save the plate's membrane image as a file of their choice. Execute proposes a name
 * and folder, asks for a file name in a save dialog, and converts the image to that file. It then
 * stores the chosen folder under the external-data ID that supplied the default folder. CanExecute
 * only requires the plate's image file to exist.
 */
using SoftMaxPro.MembraneImageControlPlugIn.Properties;
using SoftMaxPro.MembraneReadLibrary.DisplayOptions;
using SoftMaxPro.MembraneReadLibrary;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using SoftMaxPro.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace SoftMaxPro.MembraneImageControlPlugIn.Operations
{
  /// <summary>
  /// Exports the membrane image.
  /// File name and export location will be generated.
  /// </summary>
  [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
  class MembraneCommandExportAsImage : IExternalDataCommand
  {
    /// <summary>
    /// The only instance, created once and returned by Generate.
    /// </summary>
    static readonly IExternalDataCommand SCommand = new MembraneCommandExportAsImage();

    internal static IExternalDataCommand Generate()
    {
      return SCommand;
    }

    private MembraneCommandExportAsImage()
    {
      OperationInfo = MembraneExportAsImageInfo.Generate();
      SerializedParameters = string.Empty;
    }

    #region IExternalDataCommand methods

    public IExternalOperationInfo OperationInfo
    {
      get;
      private set; 
    }

    public void Execute(IExternalOperationParamVer1 operationParameters)
    {
      // Nothing happens without parameters or external data, so no dialog is shown in that case.
      if ((operationParameters == null) || operationParameters.GetExternalData() == null)
      {
        return;
      }

      // MembraneImageFileInfo prefers the plate's document path. The saved export folder is used
      // only when the plate has no document path.
      var imageLocation = MembraneImageFileInfo.Generate(MembraneOperationsUtility.GetDefaultExportFolder(operationParameters.GetExternalData().ID), operationParameters.PlateInfo);
      var fileName = imageLocation.FileName;
      // Entries come in description and pattern pairs separated by bars, and their order sets the
      // order of the dialog's type list.
      var Filter = "Tagged Image File (*.tif, *.tiff)|*.tif;*.tiff|Bitmap File (*.bmp)|*.bmp|" +
        "Windows Metafile Image File (*.wmf)|*.wmf|Joint Photographic Experts Group File (*.jpg, *.jpeg)|*.jpg;*.jpeg|" +
        "W3C Portable Network Graphics File (*.png)|*.png|Graphics Interchange Format File (*.gif)|*.gif|" +
        "Enhanced Metafile Image File (*.emf)|*.emf|Icon File (*.ico)|*.ico|All files (*.*)|*.*";

      // The proposed name and folder only seed the dialog. A null or empty result leaves without
      // converting or saving settings.
      fileName = OpenSaveDialogHelper.DataPersistence.Filebased.GetFilename(null, fileName, imageLocation.FileDirectory, Filter, true, Resources.MembraneExportAsImageName); 
      if (!string.IsNullOrEmpty((fileName)))
      {
        IMembraneImageDisplayOptions options = MembraneImageDisplayOptions.Generate(operationParameters.SerializedParameters);
        TifConverterFactory.Generate().Convert(fileName, operationParameters.PlateInfo, options);
        // Only the directory is stored, so the next export for this data ID can start in the same
        // folder.
        MembraneOperationsUtility.SaveCommandSettings(operationParameters.GetExternalData().ID, Path.GetDirectoryName(fileName));
      }
    }
    
    public bool CanExecute(IExternalOperationParamVer1 operationParameters)
    {
      // Enabled only when the image file for this plate is present on disk.
      return File.Exists(MembraneDataFolderUtility.GetImagePathAndPrepareFolder(operationParameters.PlateInfo));
    }

    public String SerializedParameters { get; private set; }

    #endregion
  }
}

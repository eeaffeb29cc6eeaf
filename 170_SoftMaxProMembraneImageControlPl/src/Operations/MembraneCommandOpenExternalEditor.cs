/*
 * Opens the plate's membrane image with whatever program the system associates with it, by passing
 * the image path to Process.Start. The command is available only when a default program exists for
 * the Tif extension and external data is present. One shared instance is handed out by Generate,
 * and its serialized parameters stay empty.
 */
using Microsoft.Win32;
using SoftMaxPro.MembraneImageControlPlugIn.Properties;
using SoftMaxPro.MembraneReadLibrary;
using SoftMaxPro.MembraneReadLibrary.DisplayOptions;
using SoftMaxPro.MembraneReadLibrary.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using SoftMaxPro.Utilities;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace SoftMaxPro.MembraneImageControlPlugIn.Operations
{
  [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
  internal class MembraneCommandOpenExternalEditor : IExternalDataCommand
  {
    /// <summary>
    /// Backing field for SerializedParameters. It is set to an empty string in the constructor and
    /// is never changed afterwards.
    /// </summary>
    private string _serializedParameters;

    private static readonly IExternalDataCommand s_command = new MembraneCommandOpenExternalEditor();

    internal static IExternalDataCommand Generate()
    {
      return s_command;
    }

    private MembraneCommandOpenExternalEditor()
    {
      OperationInfo = OpenExternalEditorOperationInfo.Generate();
      _serializedParameters = string.Empty;
    }

    #region IExternalDataCommand methods

    public IExternalOperationInfo OperationInfo { get; private set; }

    public void Execute(IExternalOperationParamVer1 operationParameters)
    {
      var externalData = operationParameters.GetExternalData();
      // External data is read before CanExecute runs, and Execute returns quietly when either
      // check fails.
      if (!CanExecute(operationParameters) || externalData == null)
      {
        return;
      }

      try
      {
        // The path is opened through its file association, so no program name is given.
        Process p = Process.Start(MembraneDataFolderUtility.GetImagePath(operationParameters.PlateInfo));
      }
      catch (Exception ex)
      {
        // Any start failure becomes an InvalidOperationException whose message is the resource
        // text followed by the original message. The original exception is not attached.
        throw new InvalidOperationException(Resources.OperationOpenExternalEditorErrorText + ex.Message);
      }
    }

    public bool CanExecute(IExternalOperationParamVer1 operationParameters)
    {
      // Checks the Tif association specifically, whatever the actual image path is.
      if (!ImageUtilitiy.HasDefaultProgramAssociation(FileExtension.Tif))
      {
        return false;
      }
      
      if (operationParameters.GetExternalData() != null)
      {
          return true;
      }

      return false;
    }

    public string SerializedParameters
    {
      get
      {
        return _serializedParameters;
      }
      private set
      {
        _serializedParameters = value;
      }
    }

    #endregion
  }
}

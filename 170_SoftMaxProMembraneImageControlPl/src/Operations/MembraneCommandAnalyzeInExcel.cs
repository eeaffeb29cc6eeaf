/*
 * Puts a plate's extracted data and a rendered membrane image into an Excel workbook made from a
 * macro-enabled template, driving Excel through COM and named VBA macros. Execute first extracts
 * the data and checks CanExecute. It then makes sure the workbook file exists and is open in a
 * running Excel. A workbook that already existed is refused if it fails the add-in compatibility
 * check. Otherwise macros run in a fixed order: add-in install, dialog close, hash store, data
 * insert, segmented data insert, image insert, save. CallMacro always targets whichever Excel
 * instance is active, so the workbook must already be open there before any macro runs.
 */
using Microsoft.Office.Interop.Excel;
using SoftMaxPro.Constants;
using SoftMaxPro.MembraneImageControlPlugIn.Properties;
using SoftMaxPro.MembraneReadLibrary.DisplayOptions;
using SoftMaxPro.MembraneReadLibrary.ExternalData;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;

namespace SoftMaxPro.MembraneImageControlPlugIn.Operations
{
  //Being provided though generate.
  [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
  internal partial class MembraneCommandAnalyzeInExcel : IExternalDataCommand
  {
    #region Fields
    /// <summary>
    /// This folder is appended to the application data folder. It is passed to the compatibility
    /// check and to the InstallAddIn macro, while the template and image paths spell out the same
    /// folder in full.
    /// </summary>
    private const String mAddInLocation = "\\ExcelAddIns\\ScanLaterAnalysis";

    /// <summary>
    /// The constructor is private, so this instance, returned by Generate, is the only one.
    /// </summary>
    private static readonly IExternalDataCommand s_command = new MembraneCommandAnalyzeInExcel();

    #endregion

    #region Constructor
    private MembraneCommandAnalyzeInExcel()
    {
      OperationInfo = AnalyzeInExcelOperationInfo.Generate();
      SerializedParameters = String.Empty;
    }
    #endregion

    #region internal methods
    internal static IExternalDataCommand Generate()
    {
      return s_command;
    }
    #endregion

    #region IExternalDataCommand methods

    public IExternalOperationInfo OperationInfo { get; private set; }

    public void Execute(IExternalOperationParamVer1 operationParameters)
    {
      // With no extracted data the command ends silently, before Excel is touched or any message
      // is shown.
      IExtractedData extractedData = DataExtractorUtility.Extract(operationParameters);

      if (extractedData == null)
      {
        return;
      }

      // CanExecute also fails when the plate has no data or Excel is not registered, but the user
      // always sees the unsupported-version message.
      if (!CanExecute(operationParameters))
      {
        MessageBox.Show(Resources.MessageExcelVersionNotSupported, Resources.SoftMax_Pro, MessageBoxButton.OK, MessageBoxImage.Warning);
        return;
      }

      string aSmpAppData = SMPConstants.GetSmpApplicationDataFolder();
      string aSmpDataVersion = SMPConstants.GetSmpApplicationDataSubfolderWithVersion;

      //copy template to desired directory
      String originalFilename = MembraneExcelFileInfo.Generate(operationParameters.PlateInfo, aSmpDataVersion).FilePath;
      // Captured before the template copy, so from here on fileExists means the workbook existed
      // before this run. That flag decides both the compatibility check and the CloseDialogs
      // macro.
      bool fileExists = File.Exists(originalFilename);
      // A workbook that is locked, and so presumably already open, is neither copied nor reopened.
      // The macros then run against the active Excel instance as it is.
      if (!IsWorkbookOpen(originalFilename))
      {
        if (!fileExists)
        {
          // The template is copied only when no workbook exists. The overwrite flag is passed as
          // well.
          File.Copy(aSmpAppData + "\\ExcelAddIns\\ScanLaterAnalysis\\Template\\ScanLaterAnalysis.xlsm", originalFilename, true);
        }

        // Kind of strange, but we have to open Excel file for that file to enable Scan Later options.
        // Looks like exceptions are thrown when accessing the document method, Save() or ActiveWorkbook.Save().
        // Tried different ways unsuccessfully.
        OpenWorkbook(originalFilename);
      }

      //check if newly created file or not a compatible version; no need to
      //check for compatible version, if new file created
      if (fileExists && !IsCompatibleWorkbook(aSmpAppData + mAddInLocation))
      {
        // Attaches to the running Excel instance and assumes its active workbook is the one being
        // analyzed.
        var excelApplication = (Microsoft.Office.Interop.Excel.Application)Marshal.GetActiveObject("Excel.Application");
        Workbook excelMainWorkbook = excelApplication.ActiveWorkbook;

        // Unsaved changes stop the run with a prompt to save or discard them first. No data is
        // written.
        if (excelApplication.ActiveWorkbook.Saved == false)
        {
          MessageBox.Show(string.Format("Save/Discard the changes for the file before redoing the analysis"), Resources.SoftMax_Pro, MessageBoxButton.OK, MessageBoxImage.Warning);
          return;
        }

        // A saved but incompatible workbook also ends the run after this warning. Only a newly
        // created or compatible workbook receives data.
        MessageBox.Show(String.Format(CultureInfo.CurrentCulture,
          "The Excel workbook named {0} was created using an older version of SoftMax Pro and will not have access to the full capabilities of a workbook created by this version.\n\nIt is recommended that a new Excel workbook is created.", originalFilename), Resources.SoftMax_Pro, MessageBoxButton.OK, MessageBoxImage.Warning);

        return;
      }

      //Install addin
      string addInPath = aSmpAppData + mAddInLocation;
      string imageDirPath = aSmpAppData + "\\ExcelAddIns\\ScanLaterAnalysis\\Images\\";
      // The first array element names the macro; the rest are its arguments: add-in folder, two
      // add-in names, image folder and the versioned data subfolder.
      CallMacro(new object[] { "InstallAddIn", addInPath,
                                    "SoftMaxProScanLaterx86", 
                                    "SoftMaxProScanLaterx64",
                                    imageDirPath,
                                    aSmpDataVersion});

      if (fileExists)
      {
        // CloseDialogs runs only for workbooks that existed before this run.
        CallMacro(new object[] { "CloseDialogs" });
      }


      //Store hash code
      long savedHashCode = 0;
      // The hash is the XOR of the hash codes of every cell, so it does not depend on cell order.
      // Cells hashing to 5 and 3 give 6, and two equal hashes cancel to 0. Each int hash is
      // widened to long before the XOR.
      string savedHashString;

      for (int row = 0; row < extractedData.DataArray.GetLength(0); row++)
      {
        for (int col = 0; col < extractedData.DataArray.GetLength(1); col++)
        {
          savedHashCode ^= extractedData.DataArray[row, col].GetHashCode();
        }
      }

      // For the 5 and 3 example the string stored in the workbook is "DataHashCode:6".
      savedHashString = "DataHashCode:" + savedHashCode;
      //store hash in macro
      CallMacro(new object[] { "StoreHashCode", savedHashString });

      bool useMembraneAnnotationFunctions = false;
      // Rows and columns are passed before the array itself, both taken from the array's two
      // dimensions.
      CallMacro(new object[] { "InsertData", extractedData.DataArray.GetLength(0), extractedData.DataArray.GetLength(1),
                                        extractedData.DataArray});
      CallMacro(new object[] { "InsertSegmentedData", extractedData.DataArray, useMembraneAnnotationFunctions, 3, extractedData.DataArray.GetLength(0), extractedData.DataArray.GetLength(1) });

      //Generate a temp image name
      //Save the image, two steps because memory usage
      var memImage = Path.GetTempPath() + Guid.NewGuid().ToString() + ".png";
      var options = MembraneImageDisplayOptions.Generate(operationParameters.SerializedParameters);
      var converter = TifConverterFactory.Generate();
      // The PNG goes to a GUID-named file in the temp folder. The finally block deletes it even
      // when conversion fails. CallMacro reports macro failures in message boxes instead of
      // throwing, so SaveWorkbook still runs after a failed image insert.
      try
      {
        converter.Convert(memImage, operationParameters.PlateInfo, options);
        CallMacro(new object[] { "InsertMembraneImage", memImage });
        CallMacro(new object[] { "SaveWorkbook" });
      }
      finally
      {
        converter.DeleteImage(memImage);
      }
    }

    #endregion

    #region properties
    public String SerializedParameters { get; private set; }
    #endregion
    
    #region methods

    /// <summary>
    /// Detects whether another process holds the file by trying to open it for read/write with no
    /// sharing. A missing file counts as not open.
    /// </summary>
    private bool IsWorkbookOpen(string workbookName)
    {
      if (!File.Exists(workbookName))
      {
        return false;
      }

      bool lockerFlag = false;
      FileStream fs = null;

      try
      {
        fs = File.Open(workbookName, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
      }
      catch (IOException)
      {
        // Only an IOException is read as "locked". Other exceptions, such as access denied, reach
        // the caller.
        lockerFlag = true;
      }
      finally
      {
        if (fs != null)
        {
          fs.Close();
        }
      }

      return lockerFlag;
    }

    /// <summary>
    /// Opens the workbook in a visible Excel instance, either a running one or a new one, and
    /// leaves Excel running with the workbook open so that later CallMacro calls can find it. If
    /// opening fails, any opened workbook is closed without saving and the exception is rethrown.
    /// </summary>
    private void OpenWorkbook(string workbookName)
    {
      Microsoft.Office.Interop.Excel.Application excelApplication = StartExcel();
      Workbook excelWorkbook = null;
      try
      {
        excelApplication.Visible = true;
        excelWorkbook = excelApplication.Workbooks.Open(workbookName,
          Type.Missing, Type.Missing, Type.Missing, Type.Missing,
          Type.Missing, Type.Missing, Type.Missing, Type.Missing,
          Type.Missing, Type.Missing, Type.Missing, Type.Missing,
          Type.Missing, Type.Missing);
      }
      catch (Exception)
      {
        if (excelWorkbook != null)
        {
          excelWorkbook.Close(false, Type.Missing, Type.Missing);
        }
        throw;
      }
      finally
      {
        // Collecting and waiting for finalizers frees the runtime wrappers created along the way,
        // such as the Workbooks collection. The final releases then drop this process's references
        // without calling Quit, so Excel keeps running.
        GC.Collect();
        GC.WaitForPendingFinalizers();

        if (excelWorkbook != null)
        {
          Marshal.FinalReleaseComObject(excelWorkbook);
        }
        if (excelApplication != null)
        {
          Marshal.FinalReleaseComObject(excelApplication);
        }
      }
    }

    [SuppressMessage("Microsoft.Portability", "CA1901:PInvokeDeclarationsShouldBePortable", MessageId = "HRESULT", Justification = "HRESULT is Marshalled up to COMException.ErrorCode.")]
    public Microsoft.Office.Interop.Excel.Application StartExcel()
    {
      Microsoft.Office.Interop.Excel.Application excelApplication;
      try
      {
        excelApplication = (Microsoft.Office.Interop.Excel.Application)Marshal.GetActiveObject("Excel.Application");
      }
      catch (COMException)
      {
        excelApplication = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
      }

      return excelApplication;
    }

    /// <summary>
    /// Runs a workbook macro through late-bound Application.Run. args[0] is the macro name and the
    /// remaining elements are its arguments. Excel is looked up outside the try block, so a missing
    /// Excel instance throws to the caller. Errors raised during the run are only shown to the
    /// user, which lets Execute carry on with its next macro.
    /// </summary>
    private void CallMacro(object[] args)
    {
      object excelApplication = Marshal.GetActiveObject("Excel.Application");
      Type excelType = excelApplication.GetType();
      try
      {
        excelType.InvokeMember("Run", BindingFlags.InvokeMethod, null, excelApplication, args);
      }
      catch (TargetInvocationException ex)
      {
        var comException = ex.InnerException as COMException;
        if (comException != null)
        {
          // These two error codes are reported as a missing macro, naming the macro from args[0].
          // Any other COM error shows Excel's own message.
          if (comException.ErrorCode == -2146827284 || comException.ErrorCode == 1004)
          {
            MessageBox.Show(String.Format("Error occured communicating with Excel. The macro '{0}' does not exist.",
              args[0]), Resources.SoftMax_Pro, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
          else
          {
            MessageBox.Show(String.Format("Error occured communicating with Excel. '{0}'",
              comException.Message), Resources.SoftMax_Pro, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
        else
        {
          MessageBox.Show(String.Format("Error occured communicating with Excel. '{0}'",
            ex.Message), Resources.SoftMax_Pro, MessageBoxButton.OK, MessageBoxImage.Warning);

        }
      }
      catch (Exception ex)
      {
        //If some other window is taking focus.
        MessageBox.Show(String.Format("Error occured communicating with Excel. '{0}'",
          ex.Message), Resources.SoftMax_Pro, MessageBoxButton.OK, MessageBoxImage.Warning);
      }
    }

    /// <summary>
    /// Creates a new Excel instance just to read its version, then quits and releases it.
    /// </summary>
    public bool CanExecute(IExternalOperationParamVer1 operationParameters)
    {
      // Returns false without starting Excel when the plate has no data or when no Excel ProgID is
      // registered.
      if (!operationParameters.PlateInfo.PlateHasData)
      {
        return false;
      }

      if (Type.GetTypeFromProgID("Excel.Application") == null)
      {
        return false;
      }

      bool hasCompatibleVersion = false;
      Microsoft.Office.Interop.Excel.Application excelApplication =
        (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));

      //must use version instead of excel version number, 
      //because maxplore can use x64 excel version
      string maxploreVersion;
      try
      {
        // The finally block quits and releases the temporary instance even if reading the version
        // throws.
        maxploreVersion = excelApplication.Version;
      }
      finally
      {
        excelApplication.Quit();
        Marshal.FinalReleaseComObject(excelApplication);
      }
      // Only the version strings "7.0" through "11.0" are rejected, and any other string is
      // accepted. For example "16.0" gives true and "11.0" gives false.
      if (maxploreVersion != "7.0" && maxploreVersion != "8.0" && maxploreVersion != "9.0" && maxploreVersion != "10.0" && maxploreVersion != "11.0")
      {
        hasCompatibleVersion = true;
      }
      return hasCompatibleVersion;
    }
    #endregion
  }
}

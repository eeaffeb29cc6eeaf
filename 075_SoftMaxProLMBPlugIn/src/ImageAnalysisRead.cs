namespace SoftMaxPro.LMBPlugIn
{
  using System.Reflection;
  using Apex.Extensibility.Device;
  using Apex.Extensibility.Interfaces;
  using Pellalin.Analysis.Logic;
  using GALRARIX.CommonComponents.ErrorHandling;
  using Properties;
  using SoftMaxPro.LMBPlugIn.PellalinSystems;
  using SoftMaxPro.ParadigmPlugIn;
  using SoftMaxPro.ReaderInterface;

  /// <summary>
  /// Imaging read class
  /// </summary>
  internal class ImageAnalysisRead : ImagingRead
  {
    private readonly object _lockStatus = new object();

    /// <summary>
    /// Create an instance of the ImageAnalysisRead class
    /// </summary>
    /// <param name="paradigmReader">readparadim</param>
    /// <param name="lmbSettings">lmb settings</param>
    /// <param name="callBackDataReady">callback data ready class</param>
    public ImageAnalysisRead(IParadigmReader paradigmReader, IMiniMaxSettings lmbSettings, IDataReady callBackDataReady)
      : base(paradigmReader, lmbSettings, callBackDataReady)
    {
    }

    /// <summary>
    /// Starts read.
    /// </summary>
    /// <param name="readArgsBase">The read arguments.</param>
    /// <returns>true or false</returns>
    public override bool StartRead(IReadArgsBase readArgsBase)
    {
      // ReadStarted is reported before the start is attempted, so a failing start is followed by a
      // ReadError status.
      OnReadStatusChanged(ReadStatus.Started, null);
      return this.StartMethod(null, null, null, readArgsBase);
    }

    /// <summary>Starts a read.</summary>
    /// <param name="readMethod">A method containing all of the reader settings.</param>
    /// <param name="layout">The layout containing the locations to be read.</param>
    /// <param name="readLabware">The readers implementation of a labware.</param>
    /// <param name="readArgs">The read arguments.</param>
    /// <returns>
    /// true or false
    /// </returns>
    protected override bool StartMethod(IDetectMethod readMethod, ILayout layout, ILabware readLabware, IReadArgsBase readArgs)
    {
      try
      {
        // The whole controller swap happens under _lockImageController so StopRead cannot act on a
        // half-replaced controller.
        lock (this._lockImageController)
        {
          _logger.Info("Starting imaging read.");
          this._isInErrorState = false;
          this.ResetEvents();
          // The old controller's handlers are removed before a new one is obtained, otherwise its
          // OnDone or OnError could still fire into this read.
          this.UnhookImagingController();
          this.mImagingController = ImagingReAnalysisController.GetImagingController(
            this.MiniMaxSettings, ImagingDeviceImp.GetImagingDevice(this.MLmbSettings.IsSimulated));
          this.mImagingController.OnDone += new VoidCommand(this.OnDoneImageContoroller);
          this.mImagingController.OnError += new ErrorEvent(this.mImagingController_Error);

          // PlateInfo is only overwritten when supplied, so a null keeps the previous settings
          // value.
          if (readArgs != null && readArgs.PlateInfo != null)
          {
            this.MLmbSettings.PlateInfo = readArgs.PlateInfo;
          }

          // On success the lock is released with the events still hooked; completion arrives later
          // through OnDone or OnError.
          if (this.mImagingController.StartRead(readArgs, this.mDataReady))
          {
            return true;
          }
          this.CleanUp();

          this.OnReadStatusChanged(ReadStatus.Failed, string.Empty);
          return false;
        }
      }
      catch (DeviceException exc)
      {
        // A device timeout is reported with a fixed I/O message instead of the reader's formatted
        // text.
        CleanUp();
        this.OnReadStatusChanged(
          ReadStatus.Failed,
          exc.Message.Contains(StringConstants.Const_TimeOut) ? StringConstants.Const_FT_IO_ERROR : this.mReader.FormatErrorText(exc));
        return false;
      }
      catch (System.Exception exc)
      {
        CleanUp();
        this.OnReadStatusChanged(ReadStatus.Failed, exc.Message);
        return false;
      }
    }

    /// <summary>
    /// Stop read command
    /// </summary>
    public override void StopRead()
    {
      lock (this._lockImageController)
      {
        this._logger.Info(MethodBase.GetCurrentMethod().Name);
        if (this.mImagingController != null)
        {
          this.mImagingController.StopRead();
        }

        this.CleanUp();
        // Stopping reports ReadDone, not an error, even if no controller was running.
        this.OnReadStatusChanged(ReadStatus.Completed, string.Empty);
      }
    }

    private void CleanUp()
    {
      this.UnhookImagingController();
      this.FireEvents();
    }

    /// <summary>
    /// Logs the error and sets it as the last error.
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="error">The error.</param>
    protected override void mImagingController_Error(object sender, IComponentError error)
    {
      // Error and done callbacks share _lockStatus so they cannot run their cleanup and status
      // reporting at the same time.
      lock (this._lockStatus)
      {
        CleanUp();

        LoggerHelper.Error(Resources.ErrorImageAnalysisRead + ErrorFormatting.GetFirstAndLastErrorDescription(error), true);
        // The error is logged before SetLastError, whose overridden forms then run cleanup again.
        this.SetLastError(error);
      }
    }

    /// <summary>
    /// This event is fired when the reader status has read done
    /// Sets the Reader status.
    /// </summary>
    protected override void OnDoneImageContoroller()
    {
      lock (this._lockStatus)
      {
        this.CleanUp();
        this.OnReadStatusChanged(ReadStatus.Completed, string.Empty);
      }
    }

    public override void SetupProtocol(IDetectMethod method, ILabware labw, ILayout layout)
    {
    }
  }
}

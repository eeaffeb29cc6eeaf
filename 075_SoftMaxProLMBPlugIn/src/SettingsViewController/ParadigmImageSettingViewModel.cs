/*
 * Serves as the view model for the plug-in's image setup pane. The Generate factory creates and
 * initializes it and builds the imaging controller, the capture operations and the exposure
 * operations from MiniMaxSettings. Auto-exposure runs one exposure operation on the min well and
 * then one on the max well. It takes the smaller valid exposure for the chosen channel and then
 * captures max and min images for all channels. Results arrive through the DataResults handler,
 * which stores exposure results, recolors the plate after a prescreen, or pushes absorbance
 * prescreen values into the plate. IsCapturedImagesValid later checks the captured images and
 * builds one combined message.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Media;
using Pellalin.Analysis.Logic;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.Utilities;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;
namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    /// <summary>
    /// Holds the min and max well selections, the plate heat colors and the auto-exposure state on
    /// top of the shared base pane logic.
    /// </summary>
    internal class ParadigmImageSettingViewModel : ParadigmImageSettingViewModelBase
    {
        /// <summary>
        /// Built once in the constructor from the image setup settings; SetDefaults passes the
        /// current read area and plate to it.
        /// </summary>
        private readonly IImageSetupSettingsController _settingsController;

        /// <summary>
        /// Cleared before each exposure run and set only by the DataResults handler when an
        /// ExposureDataResults arrives, so after the wait it holds that run's result or null.
        /// </summary>
        private IExposureResults AutoExposureResult { get; set; }

        /// <summary>
        /// Set by the public DoAutoExposure before the run; its wavelength pair drives both well
        /// runs and it receives the chosen exposure text.
        /// </summary>
        private ChannelImageAcquisitionSettingsViewModel AutoExposureChannelVM
        {
            get; set;
        }

        #region Functions

        /// <summary>
        /// The constructor is private, so instances come only from here. On any failure the error
        /// is logged with a trace, a partly built instance is disposed and the original exception
        /// is rethrown with its stack kept. If the constructor itself throws, paraImage is still
        /// null and nothing is disposed.
        /// </summary>
        internal static ParadigmImageSettingViewModelBase Generate(IMiniMaxSettings settings)
        {
            ParadigmImageSettingViewModel paraImage = null;
            try
            {
                paraImage = new ParadigmImageSettingViewModel(settings);
                paraImage.InitializeClass();
            }
            catch (Exception e)
            {
                LoggerHelper.MethodErrorWithTrace(MethodInfo.GetCurrentMethod(), e);
                if(paraImage != null)
                {
                    paraImage.Dispose();
                }
                throw;
            }
            return paraImage;
        }

        /// <summary>
        /// Reads MiniMaxSettings.ImageSetupSettings after the base constructor has run with the
        /// same settings object.
        /// </summary>
        private ParadigmImageSettingViewModel(IMiniMaxSettings settings)
            : base(settings)
        {
            _settingsController =
                AcquisitionImageSetupSettingsController.Generate(
                    MiniMaxSettings.ImageSetupSettings);
        }

        /// <summary>
        /// Base initialization runs first so the image display is refreshed against state the base
        /// has already set up.
        /// </summary>
        protected override void InitializeClass()
        {
            base.InitializeClass();
            RefreshImageDisplay();
        }

        /// <summary>
        /// Instead of assigning default values here, the current read area and plate are handed to
        /// the settings controller.
        /// </summary>
        protected override void SetDefaults()
        {
            _settingsController.ReadAreaSettingsChanged(MiniMaxSettings.ReadAreaSettings,
                                                        MiniMaxSettings.Plate);
        }

        /// <summary>
        /// Assembles the method controller, the imaging device and the Z stage into one single-well
        /// controller. The Z stage is simulated when the whole settings are simulated or when the
        /// plug-in setting forces a simulated stage, so a real camera can be paired with a
        /// simulated stage.
        /// </summary>
        protected override ISingleWellImagingController CreateImagingController()
        {
            var imagingMethodController =
                    SoftMaxPro.LMBPlugIn.PellalinSystems.ImagingMethodControllerFactory.GetImagingMethodController(
                        MiniMaxSettings, MiniMaxSettings.IsSimulated);

            var imaginingController = SoftMaxPro.LMBPlugIn.PellalinSystems.SingleWellImagingController.GetImagingController(
                                            MiniMaxSettings,
                                            imagingMethodController, 
                                            ImagingDeviceImp.GetImagingDevice(MiniMaxSettings.IsSimulated, null, null, false),
                                            ZStageSystemFactory.GetPellalinSystem(
                                                        MiniMaxSettings.IsSimulated || LMBPlugInSettings.Default.IsZStageSimulated
                                            ));

            return imaginingController;
        }

        /// <summary>
        /// The all-channel request is built from the settings and then narrowed to a single site at
        /// the well the getter supplies, and it runs through ImagingAcquisitionOp.
        /// </summary>
        protected override IImagingOperation GetAcquireAllChannelImagesOperation(IGetWell wellGetter)
        {
            return AllChannelImageCaptureOperation.GetOperation(
                ImageCaptureRequestParamsFromSettings.CreateAllChannelImageCaptureRequestParams(MiniMaxSettings)
                    .GetSingleSiteAllChannelImageRequestParams(wellGetter), ImagingAcquisitionOp);
        }

        #region AutoExposure
        /// <summary>
        /// Stores the channel, runs the min/max sequence through the settings UI's progress dialog
        /// call, and once that call returns selects the channel element and refreshes both image
        /// displays.
        /// </summary>
        internal void DoAutoExposure(LMBSettingsPaneViewModel settingsPaneViewModel, ChannelImageAcquisitionSettingsViewModel chanImageAcqSettingsVM)
        {
            if(!mChannelImageAcquisitionSettingsViewModels.Any(it => it == chanImageAcqSettingsVM))
            {
                // Guard to assure that the view displaying this VM 
                // is the same as what is in the list.
                // If the list is updated while the view is still displaying
                // it will not correspond to this view model
                return;
            }
            AutoExposureChannelVM = chanImageAcqSettingsVM;
            Action runInBackThread = DoMinAndMaxWellAutoExposure;
            settingsPaneViewModel.SettingsUi.InvokeActionWithProgressDialog(Resources.AutoExposureInProgressDialogText, runInBackThread, null);

            HandleChannelElementSelected(chanImageAcqSettingsVM);
            RefreshMaxImageDisplay();
            RefreshMinImageDisplay();
        }

        /// <summary>
        /// Runs one exposure operation for one well and blocks until it ends or times out. Events
        /// are unhooked before the swap so the old operation's handlers cannot write into this run,
        /// the wait event is reset, and the result is cleared so a run that raises no exposure
        /// event leaves null. The new operation is hooked, executed, awaited and unhooked again.
        /// </summary>
        private void DoAutoExposure(ExcitationEmissionWavelengthPair wavelengthPair,
                                    IGetWell well,
                                    string wellName)
        {
            UnhookOperationEvents();
            _currentOperationEvent.Reset();
            AutoExposureResult = null;
            _currentOperation = GetAutoExposureOperation(wavelengthPair, well);

            HookupOperationEvents();
            LoggerHelper.Debug(
                String.Format(CultureInfo.InvariantCulture,
                    "AutoExposure: --------- well={0}, ex,em={1},{2} ---------", 
                    wellName,
                    wavelengthPair.ExcitationWavelength,
                    wavelengthPair.EmissionWavelength));

            _currentOperation.Execute();
            // The timeout is read from plug-in settings on every run, so a changed setting applies
            // to the next well.
            var autoExposeTimeOut = LMBPlugInSettings.Default.AcquireSettingsAutoExposureTimeOut;
            WaitForCurrentOperation(autoExposeTimeOut);

            UnhookOperationEvents();

        }

        /// <summary>
        /// The specific exceeded-maximum message is used only when both results exist and both
        /// report ExceedsExposureMax. Any other mix, for example min ExceedsExposureMax and max
        /// null, gets the general failure message and error.
        /// </summary>
        private void AutoExposeFailureNotification(
            IExposureResults minWellResult,
            IExposureResults maxWellResult)
        {

            if (minWellResult != null && minWellResult.SuccessCode == ExposureErrors.ExceedsExposureMax &&
                maxWellResult != null && maxWellResult.SuccessCode == ExposureErrors.ExceedsExposureMax)
            {
                NotificationMessage = Resources.MinMaxAutoExposeExceededMaxExposureMessage;
                SetError(new ComponentError(ExposureErrors.MinAndMaxAutoExposeExceededMaxExposure));
            }
            else
            {
                NotificationMessage = Resources.MinMaxAutoExposeFailedMessage;
                SetError(new ComponentError(ExposureErrors.MinAndMaxAutoExposeFailed));
            }
        }

        /// <summary>
        /// Runs the min well first and then the max well with the same wavelength pair, keeps the
        /// smaller valid exposure, writes it to the channel and captures max then min images for
        /// all channels. An error, cancel or stop checked between steps ends the sequence without
        /// running the later steps.
        /// </summary>
        private void DoMinAndMaxWellAutoExposure()
        {
            ExcitationEmissionWavelengthPair wavelengthPair = AutoExposureChannelVM.ChannelImageSetupSettings.WavelengthPair;

            DoAutoExposure(wavelengthPair, new GetMinWell(this), MinWellName);
            // Stopping here means the max well never runs and no exposure is written to the
            // channel.
            if (IsError || IsCancelled || IsStopping)
            {
                LoggerHelper.Debug("(IsError || IsCancelled || IsStopping) after DoAutoExposure(min well)");
                return;
            }
            // AutoExposureResult is set from the DataResults event during the wait, so it must be
            // copied before the second run overwrites it. A run that raises no exposure event
            // leaves it null.
            var exposureResultMin = AutoExposureResult;
            
            DoAutoExposure(wavelengthPair, new GetMaxWell(this), MaxWellName);
            if (IsError || IsCancelled || IsStopping)
            {
                LoggerHelper.Debug("(IsError || IsCancelled || IsStopping) after DoAutoExposure(max well) ");
                return;
            }
            var exposureResultMax = AutoExposureResult;
            
            // Failure is reported only when both wells fail or return no result. If one well
            // succeeds, the run continues and only the successful well's exposure takes part in the
            // comparison below.
            if (((exposureResultMin == null) || (exposureResultMin.SuccessCode != ExposureErrors.Valid)) && 
                ((exposureResultMax == null) || (exposureResultMax.SuccessCode != ExposureErrors.Valid)))
            {
                AutoExposureFailureNotificationDispatch(exposureResultMin, exposureResultMax);
                return;
            }

            // We want the smallest value between the two, 
            // so if both are available we use the smaller value;
            // MaxValue is used as a default.
            double exposureTimeMs = Double.MaxValue;
            // Example: min valid at 40 and max valid at 25 gives 25; min invalid and max valid at
            // 60 gives 60, because 60 is below the MaxValue default.
            if (exposureResultMin != null && exposureResultMin.SuccessCode == ExposureErrors.Valid)
            {
                exposureTimeMs = exposureResultMin.ExposureMs;
            }

            // be careful not to compare NaN as the result will always be false.
            if ((exposureResultMax != null) && (exposureResultMax.SuccessCode == ExposureErrors.Valid) &&
                (exposureResultMax.ExposureMs < exposureTimeMs))
            {
                exposureTimeMs = exposureResultMax.ExposureMs;
            }

            // Written with the invariant culture, so the text uses a decimal point whatever the UI
            // culture is.
            AutoExposureChannelVM.ExposureMsTextValue = exposureTimeMs.ToString(CultureInfo.InvariantCulture);
            
            if (IsError || IsCancelled || IsStopping)
            {
                LoggerHelper.Debug(" (IsError || IsCancelled || IsStopping) before AcquireMaxImageForAllChannels");
                return;
            }
            // Max images are captured before min images; each capture is skipped once an error,
            // cancel or stop has been raised.
            AcquireMaxImageForAllChannels();

            if (IsError || IsCancelled || IsStopping)
            {
                LoggerHelper.Debug(" (IsError || IsCancelled || IsStopping) before AcquireMinImageForAllChannels");
                return;
            }
            AcquireMinImageForAllChannels();
        }

        /// <summary>
        /// Forwards both results unchanged to AutoExposeFailureNotification.
        /// </summary>
        private void AutoExposureFailureNotificationDispatch(
            IExposureResults minWellResult,
            IExposureResults maxWellResult)
        {
            AutoExposeFailureNotification(minWellResult, maxWellResult);
        }

        /// <summary>
        /// Builds a single-channel request for this wavelength pair, narrows it to a single site at
        /// the given well and wraps it as an exposure operation through ImagingAcquisitionOp.
        /// </summary>
        private IImagingOperation GetAutoExposureOperation(
            ExcitationEmissionWavelengthPair wavelengthPair,
            IGetWell well)
        {
            return ImagingOperationFactory.GetExposureImagingOperation(
                ImageCaptureRequestParamsFromSettings.CreateImageCaptureRequestParams(MiniMaxSettings, wavelengthPair)
                .GetSingleSiteImageRequestParams(well),
                ImagingAcquisitionOp);
        }

        /// <summary>
        /// Reads the value at the current min selection; NaN means there is no value yet.
        /// </summary>
        private double GetMinWellValue()
        {
            return GetWellValue(MinSelectedWellRowColumn);
        }

        /// <summary>
        /// Reads the value at the current max selection; NaN means there is no value yet.
        /// </summary>
        private double GetMaxWellValue()
        {
            return GetWellValue(MaxSelectedWellRowColumn);
        }

        /// <summary>
        /// Returns NaN when the cell is not a WellPointsVM, has no data or has no point. Only the
        /// first point of a well counts.
        /// </summary>
        private double GetWellValue(RowColumnBase well)
        {
            WellPointsVM wellPointsVM = mPlateViewModel.GetWellVM(well.RowIndex, well.ColumnIndex) as WellPointsVM;

            if (wellPointsVM == null || !wellPointsVM.HasData())
            {
                return Double.NaN;
            }

            WellPoint wellPoint = wellPointsVM.WellPoints.FirstOrDefault();

            return (wellPoint != null) ? wellPoint.Value : Double.NaN;
        }

        /// <summary>
        /// Two passes over the plate. The first finds the min and max among visible wells whose
        /// first point is not NaN. The second recolors each well with a point, hidden ones
        /// included, on a heat scale from min to max. It then moves the selections, selects the max
        /// well, stores the plate as prescreen data and raises both label changes.
        /// </summary>
        private void RecalculatePlateControl()
        {
           

            RowColumnBase minWell = null;
            RowColumnBase maxWell = null;

            double minValue = Double.NaN, maxValue = Double.NaN;

            // calculate the max and the min well over all the available wells.
            int wellCount = _wellPlate.GetWellCount();
            for (int i = 0; i < wellCount; i++)
            {
                var well = _wellPlate.GetWell(i);
                WellPointsVM wellVM = mPlateViewModel.GetWellVM(well.RowIndex, well.ColumnIndex) as WellPointsVM;
                if (wellVM == null || !wellVM.IsVisible)
                {
                    continue;
                }

                WellPoint wellPoint = wellVM.WellPoints.FirstOrDefault();

                if ((wellPoint != null) && !double.IsNaN(wellPoint.Value))
                {
                    // The first usable well seeds both extremes, so a plate with a single valued
                    // well has the same min and max well.
                    if (minWell == null)
                    {
                        minWell = well;
                        maxWell = well;
                        minValue = wellPoint.Value;
                        maxValue = wellPoint.Value;
                    }
                    else
                    {
                        double value = wellPoint.Value;
                        // Comparisons are strict, so on ties the earlier well keeps its place.
                        // Example: values 0.2, 0.5 and 0.2 give min at the first well and max at
                        // the second.
                        if (Double.IsNaN(minValue) || value < minValue)
                        {
                            minValue = value;
                            minWell = well;
                        }
                        if (Double.IsNaN(maxValue) || value > maxValue)
                        {
                            maxValue = value;
                            maxWell = well;
                        }
                    }
                }
            }
            // if we have nothing to go on do nothing.
            if (minWell == null)
            {
                return;
            }

            // Go through all well and set color
            ColorMapper colorMapper = new ColorMapper(SMPHeatColors.GetSMPHeatColorList(), minValue, maxValue);
            foreach(var well in _wellPlate.GetWells())
            {
                WellPointsVM wellVM = mPlateViewModel.GetWellVM(well.RowIndex, well.ColumnIndex) as WellPointsVM;
                if(wellVM != null)
                {
                    WellPoint wellPoint = wellVM.WellPoints.FirstOrDefault();

                    if(wellPoint != null)
                    {
                        double wellValue = wellPoint.Value;  // get exiting value.
                        // Writes the existing value back with its heat color, always at position
                        // 0,0.
                        wellVM.AddWellPoint(xPosition: 0, yPosition: 0, value: wellValue, color: colorMapper.GetColor(wellValue));
                    }
                }
            }

            // Copies the indices into the existing selection objects, whereas
            // PushNonSpectrumDataToModel replaces the selection references.
            MinSelectedWellRowColumn.ColumnIndex = minWell.ColumnIndex;
            MinSelectedWellRowColumn.RowIndex = minWell.RowIndex;
            MaxSelectedWellRowColumn.ColumnIndex = maxWell.ColumnIndex;
            MaxSelectedWellRowColumn.RowIndex = maxWell.RowIndex;

            UpdateGroups();
            // Clears all selection and then marks only the max well as selected on the plate.
            mPlateViewModel.SelectDeselectAllWells(false);
            mPlateViewModel.SetSelectedWell(MaxSelectedWellRowColumn.RowIndex, MaxSelectedWellRowColumn.ColumnIndex, true);

            // The plate view model itself is stored as the prescreen data on the image setup
            // settings.
            mImageSetupSettings.PreScreenData = mPlateViewModel;

            OnPropertyChanged(() => MaxImageLabel);
            OnPropertyChanged(() => MinImageLabel);
        }
        #endregion

        #endregion

        /// <summary>
        /// Three kinds of results are handled: exposure results are stored for the waiting
        /// auto-exposure run, and a multi-operation done result whose reporting operation is a
        /// PrescreenOperation triggers the plate recolor. Prescreen data is pushed into the plate.
        /// Any other multi-operation done result or argument type is ignored.
        /// </summary>
        protected override void _currentOperation_DataResults(object sender, DataResultsArgs e)
        {
           if (e is ExposureDataResults)
           {
               var exposureDataArgs = e as ExposureDataResults;
               AutoExposureResult = exposureDataArgs.Results;
           }
           else if ((e as ImagingMultiCommandOperation.MultiOperationDoneResults) != null)
           {
               if ((e as ImagingMultiCommandOperation.MultiOperationDoneResults).ReportingOperation is PrescreenOperation)
               {
                   RecalculatePlateControl();
               }
           }
           else
           {
               // Maxline PreScreen operation.
               var preScreenData = e as PrescreenData;
               if(preScreenData != null)
               {
                   PushNonSpectrumDataToModel(preScreenData.AcquiredData);
               }
           }
        }

        /// <summary>
        /// Adds a newline before its message only when an earlier check has already failed. It
        /// returns false when any min image is invalid and otherwise passes isValid through
        /// unchanged.
        /// </summary>
        private bool ProcessMinImage(StringBuilder errorMessage, bool isValid)
        {
            if (mImageSetupSettings.ChannelAcquisitionSettings.IsAnyMinImageInvalid(MinSelectedWellRowColumn))
            {
                if (!isValid)
                {
                    errorMessage.Append("\n");
                }
                isValid = false;
                errorMessage.Append(Resources.MinImageNotAcquireMessage);
            }
            return isValid;
        }

        /// <summary>
        /// Runs first, so its message never needs a leading newline.
        /// </summary>
        private bool ProcessMaxImage(StringBuilder errorMessage, bool isValid)
        {
            if (
                   mImageSetupSettings.ChannelAcquisitionSettings.IsAnyMaxImageInvalid(MaxSelectedWellRowColumn)
                   )
            {
                isValid = false;
                errorMessage.Append(Resources.MaxImageNotAcquireMessage);
            }
            return isValid;
        }

        /// <summary>
        /// Checks run in a fixed order: max images, min images, then any invalid image, then any
        /// image not acquired. The last two run only while everything is still valid. Example:
        /// invalid max and min images give the max message, a newline and the min message, and the
        /// later checks are skipped.
        /// </summary>
        protected override bool IsCapturedImagesValid(out string message)
        {
            var stringBuilder = new StringBuilder();
            bool isValid = ProcessMaxImage(stringBuilder, true);

            isValid = ProcessMinImage(stringBuilder, isValid);
            if(isValid && mImageSetupSettings.ChannelAcquisitionSettings.IsAnyImageInvalid())
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append("\n");
                }
                isValid = false;
                stringBuilder.Append(Resources.InvalidMinMaxExposureFocusMessage );
            }

            if (isValid && mImageSetupSettings.ChannelAcquisitionSettings.IsAnyImageNotAcquired())
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append("\n");
                }
                isValid = false;
                stringBuilder.Append(Resources.MinMaxNotAcquireMessage);
            }
            message = stringBuilder.ToString();
            return isValid;
        }

        /// <summary>
        /// One image per channel acquisition setting is expected.
        /// </summary>
        protected override int ImagesToCaptureCount
        {
            get
            {
                return MiniMaxSettings.ImageSetupSettings.ChannelAcquisitionSettings.Count();
            }
        }

        /// <summary>
        /// We only support absorbance currently for maxline - so simply push prescreen data to model.
        /// </summary>
        void PushNonSpectrumDataToModel(AcquiredData acquiredData)
        {
            bool hasData = false;
            bool isFp = MiniMaxSettings.IsFluorescencePolarization;
            SettingsType settingsType = MiniMaxSettings.SettingsType;
            // Only absorbance settings are handled; for any other settings type nothing is pushed.
            if (settingsType == SettingsType.Absorbance)
            {
                // Seeds the running extremes from the current selections, so a new value must beat
                // the existing min or max well to move it; NaN seeds let the first valid value
                // win.
                double minWellValue = GetMinWellValue();
                double maxWellValue = GetMaxWellValue();
                RowColumnBase[] wellWithData = acquiredData.GetWellsWithData();
                if (wellWithData != null)
                {
                    // transfer stored data into the plate control
                    for (ushort i = 0; i < acquiredData.GetNumberOfWavelengths(); i++)
                    {
                        foreach (RowColumnBase wellLoc in wellWithData)
                        {
                            ReadData readData = acquiredData.GetValue(wavelengthIndex: i,
                                                                      rowIndex: wellLoc.RowIndex,
                                                                      columnIndex: wellLoc.ColumnIndex);
                            // A value counts only when the read exists and Value is not NaN; under
                            // fluorescence polarization ValueB must also be a number.
                            bool valueSet = (readData != null) && !double.IsNaN(readData.Value) &&
                                            (!isFp || !double.IsNaN(readData.ValueB));
                            hasData |= valueSet;
                            WellPointsVM wellVM = mPlateViewModel.GetWellVM(wellLoc.RowIndex, wellLoc.ColumnIndex) as WellPointsVM;
                            if (wellVM != null && valueSet)
                            {
                                double value = readData.Value;
                                // The extremes are tracked across every wavelength pass, so the
                                // selections end on the min and max over all wavelengths.
                                if (Double.IsNaN(minWellValue) || value < minWellValue)
                                {
                                    minWellValue = value;
                                    MinSelectedWellRowColumn = wellLoc;
                                }
                                if (Double.IsNaN(maxWellValue) || value > maxWellValue)
                                {
                                    maxWellValue = value;
                                    MaxSelectedWellRowColumn = wellLoc;
                                }
                                // Shows the raw value in white with an invariant-culture label;
                                // coloring is left to RecalculatePlateControl.
                                wellVM.AddWellPoint(0, 0, readData.Value, Colors.White);
                                wellVM.IsLabelVisible = true;
                                wellVM.LabelData = readData.Value.ToString(CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// True when any channel view model reports settings in error; false when the list is null
        /// or empty.
        /// </summary>
        public bool IsChannelSettingsInError
        {
            get
            {
                if (mChannelImageAcquisitionSettingsViewModels != null)
                {
                    return
                        mChannelImageAcquisitionSettingsViewModels.Any(
                            channelSettingViewModel => channelSettingViewModel.IsSettingsInError);
                }
                return false;
            }
        }
    }
}

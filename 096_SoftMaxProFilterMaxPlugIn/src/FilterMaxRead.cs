/*
 * Runs one plate read on a FilterMax reader and reports on it through events. StartRead checks the
 * slides and builds a detection method from the settings. SetupProtocol configures that method for
 * the measurement technique and read type. StartRead then may show the optimizer dialog, runs
 * automix and starts a method controller. The controller's events come back to the handlers here:
 * received data goes to a ParadigmDataHandler, and on the final event the read either completes
 * or, for wavelength-scan reads, moves mCurrentWavelength on and starts a new method for the next
 * wavelength. Status goes out through ReadStatusChanged, and the controller handlers are detached
 * by UnHookEvents.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using Apex.Device.Methods;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using GALRARIX.ExceptionLogging;
using SoftMaxPro.FilterMaxPlugIn.Properties;
using SoftMaxPro.FilterMaxPlugIn.Settings;
using SoftMaxPro.FilterMaxPlugIn.UserInterface;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ReadDataTypes;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;
using MessageBoxImage = System.Windows.MessageBoxImage;

namespace SoftMaxPro.FilterMaxPlugIn
{
    /// <summary>
    /// FilterMax-specific implementation of IPlateRead.
    /// </summary>
    /// <remarks>
    /// Class to encapsulate all behavior related to a FilterMax-specific plate read. Follows
    /// principles outlined by IPlateRead and IFilterMaxRead.
    /// </remarks>
    internal class FilterMaxRead : IFilterMaxRead, IPlateRead, IDisposable
    {
        /// <summary>
        /// Last reported temperature, stored as a float; each ParadigmDataHandler receives it along
        /// with the data batch.
        /// </summary>
        private float mTemperature;
        /// <summary>
        /// Zero-based index of the wavelength being read in a wavelength-scan read. StartRead
        /// resets it and AreWavelengthsDone increments it. Path check is compared against
        /// NumberOfSpectralSamples - 1, so it applies only to the last wavelength: with 3 samples
        /// it applies when the index is 2.
        /// </summary>
        private int mCurrentWavelength;
        /// <summary>
        /// The read writes to these settings as well as reading them: DetectMethod,
        /// ShowOptimizationDialog, the plate's Microplate and its Orientation are all set during
        /// StartRead.
        /// </summary>
        private readonly FilterMaxSettings mSettings;
        private readonly IFilterMaxReader mReader;
        private readonly IDataReady mDataReady;
        /// <summary>
        /// Controller of the method that is running now. It is replaced for each wavelength and is
        /// null before the start and after UnHookEvents. StopRead and GetNumberOfExpectedEvents
        /// branch on whether it is null.
        /// </summary>
        private IMethodController mMethodController;
        private IPlateInfo mPlateInfo;
        /// <summary>
        /// Captured from the reader once per read in StartRead and returned by
        /// GetTemperatureSetPoint.
        /// </summary>
        private float mTemperatureSetPoint;
        /// <summary>
        /// Makes concurrent StopRead calls run one after another.
        /// </summary>
        private readonly object mStopReadLock = new object();
        private bool disposed = false;

        /// <summary>
        /// FilterMaxRead constructor
        /// </summary>
        ///
        /// <param name="filtermaxReader">Global FilterMax reader</param>
        /// <param name="filtermaxSettings">FilterMax settings</param>
        /// <param name="callBackDataReady">call-back delegate when data is ready</param>
        public FilterMaxRead(IFilterMaxReader filtermaxReader, FilterMaxSettings filtermaxSettings, IDataReady callBackDataReady)
        {
            // The arguments are stored without checks; a null reader or null settings only makes
            // StartRead return false.
            mReader = filtermaxReader;
            mSettings = filtermaxSettings;
            mDataReady = callBackDataReady;
        }

        #region IPlateRead Implementation

        /// <summary>
        /// Start a FilterMax plate read
        /// </summary>
        public bool StartRead(IReadArgsBase readArgsBase)
        {
            // Reset before the null checks so that every read starts on the first wavelength;
            // SetPathCheckParams below relies on this being 0.
            mCurrentWavelength = 0;
            if (mReader == null || mSettings == null)
                return false;

            mReader.Refresh();
            mReader.LoadDetectedSlider(mReader.IsAutomated);

            // The second Refresh follows LoadDetectedSlider, so the slide check below sees the
            // reader state as it is after the slider load.
            mReader.Refresh();
            if (!mReader.AreSelectedSlidesDefined(mSettings, out List<int> undefinedSlideList))
            {
                // The read fails before any method is built, with a message naming the undefined
                // slides.
                OnReadStatusChanged(ReadStatus.Failed, mReader.GetSlidesUndefinedMessage(undefinedSlideList));
                return false;
            }

            // A null method means the settings could not be turned into a method, and this is
            // reported as illegal parameters.
            IDetectMethod readMethod = mReader.CreateDetectionMethod(mSettings);
            if (readMethod == null)
            {
                OnReadStatusChanged(ReadStatus.Failed, Resources.FilterMaxRead_Illegalparameters);
                return false;
            }

            // Stored on the settings so that ShowOptimizerDialog and later wavelengths can reach
            // the current method.
            mSettings.DetectMethod = readMethod;

            // Runtime parameters, custom parameters and the library plate are all brought up to
            // date before the layout and labware are built from these settings.
            mSettings.UpdateRunTimeParameters(mReader);
            mSettings.UpdateCustomParameters();
            mSettings.Plate.Microplate = ParadigmFilterMaxReaderSetting.PlateLibrary.GetUpdatedPlateIfChanged(mSettings.Plate.Microplate,mSettings.MicroplateGroup);
      
            // This one layout and labware pair is passed to SetupProtocol, the optimizer dialog
            // and StartMethod.
            ILayout layout = LayoutUtil.CreateLayout(mSettings);
            ILabware labw = LabwareUtil.CreateLabware((ParadigmPlateDescriptorSettings)mSettings.Plate, this);
            // Exceptions from SetupProtocol are reported as illegal parameters with the exception
            // message appended. One example is the ArgumentException thrown when a well scan is
            // not supported. The read ends before the drawer or shaker is touched.
            try
            {
                SetupProtocol(readMethod, labw, layout);
            }
            catch (Exception e)
            {
                OnReadStatusChanged(ReadStatus.Failed, Resources.FilterMaxRead_IllegalparametersColon + e.Message);
                ExceptionLogger.LogException(e);
                return false;
            }

            // CheckIfSlidesInserted raises Failed itself, so only the return value is needed here.
            if (!CheckIfSlidesInserted(readMethod))
                return false;

            mReader.SetupAutomix(mSettings.AutomixSettings, readMethod);

            // mCurrentWavelength is 0 at this point, so path check is switched on here only when
            // there is a single spectral sample.
            SetPathCheckParams(readMethod);
            
            // A null readArgsBase counts as no workflow running, so the dialog can still appear.
            bool isWorkflowRunning = false;
            if (readArgsBase != null)
            {
                isWorkflowRunning = readArgsBase.IsWorkflowRunning;
            }

            // The dialog is shown only for manual reads outside a workflow. Cancelling it fails
            // the read with no message. After the dialog, the settings take the orientation the
            // layout then holds.
            if (!mReader.IsAutomated && mSettings.ShowOptimizationDialog && !isWorkflowRunning)
            {
                if (!ShowOptimizerDialog(layout, labw))
                {
                    OnReadStatusChanged(ReadStatus.Failed, null);
                    return false;
                }
                ((ParadigmPlateDescriptorSettings)mSettings.Plate).Orientation = layout.Orientation;
            }

            // The drawer is closed only after every check and the dialog have passed.
            mReader.CloseDrawer();
          
            // RunAutomix reports Aborted itself; by then the drawer has already been closed.
            if (!RunAutomix())
                return false;

            // Started is raised before the controller starts, so StartMethod can still raise
            // Failed after it.
            OnReadStatusChanged(ReadStatus.Started, null);

            mTemperatureSetPoint = mReader.TempControlSetTemperature;

            return StartMethod(readMethod, layout, labw);
        }

        /// <summary>
        /// Keeps retrying CheckSlidesInserted until it no longer throws ApplicationException. An
        /// automated reader fails on the first miss. In a manual read OK retries and Cancel fails
        /// the read. Exceptions of other types propagate to StartRead.
        /// </summary>
        private bool CheckIfSlidesInserted(IDetectMethod readMethod)
        {
            while (true)
            {
                try
                {
                    mReader.CheckSlidesInserted(readMethod);
                }
                catch (ApplicationException appException)
                {
                    if (mReader.IsAutomated || MessageBox.Show(appException.Message + Resources.FilterMaxRead_Inserttheslide, Resources.SoftMax_Pro, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.Cancel)
                    {
                        OnReadStatusChanged(ReadStatus.Failed, null);
                        return false;
                    }
                    continue;
                }
                break;
            }
            return true;
        }

        /// <summary>
        /// The method may implement either consumer interface, both or neither. Labware is handed
        /// over before the layout.
        /// </summary>
        private static void UpdateMethodWithPlateAndLayout(IDetectMethod readMethod,ILayout layout,ILabware readLabware)
        {
            if (readMethod is ILabwareConsumer)
                (readMethod as ILabwareConsumer).OnLabwareChanged(readLabware);

            if (readMethod is ILayoutConsumer)
                (readMethod as ILayoutConsumer).OnLayoutChanged(layout);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool StartMethod(IDetectMethod readMethod, ILayout layout, ILabware readLabware)
        {
            // A failure to read the current temperature is swallowed so that the read still
            // starts.
            try
            {
                OnTemperatureChanged(mReader.TempControlCurrentTemperature);
            }
            catch 
            {
            }

            try
            {
                // Events are hooked after the controller is created and before Start, so events
                // raised by the run reach the handlers.
                mMethodController = readMethod.GetController(mReader.DirectAccess, layout);
                HookEvents();
                // Only a positive reading height overrides the layout; zero or a negative value
                // keeps the layout's own starting height.
                if (mSettings.ReadingHeight > 0)
                    layout.StartingReadingHeight = mSettings.ReadingHeight;
                mMethodController.Start(readLabware, true);
                return true;
            }
            catch (DeviceException e)
            {
                // the device can time out part way through a read,
                // throwing a generic time out exception
                if (e.Message.Contains("Time out"))
                    OnReadStatusChanged(ReadStatus.Failed, "FT_IO_ERROR");
                else
                    OnReadStatusChanged(ReadStatus.Failed, mReader.FormatErrorText(e));

                // Device exceptions are logged after the status is reported, whichever message
                // text was chosen.
                ExceptionLogger.LogException(e);
                return false;
            }
            catch (Exception e)
            {
                // Any other exception reports its raw message.
                OnReadStatusChanged(ReadStatus.Failed, e.Message);
                ExceptionLogger.LogException(e);
                return false;
            }
        }

        /// <summary>
        /// Only the before-first-read automix option acts here: it loads the plate and shakes it
        /// through the GUI. A failure is reported as Aborted rather than Failed.
        /// </summary>
        private bool RunAutomix()
        {
            try
            {
                if (mSettings.AutomixSettings.BeforeFirstReadSelected)
                {
                    mReader.Load();
                    mReader.ShakeWithGUI();
                }

                return true;
            }
            catch (Exception e)
            {
                OnReadStatusChanged(ReadStatus.Aborted, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Path check is left as the method was created unless the method implements IPathCheck and
        /// supports it. When the settings use path check, the flag is true only on the last
        /// wavelength. The water constant values are sent whenever path check is used, even when
        /// the flag is false for this wavelength.
        /// </summary>
        private void SetPathCheckParams(IDetectMethod readMethod)
        {
            IPathCheck pathMethod = readMethod as IPathCheck;
            if (pathMethod == null)
                return;

            if (!pathMethod.SupportPathCheck)
                return;
            if (mSettings.IsPathCheckUsed)
            {
                pathMethod.PathCheck.Value = (mCurrentWavelength == mSettings.WavelengthSettings.NumberOfSpectralSamples - 1);
                SetWaterConstant(pathMethod.PathCheckWaterConstant);
            }
            else
            {
                pathMethod.PathCheck.Value = false;
            }
        }

        #endregion

        #region Event Handling - input and output

        /// <summary>
        /// delegate called upon read status change
        /// </summary>
        public event ReadStatusChangedHandler ReadStatusChanged;
        /// <summary>
        /// The temperature is delivered as text, formatted with the current culture.
        /// </summary>
        public event EventHandler<TemperatureChangedEventArgs> TemperatureChanged;

        private void OnTemperatureChanged(double temperature)
        {
            mTemperature = (float) temperature;

            if (TemperatureChanged != null)
                TemperatureChanged(this, new TemperatureChangedEventArgs(temperature.ToString(CultureInfo.CurrentCulture)));
            
        }

        /// <summary>
        /// The message may be null, as it is for Started, Stopping and a cancelled dialog.
        /// </summary>
        private void OnReadStatusChanged(ReadStatus readStatus, string message)
        {
            if (ReadStatusChanged != null)
                ReadStatusChanged(readStatus, message);
        }

        #endregion

        /// <summary>
        /// The dialog is owned by and centred on the main window. It receives an optimization
        /// method derived from mSettings.DetectMethod. Only an explicit true result continues the
        /// read; false or null counts as a cancel.
        /// </summary>
        private bool ShowOptimizerDialog(ILayout layout, ILabware labware)
        {
            FilterMaxStartViewModel viewModel = new FilterMaxStartViewModel(this.mReader,layout, labware, this.mSettings, this.mReader.GetMethodForOptimization(this.mSettings.DetectMethod,false));
          
            FilterMaxStartUI startUI = new FilterMaxStartUI(viewModel) {Owner = System.Windows.Application.Current.MainWindow, WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner};
            bool? result = startUI.ShowDialog();
            return result.HasValue && result.Value;
        }

        #region Protocol Methods

        [SuppressMessage("Microsoft.Readability", "CA1502:AvoidExcessiveComplexity")]
        public void SetupProtocol(IDetectMethod method, ILabware labw, ILayout layout)
        {
            // With no reader the method is left unconfigured and no error is raised.
            if (mReader == null)
                return;

            // StartRead reads ShowOptimizationDialog after this call, so this copy from the
            // more-settings section decides whether the dialog appears.
            ParadigmMoreSettings _moreSettingsSection = mSettings.MoreSettings as ParadigmMoreSettings;
            if (_moreSettingsSection != null)
                mSettings.ShowOptimizationDialog = _moreSettingsSection.ShowOptimizationDialog;

            // Techniques that are not listed leave the method unconfigured without an error. For
            // fluorescence polarization the reader dictionary flag is added after the common
            // non-absorbance setup.
            switch (mSettings.SelectedMethod)
            {
                case MeasureTech.Absorbance:
                    SetupAbsorbanceProtocol(method, labw, layout);
                    break;
                case MeasureTech.FluorescencePolarization:
                    SetupNonAbsorbanceProtocol(method, labw, layout);
                    mSettings.GetReaderDictionary().AddItem("IsFluorescencePolarization", true);
                    break;
                case MeasureTech.Luminescence:
                case MeasureTech.FluorescenceIntensityTop:
                case MeasureTech.TimeResolvedFluorescence:
                case MeasureTech.TimeResolvedFluorescenceFluorescein:
                case MeasureTech.TimeResolvedFluorescenceTerbium:
                case MeasureTech.TimeResolvedFluorescenceEuropium:
                case MeasureTech.TimeResolvedFluorescenceLana:
                case MeasureTech.TimeResolvedFluorescenceDyelight:
                case MeasureTech.TimeResolvedFluorescenceAPC:
                case MeasureTech.TimeResolvedFluorescenceHtrf:
                    SetupNonAbsorbanceProtocol(method, labw, layout);
                    break;
            }
        }

        /// <summary>
        /// Plate and layout go to the method before the absorbance parameters here, unlike the
        /// non-absorbance path. Kinetic and well-scan reads add their own setup on top of the
        /// endpoint setup; other read types get only the plate and layout.
        /// </summary>
        private void SetupAbsorbanceProtocol(IDetectMethod method, ILabware labw, ILayout layout)
        {
            UpdateMethodWithPlateAndLayout(method, layout, labw);

            switch (mSettings.ReadType )
            {
                case ReadType.Endpoint:
                    SetupAbsorbanceEndPointProtocol(method);
                    break;
                case ReadType.Kinetic:
                    SetupAbsorbanceEndPointProtocol(method);
                    SetupKineticProtocol(method);
                    break;
                case ReadType.WellScan:
                    SetupAbsorbanceEndPointProtocol(method);
                    SetupWellScanProtocol(method);
                    break;
            }
        }

        /// <summary>
        /// Returns without changes when the wavelength settings are not absorbance settings.
        /// MeasType is set only when IsWavelengthMinusRef is true. Parameters are matched by
        /// case-insensitive substring, and "reference" is tested first, so a name containing both
        /// words gets the reference wavelength.
        /// </summary>
        private void SetupAbsorbanceEndPointProtocol(IDetectMethod method)
        {
            FilterMaxAbsorbanceWavelengthSettings absorbSettings = mSettings.WavelengthSettings as FilterMaxAbsorbanceWavelengthSettings;
            if (absorbSettings == null)
                return;

            //if auto reference is selected then do A-R else only A
            if (absorbSettings.IsWavelengthMinusRef)
                method.MeasType = MeasureTypes.Monochromatic;

            foreach (MethodParameter el in method.Parameters)
            {
                if (el.Name.ToLower().Contains("reference"))
                    el.Value = FilterUtil.CreateFilterParam(absorbSettings.RefWavelength, absorbSettings.FilterSlide);
                else if (el.Name.ToLower().Contains("excitation"))
                    el.Value = FilterUtil.CreateFilterParam(absorbSettings.Wavelength, absorbSettings.FilterSlide);
            }
        }

        /// <summary>
        /// The wavelength and timing parameters are set before the method receives the plate and
        /// layout, and the kinetic or well-scan setup comes after.
        /// </summary>
        private void SetupNonAbsorbanceProtocol(IDetectMethod method,ILabware labw, ILayout layout)
        {
            ParadigmMoreSettings moreSettings = mSettings.MoreSettings as ParadigmMoreSettings;
            ParadigmPMTSettings pmtSettings = mSettings.SensitivitySettings as ParadigmPMTSettings;

            SetupMethodWavelengthParameters(method, mSettings.WavelengthSettings as FilterMaxWavelengthSettings);
            SetupMethodNonWavelengthParameters(method, moreSettings, pmtSettings);
            
            UpdateMethodWithPlateAndLayout(method,layout,labw);

            switch (mSettings.ReadType)
            {
                // An endpoint read needs nothing beyond the shared setup.
                case ReadType.Endpoint:
                    break;
                case ReadType.Kinetic:
                    SetupKineticProtocol(method);
                    break;
                case ReadType.WellScan:
                  SetupWellScanProtocol(method);
                break;
            }
        }

        /// <summary>
        /// Excitation is matched by case-insensitive substring, while emission is matched by exact
        /// parameter name. EmissionFilter2 takes Emission2 but still uses the shared emission
        /// filter slide.
        /// </summary>
        private static void SetupMethodWavelengthParameters(IDetectMethod method, FilterMaxWavelengthSettings settings)
        {
            if (settings == null || method == null)
                return;

            foreach (MethodParameter el in method.Parameters)
            {
                if (el.Name.ToLower().Contains("excitation"))
                    el.Value = FilterUtil.CreateFilterParam(settings.Excitation, settings.ExFilterSlide);
                else if ((el.Name == "EmissionFilter") || (el.Name == "EmissionFilter1"))
                    el.Value = FilterUtil.CreateFilterParam(settings.Emission, settings.EmFilterSlide);
                else if (el.Name == "EmissionFilter2")
                    el.Value = FilterUtil.CreateFilterParam(settings.Emission2, settings.EmFilterSlide);
            }
        }

        /// <summary>
        /// Each timing value is divided by 1000. The two integration-time and LED-time values are
        /// stored as strings in the current culture, so 500 becomes "0.5". The others are stored as
        /// doubles, and NrOfPulses is passed unchanged. Names are compared exactly as written,
        /// including their spelling.
        /// </summary>
        private static void SetupMethodNonWavelengthParameters(IDetectMethod method, ParadigmMoreSettings moreSettings, ParadigmPMTSettings pmtSettings)
        {
            foreach (MethodParameter el in method.Parameters)
            {
                if (el.Name == "IntegrationTime" || el.Name == "IntegrationTime1")
                    el.Value = (pmtSettings.IntegrationTime / 1000d).ToString(CultureInfo.CurrentCulture);
                else if (el.Name == "LedTime")
                    el.Value = (pmtSettings.ExcitationTime / 1000d).ToString(CultureInfo.CurrentCulture);
                else if (el.Name == "IntegrationTime2")
                    el.Value = pmtSettings.IntegrationTimeSecond / 1000d;
                else if (el.Name == "Deley2MeasTime" || el.Name == "Deley2MeasTime1")
                    el.Value = pmtSettings.MeasurementDelay / 1000d;
                else if (el.Name == "Deley2MeasTime2")
                    el.Value = pmtSettings.MeasurementDelaySecond / 1000d;
                else if (el.Name == "NrOfPulses")
                    el.Value = pmtSettings.NrOfPulses;
            }
        }

        /// <summary>
        /// Throws when the method cannot scan; StartRead reports this as illegal parameters. When
        /// the time-based settings are well-scan settings, the point spacing sets both resolutions.
        /// </summary>
        private void SetupWellScanProtocol(IDetectMethod method)
        {
            if (!method.CanScan)
                throw new ArgumentException(Nordanix.ResourceReader.Resources.Text.GetText("Measurement_Technique_is_not_supported_by_selected_labware"));

            ParadigmWellScanSettings scanSettings = mSettings.TimeBasedSettings as ParadigmWellScanSettings;
            if (scanSettings != null)
            {
                method.DetectionArea.XRes.Value = scanSettings.PointSpacing;
                method.DetectionArea.YRes.Value = scanSettings.PointSpacing;
            }

            // The pattern is matched by substring. Horizontal gives density by 1, vertical gives 1
            // by density, and anything else gives density by density, so a density of 3 yields a 3
            // by 3 grid.
            if (mSettings.WellScanPattern.ToLower().Contains("horizontal"))
            {
                method.DetectionArea.X.Value = mSettings.WellScanDensity;
                method.DetectionArea.Y.Value = 1;
            }
            else if (mSettings.WellScanPattern.ToLower().Contains("vertical"))
            {
                method.DetectionArea.X.Value = 1;
                method.DetectionArea.Y.Value = mSettings.WellScanDensity;
            }
            else
            {
                method.DetectionArea.X.Value = mSettings.WellScanDensity;
                method.DetectionArea.Y.Value = mSettings.WellScanDensity;
            }
        }

        /// <summary>
        /// The cycle count comes from the number of time samples, and the interval is set in
        /// seconds from TimeIntervalInSeconds.
        /// </summary>
        private void SetupKineticProtocol(IDetectMethod method)
        {
            method.Kinetic.NrCycles.Value = mSettings.TimeBasedSettings.NumberOfTimeSamples;
            method.Kinetic.Interval.Value = mSettings.TimeIntervalInSeconds;
        }

        /// <summary>
        /// The first value is fixed and the second adds the method's water constant to it: a
        /// constant of 0.5 gives 0.06 and 0.56.
        /// </summary>
        private void SetWaterConstant(double val)
        {
            double wavelength900Value = 0.06;
            double wavelength998Value = wavelength900Value + val;

            SendWaterConstantValuesAsDataEvent(wavelength900Value, wavelength998Value);
        }

        /// <summary>
        /// The two values are pushed to the data callback at once, during StartRead and before the
        /// controller starts. Each travels as its own wavelength entry named "900" or "998", in an
        /// event built with a passing checksum.
        /// </summary>
        private void SendWaterConstantValuesAsDataEvent(double wavelength900, double wavelength998)
        {
            Collection<WavelengthData> data = new Collection<WavelengthData>
                                                  {
                                                      GenerateSingleWavelengthData("900", new ReadData {Value = wavelength900}),
                                                      GenerateSingleWavelengthData("998", new ReadData {Value = wavelength998})
                                                  };
            ReadEventData eventData = new ReadEventData (data, 0, 0d, 0, ChecksumResult.Pass, SettingsType.Plate, string.Empty);
            DataReadyEventArgs args = new DataReadyEventArgs(eventData);
            mDataReady.DataReadyEvent(args);
        }

        /// <summary>
        /// Wraps one value as well 0 of a well map, which is stored under key 0 of a wavelength
        /// entry with the given name.
        /// </summary>
        private static WavelengthData GenerateSingleWavelengthData(string name, ReadData value)
        {
            Dictionary<int, ReadData> wellDataMap = new Dictionary<int, ReadData> { { 0, value } };
            WavelengthData wavelengthData = new WavelengthData(name) { { 0, wellDataMap } };
            return wavelengthData;
        }

        #endregion

        #region Method Event Handling

        /// <summary>
        /// Called after each new controller is created, and paired with UnHookEvents, which removes
        /// these same three handlers.
        /// </summary>
        private void HookEvents()
        {
            mMethodController.DataReceived += mMethodController_DataReceived;
            mMethodController.Error += mMethodController_Error;
            mMethodController.MethodPending += mMethodController_MethodPending;
        }

        /// <summary>
        /// Called on error, on completion, from OnReadCompleted and before each new wavelength.
        /// Clearing the controller makes StopRead and GetNumberOfExpectedEvents behave as if
        /// nothing were running.
        /// </summary>
        private void UnHookEvents()
        {
            if (mMethodController == null)
                return;
            mMethodController.DataReceived -= mMethodController_DataReceived;
            mMethodController.Error -= mMethodController_Error;
            mMethodController.MethodPending -= mMethodController_MethodPending;
            // The pause lets handlers already in flight finish before the controller reference is
            // cleared; a call when mMethodController is already null does nothing.
            Thread.Sleep(1000);
            mMethodController = null;
        }

        /// <summary>
        /// Only tempering is forwarded, and the cast requires Info to hold a boxed double.
        /// </summary>
        private void mMethodController_MethodPending(object sender, MethodPendingEventArgs args)
        {
            if (args.Reason == MethodPendingReason.Tempering)
                OnTemperatureChanged((double) args.Info);
        }

        private void mMethodController_Error(object sender, RunMethodErrorEventArgs arg)
        {
            // A DeviceException gets the reader's formatted text; any other error keeps its own
            // message.
            string details = arg.Error.Message;
            DeviceException ex = arg.Error as DeviceException;
            if (ex != null)
                details = mReader.FormatErrorText(ex);

            // unhook the events so that when the device abort is 
            // complete and the callstack unwinds we do not inadvertantly
            // callback the errors again
            UnHookEvents();
            // give the device a few seconds before issuing the abort and surface the error
            // out of the plugin
            Thread.Sleep(4000);
            OnReadStatusChanged(ReadStatus.Aborted, details);
        }
 
        /// <summary>
        /// Data is processed only when both the start and end columns are non-zero. The final event
        /// is the one whose EventNr equals EventCount: with EventCount 5, event 5 ends the run.
        /// AreWavelengthsDone then either reports Completed or starts the next wavelength.
        /// </summary>
        private void mMethodController_DataReceived(object sender, RunMethodEventArgs args)
        {
            if(args.StartColumn != 0 && args.EndColumn != 0)
            {
                Trace.WriteLine("Pushing Data to Thunderdome...");
                ParadigmDataHandler handler = new ParadigmDataHandler(args, mSettings, mMethodController, mDataReady, mCurrentWavelength, mTemperature, mPlateInfo);
              
                handler.Process();      
                Trace.WriteLine("Done.");
            }

            if (args.EventNr == mMethodController.EventCount)
            {
                //check if all wavelengths are done
                if (AreWavelengthsDone())
                {
                    OnReadStatusChanged(ReadStatus.Completed, null);
                    UnHookEvents();
                }
            }
        }

        #endregion

        /// <summary>
        /// Stops the current read
        /// </summary>
        ///
        /// <remarks>
        /// Attempts to stop all device operations
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void StopRead()
        {
            lock (mStopReadLock)
            {
                OnReadStatusChanged(ReadStatus.Stopping, null);

                if (mReader.IsShaking())
                {
                    mReader.StopShaking();
                }
                else if (mMethodController != null)
                {
                    mMethodController.Stop();
                }
                else
                {
                    Thread.Sleep(1000);
                    OnReadStatusChanged(ReadStatus.Aborted, null);
                }
            }
        }

        public float GetTemperatureSetPoint()
        {
            return mTemperatureSetPoint;
        }

        /// <summary>
        /// Lets the host detach the controller handlers once it has finished with the read.
        /// </summary>
        public void OnReadCompleted()
        {
            UnHookEvents();
        }

        /// <summary>
        /// For wavelength-scan reads that are not spectrum reads and still have wavelengths left,
        /// this unhooks the old controller and advances the index. It then rebuilds and starts the
        /// method and returns false so that no completion is reported. With 3 samples it returns
        /// false after indexes 0 and 1 and true after 2. Later wavelengths skip the slide check,
        /// the optimizer dialog and the automix run.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool AreWavelengthsDone()
        {
            if (mSettings.ReadMode == ReadMode.WLScan)
            {
                if (mSettings.ReadType != ReadType.Spectrum && mCurrentWavelength < mSettings.WavelengthSettings.NumberOfSpectralSamples - 1)
                {
                    UnHookEvents();
                    ++mCurrentWavelength;
                    IDetectMethod readMethod = mReader.CreateDetectionMethod(mSettings);
                    mSettings.DetectMethod = readMethod;
                    ILayout layout = LayoutUtil.CreateLayout(mSettings);
                    ILabware labw = LabwareUtil.CreateLabware((ParadigmPlateDescriptorSettings)mSettings.Plate, this);

                    SetupProtocol(readMethod, labw, layout);

                    mReader.SetupAutomix(mSettings.AutomixSettings, readMethod);

                    // Unlike SetPathCheckParams, this only sets the flag to true on the last
                    // wavelength and sends no water constant data.
                    if ((mSettings.DetectMethod is IPathCheck) && mCurrentWavelength > 0)
                    {
                        if (((IPathCheck) readMethod).SupportPathCheck)
                        {
                            if (mSettings.IsPathCheckUsed && mCurrentWavelength == mSettings.WavelengthSettings.NumberOfSpectralSamples - 1)
                                ((IPathCheck) readMethod).PathCheck.Value = true;
                        }
                    }

                    try
                    {
                        mMethodController = readMethod.GetController(mReader.DirectAccess, layout);
                        HookEvents();
                        mMethodController.Start(labw, true);
                    }
                    catch (Exception e)
                    {
                        OnReadStatusChanged(ReadStatus.Aborted, e.Message);
                        ExceptionLogger.LogException(e);
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns 1 when no controller exists. Otherwise the count excludes the final event, so an
        /// EventCount of 5 gives 4.
        /// </summary>
        public int GetNumberOfExpectedEvents()
        {
            if (mMethodController == null)
                return 1;

            return mMethodController.EventCount - (1); // discount the final "done" event
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// No resources are held; the method only sets the disposed flag.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Nothing to dispose
                }
            }
            disposed = true;
        }
        #endregion
    }
}

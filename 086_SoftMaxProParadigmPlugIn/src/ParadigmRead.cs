/*
 * Runs one plate read on a reader from start to finish. StartRead checks the cartridge and its
 * position. It then builds the detection method, layout and labware, applies the protocol, and can
 * show optimizer dialogs and shake the plate. Last, StartMethod creates a method controller, hooks
 * its events and starts it. Data events are passed to a data handler. When the last event of a
 * method arrives, AreWavelengthsDone either starts the method for the next spectral sample or lets
 * a background thread report completion. The shared controller reference is guarded by
 * _lockMethodController, and mCurrentWavelength tracks progress across the chained methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Apex.Device.Methods;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.ExceptionLogging;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.UserInterface;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ReadDataTypes;
using SoftMaxPro.ReadersCommon;
using  SoftMaxPro.DynamicHelp;
using  SoftMaxPro.Logger;

namespace  SoftMaxPro.ParadigmPlugIn
{

    /// <summary>
    /// This class is used to start and stop a read.
    /// </summary>
    public class ParadigmRead : ErrorHandlingImp, IParadigmRead
    {
        #region Fields

        protected bool mImageIoInitialized;
        /// <summary>
        /// Last reader temperature, set by OnTemperatureChanged and handed to each data handler as
        /// a snapshot.
        /// </summary>
        protected float mTemperature;
        /// <summary>
        /// Index of the spectral sample being read. StartRead resets it to 0 and AreWavelengthsDone
        /// advances it. DetectionMethodSetup and the path check flag both depend on it.
        /// </summary>
        protected int mCurrentWavelength;
        protected readonly IParadigmSettings mSettings;
        protected readonly IParadigmReader mReader;
        protected readonly IDataReady mDataReady;     
        protected readonly object mStopReadLock = new object();
        /// <summary>
        /// Controller of the method now running. It is null before StartMethod and again after
        /// UnHookEvents, which lets StopRead and GetNumberOfExpectedEvents tell whether a method is
        /// active.
        /// </summary>
        protected IMethodController mMethodController;
        /// <summary>
        /// Plate info taken from the read arguments, passed to every data handler of this read.
        /// </summary>
        protected IPlateInfo mRunPlateInfo;
        /// <summary>
        /// External runtime arguments, handed to DetectionMethodSetup.Generate when each method is
        /// configured.
        /// </summary>
        protected IExternalDataReadArgs mRuntimeInfo;
       
        /// <summary>
        /// Optional preparation helper. When it is set, StartRead uses it to validate the
        /// measurement system and plate carrier instead of calling mReader.Refresh.
        /// </summary>
        private IReadPreparation mPlateHeightErrorHandler;       
        
        // Performance is bad if constructing the info string for every event - cache the information once.
        private float mTemperatureSetPoint;

        /// <summary>
        /// Thread that runs HandleParadigmReadComplete. StopRead aborts it when no controller is
        /// active.
        /// </summary>
        private Thread mReadCompleteHandlerThread;

        /// <summary>
        /// Rejects a null reader, settings or data callback before construction, so the readonly
        /// fields used everywhere below are set.
        /// </summary>
        internal static IParadigmRead GenerateRead(IParadigmReader paradigmReader, IParadigmSettings paradigmSettings, IDataReady callBackDataReady)
        {
            if ((paradigmReader == null) || (paradigmSettings == null) || (callBackDataReady == null))
                throw new ArgumentNullException();

            return new ParadigmRead(paradigmReader, paradigmSettings, callBackDataReady);
        }

        #endregion
        
        #region C'tors and Init

        /// <summary>
        /// Only stores the collaborators. Controller events are hooked per method in StartMethod,
        /// not here.
        /// </summary>
        protected ParadigmRead(IParadigmReader paradigmReader, IParadigmSettings paradigmSettings, IDataReady callBackDataReady)
        {
            mReader = paradigmReader;
            mSettings = paradigmSettings;
            mDataReady = callBackDataReady;
        }
     
        #endregion

        #region Public Functions

        /// <summary>
        /// Returns null in this class; subclasses can override it to supply text.
        /// </summary>
        public virtual string ReadInfo()
        {
            return null;
        }

        /// <summary>
        /// Returns true only when StartMethod started the controller. Most early exits raise
        /// NotStarted with a message or null. A missing cartridge returns false silently, and an
        /// automix failure reports Failed.
        /// </summary>
        public virtual bool StartRead(IReadArgsBase readArgsBase)
        {
            // Each read must begin at the first spectral sample, because AreWavelengthsDone counts
            // up from here across chained methods.
            mCurrentWavelength = 0; // try to make sure we are always starting at 0
            // With null arguments, mRuntimeInfo keeps the value from an earlier read.
            if (readArgsBase != null)
                mRuntimeInfo = readArgsBase.ExternalDataReadArgs;

            // No cartridge selected: the read is refused without a status event.
            if (mSettings.SelectedCartridge == null)
                return false;

            // ConfirmMessage is passed so the helper can ask the user through this object's
            // subscribers. The injector counts it reports are stored on the settings.
            if (mPlateHeightErrorHandler != null)
            {
                mPlateHeightErrorHandler.EnsureMeasurementSystemInValidState(ConfirmMessage);
                mSettings.InjectorCountProperties = mPlateHeightErrorHandler.GetInjectorAccessorsRuntimeData();
            }
            else
                mReader.Refresh();

            // Custom cartridges are registered before the presence check below, so that check can
            // find them.
            mReader.AddCustomCartridges(mSettings.IsReadModelSimulated());

            // The out name picks the message. If it contains "filter" in any case, the
            // filter-slider text is used; otherwise the cartridge-missing text is used. Either is
            // formatted with the name.
            string cartridgeName;
            if (!mReader.IsSelectedCartridgeInInstrument(mSettings, out cartridgeName))
            {
                OnReadStatusChanged(ReadStatus.NotStarted,string.Format(cartridgeName.ToLowerInvariant().Contains("filter") ? Properties.Resources.FilterSliderMissing : Properties.Resources.CartridgeMissing, cartridgeName));
                return false;
            }

            string dialogString;
            // The position check runs only on a real instrument and only when sensitivity settings
            // exist.
            if (!mSettings.IsReadModelSimulated() && mSettings != null && mSettings.SensitivitySettings != null)

                if (!mReader.IsSelectedCartridgeInCorrectPosition(mSettings, out dialogString))
                {
                    // A wrong position matters only when bottom reading is supported; otherwise
                    // the read continues unchanged. Interactively, answering No aborts. When
                    // automated, no dialog is shown and the flag is simply flipped.
                    if (mSettings.SensitivitySettings.IsReadFromBottomSupported)
                    {   
                        // Display a message if the cartridge is not in the correct position.
                        if (!mReader.IsAutomated && MessageBox.Show(dialogString, Properties.Resources.SoftMaxPro,
                            MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
                        {
                            OnReadStatusChanged(ReadStatus.NotStarted, null);
                            return false;
                        }

                        // We always need to change the ReadFromBottom flag when we have a mismatch.
                        // When automated we switch the cartridge location before the workflow if needed (ScriptEffect in Controller Assembly).
                        mSettings.SensitivitySettings.IsReadFromBottom = !mSettings.SensitivitySettings.IsReadFromBottom;
                    }
                }

            // The plate is replaced by the library's current version for its group, if that
            // version changed.
            var microplate = mSettings.Plate.Microplate;
            mSettings.Plate.Microplate =
                ParadigmFilterMaxReaderSetting.PlateLibrary.GetUpdatedPlateIfChanged(microplate, mSettings.MicroplateGroup);

            
            // A null method means the settings were rejected, so the read stops before any
            // hardware action.
            var readMethod = mReader.CreateDetectionMethod(mSettings.SelectedCartridge, mSettings);
            if (readMethod == null)
            {
                // illegal parameter - should be notified by reader
                OnReadStatusChanged(ReadStatus.NotStarted, Properties.Resources.Settings_illegal_Parameters);
                return false;
            }

            // The method is stored on the settings because ShowOptimizerDialog and
            // ShowSpectralOptimizerDialog later read mSettings.DetectMethod.
            mSettings.DetectMethod = readMethod;
            mSettings.UpdateRunTimeParameters(mReader);
            mSettings.UpdateCustomParameters();            

            var readLayout = LayoutUtil.CreateLayout(mSettings);
            // The first-well offset comes from a virtual hook that returns null in this class.
            var readLabware = LabwareUtil.CreateLabware((ParadigmPlateDescriptorSettings)mSettings.Plate, this, GetCenterOfFirstWellXYOffsetUM());

            // Protocol setup failures become NotStarted with the illegal-parameters prefix
            // followed by the exception text, and are logged.
            try
            {
                SetupProtocol(readMethod, readLabware, readLayout);
            }
            catch (Exception ex)
            {
                OnReadStatusChanged(ReadStatus.NotStarted, (Properties.Resources.Settings_illegal_ParametersColon + ex.Message));
                ExceptionLogger.LogException(ex);
                return false;
            }

            mReader.SetupAutomix(mSettings.AutomixSettings, readMethod);
            // mCurrentWavelength is still 0 here, so path check is switched on only when there is
            // a single spectral sample.
            SetPathCheckParams(readMethod);
            
            // The helper receives the lid state from the layout along with the labware.
            if (mPlateHeightErrorHandler != null)
                mPlateHeightErrorHandler.EnsurePlateCarrierInValidState(readLabware, readLayout.Lidded, ConfirmMessage);

            //The CanReadheightBeChanged will be disabled and reset to 3 in the Defect Mamagement workflows.
            if (readMethod is ITunableWL && mSettings.ReadType == ReadType.Kinetic && !(mSettings).CanReadHeightBeChanged)
            {
                (mSettings).ReadingHeight = 3;
            }
            
            // Membrane scans take the selected membrane's preferred height, or 5 when the
            // time-based settings are not membrane read-area settings.
            if (ReadTypeHelper.IsMembraneScanKind(mSettings.ReadType))
            {
                var mrsettings = mSettings.TimeBasedSettings as ParadigmMembraneReadAreaSettings;
                (mSettings).ReadingHeight = (mrsettings != null)? mrsettings.GetSelectedMembrane.PreferredReadingHeight : 5;

            }

            // The spectral optimizer runs only for tunable methods with the option on. A height
            // below 0.001 is raised to 3 if the height may be changed. A new layout is built from
            // the settings at this point instead of reusing readLayout.
            var iSpectralOpt = mSettings.WavelengthSettings as ITuneWavelengthSettings;
            if (iSpectralOpt != null && readMethod is ITunableWL && iSpectralOpt.UseSpectralOptimizer)
            {
                if (mSettings.ReadingHeight < 0.001 && mSettings.CanReadHeightBeChanged)
                {
                    mSettings.ReadingHeight = 3;
                }
              
                if (!ShowSpectralOptimizerDialog(LayoutUtil.CreateLayout(mSettings), readLabware))
                {
                    OnReadStatusChanged(ReadStatus.NotStarted, null);
                    return false;
                }
            }


            // Without arguments, the read is treated as not part of a running workflow.
            bool workflow = false;

            if (readArgsBase != null)
            {
                workflow = readArgsBase.IsWorkflowRunning;
            }

            // The optimizer dialog appears only for interactive, non-workflow reads with the
            // option set. After OK, the orientation chosen in the layout is copied back to the
            // plate settings.
            if (!mReader.IsAutomated && (mSettings).ShowOptimizationDialog && workflow == false)
            {
                if (!ShowOptimizerDialog(readLayout, readLabware))
                {
                    OnReadStatusChanged(ReadStatus.NotStarted, null);
                    return false;
                }

                ((ParadigmPlateDescriptorSettings)mSettings.Plate).Orientation = readLayout.Orientation;
            }

            // RunAutomix reports its own Failed status, so nothing more is raised here.
            if (!RunAutomix(readLabware))
                return false;

            // Cached so GetTemperatureSetPoint can answer without querying the reader.
            mTemperatureSetPoint = mReader.TempControlSetTemperature;
            GetBarcodeAndSetIt(mSettings);
            var result = StartMethod(readMethod, readLayout, readLabware, readArgsBase);
            OnReadStatusChanged(ReadStatus.Started, null);
            return result;
        }

        protected virtual void GetBarcodeAndSetIt(IParadigmSettings settings)
        {
        }

        #endregion
        
        #region Read Methods

        /// <summary>
        /// Returns false here, so temperature errors in StartMethod do not stop the read. Overrides
        /// return true to abort.
        /// </summary>
        protected virtual bool CheckIfInstrumentIsNotConnected(Exception exc, bool handleOnBusy)
        {
            return false;
        }
        /// <summary>
        /// Reading the temperature is best effort: failures are only traced unless
        /// CheckIfInstrumentIsNotConnected says to abort. Controller creation and start failures
        /// become NotStarted and are logged.
        /// </summary>
        protected virtual bool StartMethod(IDetectMethod readMethod, ILayout layout, ILabware readLabware, IReadArgsBase readArgs)
        {
            try
            {
                OnTemperatureChanged(mReader.ReaderTemperature);
            }
            catch (DeviceException exception)
            {
                SmpLogger.Trace(TraceEventId.ParadigmPlugInError, "Error OnTemperatureChanged", exception.Message);
                if (CheckIfInstrumentIsNotConnected(exception, false))
                    return false;
            }
            catch (Exception ex)
            {
                SmpLogger.Trace(TraceEventId.ParadigmPlugInError, "Error OnTemperatureChanged", ex.Message);
            }

            try
            {
                mMethodController = readMethod.GetController(mReader.GetInstrument(), layout);

                // Only version-2 controllers accept the diagnostics flag.
                if (mMethodController is IMethodControllerV2)
                {
                    (mMethodController as IMethodControllerV2).DiagnosticModeEnabled = mReader.DiagnosticsModeEnabled;
                }

                // Events are hooked before Start so no early data or error event is missed.
                HookEvents();

                // Only a positive reading height overrides the layout; zero or less keeps the
                // layout's own starting height.
                if (mSettings.ReadingHeight > 0)
                {
                    layout.StartingReadingHeight = mSettings.ReadingHeight;                 
                }
                
                // readArgs may be null, as StartRead allows; then no plate info is kept.
                mRunPlateInfo = readArgs != null ? readArgs.PlateInfo : null;
                mMethodController.Start(readLabware, true);

                return true;
            }
            catch (DeviceException exception)
            {
                // Device errors whose message contains "Time out" are reported as the fixed
                // "FT_IO_ERROR" text. Others go through the reader's error formatter.
                OnReadStatusChanged(ReadStatus.NotStarted, exception.Message.Contains("Time out") ? "FT_IO_ERROR" : mReader.FormatErrorText(exception));
                ExceptionLogger.LogException(exception);
                return false;
            }
            catch (Exception exception)
            {
                // check if the instrument is not connected or busy
                OnReadStatusChanged(ReadStatus.NotStarted, exception.Message);
                ExceptionLogger.LogException(exception);
                
                return false;
            }
        }       

        /// <summary>
        /// Shakes only when shaking before the first read is selected, after loading the plate.
        /// Readers with IShakeExtension also get the labware. Any exception is reported as Failed,
        /// not NotStarted.
        /// </summary>
        protected bool RunAutomix(ILabware labware)
        {
            try
            {
                if (mSettings.AutomixSettings.BeforeFirstReadSelected)
                {
                    mReader.Load();

                    if (mReader is IShakeExtension)
                        (mReader as IShakeExtension).ShakeWithGUI(labware);
                    else
                        mReader.ShakeWithGUI();
                }

                return true;
            }
            catch (Exception exception)
            {
                OnReadStatusChanged(ReadStatus.Failed, exception.Message);
                return false;
            }
        }
      #endregion
        
        #region Protected Helpers

      
        /// <summary>
        /// Does nothing for methods without path check support. Otherwise path check is on only for
        /// the last spectral sample: with 3 samples, index 2 sets it and indexes 0 and 1 clear it.
        /// </summary>
        protected void SetPathCheckParams(IDetectMethod readMethod)
        {
            var temp = readMethod as IPathCheck;
            if (temp == null)
                return;

            if (!temp.SupportPathCheck)
                return;

            if (mSettings.IsPathCheckUsed)
            {
                // only set path check in reader for the last event
                temp.PathCheck.Value = (mCurrentWavelength == mSettings.WavelengthSettings.NumberOfSpectralSamples - 1);

                // send the water constant as data event (GCW 32073)
                SetWaterConstant(temp.PathCheckWaterConstant);
            }
            else
            {
                temp.PathCheck.Value = false;
            }
        }
        #endregion

        #region IRead Members

        /// <summary>
        /// ReadStatusChanged event is generated when the status of the read changes.
        /// This might for example communicate a percentage based progress to the client.
        /// </summary>
        public event ReadStatusChangedHandler ReadStatusChanged;

        public event EventHandler<TemperatureChangedEventArgs> TemperatureChanged;
       
        /// <summary>
        /// StartRead forwards this event to the preparation helper so it can request confirmation.
        /// </summary>
        public event EventHandler<ReaderMessageEventArgs> ConfirmMessage;
        /// <summary>
        /// Passing null restores the plain mReader.Refresh path in StartRead.
        /// </summary>
        public void SetPlateHeightErrorHandler(IReadPreparation plateHeightErrorHandler)
        {
            // We do not forward this to the reader instance, cause we want to use the original logic
            // for checking height also in non-operation cases like factory calibration
            mPlateHeightErrorHandler = plateHeightErrorHandler;
        }
        #endregion

        #region IReadBase Members

        /// <summary>
        /// Returns the value cached by the last StartRead, or 0 if no read has started.
        /// </summary>
        public float GetTemperatureSetPoint()
        {
            return mTemperatureSetPoint;
        }

        #endregion


        /// <summary>
        /// Forwards the original sender unchanged to subscribers.
        /// </summary>
        protected void OnConfirmMessage(object sender, ReaderMessageEventArgs e)
        {
            if (ConfirmMessage != null)
                ConfirmMessage(sender, e);
        }

        /// <summary>
        /// Keeps a float copy for data handlers. The event text is formatted with the current
        /// culture.
        /// </summary>
        protected void OnTemperatureChanged(double temperature)
        {
            mTemperature = (float)temperature;

            if (TemperatureChanged != null)
                TemperatureChanged(this, new TemperatureChangedEventArgs(temperature.ToString((CultureInfo.CurrentCulture))));
        }

        protected void OnReadStatusChanged(ReadStatus readStatus, string message)
        {
            if (ReadStatusChanged != null)
                ReadStatusChanged(readStatus, message);
        }

        /// <summary>
        /// The dialog is modal and centered on the main window. Closing it without a true result
        /// counts as cancel.
        /// </summary>
        protected bool ShowOptimizerDialog(ILayout layout, ILabware labware)
        {
            var paradigmStartVM = new ParadigmStartViewModel(mReader, layout, labware, mSettings, mReader.GetMethodForOptimization(mSettings.DetectMethod, mSettings.SelectedCartridge));

            var dialog = new ParadigmStartUI(paradigmStartVM) { Owner = Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            return dialog.ShowDialog() == true;
        }

        /// <summary>
        /// Reports Initializing first. The optimization method is forced to fluorescence and gets
        /// only the non-wavelength parameters. The view model then runs the optimization directly,
        /// and its result decides whether the read goes on.
        /// </summary>
        protected bool ShowSpectralOptimizerDialog(ILayout layout, ILabware labware)
        {
            OnReadStatusChanged(ReadStatus.Initializing, null);

            var detectMethodForSpecOpt = mReader.GetMethodForOptimization(mSettings.DetectMethod, mSettings.SelectedCartridge);  
            
            // Set the mode to be fluorescence
            detectMethodForSpecOpt.MeasType = MeasureTypes.Fluorescence;
                  
            DetectionMethodSetupForOptimizer(detectMethodForSpecOpt);


            var paradigmStartVM =
                new ParadigmStartViewModel(mReader, layout, labware, mSettings,
                   detectMethodForSpecOpt)
                {
                    // this is Spectral Optimization parameter
                    OptimizeSpectrum = true
                };
            
            return paradigmStartVM.StartOptimization();            
        }

        /// <summary>
        /// Builds the setup for the current spectral index, so each chained method gets that
        /// sample's parameters.
        /// </summary>
        protected virtual IDetectionMethodSetup GetDetectionMethodSetup()
        {
            return DetectionMethodSetup.Generate(mSettings, mCurrentWavelength, mRuntimeInfo);
        }

        protected virtual void DetectionMethodSetupForOptimizer(IDetectMethod method)
        {            
             DetectionMethodSetup.SetupMethodNonWavelengthParameters(method, mSettings);
        }

        /// <summary>
        /// ShowOptimizationDialog is copied from the extra settings first, so the later dialog
        /// check in StartRead sees it. Then the setup writes its parameters into the method.
        /// </summary>
        public virtual void SetupProtocol(IDetectMethod method, ILabware labw, ILayout layout)
        {
            var moreSettings = mSettings.MoreSettings as ParadigmMoreSettings;
            if (moreSettings != null)
                (mSettings).ShowOptimizationDialog = moreSettings.ShowOptimizationDialog;

            var detectionMethodSetup = GetDetectionMethodSetup();
            detectionMethodSetup.UpdateMethodParameters(method, labw, layout);
        }

        /// <summary>
        /// Sends 0.06 as the "900" value and 0.06 plus the constant as the "998" value; a constant
        /// of 0.18 gives 0.06 and 0.24.
        /// </summary>
        private void SetWaterConstant(double val)
        {
            SendWaterConstantValuesAsDataEvent(0.06, 0.06 + val);
        }

        /// <summary>
        /// The two values are wrapped in one measurement event with zero indices and a Fail
        /// checksum result, then handed straight to the data callback.
        /// </summary>
        protected void SendWaterConstantValuesAsDataEvent(double wavelength900,double wavelength998)
        {
            var wavelengths = new Collection<WavelengthData>();
            wavelengths.Add(GenerateSingleWavelengthData("900", new ReadData() { Value = wavelength900 }));
            wavelengths.Add(GenerateSingleWavelengthData("998", new ReadData() { Value = wavelength998 }));

            var dataObj = new ReadEventData(wavelengths, 0, 0, 0, ChecksumResult.Fail, SettingsType.Measurement, "");
            var args = new DataReadyEventArgs(dataObj);

            mDataReady.DataReadyEvent(args);
        }

        /// <summary>
        /// Wraps the value in a nested map with outer key 0 and inner key 0.
        /// </summary>
        protected static WavelengthData GenerateSingleWavelengthData(string name, ReadData value)
        {
            var ret = new WavelengthData(name);

            var tempDict = new Dictionary<int, ReadData>();
            tempDict.Add(0, value);
            ret.Add(0, tempDict);

            return ret;
        }
        #region APEX Events

        // Temporary hack to hook the event.
        // Usually hooked in the constructor, but this class is created
        // before the APEX system is initialized.
        /// <summary>
        /// Hooks the method controller events.
        /// </summary>
        private void HookEvents()
        {
            // The null check keeps handlers from being attached before a controller exists. Each
            // new controller must be hooked once, and the old one unhooked before it is replaced,
            // or handlers would run twice.
            if (mMethodController == null) return;
            
            mMethodController.DataReceived += mMethodController_DataReceived;
            mMethodController.Error += mMethodController_Error;
            mMethodController.MethodPending += mMethodController_MethodPending;
        }

        /// <summary>
        /// Unhooks the method controller events.
        /// </summary>
        private void UnHookEvents()
        {
            // The lock keeps DataReceived's end-of-read check from running while the controller is
            // being detached. Monitor is reentrant, so the call from AreWavelengthsDone, made
            // under the same lock, does not deadlock.
            lock (_lockMethodController)
            {
                if (mMethodController == null)
                    return;

                mMethodController.DataReceived -= mMethodController_DataReceived;
                mMethodController.Error -= mMethodController_Error;
                mMethodController.MethodPending -= mMethodController_MethodPending;

                Thread.Sleep(1000); // NOBJECTS-3569, CODE-DEFECT-1079, give some time for background process to finish handling data.

                // null-out the method controller after we have completed reading. this is not needed for the
                // standard flow. it is needed when the reader aborts itself during finish read. after the read
                // has been finished, mMethodController is in a weird state and MUST be null-ed out (otherwise
                // subsequent call to checking cartridge will fail when attempting to automix)
                mMethodController = null;
            }
        }

        /// <summary>
        /// Guards mMethodController in UnHookEvents, the end-of-read check in DataReceived and
        /// GetNumberOfExpectedEvents.
        /// </summary>
        private readonly object _lockMethodController = new object();

        /// <summary>
        /// For a tempering wait, Info carries the current temperature as a boxed double.
        /// </summary>
        private void mMethodController_MethodPending(object sender, MethodPendingEventArgs args)
        {
            if (args.Reason == MethodPendingReason.Tempering)
                OnTemperatureChanged((double)args.Info);
        }

        /// <summary>
        /// Anyone field an poll on this method while a read is in progress.
        /// Custom behavior is done in CustomParadigmRead or inherited classes
        /// </summary>
        protected virtual void OnReadMethodControllerError()
        {
        }

        /// <summary>
        /// The action to be executed when a APEX error event is raised.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        private void mMethodController_Error(object sender, RunMethodErrorEventArgs arg)
        {
            // notify unless the MethodController is doing clean command - ignore that error
            if (arg == null || arg.Error == null || !arg.Error.Message.Contains("Command canceled"))
            {
                // Stay with OnReadMethodControllerError, because changing the class hierarchy is complicated,
                // and even when changed (removing the method), it is more complex to check then
                OnReadMethodControllerError();
            }
            // The exception message is the default text; device errors are replaced by the
            // reader's formatted text below.
            string errorString = arg.Error.Message;

            var e = arg.Error as DeviceException;
            var info = "INFO";
            if (e != null)
            {
                errorString = mReader.FormatErrorText(e);
                // When the extended info contains "INFO", the formatted text is cut before its
                // first "INFO"; for example, "Lamp error INFO 12" becomes "Lamp error ".
                if (e.ExtInfo.Contains(info))
                {
                    int index = errorString.IndexOf(info, StringComparison.Ordinal);
                    errorString = errorString.Substring(0, index);
                }

                ExceptionLogger.LogException(e);
                // The result is ignored here; the call matters only for what an override does.
                CheckIfInstrumentIsNotConnected(e, false);
            }
            else
            {
                ExceptionLogger.LogException(arg.Error);
            }

            // UnHookEvents waits 1 s and this adds 4 s, so Failed is raised about 5 s after the
            // error event.
            UnHookEvents();
            Thread.Sleep(4000); // NOBJECTS-3569, CODE-DEFECT-1079, give some time for background process to finish handling data.
            OnReadStatusChanged(ReadStatus.Failed, errorString);
        }

        /// <summary>
        /// The action to be executed when a APEX data received event is raised.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void mMethodController_DataReceived(object sender, RunMethodEventArgs args)
        {
            // Only events with non-zero start and end columns carry data to forward. Other events
            // still go through the end-of-read check.
            if (args.StartColumn != 0 && args.EndColumn != 0)
            {
                Trace.WriteLine("Pushing Data to Thunderdome...");
                // A new handler per event captures the current spectral index and temperature at
                // that moment.
                var handler = GetDatahandler(args, mRunPlateInfo);
                handler.Process();
                Trace.WriteLine("Done.");
            }

            // Catch the end of reading event - check the event count to avoid endless loop
            lock (_lockMethodController)
            {
                // An event whose number equals the controller's EventCount is the last one of this
                // method.
                if (mMethodController != null && args.EventNr == mMethodController.EventCount)
                {
                    
                    // If another spectral sample starts, AreWavelengthsDone returns false.
                    // Otherwise completion runs on a new thread, so this handler can return and
                    // release the lock, which the completion's UnHookEvents then takes.
                    if (AreWavelengthsDone())
                    {
                        mReadCompleteHandlerThread = new Thread((d) =>
                        {
                            HandleParadigmReadComplete();
                        }
                        );
                        mReadCompleteHandlerThread.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Completed is raised before OnReadCompleted unhooks and clears the controller.
        /// </summary>
        protected virtual void HandleParadigmReadComplete()
        {
            if (mReader.DiagnosticsModeEnabled)
                SmpLogger.Trace(TraceEventId.DiagnosticsInfo, "DiagnosticsInfo", mMethodController.Data.Notes);

            OnReadStatusChanged(ReadStatus.Completed, null);
            OnReadCompleted();
        }

        protected virtual ParadigmDataHandler GetDatahandler(RunMethodEventArgs args, IPlateInfo plateInfo)
        {
            return new ParadigmDataHandler(args, mSettings, mMethodController, mDataReady, mCurrentWavelength, mTemperature, plateInfo);
        }

        /// <summary>
        /// Called when the read event is done.
        /// </summary>
        public virtual void OnReadCompleted()
        {
            // Clearing the controller here makes a later StopRead take its fallback branch.
            UnHookEvents();
        }

        #endregion

        #region IRead Members

        /// <summary>
        /// Stop a read event.
        /// </summary>
        public virtual void StopRead()
        {
            // The lock serializes concurrent stops. Shaking is stopped first, then a running
            // controller. With neither, the completion thread is aborted and Failed is reported
            // after a 1 s wait.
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
                    CleanUpReadCompleteHandlerThread();
                    Thread.Sleep(1000);
                    OnReadStatusChanged(ReadStatus.Failed, null);
                }
            }
        }

        private void CleanUpReadCompleteHandlerThread()
        {
            // A suspended thread is not aborted, but the reference is cleared either way.
            if (mReadCompleteHandlerThread != null && mReadCompleteHandlerThread.ThreadState != System.Threading.ThreadState.Suspended)
                mReadCompleteHandlerThread.Abort();
            mReadCompleteHandlerThread = null;
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Get's the last wavelength for endpoint reads or for Spectrum read.
        /// For Kinetic, path check is done automatically
        /// </summary>
        /// <returns></returns>
        private bool AreWavelengthsDone()
        {
            // Only CarouselEx reads other than luminescence chain methods; all others count as
            // done. With several samples, no path check and a non-spectrum read, the index jumps
            // to the last sample: 4 samples leaves index 3, 3 < 3 fails, so it returns true.
            if (mSettings.ReadMode == ReadMode.CarouselEx && mSettings.ReadType != ReadType.Luminescence)
            {
                if (mSettings.WavelengthSettings.NumberOfSpectralSamples > 1)
                {
                    if (!mSettings.IsPathCheckUsed && (mSettings.ReadType != ReadType.Spectrum))
                        mCurrentWavelength = mSettings.WavelengthSettings.NumberOfSpectralSamples - 1;
                }

                // Kinetic reads never chain. A spectrum with 4 samples at index 1 moves to index
                // 2, starts a new method and returns false.
                if ((mSettings.ReadType != ReadType.Kinetic) && mCurrentWavelength < mSettings.WavelengthSettings.NumberOfSpectralSamples -1)
                {
                    // The finished controller is detached (and nulled) before its replacement is
                    // built and hooked.
                    UnHookEvents();
                    mCurrentWavelength++;
                    var readMethod = mReader.CreateDetectionMethod(mSettings.SelectedCartridge, mSettings);
                    mSettings.DetectMethod = readMethod;
                    var readMethodLayout = LayoutUtil.CreateLayout(mSettings);                   
                    // Chained methods build labware without a first-well offset, unlike StartRead.
                    var readMethodLabware = LabwareUtil.CreateLabware((ParadigmPlateDescriptorSettings)mSettings.Plate, this, null);
                    SetupProtocol(readMethod, readMethodLabware, readMethodLayout);
                    mReader.SetupAutomix(mSettings.AutomixSettings, readMethod);

                    // As in SetPathCheckParams, path check turns on only for the last sample.
                    if ((mSettings.DetectMethod is IPathCheck) && (mCurrentWavelength > 0))
                    {
                        if (((IPathCheck)readMethod).SupportPathCheck)
                        {
                            if (mSettings.IsPathCheckUsed && (mCurrentWavelength == mSettings.WavelengthSettings.NumberOfSpectralSamples - 1))
                                ((IPathCheck)readMethod).PathCheck.Value = true;
                        }                        
                    }
                    // A start failure reports Failed, and false is still returned, so no Completed
                    // follows.
                    try
                    {
                        mMethodController = readMethod.GetController(mReader.GetInstrument(), readMethodLayout);
                        HookEvents();
                        mMethodController.Start(readMethodLabware, true);

                    }
                    catch (Exception exception)
                    {
                     
                        OnReadStatusChanged(ReadStatus.Failed, exception.Message );
                        ExceptionLogger.LogException(exception);

                    }                  
                    return false;
                }
            }
            return true;            
        }
        #endregion
        
        #region IParadigmRead members

        /// <summary>
        /// The count is the controller's EventCount minus one, so 10 events give 9. Without a
        /// controller the answer is 1.
        /// </summary>
        public virtual int GetNumberOfExpectedEvents()
        {
            lock (_lockMethodController)
            {
                if (mMethodController == null) return 1;
                return mMethodController.EventCount - 1;
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Returns null here, so labware is built without a first-well offset unless a subclass
        /// supplies one.
        /// </summary>
        protected virtual Tuple<double, double> GetCenterOfFirstWellXYOffsetUM()
        {
            return null;
        }
        #endregion

        #region IDisposable Members
        bool disposed = false;
        /// <summary>
        /// Runs DisposeMembers once; later calls find disposed set and do nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    DisposeMembers();
                }
                
            }
            disposed = true;
        }

        /// <summary>
        /// Hook for subclasses to release their own resources; empty here.
        /// </summary>
        protected virtual void DisposeMembers()
        {
             
        }

        #endregion
    }
}

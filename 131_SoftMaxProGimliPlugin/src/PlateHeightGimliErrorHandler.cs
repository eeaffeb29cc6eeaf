/*
 * Prepares a Gimli reader for a read by settling the injector and plate carrier, checking for a
 * plate, and deciding which plate height the read uses. It overrides read-preparation steps of its
 * base class and works through inherited state: mReader, mSettings, mInteractionService and
 * mOverrideReadWithoutPlate. Carrier, plate-presence and height steps reach the transport
 * controller through an IAdvancedFeaturesModel cast and skip or degrade when it is absent. For the
 * height, some reads keep the defined value, cuvettes need user confirmation, and others use the
 * camera measurement with a settings fallback and a 25 cap.
 */
using System;
using System.Globalization;
using System.Linq;
using Nordanix.Utilities;
using Apex.Device;
using Apex.Device.Methods;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.ReaderInterface;
using Apex.Remoting;
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.LMBPlugIn.Converter;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using SoftMaxPro.Logger;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.GimliPlugin
{
    internal class PlateHeightGimliErrorHandler : I3XReadPreparation
    {
        internal PlateHeightGimliErrorHandler(IParadigmReader paradigmReader, ILMBSettings lmbSettings) : base(paradigmReader, lmbSettings)
        {
        }

        public override bool EnsureMeasurementSystemInValidState(EventHandler<ReaderMessageEventArgs> confirmMessageHandler)
        {
            if (!mReader.IsConnected())
            {
                // A disconnected reader is treated as already valid; neither the injector nor the
                // carrier is touched.
                return true;
            }

            EnsureInjectorInValidState(mReader.IsAutomated);

            // The connection is tested again after the injector step, and the carrier is only
            // closed if the reader is still connected.
            if (mReader.IsConnected())
            {
                ClosePlateCarrier();
            }

            return true;
        }

        public override bool EnsurePlateCarrierInValidState(ILabware readLabware, bool isLidded, EventHandler<ReaderMessageEventArgs> confirmMessageHandler)
        {
            if (mOverrideReadWithoutPlate)
            {
                // When reading without a plate is overridden, the base carrier check is skipped
                // entirely.
                return true;
            }

            return base.EnsurePlateCarrierInValidState(readLabware, isLidded, confirmMessageHandler);
        }

        public override string GetInjectorAccessorsRuntimeData()
        {
            try
            {
                // Every failure is logged and swallowed, so callers get an empty string instead of
                // an exception.
                return base.GetInjectorAccessorsRuntimeData();
            }        
            catch (DeviceException e)
            {
                SmpLogger.Error($"GetInjectorAccessorsRuntimeData exception on SeEjectPosition: {e.Message}");

                // Only a DeviceException whose extended info says the reader is not connected, or
                // whose message says the instrument is busy, triggers a silent disconnect. Other
                // device errors are just logged.
                if (e?.ExtInfo.Contains("- Reader not connected") == true ||
                    e.Message.Contains("Instrument is busy"))
                {
                    mReader?.SilentDisconnect();
                }

            }
            catch (Exception e)
            {
                SmpLogger.Error($"GetInjectorAccessorsRuntimeData exception on SeEjectPosition: {e.Message}");
            }

            return string.Empty;
        }

        protected override void ClosePlateCarrier()
        {
            // Don't check if plate is there with plate insert check, there is a possibility nothing is loaded.
            var gimli = mReader.GetInstrument() as IAdvancedFeaturesModel;
            // Without a transport controller there is nothing to close and the step returns
            // quietly.
            if (gimli?.GeTransportController() == null)
            {
                return;
            }

            if (gimli.GeTransportController().IsPlateDrawerOpen)
            {
                // The drawer is loaded only when it is reported open, so a closed drawer is left
                // alone.
                gimli.GeTransportController()?.LoadPlate(true);
            }
        }

        /// <summary>
        /// Intentionally empty: this reader has no cartridge drawer step to perform.
        /// </summary>
        protected override void EnsureCartridgeDrawerIsClosed()
        {
        }

        protected override double GetPlateHeight(double definedHeight)
        {
            // Automated runs, fluorescence and absorbance reads, and bottom reads all use the
            // defined height unchanged. The camera is consulted only for the remaining top reads.
            if (mReader.IsAutomated)
            {
                return definedHeight;
            }

            var readMode = mSettings.ReadMode;
            if (readMode == ReadMode.Fluorescence || readMode == ReadMode.Absorbance)
            {
                return definedHeight;
            }

            if (mSettings.IsReadFromBottom())
            {
                return definedHeight;
            }

            // The name match is case-insensitive, so any microplate whose name contains "cuvette"
            // goes to a yes/no prompt. "No" throws with code 10; "yes" logs the override and keeps
            // the defined height.
            if (mSettings.Plate.Microplate.MicroplateName.ToUpper().Contains("CUVETTE"))
            {
                var errorMessage = GetErrorMessageOnDeativatedPlateHeight(definedHeight);
                if (!mInteractionService.NotifyUserAndGetAcknowledgeYesNo(
                    errorMessage, ParadigmPlugIn.Properties.Resources.Error, false))
                {
                    throw new DeviceException(ParadigmPlugIn.Properties.Resources.DeviceFluoroNGError14,
                        string.Format(CultureInfo.CurrentCulture, "Defined: {0}, Measured: {1}", definedHeight,
                            definedHeight), "10", 0); // 10 = User cancelled
                }

                LoggerFactory.Logger.Info(ParadigmPlugIn.Properties.Resources.DeviceFluoroNGError14 + string.Format(
                                                      CultureInfo.CurrentCulture,
                                                      " Override Defined: {0}, Measured: {1}", definedHeight,
                                                      definedHeight));
                return definedHeight;
            }

            var gimli = mReader.GetInstrument() as IAdvancedFeaturesModel;

            if (gimli?.GeTransportController() == null)
            {
                // Without a transport controller the height is reported as 0 rather than the
                // defined value.
                return 0;
            }

            var cameraMeasuredHeight = gimli.GeTransportController().CameraFunctions.CanReadPlateHeight
                ? gimli.GeTransportController().CameraFunctions.PlateHeight() : -1;

            if (cameraMeasuredHeight < 0)
            {
                // Only a negative camera value reaches the settings fallback, which can swap it
                // for the defined height.
                cameraMeasuredHeight = GetPlateHeightIfCheckIsEnabledInSmp(cameraMeasuredHeight, definedHeight);
            }

            if (cameraMeasuredHeight > 25)
            {
                // Heights are capped at 25: a camera value of 30 is returned as 25, while 12.3
                // passes through.
                return 25;
            }

            return cameraMeasuredHeight;
        }

        private double GetPlateHeightIfCheckIsEnabledInSmp(double height, double definedHeight)
        {
            try
            {
                // The setting defaults to "False" and both sides are upper-cased, so "true" and
                // "TRUE" both mean the warning is disabled. In that case the defined height
                // replaces the unreadable one.
                var blockPlateHeightInUi = SettingsUtility.GetAppSetting(StringConstants.Const_AppSettingsDisablePlateHeightWarning, false.ToString(CultureInfo.InvariantCulture)).ToUpperInvariant();
                if (string.Equals(bool.TrueString.ToUpperInvariant(), blockPlateHeightInUi))
                {
                    return definedHeight;
                }
            }
            catch
            {
                // Do nothing. Ok to proceed
            }

            // Any other setting value, or any exception while reading it, returns the height as
            // given, so -1 survives to the caller.
            return height;
        }

        protected override bool IsPlateInserted(ILabware readLabware)
        {
            var gimli = mReader.GetInstrument() as IAdvancedFeaturesModel;
            var transport = gimli?.GeTransportController();
            if (mSettings.Fluidics != null && mSettings.Fluidics.IsUsed && transport != null)
            {
                // The first-well check replaces the base plate check only when fluidics are in use
                // and a transport controller exists.
                return gimli.GeTransportController().CheckIfFirstWellExists();
            }
            return base.IsPlateInserted(readLabware);
        }

        internal override string GetErrorMessageIfReadHeightIsNotOk(double definedHeight, double measuredHeight)
        {
            // Heights above -0.5 count as real measurements and produce the height warning with
            // both values. The -1 sentinel for an unreadable camera falls through to the
            // deactivated-height message.
            if (measuredHeight > -0.50)
            {
                return string.Format(CultureInfo.CurrentCulture, LMBPlugIn.Properties.Resources.PlateHeightWarningOnLmbX,
                                     definedHeight, measuredHeight);
            }

            return GetErrorMessageOnDeativatedPlateHeight(definedHeight);
        }

        private string GetErrorMessageOnDeativatedPlateHeight(double definedHeight)
        {
            // last used microplate height for subsequent measurements
            var key = string.Format(CultureInfo.InvariantCulture, "LastUsedMicroplateHeight{0}",
                                    mSettings.ReadMode);
            // The key includes the read mode, so each mode keeps its own last height. A missing or
            // unparsable stored value is shown as 0.0.
            if (!double.TryParse(AppSetting.All.Instrument[key, 0].ToString(),
                                 out var lastUsedMicroplateHeight))
            {
                lastUsedMicroplateHeight = 0.0;
            }

            // The warning receives a line break, the last used height and the defined height (each
            // to one decimal), and the read mode.
            return string.Format(CultureInfo.CurrentCulture,
                                 ParadigmPlugIn.Properties.Resources.MicroplateHeightWarningTextFirstUse,
                                 Environment.NewLine, lastUsedMicroplateHeight.ToString("0.0", CultureInfo.CurrentCulture),
                                 definedHeight.ToString("0.0", CultureInfo.CurrentCulture), mSettings.ReadMode);
        }
    }
}

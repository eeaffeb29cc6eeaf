/*
 * Prepares a reader with a plate drawer, cartridge drawer and injectors for a read, asking the
 * user through an interaction service and throwing DeviceException when the user refuses.
 * EnsurePlateCarrierInValidState either sets the labware's override flags from an app setting for
 * automated readers, or closes the carrier, checks that a plate is inserted and compares the
 * measured with the defined plate height. The override decisions are passed back on ILabware as
 * OverrideReadWithoutPlate and OverrideLabwareHeightError. EnsureMeasurementSystemInValidState
 * checks injector wash mode, the cartridge drawer and injector error and warning states in that
 * order. Disconnected readers skip every check, and virtual members let subclasses replace the
 * hardware queries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Nordanix.Controls;
using System.Globalization;
using Nordanix.Controls.IInteractionServices;
using Apex.Device;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.ParadigmPlugIn.Fluidics;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ParadigmPlugIn;
using System.Diagnostics;
using System.Linq;
using SoftMaxPro.Utilities;
using Nordanix.Controls.InteractionServices;

namespace SoftMaxPro.LMBPlugIn
{
    internal class I3XReadPreparation : IReadPreparation
    {
        protected readonly IInteractionService mInteractionService;
        protected readonly ILMBSettings mSettings;
        protected readonly IParadigmReader mReader;
        /// <summary>
        /// Static, so it is shared by every instance; set once the user accepts reading without a
        /// plate.
        /// </summary>
        protected static bool mOverrideReadWithoutPlate = false;
        private readonly WarningAndErrorCheckerForInjectors mNestedHelper;
        /// <summary>
        /// Holds the handler from the most recent EnsurePlateCarrierInValidState call on a
        /// connected reader.
        /// </summary>
        protected EventHandler<ReaderMessageEventArgs> mConfirmMessageHandler;

        internal I3XReadPreparation(IParadigmReader paradigmReader, ILMBSettings lmbSettings)
        {
            mReader = paradigmReader;
            mSettings = lmbSettings;
            //to ensure the other dependendies so we can use the services from managec amx dll 
            DependencyManager.SetDependency<IInteractionService>(InteractionService.Generate());
            // A newly generated service is registered first, so this lookup returns a usable
            // service.
            mInteractionService = DependencyManager.GetDependency<IInteractionService>();
            
            // Automated readers get no interaction service, so injector errors throw without a
            // dialog and any injector warning would throw instead of asking.
            mNestedHelper = new WarningAndErrorCheckerForInjectors(mSettings.Fluidics, mReader.IsAutomated ? null : mInteractionService);
        }

        protected virtual void ClosePlateCarrier()
        {
            // The drawer is closed only when the carrier is away from home position.
            if (!mReader.IsPlateCarrierInHomePosition())
            {
                mReader.CloseDrawer();
            }
        }

        public virtual bool EnsurePlateCarrierInValidState(ILabware readLabware, bool isLidded, EventHandler<ReaderMessageEventArgs> confirmMessageHandler)
        {
            // With no connection there is nothing to check, so the read is allowed.
            if (!mReader.IsConnected())
            {
                return true;
            }

            mConfirmMessageHandler = confirmMessageHandler;
            if (mReader.IsAutomated)
            {
                // The automated path only sets override flags; it measures nothing and never asks
                // the user.
                return EnsureAutomatedSystemInValidState(readLabware);
            }

            ClosePlateCarrier();
            // A refusal by the user surfaces as a DeviceException thrown inside this call.
            if (!PlateIsInsertedOrUserAcceptsNoPlate(readLabware))
            {
                return true;
            }

            // GetStandardOverrideValue turns the flag on when the height is not relevant for this
            // read mode and fluidics setup; otherwise it keeps the current value, for example true
            // after the user accepted reading without a plate.
            readLabware.OverrideLabwareHeightError = GetStandardOverrideValue(readLabware.OverrideLabwareHeightError);
            // A set override skips measuring. Otherwise the result is false when the user accepted
            // a height mismatch and true when the height is within range.
            return readLabware.OverrideLabwareHeightError || ReadHeightIsOk(readLabware, isLidded);
        }

        public virtual string GetInjectorAccessorsRuntimeData()
        {
            if (!mReader.IsConnected())
            {
                return string.Empty;
            }

            // Any missing link in the chain (not a FluoroLmb, config without injector support, no
            // maintenance object) yields an empty string.
            var lmb = mReader.GetInstrument() as FluoroLmb;
            var injectorConfigtrue = lmb?.Config as IInjectorSupport;
            var miA = injectorConfigtrue?.GetInjectorMaintenance();

            if (miA == null)
            {
                return string.Empty;
            }

            // Builds pipe-prefixed key:value pairs such as
            // "|TubingVolumeCounter1:<value>|TubingVolumeCounter2:<value>|..." and also writes
            // them to the trace output.
            string accessors = string.Empty;
            accessors = accessors + "|TubingVolumeCounter1:" + miA.GetTubingVolumeCounter(1);
            accessors = accessors + "|TubingVolumeCounter2:" + miA.GetTubingVolumeCounter(2);
            accessors = accessors + "|InjectorVolumeAdjusted1:" + miA.GetTubingVolumeCounter(1);
            accessors = accessors + "|InjectorVolumeAdjusted2:" + miA.GetTubingVolumeCounter(2);
            Trace.WriteLine("Accessors: " + accessors);
            return accessors;
        }

        public virtual bool EnsureMeasurementSystemInValidState(EventHandler<ReaderMessageEventArgs> confirmMessageHandler)
        {
            if (!mReader.IsConnected())
            {
                return true;
            }

            // The order matters: wash mode aborts first, then the cartridge drawer is closed, the
            // reader is refreshed and only then are injector states read. Automated readers check
            // injector errors only, never warnings.
            EnsureInjectorIsReady();
            EnsureCartridgeDrawerIsClosed();
            mReader.Refresh();
            EnsureInjectorInValidState(mReader.IsAutomated);

            return true;
        }

        protected virtual void EnsureCartridgeDrawerIsClosed()
        {
            // A closed drawer needs nothing further.
            if (mReader.Maintenance.IsCartridgeDrawerClosed())
            {
                return;
            }

            // An automated reader cannot ask, so an open drawer throws at once; on a manual
            // reader, answering No throws as well.
            if (mReader.IsAutomated || !mInteractionService.NotifyUserAndGetAcknowledgeYesNo(Resources.CartridgeDrawerOpenWarning, ParadigmPlugIn.Properties.Resources.MessageBoxWarning, false))
            {
                throw new DeviceException(Resources.CartridgeDrawerOpenError, "", "", 0);
            }

            LoggerFactory.Logger.Info("Cartridge drawer is open. User accepted the automatic closing");

            try
            {
                mReader.Maintenance.CloseCartridgeDrawer();
            }
            catch (DeviceException ex)
            {
                // The formatted device error is shown before rethrowing, so the user sees why the
                // read stops.
                mInteractionService.NotifyUser(mReader.FormatErrorText(ex), ParadigmPlugIn.Properties.Resources.Error);
                throw;
            }
        }

        private bool EnsureAutomatedSystemInValidState(ILabware readLabware)
        {
            // The setting is lower-cased and parsed as a bool; only a value reading "true" turns
            // both overrides on, while a missing or unparsable value takes the else branch.
            if (bool.TryParse(SettingsUtility.GetAppSetting("OverrideMicroplateWarnings", false.ToString()).ToLower(CultureInfo.CurrentCulture), out var overrideWarnings) && overrideWarnings)
            {
                readLabware.OverrideReadWithoutPlate = true;
                readLabware.OverrideLabwareHeightError = true;
            }
            else
            {
                readLabware.OverrideReadWithoutPlate = false;
                // With no plate override, the height override depends only on read mode and
                // fluidics, starting from false.
                readLabware.OverrideLabwareHeightError = GetStandardOverrideValue(false);
            }

            return true;
        }

        private IInjectorOperations GetInjectorOperations()
        {
            // Returns null when fluidics settings are absent or unused, so injector error and
            // warning checks are skipped entirely.
            if (mSettings.Fluidics == null || !mSettings.Fluidics.IsUsed)
            {
                return null;
            }

            return mReader.Maintenance.GetInjectorOperations();
        }

        private void EnsureInjectorIsReady()
        {
            // Unlike GetInjectorOperations this ignores the fluidics settings, so wash mode blocks
            // the read whenever the maintenance object reports injector operations.
            var injectorOp = mReader.Maintenance.GetInjectorOperations();
            if (injectorOp == null) return;

            if (injectorOp.InjectorWashModeActive)
            {
                mInteractionService.NotifyUser(Resources.InjectorInWashModeError, ParadigmPlugIn.Properties.Resources.Error);
                throw new DeviceException(Resources.InjectorInWashModeError, "", "", 0);
            }
        }

        protected void EnsureInjectorInValidState(bool considerErrorsOnly)
        {
            var injectorOp = GetInjectorOperations();
            if (injectorOp == null)
            {
                return;
            }

            // Errors are checked first and throw; warnings are only reached when no error aborted.
            mNestedHelper.CheckInjectorErrors(injectorOp);

            if (considerErrorsOnly)
            {
                return;
            }

            mNestedHelper.CheckInjectorWarnings(injectorOp);
        }

        private bool GetStandardOverrideValue(bool defaultValue)
        {
            // Returns true (override the height check) only when fluidics is unused and the
            // measuring system is not considered or the read is from the bottom. For example,
            // luminescence without fluidics gives true; fluorescence with fluidics on a top read
            // returns defaultValue; any other mode on a top read returns defaultValue.
            bool considerMeasuringSystem = true;
            switch (mSettings.ReadMode)
            {
                case ReadMode.Fluorescence:
                    considerMeasuringSystem = mSettings.Fluidics.IsUsed; // the actual value if the measuring system shall be considered
                    break;

                case ReadMode.Luminescence:
                    considerMeasuringSystem = false; // do not consider the actual value if the measuring system shall be considered for luminisence
                    break;
            }

            if (!considerMeasuringSystem || mSettings.IsReadFromBottom())
            {
                if (!mSettings.Fluidics.IsUsed)
                {
                    return true;
                }
            }

            return defaultValue;
        }

        protected virtual double GetPlateHeight(double definedHeight)
        {
            // The base version ignores the defined height and asks the reader for the measured
            // one; subclasses may use the argument.
            return mReader.Maintenance.GetMeasuredPlateHeight();
        }

        internal virtual string GetErrorMessageIfReadHeightIsNotOk(double definedHeight, double measuredHeight)
        {
            return string.Format(CultureInfo.CurrentCulture, Resources.PlateHeightWarningOnLmbX, definedHeight, measuredHeight);
        }

        internal bool ReadHeightIsOk(ILabware readLabware, bool isLidded)
        {
            // The lid height is used when the plate is lidded; both are scaled by ten to compare
            // with the measured value.
            var definedHeight = isLidded ? readLabware.PlateHeightWithLid_Z * 10.0
                                         : readLabware.PlateHeight_Z * 10.0;
            var measuredHeight = GetPlateHeight(definedHeight);
            // The measured height may exceed the defined one by at most 0.5 and fall short by at
            // most 2.0. With defined 14.4, measured 14.8 passes, 15.0 fails (15.0 - 0.5 > 14.4)
            // and 12.3 fails (12.3 + 2.0 < 14.4).
            if (measuredHeight - 0.5 > definedHeight || measuredHeight + 2.0 < definedHeight)
            {
                string msg = GetErrorMessageIfReadHeightIsNotOk(definedHeight, measuredHeight);
                if (!mInteractionService.NotifyUserAndGetAcknowledgeYesNo(msg, ParadigmPlugIn.Properties.Resources.Error, false))
                {
                    // Answering No aborts the read with error code "10" and both heights in the
                    // details.
                    throw new DeviceException(ParadigmPlugIn.Properties.Resources.DeviceFluoroNGError14, $"Defined: {definedHeight}, Measured: {measuredHeight}", "10", 0);
                }

                LoggerFactory.Logger.Info(ParadigmPlugIn.Properties.Resources.DeviceFluoroNGError14 + $" Override Defined: {definedHeight}, Measured: {measuredHeight}");
                // user said override so set it to true
                readLabware.OverrideLabwareHeightError = true;
                // The user accepted the mismatch, so the override is set while false is returned
                // to the caller.
                return false;
            }

            // A height within range clears any earlier override.
            readLabware.OverrideLabwareHeightError = false;
            return true;
        }

        protected virtual bool IsPlateInserted(ILabware readLabware)
        {
            // Subclasses may override this to detect the plate another way; the labware argument
            // is unused here.
            return mReader.Maintenance.IsPlateInserted();
        }

        internal bool PlateIsInsertedOrUserAcceptsNoPlate(ILabware readLabware)
        {
            // Returns true or throws: a missing plate either throws after the user answers No, or
            // sets both overrides after Yes, which makes the later height check be skipped.
            if (!IsPlateInserted(readLabware))
            {
                if (!mInteractionService.NotifyUserAndGetAcknowledgeYesNo(ParadigmPlugIn.Properties.Resources.DeviceFluoroError10Question, ParadigmPlugIn.Properties.Resources.Error, false))
                {
                    throw new DeviceException(ParadigmPlugIn.Properties.Resources.DeviceFluoroError10, "", "10", 0);
                }

                LoggerFactory.Logger.Info(ParadigmPlugIn.Properties.Resources.DeviceFluoroError10 + " Override");
                readLabware.OverrideReadWithoutPlate = true;
                readLabware.OverrideLabwareHeightError = true;
                mOverrideReadWithoutPlate = true;// save override No plate so we don't check again in PrepareForReading
                return true;
            }

            readLabware.OverrideReadWithoutPlate = false;
            return true;
        }

        /// <summary>
        /// Turns the reader's lists of tubing and injectors in error or warning state into
        /// messages, keeping only injector numbers that the fluidics settings mark as used. An
        /// empty filtered list means nothing is shown or thrown.
        /// </summary>
        private class WarningAndErrorCheckerForInjectors
        {
            private readonly IFluidicsSettings mFluidics;
            private readonly IInteractionService mInteractionServices;

            internal WarningAndErrorCheckerForInjectors(IFluidicsSettings fluidics, IInteractionService interactionServices)
            {
                mFluidics = fluidics;
                mInteractionServices = interactionServices;
            }

            /// <summary>
            /// Check error state of tubing and injetcors and throw error if needed
            /// </summary>
            /// <param name="injectorOp">injector operations</param>
            internal void CheckInjectorErrors(IInjectorOperations injectorOp)
            {
                // Tubing is checked before injectors, and the first non-empty used set throws, so
                // at most one error is reported per call.
                if (injectorOp.TubingInErrorState.Any())
                {
                    ShowErrorAndThrowException(injectorOp.TubingInErrorState, Resources.TubingReplacementErrorMessage);
                }

                if (injectorOp.InjectorsInErrorState.Any())
                {
                    ShowErrorAndThrowException(injectorOp.InjectorsInErrorState, Resources.InjectorDirtyErrorMessage);
                }
            }

            /// <summary>
            /// Check warning state of tubing and injetcors and throw error if needed
            /// </summary>
            /// <param name="injectorOp">injector operations</param>
            internal void CheckInjectorWarnings(IInjectorOperations injectorOp)
            {
                if (injectorOp.TubingInWarningState.Any())
                {
                    ShowWarningAndGetAcknowledgeFromUser(injectorOp.TubingInWarningState, Resources.TubingReplacementWarningMessage);
                }

                if (injectorOp.InjectorsInWarningState.Any())
                {
                    ShowWarningAndGetAcknowledgeFromUser(injectorOp.InjectorsInWarningState, Resources.InjectorDirtyWarningMessage);
                }
            }

            private void ShowErrorAndThrowException(IEnumerable<int> injectorsNok, string formatMessage)
            {
                string injectorsThatShouldBeUsedButNok = GetInjectorsThatShouldBeUsedButNok(injectorsNok, mFluidics);

                if (string.IsNullOrEmpty(injectorsThatShouldBeUsedButNok))
                {
                    return;
                }

                // Format argument {0} receives the comma-separated injector numbers.
                string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, formatMessage, injectorsThatShouldBeUsedButNok);

                if (mInteractionServices != null)
                {
                    mInteractionServices.NotifyUser(message, ParadigmPlugIn.Properties.Resources.Error);
                }

                throw new DeviceException(message, "", "", 0);
            }

            private bool ShowWarningAndGetAcknowledgeFromUser(IEnumerable<int> injectorsNok, string formatMessage)
            {
                string injectorsThatShouldBeUsedButNok = GetInjectorsThatShouldBeUsedButNok(injectorsNok, mFluidics);

                if (string.IsNullOrEmpty(injectorsThatShouldBeUsedButNok))
                {
                    return true;
                }

                string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, formatMessage, injectorsThatShouldBeUsedButNok);
                // Without an interaction service no one can accept the warning, so it throws just
                // like a No answer.
                if ((mInteractionServices == null) ||
                    (!mInteractionServices.NotifyUserAndGetAcknowledgeYesNo(message, ParadigmPlugIn.Properties.Resources.MessageBoxWarning, false)))
                {
                    throw new DeviceException(message, "", "", 0);
                }

                // Reaching this point means the user accepted the warning; it is logged as an
                // override.
                LoggerFactory.Logger.Info(message + " Override");
                return false;
            }

            private static string GetInjectorsThatShouldBeUsedButNok(IEnumerable<int> injectorsNok, IFluidicsSettings fluidics)
            {
                StringBuilder result = new StringBuilder();
                // Keeps the reported order and only used injectors: reported {1, 2} with only
                // injector 2 used gives "2"; with both used gives "1, 2". A number reported twice
                // appears twice.
                foreach (int injNok in injectorsNok)
                {
                    if (fluidics.Settings.Any(fld => fld.IsUsed && fld.InjectorNumber == injNok))
                    {
                        if (result.Length > 0)
                        {
                            result.AppendFormat(CultureInfo.InvariantCulture, ", {0}", injNok);
                        }
                        else
                        {
                            result.Append(injNok);
                        }
                    }
                }

                return result.ToString();
            }
        }
    }
}

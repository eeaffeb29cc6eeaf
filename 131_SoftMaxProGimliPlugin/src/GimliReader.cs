/*
 * Adapts the LMB reader to this instrument. It sends raw commands through DirectAccess, creates
 * reads through ReadFactory, and maps cartridge names and positions. Failed commands are logged
 * rather than rethrown, and certain device exceptions lead to a silent disconnect plus an offline
 * event through CheckIfInstrumentIsNotConnected. The finalizer stops the camera on the transport
 * controller of a FluoroGimli reader.
 */
using SoftMaxPro.Logger;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.DeviceDetection;
using System.Globalization;
using System;
using Apex.Extensibility.Device;
using SoftMaxPro.ReadersCommon;
using Apex.Extensibility.Interfaces;
using Apex.Device;
using SoftMaxPro.PlateLibrary;
using SoftMaxPro.ParadigmPlugIn.Settings;
using Apex.Device.Cartridges;
using GALRARIX.ExceptionLogging;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.LMBPlugIn.Properties;

namespace SoftMaxPro.GimliPlugin
{
    public class GimliReader : LmbReader, IShakeExtension
    {
        public GimliReader(bool automated,IInstrumentDetector detector ) : base(automated, detector)
        {
        }

        /// <summary>
        /// Runs during garbage collection. Every exception is caught and logged, because an
        /// exception escaping a finalizer ends the .NET process.
        /// </summary>
        ~GimliReader()
        {
            var fluoroGimli = Reader as FluoroGimli;
            if (fluoroGimli == null)
            {
                return;
            }

            try
            {
                var transportController = fluoroGimli.GeTransportController();
                transportController?.CameraFunctions.StopCamera();
            }
            catch (Exception e)
            {
                SmpLogger.Error("GimliReader exception on stopping the camera during reader cleanup: " + e.Message);
            }
        }
        public override ReaderStatus Initialize(string communicationName, int version)
        {
            return base.Initialize(communicationName,  version);
        }
        /// <summary>
        /// The busy test here checks the message of any exception, not only a DeviceException, and
        /// a match also raises the offline event. Nothing is returned, so callers cannot tell
        /// whether a disconnect happened.
        /// </summary>
        protected void CheckIfInstrumentIsNotConnected(Exception exc, bool handleOnBusy)
        {
            if ((exc is Apex.Extensibility.Device.DeviceException devExc && (devExc.ExtInfo.Contains("- Reader not connected") || devExc.Message.Contains("Device is not controlled"))) || (exc.Message.Contains("Instrument is busy") && handleOnBusy))
            {
                SilentDisconnect();
                OnReaderWentOffline();
                SmpLogger.Error("GimliReader exception on SetEjectionPosition: ReaderWentOffline and Disconnect");
            }
        }

        public override void SetEjectionPosition(bool manualFeed)
        {
            try
            {
                if (IsConnected())
                {
                    // Sends "SETEJ 0" for manual feed and "SETEJ 1" otherwise. Nothing is sent
                    // while the reader is disconnected.
                    DirectAccess.SendSimpleCmd(string.Format("SETEJ {0}", (manualFeed) ? 0 : 1), 5, 10);
                }
            }
            catch (DeviceException e)
            {
                SmpLogger.Error("GimliReader exception on SeEjectPosition: " + e.Message);
                // handleOnBusy is false, so a busy reply here is only logged and does not
                // disconnect.
                CheckIfInstrumentIsNotConnected(e, false);
            }
            catch (Exception e)
            {
                SmpLogger.Error("GimliReader exception on SeEjectPosition: " + e.Message);
            }
        }

        /// <summary>
        /// Returns null, creating no read, when IsInInjectmode reports inject mode. Settings that
        /// are not ILMBSettings fall back to the base read, and LMB settings get a GimliRead with
        /// its plate-height handler.
        /// </summary>
        public override IParadigmRead SetupNewRead(IParadigmSettings paradigmSettings, IDataReady dataReady)
        {
            if (IsInInjectmode(true, IsAutomated))
            {
                return null;
            }

            if (!(paradigmSettings is ILMBSettings lmbSettings))
            {
                return base.SetupNewRead(paradigmSettings, dataReady);
            }

            return ReadFactory.GetGimliRead(this, lmbSettings, dataReady);
        }

        /// <summary>
        /// A hard cast: it throws InvalidCastException if Reader is not a FluoroGimli, and both
        /// cartridge checks below use it.
        /// </summary>
        protected FluoroGimli Gimli => (FluoroGimli)Reader;

        public void SendCommandToInstrument(string command)
        {
            // Skips the command when DirectAccess or its comm device is missing, or when the port
            // name contains "usb" in any letter case; for example, a port named "USB1" is skipped.
            if (DirectAccess == null || DirectAccess.CommDevice == null || DirectAccess.CommDevice.Port.ToLowerInvariant().Contains("usb"))
            {
                return;
            }
            try
            {
                DirectAccess?.SendSimpleCmd(command, 5, 10);
            }
            catch (DeviceException e)
            {
                SmpLogger.Error("GimliReader exception on SendCommandToInstrument: " + e.Message);
                // handleOnBusy is true, so a busy reply is treated as a lost connection.
                CheckIfInstrumentIsNotConnected(e, true);
            }
            catch (Exception e)
            {
                SmpLogger.Error("GimliReader exception on SendCommandToInstrument: " + e.Message);
                // An exception that is not a DeviceException can only match the busy-message test.
                CheckIfInstrumentIsNotConnected(e, true);
            }
        }

        public void ToggleOpenLoadDrawer()
        {
            try
            {
                // Does nothing unless Reader is a connected FluoroGimli. Any failure is logged,
                // not thrown.
                if (!(Reader is FluoroGimli fluoro) || !fluoro.Connected)
                {
                    return;
                }

                fluoro.GeTransportController().TogglePlateDrawer(false);
            }
            catch (Exception ex)
            {
                ExceptionLogger.LogException(ex);
            }
        }

        public void ShakeWithGUI(ILabware labware)
        {
            // Hands the labware to the shaker before running the parameterless ShakeWithGUI.
            DirectAccess.Shaker.OnLabwareChanged(labware);
            ShakeWithGUI();
        }

        public override bool IsSelectedCartridgeInCorrectPosition(IMultimodeSettings paradigmSettings, out string message)
        {
            // The missing-cartridge message is filled in first and cleared only on success, so the
            // false result carries it.
            message = string.Format(CultureInfo.InvariantCulture, Resources.CartridgeMissing, paradigmSettings.SelectedCartridge);
            Cartridge[] cartesianPool = GetVisibleCartridgePool();
            if (cartesianPool == null)
            {
                return false;
            }

            // Positions the first visible cartridge at BottomMono.Slot + 6 for bottom reads and at
            // 1 otherwise; for example, slot 2 gives position 8.
            cartesianPool[0].SetPosition(paradigmSettings.IsReadFromBottom() ? this.Gimli.LmbConfig.BottomMono.Slot + 6 : 1);
            message = null;
            return true;
        }

        public override bool IsSelectedCartridgeInInstrument(IMultimodeSettings paradigmSettings, out string missingCartridge)
        {
            // missingCartridge is always "INJECTOR", whatever the result. Settings that are not
            // IParadigmSettings pass the check.
            missingCartridge = "INJECTOR";
            if (!(paradigmSettings is IParadigmSettings settings))
            {
                return true;
            }

            // Writes the instrument's injector support into the settings as a side effect. The
            // check passes when fluidics are unused, when the reader is disconnected, or when
            // injectors are supported.
            settings.Fluidics.IsSupported = this.Gimli.LmbConfig.InjectorsSupported;
            return !settings.Fluidics.IsUsed || !IsConnected() || settings.Fluidics.IsSupported;
        }

        protected override Cartridge FindCartrige(string cartridge)
        {
            // The comparison is case-sensitive, and an "INJECTOR" request is looked up as the
            // "MONO" cartridge.
            if (cartridge.Equals("INJECTOR"))
            {
                cartridge = "MONO";
            }
            return base.FindCartrige(cartridge);
        }

        protected override IDetectMethod SetPmtAndOtherSettings(IDetectMethod source, IDetectMethod destination)
        {
            return base.SetPmtAndOtherSettings(source, destination);
        }

        /// <summary>
        /// Takes the base optimization method, then copies PMT and other settings from the input
        /// method onto it. SetPmtAndOtherSettings here only delegates to the base.
        /// </summary>
        public override IDetectMethod GetMethodForOptimization(IDetectMethod method, string cartridge)
        {
            var result = base.GetMethodForOptimization(method, cartridge);
            return SetPmtAndOtherSettings(method, result);
        }
    }
}

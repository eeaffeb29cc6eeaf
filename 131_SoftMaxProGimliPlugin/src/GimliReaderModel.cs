/*
 * Adapts a Gimli-family plate reader to the host's LMB reader model. It converts stored read
 * settings into GimliSettings, reports connected devices and status icons, and forwards GxP lock,
 * login and measurement updates to the instrument. Most instrument traffic starts as a string list
 * whose first element is one of the tag constants below. ExecuteCommand with UpdateSettings hands
 * that list to GetObject, which turns it into a message object. SendCommandToInstrument then
 * serializes the object to camel-case JSON and sends it through the GimliReader. Status and
 * mInstrumentIsLocked are shared between the status handler, the command path and the GxP lock
 * property.
 */
namespace SoftMaxPro.GimliPlugin {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.Versioning;
    using Apex.Device;
    using Gimli.JsonObjects;
    using Gimli.JsonObjects.Outbound;
    using GALRARIX.DeviceInterface;
    using SoftMaxPro;
    using SoftMaxPro.GimliPlugIn;
    using SoftMaxPro.GimliPlugin.Settings;
    using SoftMaxPro.LMBPlugIn;
    using SoftMaxPro.LMBPlugIn.Converter;
    using SoftMaxPro.ParadigmPlugIn;
    using SoftMaxPro.ParadigmPlugIn.Fluidics;
    using SoftMaxPro.ParadigmPlugIn.Settings;
    using SoftMaxPro.Readers;
    using SoftMaxPro.ReaderInterface;
    using SoftMaxPro.Readers.SettingsModel;
    using SoftMaxPro.Utilities;

    public class GimliReaderModel : LmbReaderModel, IReaderModelVersion3, IReaderSettings5XConverter {

        internal const string FamilyName = "Gimli";


        /// <summary>
        /// These tags go in the first element of a string list, and GetObject matches on them to
        /// decide which message object to build. The lock and unlock tags stay in the list; the
        /// other tags are removed before the remaining fields are parsed.
        /// </summary>
        internal static string GxPLockInstrumentString = "GxPLockInstrument";
        internal static string GxPUnlockInstrumentString = "GxPUnlockInstrument";
        internal static string OutboundProtocolInfoString = "OutboundProtocolInfo";
        internal static string LoginChangedString = "LoginChanged";
        internal static string StatusChangedString = "StatusChanged";
        internal static string MeasurementStartedString = "MeasurementStarted";
        /// <summary>
        /// Refreshed from the instrument's GxP controller in CheckGxPLock, and set by the
        /// InstrumentGxPLocked setter only after its command returns Success.
        /// </summary>
        private bool mInstrumentIsLocked;
        public override string GetFamilyName()
        {
            return FamilyName;
        }

        public GimliReaderModel(ILmbReader lmbReader) : base(lmbReader) {
        }

        /// <summary>
        /// The flag is only updated when the paradigm is a GimliReader whose instrument is a
        /// FluoroGimli; otherwise the last value is kept. A missing GxP controller counts as
        /// unlocked.
        /// </summary>
        protected override void CheckGxPLock() {
            if (this.Paradigm is GimliReader gimliReader) {
                FluoroGimli flReader = gimliReader.GetInstrument() as FluoroGimli;
                if (flReader != null) {
                    this.mInstrumentIsLocked = flReader.GetGxPController() != null ? flReader.GetGxPController().IsLocked : false;
                }
            }
        }

        /// <summary>
        /// Adds one rule to the base check: settings that request AutoPMT on a reader where
        /// IsAutoPMTSupported is false are rejected. The rule only applies when SensitivitySettings
        /// is present.
        /// </summary>
        public override bool IsReaderSettingsCompatibleForRead(ReaderSettingsBase readerSettings) {
            // AutoPMT can only be used when the reader supports it
            if (base.IsReaderSettingsCompatibleForRead(readerSettings)) {
                if (readerSettings is GimliSettings maxlineSettings)                {
                    if (maxlineSettings.SensitivitySettings != null && maxlineSettings.PmtGainSetting == PmtSettingType.AutoPMT && !maxlineSettings.IsAutoPMTSupported) {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fills newSettings from settings field by field and always returns newSettings, even if
        /// it is only partly filled. Any exception, including the deliberate one thrown after the
        /// wavelength step, is caught. The catch records IncompatibleReaderSettingsEdit in
        /// settings.GetConvertErrors, unless an error message is already there.
        /// </summary>
        protected ILMBSettings ConvertSettings(ILMBSettings settings, ILMBSettings newSettings) {
            try {
                // ParadigmSettings
                newSettings.ShowCartridgeSelection = false;

                // ParadigmFilterMaxReaderSettings
                newSettings.IsLoadedFromDisk = settings.IsLoadedFromDisk;

                // ISMPReaderSettings
                newSettings.Plate = settings.Plate;

                // MultimodeSettings
                newSettings.ReadingHeight = settings.ReadingHeight;
                // The cartridge is always set to this fixed value, whatever the source settings
                // hold.
                newSettings.SelectedCartridge = "MONO";
                newSettings.SetSelectedMethod(settings.SelectedMethod);
                newSettings.DetectMethod = settings.DetectMethod;

                // MaxlineSettings
                ((MaxlineSettings)newSettings).ReadAreaSettings = settings.ReadAreaSettings;

                // ISMPReaderSettings
                newSettings.ReadMode = settings.ReadMode;

                // ReaderSettingsBase
                newSettings.ReadType = settings.ReadType;

                // MaxlineSettings
                //if the old settings has pmt and the current reader doesn't, update the SensitivitySettings setting to getting the default setting of the reader.
                if (settings.SensitivitySettings == null || settings.SensitivitySettings?.IsAutoPMTSupported == settings.IsAutoPMTSupported) {
                    ((MaxlineSettings)newSettings).SensitivitySettings = settings.SensitivitySettings;
                }
                else {
                    // Appends the AutoPMT error to the source settings. If the settings types
                    // differ, this non-empty error later forces the throw at the end of the
                    // wavelength step.
                    settings.GetConvertErrors += LMBPlugIn.Properties.Resources.AutoPMTNotAllowed;
                    // If there is no PMT don't read with AutoPMT
                    if (settings.SensitivitySettings != null) {
                        // This changes the source's SensitivitySettings object in place: it takes
                        // the source's AutoPMT support flag and falls back to DefaultPMT. The same
                        // object is then assigned to newSettings below.
                        settings.SensitivitySettings.IsAutoPMTSupported = settings.IsAutoPMTSupported;
                        settings.SensitivitySettings.PmtGainSetting = PmtSettingType.DefaultPMT;
                    }
                }
                ((MaxlineSettings)newSettings).SensitivitySettings = settings.SensitivitySettings;
                ((MaxlineSettings)newSettings).PathCheckSettings = settings.PathCheckSettings;
                ((MaxlineSettings)newSettings).SpeedReadSettings = settings.SpeedReadSettings;
                ((MaxlineSettings)newSettings).AutomixSettings = settings.AutomixSettings;
                ((MaxlineSettings)newSettings).MoreSettings = settings.MoreSettings;

                // ISMPReaderSettings
                newSettings.TimeBasedSettings = settings.TimeBasedSettings;

                // Fluidics settings: Values from paradigm to paradigm
                if (settings.Fluidics != null) {
                    // Entries are paired by index, so newSettings.Fluidics must hold at least as
                    // many entries as the source. If it holds fewer, ElementAt throws and the
                    // catch records the incompatibility message.
                    for (int idx = 0; idx < settings.Fluidics.Settings.Count(); ++idx) {
                        IFluidicSettings newFluidics = newSettings.Fluidics.Settings.ElementAt(idx);
                        IFluidicSettings oldFluidics = settings.Fluidics.Settings.ElementAt(idx);

                        newFluidics.DelayTime = oldFluidics.DelayTime;
                        newFluidics.InjectSpeed = oldFluidics.InjectSpeed;
                        newFluidics.InjectVolume = oldFluidics.InjectVolume;
                        newFluidics.InjectorNumber = oldFluidics.InjectorNumber;
                        newFluidics.IntegrationTime = oldFluidics.IntegrationTime;
                        newFluidics.IntegrationTimeName = oldFluidics.IntegrationTimeName;
                        newFluidics.NumberOfBaselineReads = oldFluidics.NumberOfBaselineReads;
                        newFluidics.SequenceNumber = oldFluidics.SequenceNumber;
                        ((SoftMaxPro.ParadigmPlugIn.Fluidics.FluidicsSettings.FluidicSettings)newFluidics).Shake = oldFluidics.Shake;
                    }
                }

                // Wavelengths are copied between identical settings types and converted from the
                // Maxline settings model. Other types are accepted only when their namespace
                // contains ReadersiD5; anything else, a failed conversion or any recorded convert
                // error jumps to the catch.
                if (newSettings.GetType() == settings.GetType()) {
                    // Wavelength settings are only read-compatible between readers with the same type of wavelengths
                    ((MaxlineSettings)newSettings).WavelengthSettings = settings.WavelengthSettings;
                } else {
                    // The source wavelength type is chosen by its namespace. If the namespace
                    // contains this text, the source is accepted without assigning wavelengths, so
                    // newSettings keeps its own default wavelength settings.
                    const string re1_v5 = @"ReadersiD5";
                    bool typeIsOk = true;
                    if (settings.WavelengthSettings.GetType().Namespace.Contains(re1_v5)) {
                        // OK
                    } else if (settings.WavelengthSettings.GetType().Namespace.Contains("SoftMaxPro.Readers.SettingsModel")) {

                        // Convert Maxline 6 wavelengths to right Gimli wavelengths
                        MaxlineConverter converter = new MaxlineConverter(newSettings);
                        // The converter reads the Maxline wavelengths from the source. If it flags
                        // a conversion error, typeIsOk becomes false and the conversion ends in
                        // the catch.
                        converter.ExtractMaxlineWavelength(settings);
                        ((MaxlineSettings)newSettings).WavelengthSettings = converter.WavelengthSettings;
                        // For example, a Maxline source whose converter reports an error sets
                        // typeIsOk to false. The check below then throws and the incompatibility
                        // message is recorded.
                        typeIsOk = !converter.GetConvertErrorOccured;
                    } else {
                        // Any namespace outside the two accepted ones cannot be converted.
                        typeIsOk = false;
                    }

                    // Throwing here sends control to the catch, which adds the generic message
                    // only when no specific error was recorded first. A specific message such as
                    // the AutoPMT one therefore stays visible.
                    if (!typeIsOk || !string.IsNullOrEmpty(settings.GetConvertErrors)) {
                        throw new System.Exception();
                    }
                }
            } catch (Exception ex) {
                Trace.WriteLine("ConvertSettingsToRightType: " + ex.Message);

                // Just add an error message if it isn't already added
                settings.GetConvertErrors = !string.IsNullOrEmpty(settings.GetConvertErrors) ? settings.GetConvertErrors : string.Format(CultureInfo.CurrentCulture, LMBPlugIn.Properties.Resources.IncompatibleReaderSettingsEdit);
            }
            return newSettings;
        }
        // Populate device settings into reader settings object
        protected override ILMBSettings ConvertSettingsToRightType(ILMBSettings settings) {
            // The source is converted into a fresh, empty GimliSettings instance, so values the
            // source lacks keep that instance's defaults.
            ILMBSettings maxlineSettings = this.GetEmptySettingsOfReaderModel();

            return ConvertSettings(settings, maxlineSettings);                                    
        }

        protected override ReaderSettingsUIWrapper GetSettingsUIWrapper(IParadigmSettings settings) {
            // Fixed-bandwidth filters shouldn't have a bandwidth section -> Remove
            if (settings.WavelengthSettings is ParadigmTuneWavelengthSettings maxlineSettings) {
                // This replaces the bandwidth section on the passed-in settings object itself, not
                // on a copy, before the base class builds the UI wrapper.
                maxlineSettings.BandwidthSettings = new ParadigmBandwidthSettings();
            }

            // Fixed-bandwidth filters shouldn't have a bandwidth section -> Remove
            if (settings.WavelengthSettings is ParadigmTuneLumiWavelengthSettings maxlineSettingsLumi) {
                // The same replacement is done for the luminescence tune wavelength type, which is
                // checked separately.
                maxlineSettingsLumi.BandwidthSettings = new ParadigmBandwidthSettings();
            }

            return base.GetSettingsUIWrapper(settings);
        }

        protected override void OnStatusChanged(StatusChangedEventArgs e) {
            
            // Status changed to disabled state, sometimes we don't receive Error state from the instrument,
            // we need to set the status manually, the plugin needs to know the instrument is in disable state.
            if ((e.OldReaderStatus != e.NewReaderStatus) && e.NewReaderStatus == ReaderStatus.Disabled) {
                // A change to Disabled only sets Status and returns early. The base handler and
                // the GxP messages below are skipped for this transition.
                this.Status = e.NewReaderStatus;
                return;
            }

            // For every other transition, the base handler runs first; the messages below are then
            // sent to the instrument.
            base.OnStatusChanged(e);

            // Once the protocol was unlocked, we must send information of a user, read and stop permissions to instrument.
            if (e.OldReaderStatus == ReaderStatus.Disabled && e.NewReaderStatus == ReaderStatus.Idle) {
                // Leaving Disabled for Idle sends a LoginChanged message. GetObject turns it into
                // a GxpUser with an empty name and read and stop both enabled, and no measurement
                // message follows.
                this.ExecuteCommand(DeviceCommand.UpdateSettings, this.GetFinishedMessage(LoginChangedString));
                return;
            }
            
            // We need to check if the Reader is busy (Measuring), and added permissions to stop execution, this is
            //added because when GxP User opens a protocol that is measuring, we need to make sure we can cancel the run.
            if (!(this.Paradigm is GimliReader readerRadiation)) {
                return;
            }
            
            // We need to make sure this Plugin supports GxP.
            FluoroGimli iDxReader = null;
            // The GxP messages only apply when the instrument behind the GimliReader is a
            // FluoroGimli; other instruments return above or below.
            if (readerRadiation.GetInstrument() is FluoroGimli) {
                iDxReader = readerRadiation.GetInstrument() as FluoroGimli;
            }

            if (iDxReader == null) {
                return;
            }

            // When Reader changes from busy (not available) to available (ready), we mark the instrument as "Finishing", this because the MeasurementFinished message,
            // requires an extra step containing the additional parameter (Finished).
            if (e.NewReaderStatus == ReaderStatus.Idle && e.OldReaderStatus != ReaderStatus.Idle) {
                // Any change into Idle from another state sends the measurement-finished message.
                // sendEndMessage is true here because SendCommandToInstrument otherwise drops
                // messages whose JSON contains the word Finished.
                this.SendCommandToInstrument(GetObject(this.GetFinishedMessage(MeasurementStartedString, "Finished")), true);
            }
        }

        /// <summary>
        /// Builds a two-element list: the tag, then a pipe-separated record of user, read flag,
        /// stop flag, three empty fields, a timestamp and the state. For example, with state
        /// Finished the second element is "|True|True||||&lt;date&gt; - &lt;time&gt;|Finished". Its
        /// fields are indexed 0 to 7: 0 is the empty user, 1 and 2 are True, 3 to 5 are empty, 6 is
        /// the timestamp and 7 is Finished.
        /// </summary>
        private List<string> GetFinishedMessage(string messageType, string stateString = "") {
            List<string> vals = new List<string>();
            vals.Add(messageType);
            // The timestamp uses the current culture's short date and short time formats.
            string timestamp = DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString();
            string user = string.Format("{0}|{1}|{2}", "", true, true);
            vals.Add(user + "||||" + timestamp + "|" + stateString);
            return vals;

        }

        protected GxpUser FillHostObjectWithUserData(object parameters) {

            // Expects a List<string> whose first element starts with user|read|stop. GetObject has
            // already removed the tag, so the record sits at index 0.
            string username = (parameters as List<string>)[0];

            // Validate username
            if (username == null) {
                // Exit!
                return null;
            }

            GxpUser activeUser = new GxpUser();
            activeUser.Connection = new ConnectionInfo();
            // We need to populate the Object we send to the Host
            activeUser.Connection.HostName = System.Environment.MachineName;
            activeUser.Connection.IP = HelperMethods.GetLocalIPAddress(HelperMethods.GetIPAddressList().ToList());
            activeUser.User = username.Split('|')[0];
            // bool.Parse accepts only True or False, in any letter case, and throws a
            // FormatException on any other text. The record built by GetFinishedMessage yields
            // True for both the read and stop flags.
            activeUser.ReadEnabled = bool.Parse(username.Split('|')[1]);
            activeUser.StopEnabled = bool.Parse(username.Split('|')[2]);

            return activeUser;
        }


        public override bool IsDeviceConnected(out ConnectedDevice[] connectedDevices) {
            var cdDevices = new List<ConnectedDevice>();

            List<string> ports;
            List<LmbVersion> versions;
            bool isConnected = this.LmbReader.IsConnected(out ports, out versions);

            //Fill in the outparam ConnectedDevices
            if (isConnected) {
                // The ports and versions lists are paired by index, so each port gets the model
                // name resolved from the version at the same position.
                Debug.Assert(ports.Count == versions.Count);
                for (int i = 0; i < ports.Count; i++) {
                    cdDevices.Add(new ConnectedDeviceInfo() { mCommunication = ports[i], mReaderModel = GimliReaderModelVersions.GetModelName(versions[i], this) }); //add model name accordingly
                }
            }

            // When nothing is connected, the out array is empty rather than null.
            connectedDevices = cdDevices.ToArray();
            return isConnected;
        }

        public override bool IsInjectorCartridgeInstalled(bool inserted) {
            // Reports installed whenever no cartridge is inserted. When one is inserted, the
            // result depends on whether the reader supports injectors.
            return !inserted || this.LmbReader.InjectorsSupported;
        }

        protected void ShowOutboundProtocolInfo(object parameters) {
            DocumentUpdateInfo outProtocolInfo = parameters as DocumentUpdateInfo;

            if (outProtocolInfo == null) {
                // Exit!
                return;
            }
                        
            Trace.WriteLine(string.Format("Protocol: {0} - {1}", outProtocolInfo.DocumentName, outProtocolInfo.DocumentId));
            foreach (var exp in outProtocolInfo.Experiments) {
                foreach (string t in exp.GetExperimentAndPlatesString(true)) {
                    Trace.WriteLine(t);
                }
            }

        }

        /// <summary>
        /// Each list entry is a six-field record: document name, experiment id, experiment name,
        /// plate element id, plate name and selection flag. For example, "Doc|E1|Exp A|P1|Plate
        /// 1|true" adds experiment "Exp A" with id E1 and plate "Plate 1" with id P1, selected.
        /// Only the first valid entry's document name is used. Entries with fewer than six fields
        /// are skipped, and if none qualify the method returns null.
        /// </summary>
        protected DocumentUpdateInfo GetOutboundProtocolInfoObject(object parameters) {
            List<string> vals = parameters as List<string>;

            if (vals == null) {
                // Exit!
                return null;
            }

            DocumentUpdateInfo doc = null;

            for (int updIdx = 0; updIdx < vals.Count; ++updIdx) {
                string update = vals[updIdx];

                Trace.WriteLine(string.Format("Plates: {0}", update));

                //Split String into Objects
                string[] plateFields = update.Split('|');
                if (plateFields.Length < 6) {
                    // Don't update document in this case
                    continue;
                }

                if (doc == null) {
                    doc = new DocumentUpdateInfo(plateFields[0]);
                }

                var eiExp = doc.AddOrGetExperiment(plateFields[2]);

                eiExp.ExperimentId = plateFields[1];
                var eiPlate = eiExp.AddOrGetPlate(plateFields[4]);
                eiPlate.ElementId = plateFields[3];
                // add isSelect state to the experiment
                eiPlate.IsSelected = bool.Parse(plateFields[5]);
            }

            // The result is traced before it is returned. ShowOutboundProtocolInfo returns at once
            // when doc is null.
            this.ShowOutboundProtocolInfo(doc);
            return doc;
        }
        /// <summary>
        /// Turns a tagged string list into the object that is serialized for the instrument. Input
        /// that is not a list, or an empty list, is returned unchanged, and so is a list with an
        /// unknown tag. The tag is removed from the caller's own list before parsing, so the list
        /// is changed by this call.
        /// </summary>
        private object GetObject(object parameters) {

            List<string> vals = parameters as List<string>;

            if (vals == null || vals.Count == 0) {
                return parameters;
            }
            if (vals[0] == OutboundProtocolInfoString) {
                vals.RemoveAt(0);
                return this.GetOutboundProtocolInfoObject(vals);
            }

            // The lock and unlock messages carry only the Lock flag; the list's other elements are
            // ignored.
            if (vals[0] == GxPUnlockInstrumentString) {
                return new GxPLockInstrumentInfo() {
                    Lock = false
                };
            }

            if (vals[0] == GxPLockInstrumentString) {
                return new GxPLockInstrumentInfo() {
                    Lock = true
                };
            }

            if (vals[0] == LoginChangedString) {
                vals.RemoveAt(0);
                return this.FillHostObjectWithUserData(parameters);
            }

            // Builds the user first and then the document from fields 3 to 5 of the same record. A
            // null user makes the whole result null.
            if (vals[0] == StatusChangedString) {
                vals.RemoveAt(0);
                GxpUser user = this.FillHostObjectWithUserData(parameters);
                return this.FillHostObjectWithProtocolData(parameters, user);
            }

            // For the finished message built in OnStatusChanged, fields 3 to 5 are empty, field 6
            // is the timestamp and field 7 is Finished. The result therefore has empty names and
            // the OnGoing status.
            if (vals[0] == MeasurementStartedString) {
                vals.RemoveAt(0);
                GxpUser userStart = this.FillHostObjectWithUserData(parameters);
                return this.FillMeasObjectWithProtocolData(parameters, userStart);
            }
            return vals;
        }

        private MeasurementDataInfo FillMeasObjectWithProtocolData(object parameters, GxpUser obj) {
            if (obj == null) {
                return null;
            }

            // The record must have at least eight pipe-separated fields; indices 3 to 7 are read
            // below.
            string[] stringFields = (parameters as List<string>)[0].Split('|'); ;

            var measurementMessage = new MeasurementDataInfo() {
                DocumentName = stringFields[3],
                ExperimentName = stringFields[4],
                PlateName = stringFields[5],
                StartTime = stringFields[6],
                Status = stringFields[7] == "Measuring" ? MeasurementStatus.Measuring : MeasurementStatus.OnGoing
                
            };
                                                                                                                                                                                
            measurementMessage.User = obj;
            return measurementMessage;
        }

        private DocumentUpdateInfo FillHostObjectWithProtocolData(object parameters, GxpUser obj) {
            if (obj == null) {
                return null;
            }

            // The record must have at least six fields: field 3 names the document, field 4 the
            // experiment and field 5 its single plate.
            string[] stringFields = (parameters as List<string>)[0].Split('|'); ;

            var doc = new DocumentUpdateInfo(stringFields[3]) {
                UserInfo = obj
            };

            var exp = doc.AddOrGetExperiment(stringFields[4]);
            exp.AddOrGetPlate(stringFields[5]);

            //We need to populate the Object we send to the Host
            return doc;
        }

        public override CommandResponse ExecuteCommand(DeviceCommand command, object parameters) {
            ReaderStatus oldReaderStatus = this.Status;

            switch (command) {
                case DeviceCommand.OpenOrCloseDrawer:
                    CommandResponse response = null;
                    GimliReader gimliReader = this.Paradigm as GimliReader;
                    if (gimliReader == null) {
                        response = base.ExecuteCommand(command, parameters);
                    }
                    else {
                        // Status is Busy while the drawer toggles and is then restored to the
                        // value captured on entry. It is not restored if ToggleOpenLoadDrawer
                        // throws.
                        this.Status = ReaderStatus.Busy;
                        gimliReader.ToggleOpenLoadDrawer();
                        response = new CommandResponse() {
                            Result = CommandResult.Success,
                            Response = false // Signal no shake - it seems to really be ignored in the Win32 code anyway
                        };

                        this.Status = oldReaderStatus;
                    }

                    return response;
                case DeviceCommand.UpdateSettings:
                    // UpdateSettings never reaches the base class; its parameters go through
                    // GetObject and are then sent to the instrument.
                    return this.SendCommandToInstrument(this.GetObject(parameters));
                default:
                    break;
            }

            return base.ExecuteCommand(command, parameters);
        }

        private CommandResponse SendCommandToInstrument(object parameters, bool sendEndMessage = false) {
            // The response starts as a communication failure. Only a thrown exception leaves it
            // that way: if the status, parameters or connection checks fail, nothing is sent, but
            // Result becomes Success with Response still false.
            var commandResponse = new CommandResponse { Result = CommandResult.Communicationfailure, Response = false };

            var paradigm = this.Paradigm as GimliReader;
            // Sending requires an Idle or Busy status, non-null parameters and a connected
            // GimliReader.
            if ((this.Status == ReaderStatus.Idle || this.Status == ReaderStatus.Busy) &&
                (parameters != null) && paradigm != null &&
                    paradigm.IsConnected()) {
                try {
                    // The wire format is EXECUTECOMMAND, then the runtime type name, then the
                    // object as camel-case JSON.
                    var message = "EXECUTECOMMAND " + parameters.GetType() + " " +
                                SerializeObjectExtension.JsonSerializeToCamelCase(parameters);
                    Trace.WriteLine(message);
                    // The message is not sent while the FluoroGimli connector is active. Any
                    // message containing Finished is sent only when sendEndMessage is true, yet
                    // Response is set to true in every case that reaches the end of the try.
                    if (!((paradigm.GetInstrument() as FluoroGimli).Connector.Active) && (!message.Contains("Finished") || sendEndMessage)) {
                        paradigm.SendCommandToInstrument(message);
                    }
                    
                    commandResponse.Response = true;
                }
                catch (System.Runtime.Remoting.RemotingException remotingException) {
                    Trace.WriteLine("Error execute command, Remoting: " + remotingException.Message);
                    // A remoting failure also marks the reader Disabled, which OnStatusChanged
                    // handles without sending further GxP messages.
                    this.Status = ReaderStatus.Disabled;
                    return commandResponse;
                }
                catch (Exception ex) {
                    Trace.WriteLine("Error execute command: " + ex.Message);
                    return commandResponse;
                }
            }

            commandResponse.Result = CommandResult.Success;
            return commandResponse;
        }

        public override Uri GetReaderConnectedImageUri() {

            // The simulated icon takes precedence over every status.
            if (this.IsSimulated) {
                return new Uri(@"/SoftMaxPro.GimliPlugin;component/Resources/SpectraMax iD3-iD5 icon_sim.png", UriKind.RelativeOrAbsolute);
            }

            // Idle, Initializing, Cancelling and Busy count as online; any other status shows the
            // offline icon.
            switch (Status) {
                case ReaderStatus.Idle:
                case ReaderStatus.Initializing:
                case ReaderStatus.Cancelling:
                case ReaderStatus.Busy:
                    return new Uri(@"/SoftMaxPro.GimliPlugin;component/Resources/SpectraMax iD3-iD5 icon_online.png", UriKind.RelativeOrAbsolute);
                default:
                    return new Uri(@"/SoftMaxPro.GimliPlugin;component/Resources/SpectraMax iD3-iD5 icon_offline.png", UriKind.RelativeOrAbsolute);
            }
        }

        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories() {
            // The Gimli and Maxline-converter factories are added after the base class's
            // factories.
            return new List<IReaderSettingsFactory>(base.GetSettingsFactories()) {
                new BasicReaderSettingsFactory<GimliSettings>(),
                new BasicReaderSettingsFactory<MaxlineConverter>()
            };
        }

        public override double GetMaximumTemperature() {
            // A fixed limit, returned whatever model or status the reader has.
            return 66;
        }

        protected override ILMBSettings GetEmptySettingsOfReaderModel() {
            return new GimliSettings();
        }

        public virtual bool CanCloseDrawerWithExternalButton {
            get { return true; }
        }
        public virtual bool CanGxPLockInstrument {
            get { return true; }
        }
        
        public virtual bool InstrumentGxPLocked {
            get { return this.mInstrumentIsLocked; }
            set {
                // The new lock state goes out through the UpdateSettings path as a lock or unlock
                // tag. The local flag changes only if the command reports Success, which also
                // happens when nothing could be sent because of the reader's status or connection.
                CommandResponse response = this.ExecuteCommand(DeviceCommand.UpdateSettings, new List<string>() { value ? GxPLockInstrumentString : GxPUnlockInstrumentString });
                if (response.Result == CommandResult.Success) {
                    // Set flag if Command was successful
                    this.mInstrumentIsLocked = value;
                }
            }
        }
        

    }
}

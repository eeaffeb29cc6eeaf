/*
 * Drives an absorbance-only reader over a remote command connector. GetDetectMethod and
 * GetSupportedTechniques admit only Absorbance, and many plate-handling, EEPROM, editing and
 * listing members throw InvalidOperationException. Connect must run before commands have any
 * effect, since SendSimpleCmd returns an empty response while disconnected. The Config2010 is
 * created together with the instance and is used both for connection setup and for the error check
 * after initialization.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO.Ports;
using Nordanix.Controls;
using Nordanix.ResourceReader;
using static Nordanix.ResourceReader.Resources;
using Apex.Device.Communication;
using Apex.Device.Methods;
using Apex.Device.Properties;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using Apex.Remoting;

namespace Apex.Device
{
    [Serializable]
    public class Reader2010 : InstrumentBase
    {
        private readonly Config2010 mConfig;

        /// <summary>
        /// The base receives the skin name and no parent, and the config is built from the same
        /// skin.
        /// </summary>
        private Reader2010(InstrumentSkin skin)
            : base(skin.Name, null)
        {
            mConfig = Config2010.Generate(skin, this);
        }

        public static IInstrument Generate(InstrumentSkin skin)
        {
            return new Reader2010(skin);
        }

        public static Reader2010 CreateReaderObjectWithAllSliders()
        {
            InstrumentCreator creator = new InstrumentCreator(DirectoryLookup.GetSkinsDir);
            // The skin is looked up by a fixed name in the skins directory.
            return new Reader2010(creator.GetSkinWithName("EMax Plus"));
        }

        public override IDetectMethod GetDetectMethod(MeasureTech technique)
        {
            // Absorbance is the only technique; anything else throws with a localized
            // not-supported message.
            if (technique == MeasureTech.Absorbance) return new AbsMethod2010("", this);
            throw new ArgumentException(Text.GetText("DetectTechNotSupported"));
        }

        public override IMethodController GetMethodController(IMethod method, ILayout lt)
        {
            // Every method is cast to DetectMethodBase for the controller, so a method of any
            // other type arrives as null.
            return MethodController2010.Generate(method as DetectMethodBase, lt, this, _conn);
        }

        public override void Initialize()
        {
            // A reply of "r" ends initialization without an error check. Any other reply,
            // including the empty string returned when disconnected, goes on to CheckForError, and
            // a non-empty message from it becomes a DeviceException.
            if (SendSimpleCmd("I", 40, 60) == "r") return;

            //Check the result of the init command
            string errMsg = mConfig.CheckForError();
            if (errMsg != string.Empty)
            {//e.g. over temperature
                throw new DeviceException(errMsg, String.Empty, String.Empty, 0);
            }
        }

        public override void Eject(int xPosition, int yPosition, bool locked)
        {
            throw new InvalidOperationException();
        }

        public override void Load()
        {
            throw new InvalidOperationException();
        }

        public override bool CanScan(PlateFormats pltFormat)
        {
            return false;
        }

        public override void Refresh()
        {
            throw new InvalidOperationException();
        }

        internal override string ReadEEPROMAddress(EEPROMTypes eeprom, int unit, int addr, bool word)
        {
            throw new InvalidOperationException();
        }

        internal override void WriteEEPROMAddress(EEPROMTypes eeprom, int unit, int addr, int val, bool word)
        {
            throw new InvalidOperationException();
        }

        /// <returns>Formats, that the instrument can handle</returns>
        public override PlateFormats AllFormats
        {
            // Only the narrow-tube format is offered, and CanScan always answers false.
            get { return PlateFormats.NarrowTube; }
        }

        public override void Edit()
        {
            throw new InvalidOperationException();
        }

        public override void Delete()
        {
            throw new InvalidOperationException();
        }

        public override void Save()
        {
            throw new InvalidOperationException();
        }

        internal override ConfigBase GetConfig()
        {
            return mConfig;
        }

        #region Abstract

        /// <summary>
        /// Connects to the instrument, initializes internal coordinates
        /// </summary>
        public override void Connect()
        {
            // The order matters. The connector is opened first, then the static InstrCmd error
            // handler is pointed at this reader, then the config is initialized directly. The
            // firmware version is logged with en-US formatting before listeners hear that the
            // connection is open.
            ConnectHlp(new RemoteCmdConnector(this, RemoteCmdConnector.GetServerProxy(), "T"));
            InstrCmd.ErrorMsgHandler = new InstrErrorMsgHandler(CheckDeviceMessage);
            mConfig.InitDirectly();
            Trace.WriteLine("FW Version is: " + mConfig.GetComparableFWVersion().ToString(new CultureInfo("en-US", false)));
            OnInstrumentStatusChanged(new InstrumentStatusArgs(this, ConnectionStatus.Open));
        }

        public override List<PlateOrientation> GetSupportedPlateOrientation(ProcModes readingDirection, MeasureTech measTechnic)
        {
            throw new InvalidOperationException();
        }

        public override MeasureTech GetSupportedTechniques(bool justDefinedFilters)
        {
            return MeasureTech.Absorbance;
        }

        public override PreparationTypes GetSupportedPreparations()
        {
            return PreparationTypes.None;
        }

        public override IDetectMethod[] GetDetectMethods(MeasureTech technique, string filterCarier)
        {
            throw new InvalidOperationException();
        }

        public override IPrepareMethod GetPreparationMethod(PreparationTypes type)
        {
            throw new InvalidOperationException();
        }

        // Is not needed -> allways return null
        public override Exception CheckFilters(IDetectMethod mthd, bool justDefined, bool readFromdevice, bool exceptionOnError)
        {
            return null;
        }

        public override string SendSimpleCmd(string cmd, int estTime, int timeOut)
        {
            if (!Connected) return string.Empty;
            // The response is read from the command object after Send. When disconnected, nothing
            // is sent and the result is empty.
            InstrCmd ic = new InstrCmd(cmd, 1, timeOut);
            _conn.Send(ic, true);
            return ic.Response;
        }
        public override DeviceException CheckDeviceMessage(string msg)
        {
            // A "timed out" text, matched case-sensitively, is normalized to "time out" and still
            // goes to the base. An I/O operation text, matched case-insensitively, becomes an
            // instrument-not-found exception without consulting the base.
            if (msg.Contains("timed out")) msg= "time out";
            else if (msg.ToLowerInvariant().Contains("i/o operation"))
            {
                return new DeviceException(Text.GetText("InstrumentNotFound"), 
                    PropertieClass.GetText("DeviceCommunication"), PropertieClass.GetText("NA"), 0);
            }
            return base.CheckDeviceMessage(msg);
        }
        #endregion
    }
}

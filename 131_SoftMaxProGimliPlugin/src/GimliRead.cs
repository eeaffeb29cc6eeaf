/*
 * Specializes the LMB read for this instrument so that certain device exceptions during a read
 * count as the reader being lost.
 */
using System;
using SoftMaxPro.Logger;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.ParadigmPlugIn;

namespace SoftMaxPro.GimliPlugin
{
    public class GimliRead : LMBRead
    {
        public GimliRead(IParadigmReader paradigmReader, ILMBSettings lmbSettings, IDataReady callBackDataReady) : base(paradigmReader, lmbSettings, callBackDataReady)
        {
        }

        /// <summary>
        /// Returns true if the exception is a DeviceException whose extended info says the reader
        /// is not connected, whose message says the device is not controlled, or whose message says
        /// the instrument is busy while handleOnBusy is set. In that case it first silently
        /// disconnects mReader when it is an IMultiModeReader. Any other exception returns false.
        /// </summary>
        protected override bool CheckIfInstrumentIsNotConnected(Exception exc, bool handleOnBusy)
        {
            if (exc is Apex.Extensibility.Device.DeviceException devExc && (devExc.ExtInfo.Contains("- Reader not connected") || devExc.Message.Contains("Device is not controlled") || (devExc.Message.Contains("Instrument is busy") && handleOnBusy)))
            {
                (mReader as IMultiModeReader)?.SilentDisconnect();
                SmpLogger.Error("GimliReader exception on SetEjectionPosition: ReaderWentOffline and Disconnect");
                return true;
            }
            return false;
        }

    }
}

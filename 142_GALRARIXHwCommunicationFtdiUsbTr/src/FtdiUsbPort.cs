/*
 * Wraps one FTDI D2XX device handle, opened by serial number, as a string-based serial port.
 * OpenWithSN is the only way to create an instance. It opens the device, and the private
 * constructor registers an AutoResetEvent for driver notification and caches the serial number and
 * description. Callers set up the line with SetSerialUSBSettings, send with Write, and wait on
 * WaitOnReceive before calling Read, which drains the receive queue. Reset closes the handle and
 * reopens it from the cached serial number, while Dispose or Close releases it. Most driver calls
 * turn a non-OK status into an Exception whose message is the status name.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using GALRARIX.CommonComponents.Logging;

namespace GALRARIX.Hw.Communication.FtdiUsbTransport
{
    internal static class Utils
    {
        /// <summary>
        /// Prefixes the message with the thread name (if any) and the managed thread id: a thread
        /// named "Rx" with id 7 logs "USB Rx-7: Sending ..."; an unnamed thread logs "USB 7:
        /// Sending ...".
        /// </summary>
        public static void USBTrace(string message)
        {
            string threadName = Thread.CurrentThread.Name ?? "";
            threadName = (threadName.Length > 0) ? threadName + "-" : "";

            LoggerFactory.Logger.Debug(string.Format(
                "USB {0}{1}: {2}",
                threadName, Thread.CurrentThread.ManagedThreadId, message));
        }
    }

    public sealed class FtdiUsbPort : IDisposable
    {
        #region "Library stuff"

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_OpenEx(string p1, uint dwFlags, out IntPtr ftHandle);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_Close(IntPtr ftHandle);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_ResetDevice(IntPtr ftHandle);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_ResetPort(IntPtr ftHandle);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetBaudRate(IntPtr ftHandle, uint baudRate);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetFlowControl(IntPtr ftHandle, ushort usFlowControl, byte uXon, byte uXoff);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetDataCharacteristics(IntPtr ftHandle, byte nrBits, byte stopBits, byte parity);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_Purge(IntPtr ftHandle, uint mask);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_Write(IntPtr ftHandle, string lpBuffer, uint dwBytesToRead,
                                                 out uint lpdwBytesWritten);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_GetQueueStatus(IntPtr ftHandle, out uint lpdwAmountInRxQueue);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_Read(IntPtr ftHandle, StringBuilder lpBuffer, uint dwBytesToRead,
                                                out uint lpdwBytesReturned);

        private const uint FT_OPEN_BY_SERIAL_NUMBER = 1;

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetEventNotification(IntPtr ftHandle, uint eventMask, IntPtr eventHandle);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetLatencyTimer(IntPtr ftHandle, byte timer);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_GetDeviceInfo(IntPtr ftHandle,
                                                         out uint devType,
                                                         out uint devID,
                                                         StringBuilder sn,
                                                         StringBuilder descr,
                                                         IntPtr notused);

        [DllImport("ftdshim.dll")]
        private static extern uint FT_EE_Read(IntPtr ftHandle, out UInt16 vid, out UInt16 pid,
                                              StringBuilder manuf, StringBuilder manufId,
                                              StringBuilder descr, StringBuilder sn);

        [DllImport("ftdshim.dll")]
        private static extern FT_STATUS FT_EE_Program(IntPtr ftHandle,
                                                      UInt16 vid,
                                                      UInt16 pid,
                                                      string manuf,
                                                      string manufId,
                                                      string descr,
                                                      string sn);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_GetModemStatus(IntPtr ftHandle,
                                                          out uint lpdwModemStatus);

        #endregion

        /// <summary>
        /// Auto-reset event that is signalled by the driver through FT_SetEventNotification and
        /// also by Read. It is handed out through WaitOnReceive, so each Set releases one waiter.
        /// </summary>
        private readonly AutoResetEvent _rx;

        /// <summary>
        /// IntPtr.Zero means closed; IsOpen tests only this field, and Dispose and Reset put it
        /// back to zero after FT_Close.
        /// </summary>
        private IntPtr _handle = IntPtr.Zero;

        /// <summary>
        /// Kept so ReOpen can open the same device again after Reset.
        /// </summary>
        private readonly string _sn;
        private readonly string _desc;

        /// <summary>
        /// Reused receive buffer for every Read call; it has no locking of its own.
        /// </summary>
        private readonly StringBuilder _str = new StringBuilder(1024);

        // latency is 16ms by default
        private byte _latency = 16;

        /// <summary>
        /// Takes an already opened handle. Event registration must succeed before device info is
        /// queried, and either failure throws with the handle still stored.
        /// </summary>
        private FtdiUsbPort(IntPtr handle)
        {
            _handle = handle;
            _rx = new AutoResetEvent(false);

            // Passing the event's native handle lets the driver signal _rx directly; ReOpen
            // repeats this because a new handle loses the registration.
            if (FT_SetEventNotification(_handle, FT_OPEN_BY_SERIAL_NUMBER, _rx.SafeWaitHandle.DangerousGetHandle()) != FT_STATUS.FT_OK)
            {
                throw new Exception("Cannot set event notification!");
            }

            uint da, db;

            var ss = new StringBuilder(1024);
            var sd = new StringBuilder(1024);

            // Only the serial number and description are kept; the two numeric outputs are
            // discarded.
            if (FT_GetDeviceInfo(_handle, out da, out db, ss, sd, IntPtr.Zero) != FT_STATUS.FT_OK)
            {
                throw new Exception("Cannot get the device info!");
            }
            _sn = ss.ToString();
            _desc = sd.ToString();
        }

        /// <summary>
        /// Applies data characteristics, then flow control, then baud rate. Each step throws on a
        /// non-OK status, so a failure leaves the earlier steps already applied to the device.
        /// </summary>
        public void SetSerialUSBSettings(uint baudrate)
        {
            // ***** set the port parameters for the appropriate settings *****

            FT_STATUS ftStatus;

            // Nr of data bits
            const byte FT_DATA_BITS = 8;
            // Nr of stop bits
            const byte FT_STOP_BITS = 0;
            // Parity
            const byte FT_PARITY = 0;

            // The literal 8 and 0 equal FT_BITS_8 and FT_STOP_BITS_1 from the helper classes
            // below.
            ftStatus = FT_SetDataCharacteristics(_handle,
                                                 FT_DATA_BITS,
                                                 FT_STOP_BITS,
                                                 FT_PARITY);

            if (ftStatus != FT_STATUS.FT_OK)
                throw new Exception(ftStatus.ToString());

            // flow control:
            const ushort XOFF = 0x13;
            const ushort XON = 0x11;
            // With flowControl at 0 the Xon/Xoff characters are still passed, as the call requires
            // them.
            const ushort flowControl = 0; // Pellalin recommends no flow control
            // Masking keeps the low byte so the ushort constants fit the byte parameters: 0x11 and
            // 0x13.
            const byte Xon = XON & 0xFF;
            const byte Xoff = XOFF & 0xFF;

            ftStatus = FT_SetFlowControl(_handle,
                                         flowControl,
                                         Xon,
                                         Xoff);

            if (ftStatus != FT_STATUS.FT_OK)
                throw new Exception(ftStatus.ToString());

            uint FT_BAUD_RATE = baudrate;

            ftStatus = FT_SetBaudRate(_handle, FT_BAUD_RATE);

            if (ftStatus != FT_STATUS.FT_OK)
                throw new Exception(ftStatus.ToString());
        }

        /// <summary>
        /// Opens into _handle itself and re-registers _rx, so waiters on WaitOnReceive keep the
        /// same event across a reset.
        /// </summary>
        private void ReOpen()
        {
            var ftStatus = FT_OpenEx(_sn, FT_OPEN_BY_SERIAL_NUMBER, out _handle);

            if (ftStatus != FT_STATUS.FT_OK)
                throw new Exception(ftStatus.ToString());

            if (FT_SetEventNotification(_handle, FT_OPEN_BY_SERIAL_NUMBER, _rx.SafeWaitHandle.DangerousGetHandle()) !=
                FT_STATUS.FT_OK)
            {
                throw new Exception("Cannot set event notification!");
            }
        }

        /// <summary>
        /// Runs only if Dispose was not called; it passes false so the managed _rx is not touched
        /// during finalization.
        /// </summary>
        ~FtdiUsbPort()
        {
            Trace.WriteLine("~USBPort()");
            Dispose(false);
        }

        //Implementing IDisposable's Dispose method.
        public void Dispose()
        {
            // Suppresses finalization before cleanup, so the finalizer never runs after an
            // explicit Dispose.
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        //Our method for executing the cleanup operations
        private void Dispose(bool disposing)
        {
            // Serializes cleanup on the instance so a finalizer and an explicit call cannot both
            // close the handle.
            lock (this)
            {
                Trace.WriteLine("USBPort::Dispose()");
                // _rx is closed only on an explicit Dispose, after which WaitOnReceive hands out a
                // closed handle.
                if (disposing)
                {
                    _rx.Close();
                }
                if (IsOpen)
                {
                    FT_Close(_handle);
                    _handle = IntPtr.Zero;
                }
            }
        }

        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// Two purge calls with masks 1 and 2 run before every send; any non-OK status throws
        /// before data is written.
        /// </summary>
        public int Write(string msg)
        {
            int res = 0;
            Utils.USBTrace("Sending " + msg);

            var ftStatus = FT_Purge(_handle, 1);
            if (ftStatus != FT_STATUS.FT_OK)
                throw new Exception(ftStatus.ToString());

            ftStatus = FT_Purge(_handle, 2);
            if (ftStatus != FT_STATUS.FT_OK)
                throw new Exception(ftStatus.ToString());

            uint wr;
            // The count is msg.Length in characters, which equals the marshalled byte count for
            // single-byte ANSI text. The return value is the driver's written count, which may be
            // less than that.
            ftStatus = FT_Write(_handle, msg, (uint)msg.Length, out wr);
            if (ftStatus != FT_STATUS.FT_OK)
                throw new Exception(ftStatus.ToString());
            res = (int)wr;

            return res;
        }

        /// <summary>
        /// Reads exactly as many bytes as the queue reported a moment earlier; an empty queue gives
        /// an empty string. The FT_Read status and returned count are not checked.
        /// </summary>
        public string Read()
        {
            var bytesInQueue = BytesInQueue;

            if (bytesInQueue > 0)
            {
                // Sizing the builder to the queue length gives the native call room for that many
                // bytes; e.g. 12 queued bytes makes the string 12 characters long.
                _str.Length = (int) bytesInQueue;
                uint rd;
                FT_Read(_handle, _str, bytesInQueue, out rd);
            }
            else
            {
                _str.Length = 0;
            }

            // Bytes that arrived during the read would otherwise go unnoticed, because the
            // auto-reset event was already consumed; setting it again wakes the next wait.
            if (BytesInQueue > 0)
            {
                _rx.Set();
            }

            return _str.ToString();
        }


        /// <summary>
        /// Queries the driver on each access, so every read costs a native call and throws on a
        /// non-OK status.
        /// </summary>
        private uint BytesInQueue
        {
            get
            {
                FT_STATUS ftStatus;
                uint qlen;

                ftStatus = FT_GetQueueStatus(_handle, out qlen);
                if (ftStatus != FT_STATUS.FT_OK)
                    throw new Exception(ftStatus.ToString());

                return qlen;
            }
        }

        /// <summary>
        /// A failed FT_ResetDevice is only logged, and the handle is closed and reopened
        /// regardless.
        /// </summary>
        public void Reset()
        {
            var ftStatus = FT_ResetDevice(_handle);
            if (ftStatus != FT_STATUS.FT_OK)
            {
                Utils.USBTrace("ResetDevice FAILED!");
            }
            else
            {
                Utils.USBTrace("ResetDevice was successful");
            }

            if (IsOpen)
            {
                FT_Close(_handle);
                _handle = IntPtr.Zero;
            }

            // Reopen errors are logged, not rethrown, so Reset itself does not throw from this
            // step.
            try
            {
                ReOpen();
            }
            catch (Exception ex)
            {
                Utils.USBTrace("Reset FAILED: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the given identifiers through the shim library; a non-OK status throws with its
        /// name.
        /// </summary>
        public void WriteUSBEEPROM(UInt16 vid, UInt16 pid,
                                    string manuf,
                                    string manufId,
                                    string descr,
                                    string sn)
        {
            FT_STATUS ftStatus;

            ftStatus = FT_EE_Program(_handle, vid, pid, manuf, manufId, descr, sn);

            if (ftStatus != FT_STATUS.FT_OK)
                throw new Exception(ftStatus.ToString());
        }


        public void ReadUSBEEPROM()
        {
            try
            {
                UInt16 vid, pid;
                StringBuilder manuf = new StringBuilder(128);
                StringBuilder manufId = new StringBuilder(128);
                StringBuilder descr = new StringBuilder(128);
                StringBuilder serno = new StringBuilder(128);
                
                uint res = FT_EE_Read(_handle, out vid, out pid, manuf, manufId, descr, serno);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Clears a pending signal so that a following wait reflects only new notifications.
        /// </summary>
        public void ResetRxEvent()
        {
            _rx.Reset();
        }

        public WaitHandle WaitOnReceive
        {
            get
            {
                return _rx;
            }
        }

        /// <summary>
        /// The byte type caps the value at 255, and the setter rejects 0 and 1. The cache is
        /// updated only after the driver accepts the value. The initial 16 is never sent to the
        /// device, so the getter reports it until the setter runs.
        /// </summary>
        public byte LatencyTimer
        {
            set
            {
                if (value < 2)
                {
                    throw new Exception("Latency must be in range of 2 - 255");
                }

                FT_STATUS ftStatus;
                if ((ftStatus = FT_SetLatencyTimer(_handle, value)) != FT_STATUS.FT_OK)
                {
                    throw new Exception(ftStatus.ToString());
                }

                // latency cached
                _latency = value;
            }
            get
            {
                return _latency;
            }
        }

        /// <summary>
        /// Reflects only the local handle field, not whether the device is still attached.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return _handle != IntPtr.Zero;
            }
        }

        private IntPtr ToHandle()
        {
            return _handle;
        }

        public string SerialNumber
        {
            get
            {
                return _sn;
            }
        }

        public string Description
        {
            get
            {
                return _desc;
            }
        }

        /// <summary>
        /// Exposes the raw handle; a null port throws NullReferenceException, and a closed port
        /// yields IntPtr.Zero.
        /// </summary>
        public static implicit operator IntPtr(FtdiUsbPort port)
        {
            return port.ToHandle();
        }

        /// <summary>
        /// On failure no instance is created and the exception message is the status name.
        /// </summary>
        public static FtdiUsbPort OpenWithSN(string serialNo)
        {
            IntPtr handle;
            var ftStatus = FT_OpenEx(serialNo, FT_OPEN_BY_SERIAL_NUMBER, out handle);

            if (ftStatus != FT_STATUS.FT_OK)
                throw new Exception(ftStatus.ToString());

            return new FtdiUsbPort(handle);
        }

        /// <summary>
        /// Returns true or throws; the modem status bits themselves are discarded.
        /// </summary>
        public bool CheckModem()
        {
            uint res;
            var status = FT_GetModemStatus(_handle, out res);
            if (status != FT_STATUS.FT_OK)
                throw new Exception(status.ToString());

            return true;
        }

        /// <summary>
        /// Exceptions from this class carry ftStatus.ToString() as their message, so a status named
        /// FT_IO_ERROR is found by substring match.
        /// </summary>
        public static bool IsIoError(string errorText)
        {
            return errorText.Contains("FT_IO_ERROR");
        }
    }

    #region Helper classes
    /// <summary>
    /// Named byte values matching the literals passed to FT_SetDataCharacteristics.
    /// </summary>
    static class FT_DATA_BITS
    {
        public const byte FT_BITS_8 = 8;
        public const byte FT_BITS_7 = 7;
    }
    static class FT_STOP_BITS
    {
        public const byte FT_STOP_BITS_1 = 0;
        public const byte FT_STOP_BITS_2 = 2;
    }
    #endregion
}

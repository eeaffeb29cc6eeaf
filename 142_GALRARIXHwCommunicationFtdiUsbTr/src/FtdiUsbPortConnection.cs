/*
 * Exposes a single FtdiUsbPort as both the firmware transport and its connection, returning itself
 * from FwTransport. All open, close, reset, read and write calls and the wait handle getter run
 * under one lock, so they never interleave on the shared port. IsAvailable is not locked: it opens
 * a separate temporary port and closes it again. Read and Write require an open port and otherwise
 * throw InvalidOperationException.
 */
using System;
using System.Globalization;
using System.Threading;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.Hw.Communication.Fw.Interfaces;

namespace GALRARIX.Hw.Communication.FtdiUsbTransport
{
    public sealed class FtdiUsbPortConnection : IFwTransport, IFwTransportConnection
    {
        /// <summary>
        /// Monitor locks are re-entrant, so AssertUSBPortIsOpen can lock again while a caller
        /// already holds this lock.
        /// </summary>
        private readonly object _lockObject = new object();
        private readonly ISoftwareLog _logger;
        
        /// <summary>
        /// Null when never opened or after Close; a non-null port whose handle was lost is replaced
        /// on the next open.
        /// </summary>
        private FtdiUsbPort _usbPort;

        public FtdiUsbPortConnection(ISoftwareLog logger)
        {
            _logger = logger;
        }

        #region IFwTransport

        public int Write(string msg)
        {
            lock (_lockObject)
            {
                AssertUSBPortIsOpen();
                return _usbPort.Write(msg);
            }
        }

        public string Read()
        {
            lock (_lockObject)
            {
                AssertUSBPortIsOpen();
                var result = _usbPort.Read();

                _logger.Debug(string.Format(
                    CultureInfo.CurrentCulture, 
                    "USB port read: \"{0}\"", 
                    result));

                return result;
            }
        }

        /// <summary>
        /// Only fetching the handle is locked; callers wait on it outside the lock, so reads and
        /// writes are not blocked meanwhile.
        /// </summary>
        public WaitHandle WaitOnReceive
        {
            get
            {
                lock (_lockObject)
                {
                    AssertUSBPortIsOpen();
                    return _usbPort.WaitOnReceive;
                }
            }
        }

        public IFwTransport FwTransport
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Opening an already open port is a no-op, and the new baud rate is not applied in that
        /// case.
        /// </summary>
        public void OpenWithDeviceId(string deviceId, int baudRate)
        {
            lock (_lockObject)
            {
                if (_usbPort != null && _usbPort.IsOpen)
                    return;

                _usbPort = FtdiUsbPort.OpenWithSN(deviceId);

                // parameters from Pellalin appnote
                _usbPort.SetSerialUSBSettings((uint)baudRate);
            }
        }

        /// <summary>
        /// Any exception from opening, including FT_IO_ERROR, is logged and yields false. The
        /// temporary port is closed on every path, even when this device is already open through
        /// this connection.
        /// </summary>
        public bool IsAvailable(string deviceId)
        {
            // Pellalin devices return FT_IO_ERROR when they are opened but it isn't
            // them.  The USB object throws an exception when it gets an error code
            // from the DLL.
            var available = false;
            FtdiUsbPort usbPort = null;
            try
            {
                usbPort = FtdiUsbPort.OpenWithSN(deviceId);
                if (usbPort.IsOpen)
                    available = true;
            }
            catch (Exception ex)
            {
                _logger.Debug(string.Format(
                    CultureInfo.CurrentCulture,
                    "Pellalin USB connection is not available for {0}: {1}",
                    deviceId,
                    ex.Message));
            }

            // make sure it's closed
            try
            {
                if (usbPort != null) 
                    usbPort.Close();
            }
            catch (Exception ex)
            {
                _logger.Debug(string.Format(
                    CultureInfo.CurrentCulture,
                    "Exception closing USB port: {0}",
                    ex.Message));
            }
          
            return available;
        }
        
        public bool IsOpen()
        {
            lock (_lockObject)
            {
                return _usbPort != null && _usbPort.IsOpen;
            }
        }

        /// <summary>
        /// The field is cleared even if Close throws, so a later open starts from a fresh port.
        /// </summary>
        public void Close()
        {
            lock (_lockObject)
            {
                if (_usbPort == null)
                    return;

                try
                {
                    _usbPort.Close();
                }
                catch (Exception ex)
                {
                    _logger.Debug(string.Format(
                        CultureInfo.CurrentCulture,
                        "Exception closing USB port: {0}",
                        ex.Message));
                }
                
                _usbPort = null;
            }
        }

        /// <summary>
        /// Does nothing when no port exists; reopen errors inside the port's Reset are logged
        /// rather than thrown.
        /// </summary>
        public void Reset()
        {
            lock (_lockObject)
            {
                if (_usbPort == null)
                    return;

                _usbPort.Reset();
            }
        }

        #endregion

        private void AssertUSBPortIsOpen()
        {
            lock (_lockObject)
            {
                if (_usbPort == null || !_usbPort.IsOpen)
                {
                    throw new InvalidOperationException("Attempt to access USB port when it is not open.");
                }
            }
        }
    }
}

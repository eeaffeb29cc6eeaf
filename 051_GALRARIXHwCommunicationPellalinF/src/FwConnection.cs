using System;
using System.Collections.Generic;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.Hw.Communication.Fw.Interfaces;


namespace GALRARIX.Hw.Communication.PellalinFwProtocol
{
    public sealed class FwConnection : IFwConnection, IDisposable
    {
        // serial port (USB VCP for now) we are communicating on
        private readonly IFwTransportConnection _fwTransportFwTransportConnection;

        // software logging
        private readonly ISoftwareLog _logger;

        // Serial port communications with the pellalin FW
        private IFwCommunication _fwCommunication;

        private bool _disposed;

     
        
        /// <summary>
        /// PellalinComm constructor: sets up the serial port connect and creates the event handler method for receiving
        /// data from the Pellalin FW.
        /// </summary>
        /// <param name="fwTransportConnection"></param>
        /// <param name="logger"></param>
        public FwConnection(IFwTransportConnection fwTransportConnection, ISoftwareLog logger)
        {
            if (fwTransportConnection == null)
            {
                throw new ArgumentNullException("usbPortConnection");
            }
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }
            _logger = logger;
            _fwTransportFwTransportConnection = fwTransportConnection;
            // One communication object lives for the whole connection; Connect and Reset start and
            // stop its thread.
            _fwCommunication = new FwCommunication(fwTransportConnection.FwTransport, logger);
        }

        /// <summary>
        /// Connect to the given device id.
        /// </summary>
        /// <param name="deviceId"></param>
        public void Connect(string deviceId)
        {
            if (deviceId == null)
            {
                throw new ArgumentNullException("deviceId");
            }
            if (deviceId == "")
            {
                throw new ArgumentException("deviceId");
            }

            _logger.Debug("FwConnection.Connect");
            _logger.Info("FwConnection connecting to " + deviceId);
            try
            {
                // Opens at a fixed 115200 baud.
                _fwTransportFwTransportConnection.OpenWithDeviceId(deviceId, 115200);
                _fwCommunication.StartReceiving();
            }
            catch (Exception e)
            {
                _logger.Warning("FwConnection.Connect failed: " + e.Message);
                // Make sure everything is cleaned up.
                CleanUp();
                // Throw a new exception.
                throw new FwCommunicationException("Failed to connect to FW.", e);
            }
            _logger.Debug("FwConnection.Connect success");
        }

        /// <summary>
        /// Disconnect from the USB port
        /// </summary>
        public void Disconnect()
        {
            _logger.Debug("FwConnection.Disconnect");
            CleanUp();
        }

        /// <summary>
        /// Use this to reset the USB connection: stops comms, resets
        /// and re-starts comms.
        /// </summary>
        public void Reset()
        {
            _logger.Debug("FwConnection.Reset");
            // The reader is stopped first so that it does not read from the transport during its
            // reset. Pending commands complete with an error.
            _fwCommunication.StopReceiving();
            _fwTransportFwTransportConnection.Reset();
            _fwCommunication.StartReceiving();
        }

        /// <summary>
        /// Search for a list of available ports. The first one found connectable is returned.
        /// </summary>
        /// <param name="deviceIds"></param>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public bool IsAvailable(IEnumerable<string> deviceIds, out string deviceId)
        {
            // Returns the first id that reports available; the rest are not checked.
            foreach (var id in deviceIds)
            {
                if (_fwTransportFwTransportConnection.IsAvailable(id))
                {
                    deviceId = id;
                    return true;
                }
            }
            deviceId = null;
            return false;
        }

        /// <summary>
        /// Check if the connection is open.
        /// </summary>
        /// <returns></returns>
        public bool IsOpen()
        {
            return _fwTransportFwTransportConnection.IsOpen();
        }

        /// <summary>
        /// Pellalin communications object
        /// </summary>
        public IFwCommunication FwCommunication
        {
            get { return _fwCommunication; }
        }


        /// <summary>
        /// Cleanup from the connection.
        /// </summary>
        private void CleanUp()
        {
            try
            {
                _fwCommunication.StopReceiving();
            }
            catch (Exception e)
            {
                _logger.Warning("FwConnection could not stop receive thread: " + e.Message);
                // Keep going!
            }

            try
            {
                // Each cleanup step is tried even if the one before it failed.
                _fwTransportFwTransportConnection.Close();
            }
            catch (Exception e)
            {
                _logger.Warning("FwConnection could not close USB usbPort: " + e.Message);
                // Keep going!
            }
        }

        #region IDisposable interface

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                // Closes the transport connection, then disposes the communication object.
                CleanUp();
                if (_fwCommunication != null)
                {
                    _fwCommunication.Dispose();
                    _fwCommunication = null;
                }
            }
            _disposed = true;
        }

        ~FwConnection()
        {
            Dispose(false);
        }

        #endregion
    }
}

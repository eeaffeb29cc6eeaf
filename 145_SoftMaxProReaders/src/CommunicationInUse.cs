using System;
using GALRARIX.DeviceInterface;
using GALRARIX.ExceptionLogging;
using SoftMaxPro.Logger;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// This class keeps track of how many times a Communication object has been requested
    /// </summary>
    public class CommunicationInUse
    {
        private readonly Communication mCommunication;
        /// <summary>
        /// Number of holders that still use the shared connection; the constructor counts the first
        /// holder.
        /// </summary>
        private int mCount;

        /// <summary>
        /// Saves the communication object to this object
        /// </summary>
        /// <param name="communication"></param>
        public CommunicationInUse(Communication communication)
        {
            mCommunication = communication;
            mCount = 1;
        }

        /// <summary>
        /// Checks the communication object to see if it is null
        /// </summary>
        /// <returns>true if the communication object is null,false otherwise</returns>
        public bool IsCommunicationNull()
        {
            return mCommunication == null;
        }

        /// <summary>
        /// Returns the communication object and increments the count
        /// </summary>
        /// <returns>The Communication object</returns>
        public Communication GetCommunication()
        {
            // Every caller is counted as a user, so each call must be paired with
            // ReleaseCommunication.
            mCount++;
            return mCommunication;
        }

        /// <summary>
        /// Decrements the call count and Disposes of the communication object and removes if
        /// if it is no longer in use.
        /// </summary>
        /// <returns>True if the communication object is released from use, false otherwise</returns>
        public bool ReleaseCommunication()
        {
            mCount--;
            // The object is disposed when the last user releases it; after that the caller must
            // drop this wrapper, because later calls would return a disposed object.
            if (mCount <= 0)
            {
                //If Dispose is never called on the SerialPort
                //object Windows Failover Clustering driver will prevent the
                //system from shutting down.

                //It prevents the system from shutting down beacause
                //sockets can't be closed until the serial port is closed
                try
                {
                    mCommunication.Dispose();
                }
                catch (UnauthorizedAccessException ex)
                {
                    SmpLogger.Error(ex.Message);
                    // suppress exception and let driver display error message in readers tray
                }
                return true;
            }
            return false;
        }
    }
}

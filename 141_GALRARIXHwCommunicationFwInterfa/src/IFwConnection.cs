/*
 * Manages a device connection: checks a set of candidate device ids for one that is available,
 * connects, disconnects and resets, and exposes the communication object used over it.
 */
using System;
using System.Collections.Generic;

namespace GALRARIX.Hw.Communication.Fw.Interfaces
{
    public interface IFwConnection : IDisposable
    {
        
        IFwCommunication FwCommunication { get; }
        bool IsAvailable(IEnumerable<string> deviceIds, out string deviceId);
        bool IsOpen();
        void Connect(string deviceId);
        void Disconnect();
        void Reset();
    }
}

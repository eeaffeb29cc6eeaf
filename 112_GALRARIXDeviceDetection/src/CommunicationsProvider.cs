/*
 * Abstract base for sources of Communication objects, which lists all available ones or gets one
 * by name, each paired with a matching release call.
 */
using System.Collections.Generic;
using GALRARIX.DeviceInterface;


namespace GALRARIX.DeviceDetection
{
    public abstract class CommunicationsProvider
    {
        public abstract ICollection<Communication> GetAvailableCommunications();
        public abstract void ReleaseAvailableCommunications();
        public abstract Communication GetCommunication(string communicationName);
        public abstract void ReleaseCommunication(string communicationName);       
    }
}

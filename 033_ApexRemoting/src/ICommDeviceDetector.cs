using System;
using System.Threading;

namespace Apex.Remoting
{
    /// <summary>
    /// info about the device list that has changed
    /// </summary>
    public partial class DeviceListChangedArgs : EventArgs
    {
        /// <summary>
        /// only the changes
        /// </summary>
        public ICommDevice[] ChangedDeviceList { get; private set; }
        /// <summary>
        /// complete detector list
        /// </summary>
        public ICommDevice[] TotalDeviceList { get; private set; }
        /// <summary>
        /// call the base with the correct data
        /// </summary>		
        public DeviceListChangedArgs(ICommDevice[] totalList, ICommDevice[] changedList)
        {
            // Both arrays are stored by reference as given; no copy is made and null is not
            // checked.
            TotalDeviceList = totalList;
            ChangedDeviceList = changedList;
        }
    }

    /// <summary>
    /// a device detector has the info about all the ports on the system, and can detect wehter its an instrument or a port free of instrument
    /// timings and details of detection is done in the device detect worker and only polling is done here
    /// </summary>
    public interface ICommDeviceDetector
    {
        #region public methods and interface
        /// <summary>
        /// set to true for the thread is polling on a regular basis.
        /// </summary>
        bool IsPolling { get; }
        /// <summary>
        /// interval in seconds how often to poll.  
        /// </summary>
        int PollingIntervalInSeconds { get; set; }
        /// <summary>
        /// polling should also poll non-astm
        /// </summary>
        bool PollNonAstm { get; set; }
        /// <summary>
        /// at what priority should the thread be polling
        /// </summary>
        ThreadPriority PollPriority { get; set; }
        /// <summary>
        /// start the thread for polling.
        /// </summary>
        void StartPolling(bool useOnlyOnePort);
        /// <summary>
        /// attempt to stop polling, blocking if polling is in progress.  
        /// </summary>
        void StopPolling();
        /// <summary>
        /// forces a poll roundtrip just once, 
        /// don't wait for it to be done, this is asyncrnous
        /// then forces it to be done even if class is not polling
        /// use return args to compare the results of Quick polling and roundtrip
        /// </summary>
        void ForcePollRoundtrip();
        /// <summary>
        /// forces a poll roundtrip just once, 
        /// don't wait for it to be done, this is asyncrnous
        /// then forces it to be done even if class is not polling
        /// use return args to compare the results of Quick polling and roundtrip
        /// </summary>
        void ForcePollRoundtrip(DeviceListTypes dl);
        /// <summary>
        /// we also have to ignore some devices (found our problematically to be readers)
        /// e.g. this is the FluroImager which is a PMT1 reader, but has also a uC driver on it
        /// and we can't use that device.
        /// </summary>
        /// <param name="commDevice"></param>
        void AddDeviceToIgnore(ICommDevice commDevice);
        /// <summary>
        /// we also have to ignore some devices (found our problematically to be readers)
        /// e.g. this is the FluroImager which is a PMT1 reader, but has also a uC driver on it
        /// and we can't use that device.
        /// </summary>
        /// <param name="commDevice"></param>
        void RemoveDeviceToIgnore(ICommDevice commDevice);
        #endregion



        #region events
        /// <summary>
        /// when ports have been disabled during polling, we raise this event to let other know
        /// about that. 
        /// </summary>
        event EventHandler PortsAutoDisabled;
        /// <summary>
        /// event raised whenever polling finishes AND a change occured
        /// </summary>
        event EventHandler<DeviceListChangedArgs> DeviceListChanged;
        #endregion
    }
}

using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

namespace Apex.Remoting
{
    /// <summary>
    /// Server contract for attendees. Most calls take the attendee id given at Join, and control
    /// calls act on the device the attendee holds through GainControl.
    /// </summary>
    [ComVisible(false)]
    public interface ICommServer
    { 
        /// <summary>
        /// devices list
        /// </summary>
        ICommDevice[] Devices { get; }
        /// <summary>
        /// Join the UI module to the communication serivce
        /// </summary>
        /// <param name="name">UI module member name</param>
        /// <param name="att">The UI module adress</param>
        void Join(string name, ICommAttendee att);
        /// <summary>
        /// start a datacapture session
        /// </summary>
        /// <param name="attID">the attendee requesting sessions</param>
        /// <param name="sessionID">the session id</param>
        /// <param name="protGUID">the protocol guid</param>
        /// <param name="resultID">the resulting sessionid</param>
        /// <returns>error code if error</returns>
        int StartSession(string attID, int sessionID, string protGUID, string resultID);
        /// <summary>
        /// ends the datacapture session
        /// </summary>
        /// <param name="sessionID">the session id</param>
        void EndSession(int sessionID);
        /// <summary>
        /// Sending a command to the device
        /// </summary>
        /// <param name="attID">UI module id</param>
        /// <param name="cmd">command sent</param>
        /// <param name="nrResp">the nr of responses expected</param>
        /// <param name="timeOut">the timeout time in miliseconds</param>
        void SendCommand(string attID, string cmd, int nrResp, int timeOut);
        /// <summary>
        /// Sending a sequence of command to the device ... 
        /// </summary>
        /// <param name="sender">the caller's id ... </param>
        /// <param name="cmd">the commands in an array</param>
        /// <param name="nrRespPerCommand">resp for each command ... </param>
        /// <param name="timeOut">the timeout time in miliseconds</param>
        void SendSequence(string sender, string[] cmd, int nrRespPerCommand, int timeOut);
        /// <summary>
        /// Exit this communication session
        /// </summary>
        /// <param name="attID">UI module ID</param>
        void Exit(string attID);
        /// <summary>
        /// The control over the specified device
        /// </summary>
        /// <param name="attID">UI module ID</param>
        /// <param name="dev">the device</param>
        /// <param name="state">new status for the device</param>
        /// <returns>the MemoryStream object</returns>
        MemoryStream GainControl(string attID, ICommDevice dev, DeviceStates state);
        /// <summary>
        /// Releases the currently controlled device
        /// </summary>
        /// <param name="attID">UI module ID</param>
        /// <param name="ignoreActive">ignore the active flags in the command and device</param>
        void ReleaseControl(string attID, bool ignoreActive);
        /// <summary>
        /// Saving the state of the instrument
        /// </summary>
        /// <param name="dev">the device</param>
        /// <param name="mstream">the MemoryStream object</param>
        /// <param name="prevText">unused</param>
        void SaveInstrument(ICommDevice dev, MemoryStream mstream, string prevText);
        /// <summary>
        /// removes an instrument from the imported device list
        /// </summary>
        /// <param name="dev">the device which should be removed from the list</param>
        void UninstallInstrument(ICommDevice dev);
        /// <summary>
        /// same as install but not private, as it's called externaly
        /// </summary>
        /// <param name="typeName">the type of the new virtual intrument</param>
        /// <returns>the CommDevice which was just added</returns>
        ICommDevice InstallInstrument(string typeName);
        /// <summary>
        /// Returns the saved session list for the specified protocol
        /// </summary>
        /// <param name="attID">UI module ID</param>
        /// <param name="protocolID">the protocol ID</param>
        /// <returns>arraylist</returns>
        ArrayList GetStoredSessions(string attID, string protocolID, string instrumentID);
        /// <summary>
        /// string of the current properties
        /// </summary>
        ArrayList DatabaseProperties { get; set; }

        /// <summary>
        /// Despite the Get prefix, this is a read-only property.
        /// </summary>
        ArrayList GetSQLServers { get; }
        /// <summary>
        /// deletes a stored session
        /// </summary>
        bool DeleteSession(DateTime date, int session, bool all);
        /// <summary>
        /// The server machine's name, separate from the host name of each attendee.
        /// </summary>
        string HostName { get; }
        /// <summary>
        /// Stop request naming its sender; compare with ICommunicationDialog.Stop.
        /// </summary>
        void Stop(string sender);

        //a file has been uploaded
        void UploadFW(string attID, ICommDevice dev, FWTypes fwType, MemoryStream file, byte[] hash, int fileSize);

        /// <summary>
        /// Releases the given device on behalf of the attendee; compare with ReleaseControl, which
        /// takes no device.
        /// </summary>
        void ReleaseInstrument(string attID, ICommDevice dev);
        /// <summary>
        /// The port to check is passed as an ICommDevice.
        /// </summary>
        string CheckPortState(string attID, ICommDevice port);
        //properly support this property, instead of using underlying non-standard form API
        /// <summary>
        /// is the reader diagnostic mode enabled or not
        /// </summary>
        bool ReaderDiagnosticMode { get; set; }
        /// <summary>
        /// Register and unregister must be given the same attendee, intercepter and device to match
        /// up.
        /// </summary>
        void RegisterIntercepter(string attID, ICommIntercepter intcp, ICommDevice interceptOn);
        void UnregisterIntercepter(string attID, ICommIntercepter intcp, ICommDevice interceptOn);
        /// <summary>
        /// Overload that also names the port to intercept.
        /// </summary>
        void RegisterIntercepter(string attID, ICommIntercepter intcp, ICommDevice interceptOn, string port);
        /// <summary>
        /// Refresh(DeviceListTypes) takes flags that can be combined, e.g. Connected | ExcludeUSB.
        /// </summary>
        void Refresh();
        void Refresh(DeviceListTypes dl);
    }
}

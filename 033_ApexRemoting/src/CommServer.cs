using System.ComponentModel;
using System.IO;
using System.Collections;

namespace Apex.Remoting
{
    /// <summary>
    /// the implementation of the communication server
    /// </summary>
    public sealed class CommServer : Component, ICommServer
    {
        /// <summary>
        /// concrete implementation actor object to send calls to
        /// </summary>
        private CommServerImpl mImpl;
        /// <summary>
        /// returns the devices
        /// </summary>
        public ICommDevice[] Devices
        {
            // Every member below only forwards to mImpl; nothing in this class assigns mImpl, so
            // each member depends on it being set before use.
            get { return mImpl.Devices; }
        }

    #region ICommServerImplementation

        /// <summary>
        /// join a device
        /// </summary>
        /// <param name="name">name of device</param>
        /// <param name="att">attendee reference</param>
        public void Join(string name, ICommAttendee att)
        {
            // Join and Exit bracket an attendee's session on the server.
            mImpl.Join(name, att);
        }

        /// <summary>
        /// starts a new session
        /// </summary>
        /// <param name="attID">attended id</param>
        /// <param name="sessionID">session id</param>
        /// <param name="protGUID">protocol guid</param>
        /// <param name="resultID">result of id</param>
        /// <returns>session id</returns>
        public int StartSession(string attID, int sessionID, string protGUID, string resultID)
        {
            return mImpl.StartSession(attID, sessionID, protGUID, resultID);
        }

        /// <summary>
        /// ends a session
        /// </summary>
        /// <param name="sessionID">session id</param>
        public void EndSession(int sessionID)
        {
            mImpl.EndSession(sessionID);
        }

        /// <summary>
        /// sends a command
        /// </summary>
        /// <param name="attID">attended id</param>
        /// <param name="cmd">the command to be sent</param>
        /// <param name="nrResp">number of responses</param>
        /// <param name="timeOut">timeout to wait for</param>
        public void SendCommand(string attID, string cmd, int nrResp, int timeOut)
        {
            mImpl.SendCommand(attID, cmd, nrResp, timeOut);
        }

        /// <summary>
        /// sends a sequence of commands
        /// </summary>        
        /// <param name="attID">attended id</param>
        /// <param name="cmd">the commands to be sent</param>
        /// <param name="nrRespPerCommand">number of responses</param>
        /// <param name="timeOut">timeout to wait for</param>
        public void SendSequence(string attID, string[] cmd, int nrRespPerCommand, int timeOut)
        {
            mImpl.SendSequence(attID, cmd, nrRespPerCommand, timeOut);
        }

        /// <summary>
        /// silently exits 
        /// </summary>
        /// <param name="attID">attended id</param>
        public void Exit(string attID)
        {
            mImpl.Exit(attID);
        }

        /// <summary>
        /// gains the control given a device and a state
        /// </summary>
        /// <param name="attID">attended id</param>
        /// <param name="dev">the device</param>
        /// <param name="state">the state</param>
        /// <returns>mem stream</returns>
        public MemoryStream GainControl(string attID, ICommDevice dev, DeviceStates state)
        {
            // The returned stream comes straight from mImpl and is not copied here.
            return mImpl.GainControl(attID, dev, state);
        }

        /// <summary>
        /// releases the control
        /// </summary>
        /// <param name="attID">attended id</param>
        /// <param name="ignoreActive">ignore if it is active</param>
        public void ReleaseControl(string attID, bool ignoreActive)
        {
            // ignoreActive is passed through as given; see ICommServer.ReleaseControl for its
            // meaning.
            mImpl.ReleaseControl(attID, ignoreActive);
        }

        /// <summary>
        /// saves an instrument
        /// </summary>
        /// <param name="dev">the device</param>
        /// <param name="mstream">mem stream</param>
        /// <param name="prevText">prev txt</param>
        public void SaveInstrument(ICommDevice dev, MemoryStream mstream, string prevText)
        {
            mImpl.SaveInstrument(dev, mstream, prevText);
        }

        /// <summary>
        /// uninstalls an instrument
        /// </summary>
        /// <param name="dev">the device</param>
        public void UninstallInstrument(ICommDevice dev)
        {
            mImpl.UninstallInstrument(dev);
        }

        /// <summary>
        /// installs an instrument
        /// </summary>
        /// <param name="typeName">the type name</param>
        /// <returns>the device</returns>
        public ICommDevice InstallInstrument(string typeName)
        {
            return mImpl.InstallInstrument(typeName);
        }

        /// <summary>
        /// gets the stored sessions
        /// </summary>
        /// <param name="attID">attended id</param>
        /// <param name="protocolID">protocol id</param>
        /// <param name="instrumentID">instrument id</param>
        /// <returns>array of stored sessions</returns>
        public ArrayList GetStoredSessions(string attID, string protocolID, string instrumentID)
        {
            return mImpl.GetStoredSessions(attID, protocolID, instrumentID);
        }

        /// <summary>
        /// the database properties
        /// </summary>
        public ArrayList DatabaseProperties
        {
            get { return mImpl.DatabaseProperties; }
            set { mImpl.DatabaseProperties = value; }
        }

        /// <summary>
        /// the servers sql
        /// </summary>
        public ArrayList GetSQLServers
        {
            get { return mImpl.GetSQLServers; }
        }

        /// <summary>
        /// delete the session
        /// </summary>
        /// <param name="date">create date</param>
        /// <param name="session">session id</param>
        /// <param name="all">true/false</param>
        /// <returns>true/false</returns>
        public bool DeleteSession(System.DateTime date, int session, bool all)
        {
            return mImpl.DeleteSession(date, session, all);
        }

        /// <summary>
        /// the host name
        /// </summary>
        public string HostName
        {
            get { return mImpl.HostName; }
        }

        /// <summary>
        /// sends stop sendCommand
        /// </summary>
        /// <param name="sender">stop sender</param>
        public void Stop(string sender)
        {
            mImpl.Stop(sender);
        }

        /// <summary>
        /// uploads a firmware
        /// </summary>
        /// <param name="attID">attended id</param>
        /// <param name="dev">the device </param>
        /// <param name="fwType">the firmware type</param>
        /// <param name="file">the file</param>
        /// <param name="hash">the hash</param>
        /// <param name="fileSize">file size</param>
        public void UploadFW(string attID, ICommDevice dev, FWTypes fwType, MemoryStream file, byte[] hash, int fileSize)
        {
            // hash and fileSize are passed on unchecked; any check of them against file is left to
            // mImpl.
            mImpl.UploadFW(attID, dev, fwType, file, hash, fileSize);
        }

        /// <summary>
        /// releases an instrument
        /// </summary>
        /// <param name="attID">attended id</param>
        /// <param name="dev">the device</param>
        public void ReleaseInstrument(string attID, ICommDevice dev)
        {
            mImpl.ReleaseInstrument(attID, dev);
        }

        /// <summary>
        /// checks the port state
        /// </summary>
        /// <param name="attID">attended id</param>
        /// <param name="port">the port</param>
        /// <returns>the state</returns>
        public string CheckPortState(string attID, ICommDevice port)
        {
            return mImpl.CheckPortState(attID, port);
        }

        //properly support this property, instead of using underlying non-standard form API
        /// <summary>
        /// the reader diagnostic mode
        /// </summary>
        public bool ReaderDiagnosticMode
        {
            get { return mImpl.ReaderDiagnosticMode; }
            set { mImpl.ReaderDiagnosticMode = value; }
        }

        /// <summary>
        /// registers an intercepter
        /// </summary>
        /// <param name="attID">attended id</param>
        /// <param name="intcp">may the intercepter be diagnostic</param>
        /// <param name="interceptOn">the device</param>
        public void RegisterIntercepter(string attID, ICommIntercepter intcp, ICommDevice interceptOn)
        {
            mImpl.RegisterIntercepter(attID, intcp, interceptOn);
        }
        /// <summary>
        /// unregisters the intercepter
        /// </summary>
        /// <param name="attID">attended id</param>
        /// <param name="intcp">the intercepter</param>
        /// <param name="interceptOn">the device</param>
        public void UnregisterIntercepter(string attID, ICommIntercepter intcp, ICommDevice interceptOn)
        {
            mImpl.UnregisterIntercepter(attID, intcp, interceptOn);
        }
		/// <summary>
        /// registers an intercepter
        /// </summary>
        /// <param name="attID">attended id</param>
        /// <param name="intcp">may the intercepter be diagnostic</param>
        /// <param name="interceptOn">the device</param>
		/// <param name="port">the port to intercept</param>
		public void RegisterIntercepter(string attID, ICommIntercepter intcp, ICommDevice interceptOn, string port)
		{
            // Overload that also names the port to intercept.
            mImpl.RegisterIntercepter(attID, intcp, interceptOn, port);
		}
        /// <summary>
        /// refreshes devices
        /// </summary>
        public void Refresh()
        {
            mImpl.Refresh();
        }
        /// <summary>
        /// reresh devices by type
        /// </summary>
        /// <param name="dl"></param>
        public void Refresh(DeviceListTypes dl)
        {
            // dl is a flags value, so several filters can be passed together.
            mImpl.Refresh(dl);
        }
        #endregion
    }
}

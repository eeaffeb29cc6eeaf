/*
 * Implements ICommServer by forwarding each member, with its arguments unchanged, to the object
 * the static Server property returns, and adds no checks or state of its own. Server is a property
 * and not a cached field, so each method call and each property get or set first calls
 * InProcessServerStub.StartService and then reads ServerInstance again.
 */
using System.Collections;
using System.IO;

namespace Apex.Remoting
{
    /// <summary>
    /// The server behind CommServer: every call goes to the process's in-process server, which is
    /// started on first use.
    /// </summary>
    internal sealed class CommServerImpl : ICommServer
    {
        private static ICommServer Server
        {
            get
            {
                // StartService is called on every access and before ServerInstance is read, so no
                // caller has to start the service itself before its first call.
                InProcessServerStub.StartService();
                return InProcessServerStub.ServerInstance;
            }
        }

        /// <summary>
        /// Each read asks the server for the array again; nothing is cached here.
        /// </summary>
        public ICommDevice[] Devices => Server.Devices;

        public void Join(string name, ICommAttendee att) => Server.Join(name, att);

        public int StartSession(string attID, int sessionID, string protGUID, string resultID) => Server.StartSession(attID, sessionID, protGUID, resultID);

        public void EndSession(int sessionID) => Server.EndSession(sessionID);

        public void SendCommand(string attID, string cmd, int nrResp, int timeOut) => Server.SendCommand(attID, cmd, nrResp, timeOut);

        public void SendSequence(string sender, string[] cmd, int nrRespPerCommand, int timeOut) => Server.SendSequence(sender, cmd, nrRespPerCommand, timeOut);

        public void Exit(string attID) => Server.Exit(attID);

        public MemoryStream GainControl(string attID, ICommDevice dev, DeviceStates state) => Server.GainControl(attID, dev, state);

        public void ReleaseControl(string attID, bool ignoreActive) => Server.ReleaseControl(attID, ignoreActive);

        public void SaveInstrument(ICommDevice dev, MemoryStream mstream, string prevText) => Server.SaveInstrument(dev, mstream, prevText);

        public void UninstallInstrument(ICommDevice dev) => Server.UninstallInstrument(dev);

        public ICommDevice InstallInstrument(string typeName) => Server.InstallInstrument(typeName);

        public ArrayList GetStoredSessions(string attID, string protocolID, string instrumentID) => Server.GetStoredSessions(attID, protocolID, instrumentID);

        /// <summary>
        /// Both accessors go straight to the server, so a get returns whatever the server holds,
        /// not a value kept by this class.
        /// </summary>
        public ArrayList DatabaseProperties
        {
            get { return Server.DatabaseProperties; }
            set { Server.DatabaseProperties = value; }
        }

        /// <summary>
        /// A property despite its name: each read asks the server for the list.
        /// </summary>
        public ArrayList GetSQLServers => Server.GetSQLServers;

        public bool DeleteSession(System.DateTime date, int session, bool all) => Server.DeleteSession(date, session, all);

        public string HostName => Server.HostName;

        public void Stop(string sender) => Server.Stop(sender);

        /// <summary>
        /// The hash and size are passed on unchanged; nothing here compares them with the stream.
        /// </summary>
        public void UploadFW(string attID, ICommDevice dev, FWTypes fwType, MemoryStream file, byte[] hash, int fileSize) => Server.UploadFW(attID, dev, fwType, file, hash, fileSize);

        public void ReleaseInstrument(string attID, ICommDevice dev) => Server.ReleaseInstrument(attID, dev);

        public string CheckPortState(string attID, ICommDevice port) => Server.CheckPortState(attID, port);

        public bool ReaderDiagnosticMode
        {
            get { return Server.ReaderDiagnosticMode; }
            set { Server.ReaderDiagnosticMode = value; }
        }

        public void RegisterIntercepter(string attID, ICommIntercepter intcp, ICommDevice interceptOn) => Server.RegisterIntercepter(attID, intcp, interceptOn);

        public void UnregisterIntercepter(string attID, ICommIntercepter intcp, ICommDevice interceptOn) => Server.UnregisterIntercepter(attID, intcp, interceptOn);

        /// <summary>
        /// Each overload maps to the server overload with the same parameters, here the one that
        /// also takes a port name.
        /// </summary>
        public void RegisterIntercepter(string attID, ICommIntercepter intcp, ICommDevice interceptOn, string port) => Server.RegisterIntercepter(attID, intcp, interceptOn, port);

        public void Refresh() => Server.Refresh();

        public void Refresh(DeviceListTypes dl) => Server.Refresh(dl);
    }
}

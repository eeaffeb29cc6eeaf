using System.Runtime.InteropServices;
using System.Runtime.Remoting;

namespace Apex.Remoting
{
    /// <summary>
    /// Interface for the CommAttendee.
    /// UI (Command Station) module uses this interface to be notified when service communication event occured.
    /// </summary>
    [ComVisible(false)]
    public interface ICommAttendee
    {
        /// <summary>
        /// unique ID of the UI module
        /// </summary>
        string AttendeeID { get; }
        /// <summary>
        /// machine name of the UI module
        /// </summary>
        string HostName { get; }
        /// <summary>
        /// is the UI module only a spy
        /// </summary>
        bool IsSpy { get; }
        /// <summary>
        /// adds a new member to the communication serivce
        /// </summary>
        /// <param name="member">The new member</param>
        /// <param name="machine">The client machine where the member come from</param>
        void MemberJoined(string member, string machine);
        /// <summary>
        /// removes a member from the communication serivce
        /// the client must make sure that the EXIT is called
        /// </summary>
        /// <param name="member">The member to remove</param>
        /// <param name="machine">The client machine where the member come from</param>
        void MemberExited(string member, string machine);
        /// <summary>
        /// the communication serivce has sent a new data through the interface
        /// </summary>
        /// <param name="member">the origin of the command</param>
        /// <param name="dev">the device sending a response</param>
        /// <param name="msg">the message sent</param>
        /// <param name="n">the nr of message being sent</param>
        /// <param name="s1">unused</param>
        /// <param name="s2">unused</param>
        void MessageReceived(string member, ICommDevice dev, string msg, int n, string s1, string s2);
        /// <summary>
        /// the communication serivce has sent a notification about a sent data through the interface
        /// </summary>
        /// <param name="member">the origin of the command</param>
        /// <param name="dev">the device the message is sent to</param>
        /// <param name="cmd">the message being sent</param>
        void MessageSent(string member, ICommDevice dev, string cmd);
        /// <summary>
        /// a member has gained control (over a device)
        /// </summary>
        /// <param name="member">the member getting the control</param>
        /// <param name="machine">machine where the UI module comes from (where member comes from) </param>
        /// <param name="dev">the device being controlled</param>
        void ControlGained(string member, string machine, ICommDevice dev);

        /// <summary>
        /// a member has lost control (over a device)
        /// </summary>
        /// <param name="member">the member loosing control</param>
        /// <param name="machine">machine where the UI module comes from (where member comes from) </param>
        /// <param name="dev">the device no longer controlled</param> 
        void ControlLost(string member, string machine, ICommDevice dev);
        /// <summary>
        /// the communication server sends a notification about a device change
        /// </summary>
        /// <param name="dev">the device which causes a change in the list</param>
        /// <param name="reason">the type of the change</param>
        void DeviceListChanged(ICommDevice dev, DeviceListChangeReason reason);

        /// <summary>
        /// update progress during firmare upload
        /// the origin is always the communication service
        /// and the destination can be the current controlling UI module or fw uploader UI moduel
        /// </summary>
        /// <param name="member">controlling or uploader member</param>
        /// <param name="dev">device</param>
        /// <param name="status">update status</param>
        /// <param name="pecentDone">update status</param>
        /// <param name="error">error info</param>
        void FWUpdateProgress(string member, ICommDevice dev, string status, int pecentDone, RemotingException error);
    }
}

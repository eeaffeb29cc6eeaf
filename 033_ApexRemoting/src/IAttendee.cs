using System.Linq;

namespace Apex.Remoting
{
    /// <summary>
    /// this interface is an attendee representation from the server's perspective
    /// </summary>
    public interface IAttendee
    {
        /// <summary>
        /// a reference to the Remoting object
        /// 
        /// </summary>
        ICommAttendee RemotingAttendee { get; }
        /// <summary>
        /// The attendee's unique id.
        /// 
        /// </summary>
        string AttendeeID { get; }
        /// <summary>
        /// the dialog associated with this attendee (can be null)
        /// </summary>
        ICommunicationDialog Dialog { get; set;}
        /// <summary>
        /// Derived from the attendee id; see Attendee's constructor.
        /// </summary>
        string HostName { get; }
    }
}

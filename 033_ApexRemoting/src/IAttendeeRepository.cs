using System.Collections.Generic;

namespace Apex.Remoting
{
    /// <summary>
    /// repository of the attendees known to the server
    /// </summary>
    public interface IAttendeeRepository
    {
        /// <summary>
        /// adds a new attendee
        /// </summary>
        /// <param name="attID">attendee id</param>
        /// <param name="remotingAttendee">the remote attendee</param>
        /// <returns>the added attendee</returns>
        IAttendee Add(string attID, ICommAttendee remotingAttendee);
        /// <summary>
        /// removes an attendee
        /// </summary>
        /// <param name="attID">attendee id</param>
        void Remove(string attID);
        /// <summary>
        /// gets an attendee by id
        /// </summary>
        /// <param name="attID">attendee id</param>
        IAttendee this[string attID] { get; }
        /// <summary>
        /// gets an attendee by id
        /// </summary>
        /// <param name="attID">attendee id</param>
        /// <returns>the attendee or null</returns>
        IAttendee GetAttendee(string attID);
        /// <summary>
        /// checks whether the attendee is known
        /// </summary>
        /// <param name="attID">attendee id</param>
        /// <returns>true if known</returns>
        bool ContainsAttendee(string attID);
        /// <summary>
        /// finds the attendee that is in the communication with the given device
        /// </summary>
        /// <param name="dev">the device</param>
        /// <returns>the attendee or null</returns>
        IAttendee GetAttendeeInDialogWith(CommDevice dev);
        /// <summary>
        /// does the attendee have a dialog in progress
        /// </summary>
        /// <param name="attID">attendee id</param>
        /// <returns>true if it has</returns>
        bool ContainsDialog(string attID);
        /// <summary>
        /// all the attendees
        /// </summary>
        IEnumerable<IAttendee> Attendees { get; }
        /// <summary>
        /// all the spies
        /// </summary>
        IEnumerable<IAttendee> Spies { get; }
    }
}

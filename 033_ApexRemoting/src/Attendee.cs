/*
 * Holds one attendee's id, remoting callback and current dialog.
 */
using System;

namespace Apex.Remoting
{
	internal sealed class Attendee : IAttendee
	{
		public string AttendeeID { get; private set; }

		public ICommAttendee RemotingAttendee { get; private set; }

		public CommunicationDialog CommDialog { get; set; }

        ICommunicationDialog IAttendee.Dialog
		{
			get { return CommDialog; }
            // The as cast stores null for any dialog that is not a CommunicationDialog.
            set { CommDialog = value as CommunicationDialog; }
		}

		public string HostName { get; private set; }

		public Attendee(string attID, ICommAttendee remotingAttendee)
		{
			AttendeeID = attID;
            // HostName is the text after the last ':', or else after the last '-'. For example,
            // "Reader-PC01" gives "PC01". With neither separator, idx is -1 and the whole id is
            // kept.
            int idx = attID.LastIndexOf(":");
            if(idx < 0)
                idx = attID.LastIndexOf("-");
			HostName = attID.Substring(idx+1);
		    RemotingAttendee = remotingAttendee;
		}
    }
}

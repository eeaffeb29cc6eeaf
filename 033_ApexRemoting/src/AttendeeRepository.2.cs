using System;
using System.Collections.Generic;
using System.Xml;

namespace Apex.Remoting
{
	/// <summary>
	/// For now the repository contains attendees only. In the near future other objects should be added here
	/// e.g. the CommunicationDialog objects with the associated device objects
	/// </summary>
	internal sealed class AttendeeRepository : IAttendeeRepository
	{
		public IEnumerable<IAttendee> Attendees
		{
			get { return mAttendees.Values; }
		}

		public IEnumerable<IAttendee> Spies
		{
			get { return mSpies.Values; }
		}

#region private members

		/// <summary>
		/// Keyed by the normalized id "Name-HostName", not by the XML passed to Add and Remove.
		/// </summary>
		private Dictionary<string, Attendee> mAttendees = new Dictionary<string, Attendee>();
		private Dictionary<string, Attendee> mSpies = new Dictionary<string, Attendee>();

		/// <summary>
		/// Alias of mAttendees: every non-spy attendee counts as in dialog, whether or not it has a
		/// dialog.
		/// </summary>
		private Dictionary<string, Attendee> AttendeesInDialog
		{
			get { return mAttendees; }
		}

#endregion
		
		#region IAttendeeRepository Members

		/// <summary>
		/// attID must be XML with Attendee/AttendeeName@Name and Attendee/Machine@HostName; a
		/// missing node makes root null and throws.
		/// </summary>
		public IAttendee Add(string attID, ICommAttendee remotingAttendee)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, LoadXml does not fetch external DTDs or entities named in the
			// attendee XML.
			doc.XmlResolver = null;
			doc.LoadXml(attID);

			XmlElement root = (XmlElement)doc.SelectSingleNode("/Attendee/AttendeeName");
			string attendee = root.GetAttribute("Name");

			root = (XmlElement)doc.SelectSingleNode("/Attendee/Machine");
			string user = root.GetAttribute("HostName");
			attID = attendee + "-" + user;
			// The duplicate check covers only mAttendees, so a repeated spy id fails later in
			// mSpies.Add with its own ArgumentException.
			if(mAttendees.ContainsKey(attID))
			    throw new ArgumentException("Adding the same attendee twice");
			
            Attendee att = new Attendee(attID, remotingAttendee);
            // Any id containing "APT40" goes to the spy list; spies never get dialogs and are not
            // counted by ContainsAttendee.
            if(att.AttendeeID.Contains("APT40"))
			    mSpies.Add(att.AttendeeID, att);
			else
				mAttendees.Add(att.AttendeeID, att);
			return att;
		}

		/// <summary>
		/// Takes the same XML form as Add. Spies are dropped without any cleanup; an unknown id is
		/// ignored.
		/// </summary>
		public void Remove(string attID)
		{
			if (attID == null)
				return;

			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(attID);

			XmlElement root = (XmlElement)doc.SelectSingleNode("/Attendee/AttendeeName");
			string attendee = root.GetAttribute("Name");

			root = (XmlElement)doc.SelectSingleNode("/Attendee/Machine");
			string user = root.GetAttribute("HostName");
			attID = attendee + "-" + user;

			if (mSpies.ContainsKey(attID))
			{
				mSpies.Remove(attID);
				return;
			}
            
            //STRESS TEST: It appears that there's a transient here that we need to handle, i.e. possibly not in the dict
			if (!mAttendees.ContainsKey(attID))
				return;

			//need to remove all the communication dialogs with this attendee in case
			//the attendee is closed (not only the connection between them).
            Attendee att = mAttendees[attID];
			// The device control is released before the attendee is dropped, so the device is not
			// left held by an attendee that is gone.
			if (att.CommDialog != null)
            {
                // the comm dialog will release the control over the device, can destroy the communication wrappers ...
				att.CommDialog.ReleaseControl();
                // remove the communication dialog object
                att.CommDialog = null;
            }

			mAttendees.Remove(attID);
		}

		public IAttendee this[string attID]
		{
			get { return GetAttendee(attID); }
		}

		/// <summary>
		/// Expects the normalized "Name-HostName" id, not the XML form. Spies are checked first.
		/// </summary>
		public IAttendee GetAttendee(string attID)
		{
			if (attID == null)
				return null;

			if (mSpies.ContainsKey(attID))
				return mSpies[attID];

			if (mAttendees.ContainsKey(attID))
				return mAttendees[attID];

			return null;
		}

		/// <summary>
		/// Returns false for spies, even though GetAttendee finds them.
		/// </summary>
		public bool ContainsAttendee(string attID)
		{
			return mAttendees.ContainsKey(attID);
		}

		/// <summary>
		/// Find the attendee that is in the communication with the given device
		/// </summary>
		/// <param name="dev">The device</param>
		/// <returns>The Attendee object</returns>
		public IAttendee GetAttendeeInDialogWith(CommDevice dev)
		{
			// Returns the first match; dev must not be null, since Equals is called on it.
			foreach (Attendee att in AttendeesInDialog.Values)
				if (att.CommDialog != null && dev.Equals(att.CommDialog.Device))
					return att;

			return null;
		}
		/// <summary>
		/// does the attendee has any dialogs in progress with an instrument (returns false for spies registered with sessioncontrol)
		/// </summary>
		/// <param name="attID">The attendee Id</param>
		/// <returns>True if such association is established</returns>
		public bool ContainsDialog(string attID)
		{
			// The spy check is redundant with AttendeesInDialog today, but it keeps spies excluded
			// if that property changes.
			return (!mSpies.ContainsKey(attID) && AttendeesInDialog.ContainsKey(attID));
		}

		#endregion
	}
}

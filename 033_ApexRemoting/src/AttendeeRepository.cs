/*
 * Keeps a registry of attendees keyed by ID, with a second map holding the subset flagged as
 * spies. Instances come only from Generate, and callers register attendees through Add using their
 * remoting callback objects. Add returns the existing entry when the ID is already present, so a
 * repeated join never replaces it. Every map read and write takes the single mSyncRoot lock, and
 * the collection properties return array snapshots so callers can enumerate without holding it.
 * Each Attendee record pairs the ID and host with the callback object and carries the dialog it
 * currently holds, which GetAttendeeInDialogWith searches by device.
 */
using System.Collections.Generic;

namespace Apex.Remoting
{
    public class AttendeeRepository : IAttendeeRepository
    {
        public static IAttendeeRepository Generate()
        {
            return new AttendeeRepository();
        }

        private readonly object mSyncRoot = new object();
        private readonly Dictionary<string, Attendee> mAtts = new Dictionary<string, Attendee>();
        private readonly Dictionary<string, Attendee> mSpies = new Dictionary<string, Attendee>();

        private AttendeeRepository()
        {
        }

        public IAttendee GetAttendee(string attID)
        {
            // Returns null for an unknown ID; a null ID makes Dictionary.ContainsKey throw
            // ArgumentNullException.
            lock (mSyncRoot)
                return mAtts.ContainsKey(attID) ? mAtts[attID] : null;
        }

        public bool ContainsAttendee(string attID)
        {
            lock (mSyncRoot)
                return mAtts.ContainsKey(attID);
        }

        public IAttendee GetAttendeeInDialogWith(CommDevice dev)
        {
            // Linear scan returning the first attendee whose dialog targets this device;
            // CommDevice defines no == operator, so the match is by reference.
            lock (mSyncRoot)
                foreach (var att in mAtts)
                {
                    var attendee = att.Value;
                    if (attendee.Dialog != null && attendee.Dialog.Device == dev)
                        return attendee;
                }
            // Reached when nothing matches, including an empty repository.
            return null;
        }

        public bool ContainsDialog(string attID)
        {
            // GetAttendee takes the lock itself; an unknown ID yields false through the
            // null-conditional.
            var att = GetAttendee(attID);
            return att?.Dialog != null;
        }

        public IEnumerable<IAttendee> Attendees
        {
            get
            {
                lock (mSyncRoot)
                {
                    // Copying into a fresh array means later Add or Remove calls do not affect a
                    // caller's enumeration.
                    var arrayList = new Attendee[mAtts.Count];
                    mAtts.Values.CopyTo(arrayList, 0);
                    return arrayList;
                }
            }
        }

        public IEnumerable<IAttendee> Spies
        {
            get
            {
                lock (mSyncRoot)
                {
                    var arrayList = new Attendee[mSpies.Count];
                    mSpies.Values.CopyTo(arrayList, 0);
                    return arrayList;
                }
            }
        }

        public IAttendee Add(string attID, ICommAttendee remotingAttendee)
        {
            lock (mSyncRoot)
            {
                // ContainsAttendee and GetAttendee lock mSyncRoot again; Monitor locks are
                // reentrant, so these nested calls do not deadlock.
                if (!ContainsAttendee(attID))
                {
                    var att = new Attendee(attID, remotingAttendee.HostName, remotingAttendee);
                    mAtts.Add(attID, att);
                    // Spy membership is decided once, from IsSpy at add time.
                    if (remotingAttendee.IsSpy)
                        mSpies.Add(attID, att);
                }
                return GetAttendee(attID);
            }
        }

        public void Remove(string attID)
        {
            lock (mSyncRoot)
            {
                // Removing an unknown ID is a silent no-op.
                if (!ContainsAttendee(attID))
                    return;
                if (mSpies.ContainsKey(attID))
                    mSpies.Remove(attID);
                mAtts.Remove(attID);
            }
        }

        public IAttendee this[string attID] => GetAttendee(attID);
    }

    /// <summary>
    /// Record for one registered attendee; only Dialog can change after construction.
    /// </summary>
    internal class Attendee : IAttendee
    {
        private readonly string mId;
        private readonly ICommAttendee mComm;
        private ICommunicationDialog mDlg;
        private string mDevice;
        private readonly string mHost;

        public Attendee(string id, string host, ICommAttendee comm)
        {
            mId = id;
            mComm = comm;
            mHost = host;
        }

        public ICommAttendee RemotingAttendee => mComm;

        public string AttendeeID => mId;

        public ICommunicationDialog Dialog
        {
            get { return mDlg; }
            set { mDlg = value; }
        }

        public string HostName => mHost;
    }
}

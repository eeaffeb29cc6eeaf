/*
 * Immutable carriers that pack the arguments of one notification into a single object, so it can
 * be passed as the state of a thread-pool work item. Notification describes an event aimed at one
 * recipient. Message holds a dialog's text payload, or a progress value with an optional error.
 * NotificationMessage pairs the two for spy delivery. Every field is readonly and set only in a
 * constructor, so a worker thread can read these objects without locking.
 */
using System.Runtime.Remoting;

namespace Apex.Remoting
{
    class Notification
    {
        /// <summary>
        /// Selects which remoting callback the worker invokes on the recipient.
        /// </summary>
        readonly NotificationTypes mType;
        /// <summary>
        /// The attendee the event is about, which differs from the recipient in mAtt. It may be
        /// null, for example on the device-list broadcast after a progress update.
        /// </summary>
        readonly IAttendee mSubject;
        readonly ICommDevice mDev;
        /// <summary>
        /// The recipient: the worker calls back through this attendee's RemotingAttendee.
        /// </summary>
        readonly IAttendee mAtt;
        readonly DeviceListChangeReason mReas;

        /// <summary>
        /// The recipient comes first and the subject third, unlike the field order, so a swap at a
        /// call site would not be caught by the compiler.
        /// </summary>
        public Notification(
            IAttendee att,
            NotificationTypes type,
            IAttendee subject,
            ICommDevice dev,
            DeviceListChangeReason reas)

        {
            mType = type;
            mSubject = subject;
            mDev = dev;
            mAtt = att;
            mReas = reas;
        }

        public NotificationTypes Type
        {
            get { return mType; }
        }

        public IAttendee Subject
        {
            get { return mSubject; }
        }

        public ICommDevice Device
        {
            get { return mDev; }
        }

        public IAttendee Attendee
        {
            get { return mAtt; }
        }

        public DeviceListChangeReason Reason
        {
            get { return mReas; }
        }
    }

    class Message
    {
        readonly ICommunicationDialog mDlg;
        readonly string mMsg;
        /// <summary>
        /// On the message path this is a plain number. On the progress path it is the percentage
        /// done, for example 100 when the work is complete.
        /// </summary>
        readonly int mN;
        readonly string mS1;
        readonly string mS2;
        /// <summary>
        /// Set only by the progress constructor and null otherwise.
        /// </summary>
        readonly RemotingException mError;

        public Message(ICommunicationDialog dlg,
            string msg,
            int n,
            string s1,
            string s2)
        {
            mDlg = dlg;
            mMsg = msg;
            mN = n;
            mS1 = s1;
            mS2 = s2;
        }

        /// <summary>
        /// Chains to the main constructor with empty S1 and S2, then records the error.
        /// </summary>
        public Message(ICommunicationDialog dlg,
            string msg,
            int n,
            RemotingException error)
            : this(dlg, msg, n, "", "")
        {
            mError = error;
        }

        public ICommunicationDialog Dialog
        {
            get { return mDlg; }
        }

        public string Msg
        {
            get { return mMsg; }
        }

        public int N
        {
            get { return mN; }
        }

        public string S1
        {
            get { return mS1; }
        }

        public string S2
        {
            get { return mS2; }
        }

        public RemotingException Error
        {
            get { return mError; }
        }
    }

    /// <summary>
    /// Lets a single work-item state object carry both the spy recipient and the payload.
    /// </summary>
    class NotificationMessage
    {
        readonly Notification mNt;
        readonly Message mMsg;

        public NotificationMessage(Notification not, Message msg)
        {
            mNt = not;
            mMsg = msg;
        }

        public Notification Notification
        {
            get { return mNt; }
        }

        public Message Message
        {
            get { return mMsg; }
        }
    }
}

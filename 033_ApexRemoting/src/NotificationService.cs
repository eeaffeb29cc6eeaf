/*
 * Sends remoting callbacks to attendees on thread-pool threads, so callers never wait on a remote
 * call. Membership, control and device-list events go to every attendee except the subject. Spy
 * copies go to each spy. Receiver messages pass through a locked FIFO queue, and each queued work
 * item dequeues and delivers one message while holding mReceiverNotificationSync, so they arrive
 * in order and one at a time. Any exception thrown by a remote callback is caught on the worker
 * thread and reported through NotificationError.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Threading;


namespace Apex.Remoting
{

    public class NotificationService : INotificationService
    {

        /// <summary>
        /// Supplies the Attendees and Spies lists and an indexer that looks up an attendee by
        /// controller id.
        /// </summary>
        readonly IAttendeeRepository mAttendeeRepository;

        public static INotificationService Generate(IAttendeeRepository attendeeRepository)
        {
            return new NotificationService(attendeeRepository);
        }

        /// <summary>
        /// Each NotifyReceiverOnMessage call enqueues exactly one message and queues exactly one
        /// work item, so the queue length matches the number of pending work items.
        /// </summary>
        readonly Queue<Message> mReceiverMessages = new Queue<Message>();
        /// <summary>
        /// Held from dequeue through delivery. Even if work items start out of order, each one
        /// takes the current head, which keeps delivery in FIFO order.
        /// </summary>
        readonly object mReceiverNotificationSync = new object();

        NotificationService(IAttendeeRepository attendeeRepository)
        {
            mAttendeeRepository = attendeeRepository;
        }

        public void NotifyAttendees(NotificationTypes type, IAttendee subject, ICommDevice dev, DeviceListChangeReason reas)
        {
            foreach (var att in mAttendeeRepository.Attendees)
            {
                // These are interface references, so != compares identity. A null subject excludes
                // no one.
                if (att != subject)
                {
                    ThreadPool.QueueUserWorkItem(AsyncNotify, new Notification(att, type, subject, dev, reas));
                }
            }
        }

        public event EventHandler<NotificationErrorArgs> NotificationError;

        public void NotifyReceiverOnMessage(ICommunicationDialog dlg, string msg, int n, string s1, string s2)
        {
            Trace.WriteLine($@"NotifyReceiverOnMessage: {msg}");
            // Callers enqueue on their own threads while workers dequeue on pool threads.
            lock (mReceiverMessages)
            {
                mReceiverMessages.Enqueue(new Message(dlg, msg, n, s1, s2));
            }

            // No state is passed: the worker takes whatever is at the head of the queue, not
            // necessarily this message.
            ThreadPool.QueueUserWorkItem(AsyncNotifyReceiverOnMessage);
        }

        /// <summary>
        /// Progress updates bypass the queue, so two updates for one dialog can be delivered in
        /// either order.
        /// </summary>
        public void NotifyReceiverOnUpdateProgress(ICommunicationDialog dlg, string msg, int percDone, RemotingException error)
        {
            ThreadPool.QueueUserWorkItem(AsyncNotifyReceiverOnUpdateProgress,
                                         new Message(dlg, msg, percDone, error));

            // The operation is finished or failed. For example, 100 with no error, or 40 with an
            // error, broadcasts a device-state change to every attendee.
            if (percDone == 100 || error != null)
            {
                NotifyAttendees(NotificationTypes.NotificationDeviceListChanged,
                                null, dlg.Device, DeviceListChangeReason.StateChanged);
            }
        }

        /// <summary>
        /// Reason is set to Added, but AsyncNotifySpies never reads it.
        /// </summary>
        public void NotifySpies(NotificationTypes type, ICommunicationDialog dlg, string msg, int n, string s1, string s2)
        {
            foreach (var att in mAttendeeRepository.Spies)
            {
                ThreadPool.QueueUserWorkItem(
                    AsyncNotifySpies,
                    new NotificationMessage(
                        new Notification(att,
                            type,
                            null,
                            dlg.Device,
                            DeviceListChangeReason.Added),
                        new Message(dlg,
                            msg,
                            n,
                            s1,
                            s2)));
            }
        }

        /// <summary>
        /// There is no dialog here, so the Message carries a null dialog, 0 and empty strings. The
        /// spy worker reads only Msg, N, S1 and S2.
        /// </summary>
        public void NotifySpiesOnPolling(NotificationTypes type, string msg, ICommDevice dev)
        {
            foreach (var att in mAttendeeRepository.Spies)
            {
                ThreadPool.QueueUserWorkItem(
                    AsyncNotifySpies,
                    new NotificationMessage(
                        new Notification(att,
                            type,
                            null,
                            dev,
                            DeviceListChangeReason.Added),
                        new Message(null, msg, 0, "", "")));
            }
        }

        /// <summary>
        /// Types other than the three handled below are silently dropped.
        /// </summary>
        void AsyncNotifySpies(object info)
        {
            var ntm = info as NotificationMessage;
            if (ntm == null)
            {
                return;
            }
            try
            {
                Trace.WriteLine(
                $@"CommServerStub - Notifying SPY {ntm.Notification.Attendee.AttendeeID} on thread {Thread.CurrentThread.ManagedThreadId}");
                switch (ntm.Notification.Type)
                {
                    case NotificationTypes.NotificationCommand:
                        ntm.Notification.Attendee.RemotingAttendee.MessageSent(
                            ntm.Notification.Attendee.AttendeeID,
                            ntm.Notification.Device,
                            ntm.Message.Msg);
                        break;
                    case NotificationTypes.NotificationMessage:
                        ntm.Notification.Attendee.RemotingAttendee.MessageReceived(ntm.Notification.Attendee.AttendeeID,
                            ntm.Notification.Device, ntm.Message.Msg, ntm.Message.N, ntm.Message.S1, ntm.Message.S2);
                        break;
                    case NotificationTypes.NotificationFWUpdateProgress:
                        ntm.Notification.Attendee.RemotingAttendee.FWUpdateProgress(ntm.Notification.Attendee.AttendeeID,
                            ntm.Notification.Device, ntm.Message.Msg,
                            ntm.Message.N, null);
                        break;
                }
            }
            catch (Exception e)
            {
                OnNotificationError(e, ntm.Notification.Attendee, "NotifySpies");
            }
        }

        /// <summary>
        /// Delivers one progress update to the dialog's controller.
        /// </summary>
        void AsyncNotifyReceiverOnUpdateProgress(object info)
        {
            var msg = info as Message;
            if (msg == null)
            {
                return;
            }

            // Locks the same dialog object as the message path, so progress and message callbacks
            // for one dialog do not overlap.
            lock (msg.Dialog)
            {
                // Headless dialogs have no receiver, so the update is dropped.
                if (msg.Dialog.IsHeadless)
                {
                    return;
                }


                try
                {
                    Trace.WriteLine($@"CommServerStub - Notifying RECEIVER {msg.Dialog.Controler}");
                    // The recipient is found by controller id. The device may be null if the
                    // lookup through GetControlledDevice fails.
                    mAttendeeRepository[msg.Dialog.Controler].RemotingAttendee.FWUpdateProgress(msg.Dialog.Controler,
                        GetControlledDevice(msg.Dialog.Controler), msg.Msg,
                        msg.N, msg.Error);
                }
                catch (Exception e)
                {
                    OnNotificationError(e, mAttendeeRepository[msg.Dialog.Controler], "NotifyReceiverOnUpdateProgress");
                }
            }
        }

        /// <summary>
        /// The info argument is unused, because the message comes from the shared queue.
        /// </summary>
        void AsyncNotifyReceiverOnMessage(object info)
        {
            lock (mReceiverNotificationSync)
            {
                Message msg;
                lock (mReceiverMessages)
                {
                    // The queue lock is held only for the dequeue. The enqueue side takes just
                    // this lock, so the nested order cannot conflict with it.
                    msg = mReceiverMessages.Dequeue();
                }

                if (msg == null)
                {
                    return;
                }

                lock (msg.Dialog)
                {
                    // The message has already been dequeued, so for a headless dialog it is
                    // discarded.
                    if (msg.Dialog.IsHeadless)
                    {
                        return;
                    }


                    try
                    {
                        Trace.WriteLine(
                        $@"CommServerStub - Notifying RECEIVER {msg.Dialog.Controler} on thread {Thread.CurrentThread.ManagedThreadId}");
                        mAttendeeRepository[msg.Dialog.Controler].RemotingAttendee.MessageReceived(msg.Dialog.Controler,
                            GetControlledDevice(msg.Dialog.Controler), msg.Msg,
                            msg.N, msg.S1, msg.S2);
                    }
                    catch (Exception e)
                    {
                        OnNotificationError(e, mAttendeeRepository[msg.Dialog.Controler], "NotifyReceiverOnMessage");
                    }
                }
            }
        }

        /// <summary>
        /// Any exception along the lookup chain yields a null device instead of failing the
        /// callback.
        /// </summary>
        ICommDevice GetControlledDevice(string controller)
        {
            try
            {
                return mAttendeeRepository[controller].Dialog.Device;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Does nothing when no handler is subscribed. Handlers run on the pool thread that caught
        /// the error.
        /// </summary>
        void OnNotificationError(Exception error, IAttendee attendee, string errorSource)
        {
            if (NotificationError != null)
            {
                NotificationError(this, new NotificationErrorArgs(error, attendee, errorSource));
            }
        }

        /// <summary>
        /// Dispatches one attendee event to its recipient.
        /// </summary>
        void AsyncNotify(object info)
        {
            var notification = info as Notification;
            if (notification == null)
            {
                return;
            }

            try
            {
                Trace.WriteLine(
                $@"CommServerStub - Notifying {notification.Attendee.AttendeeID} member on thread {Thread.CurrentThread.ManagedThreadId}");

                switch (notification.Type)
                {
                    case NotificationTypes.NotificationJoinIn:
                        notification.Attendee.RemotingAttendee.MemberJoined(
                            notification.Subject.AttendeeID, notification.Subject.HostName);
                        break;
                    case NotificationTypes.NotificationExit:
                        notification.Attendee.RemotingAttendee.MemberExited(
                            notification.Subject.AttendeeID, notification.Subject.HostName);
                        break;
                    case NotificationTypes.NotificationGainedControl:
                        notification.Attendee.RemotingAttendee.ControlGained(
                            notification.Subject.AttendeeID, notification.Subject.HostName, notification.Device);
                        break;
                    case NotificationTypes.NotificationLostControl:
                        notification.Attendee.RemotingAttendee.ControlLost(
                            notification.Subject.AttendeeID, notification.Subject.HostName, notification.Device);
                        break;
                    case NotificationTypes.NotificationDeviceListChanged:
                        // Only this case ignores Subject, which is why the null subject from the
                        // progress broadcast is safe here. The other cases dereference Subject.
                        notification.Attendee.RemotingAttendee.DeviceListChanged(notification.Device, notification.Reason);
                        break;
                }
            }
            catch (Exception e)
            {
                OnNotificationError(e, notification.Attendee, "NotifyAttendees");
            }
        }
    }
}

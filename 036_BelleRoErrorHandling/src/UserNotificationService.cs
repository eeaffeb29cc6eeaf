/*
 * Keeps the application-wide list of user notifications in one static collection guarded by
 * s_lock, exposed through a read-only observable wrapper. A post is handed to AppContext.Invoke,
 * logged at its severity, merged with an earlier entry of the same key, and appended with the
 * merged count. Before each append, rollover removes the oldest Debug and Info entries once the
 * list reaches the threshold, and adds their number to a warning kept at index 0. Acknowledging
 * marks entries and then clears them from the list through AppContext.Invoke.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using BelleRo.Globals;
using BelleRo.StatusOutput;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.ErrorHandling
{
  public static class UserNotificationService
  {
    /// <summary>
    /// Matches _PostNotification so that method can be passed with its arguments to
    /// AppContext.Invoke.
    /// </summary>
    private delegate void PostNotificationDelegate(int facilityId, int messageId, int operationToken,
                                                   NotificationSeverity severity,
                                                   params string[] parameters);

    private const string              _resourceFacilityName = "User Notification Service";
    private const string              _resourcePath         = "BelleRo.ErrorHandling.ErrorMessages";
    public const  int                 RolloverThresholdDefault = 200;
    /// <summary>
    /// Message id of the rollover warning within this service's own facility.
    /// </summary>
    private const int                 RolloverMessageId        = 1000;
    private static readonly IStatusLog s_log                   = StatusOutputManager.GetLoggerByType(typeof(UserNotificationService));
    private static readonly object    s_lock                   = new object();

    private static readonly ResourceMessageLookup                    s_messageLookup = new ResourceMessageLookup(_resourceFacilityName, _resourcePath, Assembly.GetExecutingAssembly());
    /// <summary>
    /// Static initializers run in text order, so s_messageLookup exists before it is registered
    /// here at type initialization.
    /// </summary>
    private static readonly int                                      s_messageFacilityID      = MessageLookupService.RegisterFacility(s_messageLookup);
    private static readonly ObservableCollection<INotification>      s_notifications     = new ObservableCollection<INotification>();
    private static          ReadOnlyObservableCollection<INotification> s_notificationsReadOnly;
    internal static int MessageFacilityId
    {
      get { return s_messageFacilityID; }
    }
    private static          int                                      s_rolloverThreshold = RolloverThresholdDefault;

    /// <summary>
    /// Creates the wrapper once under the lock and returns that same instance afterwards; it
    /// follows later changes to s_notifications.
    /// </summary>
    public static ReadOnlyObservableCollection<INotification>
      Notifications
    {
      get
      {
        lock (s_lock)
        {
          if (s_notificationsReadOnly == null)
          {
            s_notificationsReadOnly = new ReadOnlyObservableCollection<INotification>(s_notifications);
          }
          return s_notificationsReadOnly;
        }
      }
    }

    public static int RolloverThreshold
    {
      get { return s_rolloverThreshold; }
      // Values below 1 are ignored. A lowered threshold is applied at once by running rollover
      // through AppContext.
      set
      {
        if (value >= 1)
        {
          s_rolloverThreshold = value;

          Action checkRolloverAction = _CheckForRollover;
          AppContext.Invoke(checkRolloverAction);
        }
      }
    }

    /// <summary>
    /// Callers only queue the work; the logging and list update happen in _PostNotification when
    /// AppContext.Invoke runs it.
    /// </summary>
    public static void PostNotification(int                 facilityId, int messageId, int operationToken, NotificationSeverity severity,
                                        params string[] parameters)
    {
      PostNotificationDelegate postNotificationDelegate = _PostNotification;
      AppContext.Invoke(postNotificationDelegate, facilityId, messageId, operationToken, severity, parameters);
    }

    private static void _PostNotification(int facilityId, int messageId, int operationToken, NotificationSeverity severity,
                                          params string[] parameters)
    {
      Notification newNotification = Notification.Create(facilityId, messageId, operationToken, severity, parameters);

      // Error and any other severity are logged through ErrorFormat.
      switch (severity)
      {
        case NotificationSeverity.Debug:
          s_log.DebugFormat(CultureInfo.InvariantCulture, "User Notification posted:\n{0}", newNotification.
                                                                                               FormattedMessageWithCount);
          break;
        case NotificationSeverity.Info:
          s_log.InfoFormat(CultureInfo.InvariantCulture, "User Notification posted:\n{0}", newNotification.
                                                                                             FormattedMessageWithCount);
          break;
        case NotificationSeverity.Warning:
          s_log.WarnFormat(CultureInfo.InvariantCulture, "User Notification posted:\n{0}", newNotification.
                                                                                             FormattedMessageWithCount);
          break;
        default:
          s_log.ErrorFormat(CultureInfo.InvariantCulture, "User Notification posted:\n{0}", newNotification.
                                                                                              FormattedMessageWithCount);
          break;
      }

      lock (s_lock)
      {
        Action<Notification> postNotification = delegate(Notification newNotif)
        {
          // Rollover runs before the append. Warnings and errors are never removed, so the list
          // can grow past the threshold when too few Info or Debug entries remain.
          _CheckForRollover();

          // check for match
          Notification matchingNotification = _CheckForMatch(facilityId, messageId, operationToken, severity);

          // If a match was found, increase the count and add it. If a match wasn't found, then it already
          // has a count of 1, so just add it.

          if (matchingNotification != null)
          {
            // The earlier match has been removed from the list, so the new entry takes its place
            // at the end. For example, a third identical post reads a count of 2 and stores 3.
            newNotif.Count = matchingNotification.Count + 1;
          }
          s_notifications.Add(newNotif);
        };
        AppContext.Invoke(postNotification, newNotification);
      }
    }

    private static void _CheckForRollover()
    {
      // Determines whether or not to "rollover" a notification, which means remove a notification when the number of 
      // total notifications exceeds the limits.
      //
      // Only notifications of Debug and Info level will be removed. Warnings and errors will be preserved.

      lock (s_lock)
      {
        if (s_notifications.Count >= s_rolloverThreshold)
        {
          int removedCount = 0;

          int currentIndex = 0;
          // Removes from the front, so the oldest Info and Debug entries go first; the index
          // advances only past kept entries. Example with threshold 3: [Info, Warning, Info,
          // Error] becomes [Warning, Error], stopping at count 2 with removedCount 2.
          while (currentIndex < s_notifications.Count && s_notifications.Count >= s_rolloverThreshold)
          {
            if (_IsRolloverSeverity(s_notifications[currentIndex].Severity))
            {
              s_notifications.RemoveAt(currentIndex);
              removedCount++;
            }
            else
            {
              currentIndex++;
            }
          }

          if (removedCount > 0)
          {
            // If index 0 holds an INotification that is not a Notification, the method returns
            // without recording the removals.
            Notification firstNotification = s_notifications.Count > 0 ? s_notifications[0] as Notification : null;
            if (firstNotification == null && s_notifications.Count > 0)
            {
              return;
            }

            // update the count of the "Rollovers occurred" warning:
            // create it if it isn't the first notification itself...
            if (firstNotification == null || !IsRolloverWarning(firstNotification))
            {
              // A new warning starts at 0 so adding removedCount gives the exact total; token 0 is
              // what IsRolloverWarning expects. In the example above it is inserted and ends with
              // Count 2.
              firstNotification = Notification.Create(MessageFacilityId, RolloverMessageId, 0, NotificationSeverity.Warning);
              firstNotification.Count = 0;
              s_notifications.Insert(0, firstNotification);
            }
            // ...and increment it now.
            firstNotification.Count += removedCount;
          }
        }
      }
    }

    private static bool _IsRolloverSeverity(NotificationSeverity severity)
    {
      return severity == NotificationSeverity.Info || severity == NotificationSeverity.Debug;
    }

    /// <summary>
    /// Scans the whole list and removes matching entries as it goes. Returns the last match cast to
    /// Notification, or null when nothing matched.
    /// </summary>
    private static Notification _CheckForMatch(int facilityId, int messageId, int operationToken, NotificationSeverity severity)
    {
      Notification matchingNotification = null;
      lock (s_lock)
      {
        for (int i = 0; i < s_notifications.Count; i++)
        {
          INotification notification = s_notifications[i];

          if (notification.FacilityId == facilityId &&
              notification.MessageId == messageId &&
              notification.OperationToken == operationToken &&
              notification.Severity == severity)
          {
            matchingNotification = notification as Notification;
            s_notifications.RemoveAt(i);
          }
        }
      }
      return matchingNotification;
    }

    /// <summary>
    /// Empties the list and restores the default threshold; the rollover run by the setter then
    /// finds nothing to remove.
    /// </summary>
    public static void Reset()
    {
      AcknowledgeAll();
      RolloverThreshold = RolloverThresholdDefault;
    }

    /// <summary>
    /// Marks a Notification as acknowledged straight away on the calling thread. Removal from the
    /// list is queued through AppContext.Invoke.
    /// </summary>
    public static void Acknowledge(INotification notification)
    {
      Notification notificationItem = notification as Notification;
      if (notificationItem != null)
      {
        notificationItem.Acknowledge();
      }
      Action<Notification> acknowledgeNotification = delegate(Notification notificationParameter)
      {
        lock (s_lock)
        {
          s_notifications.Remove(notificationParameter);
        }
      };
      AppContext.Invoke(acknowledgeNotification, notification);
    }

    public static void AcknowledgeAll()
    {
      // Marks a copy of the entries taken under the lock. Entries that are not Notification
      // objects are not marked but are still cleared.
      INotification[] snapshot;
      lock (s_lock)
      {
        snapshot = new INotification[s_notifications.Count];
        s_notifications.CopyTo(snapshot, 0);
      }
      foreach (INotification entry in snapshot)
      {
        Notification notification = entry as Notification;
        if (notification != null)
        {
          notification.Acknowledge();
        }
      }
      Action acknowledgeNotification = delegate { lock (s_lock) { s_notifications.Clear(); } };
      AppContext.Invoke(acknowledgeNotification);
    }

    /// <summary>
    /// The rollover warning is recognised only by this fixed key: this service's facility,
    /// RolloverMessageId, token 0 and Warning severity.
    /// </summary>
    internal static bool IsRolloverWarning(INotification notification)
    {
      return notification.FacilityId   == MessageFacilityId &&
             notification.MessageId    == RolloverMessageId &&
             notification.OperationToken == 0 &&
             notification.Severity     == NotificationSeverity.Warning;
    }
  }
}

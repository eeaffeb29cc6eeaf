/*
 * Describes one user-visible notification: its key (facility, message, operation token, severity),
 * time, repeat count, format parameters, resolution texts, acknowledgement state and formatted
 * text, with property-change events for bound views. The contract class requires non-negative ids
 * and count, and non-null strings and sequences. UserNotificationService keeps these objects in
 * its shared list and uses the key fields to merge repeated posts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using BelleRo.Globals;

namespace BelleRo.ErrorHandling
{
  [ContractClass(typeof(INotificationContract))]
  public interface INotification : INotifyPropertyChanged
  {
    int                    FacilityId         { get; }
    int                    MessageId          { get; }
    /// <summary>
    /// UserNotificationService merges posts whose FacilityId, MessageId, OperationToken and
    /// Severity all match; its rollover warning uses token 0.
    /// </summary>
    int                    OperationToken     { get; }
    DateTime               Timestamp          { get; }
    NotificationSeverity   Severity           { get; }
    /// <summary>
    /// UserNotificationService sets this to one more than a matching earlier entry. On the rollover
    /// warning it holds the running total of removed entries instead.
    /// </summary>
    int                    Count              { get; }
    IEnumerable<string>    Parameters         { get; }
    IEnumerable<NotificationMessage> ResolutionStrings  { get; }
    bool                   IsAcknowledged     { get; }
    string                 FormattedMessage   { get; }
    /// <summary>
    /// A separate property from FormattedMessage; UserNotificationService writes this one to the
    /// log when a notification is posted.
    /// </summary>
    string                 FormattedMessageWithCount { get; }
  }

  /// <summary>
  /// Code Contracts attaches these postconditions to each INotification implementation. Severity
  /// and IsAcknowledged carry no postcondition, so any value is allowed.
  /// </summary>
  [ContractClassFor(typeof(INotification))]
  abstract class INotificationContract : INotification
  {
    #region INotification Members

    public int FacilityId
    {
      get
      {
        Contract.Ensures(Contract.Result<int>() >= 0);
        return default(int);
      }
    }

    public int MessageId
    {
      get
      {
        Contract.Ensures(Contract.Result<int>() >= 0);
        return default(int);
      }
    }

    public int OperationToken
    {
      get
      {
        Contract.Ensures(Contract.Result<int>() >= 0);
        return default(int);
      }
    }

    public DateTime Timestamp
    {
       get { Contract.Ensures(Contract.Result<DateTime>() != null);
        return default(DateTime);
      }
    }

    public NotificationSeverity Severity
    {
      get
      {
        return default(NotificationSeverity);
      }
    }

    public int Count
    {
      get
      {
        Contract.Ensures(Contract.Result<int>() >= 0);
        return default(int);
      }
    }

    public IEnumerable<string> Parameters
    {
      get
      {
        Contract.Ensures(Contract.Result<IEnumerable<String>>() != null);
        return default(IEnumerable<String>);
      }
    }

    public IEnumerable<NotificationMessage> ResolutionStrings
    {
      get
      {
        Contract.Ensures(Contract.Result<IEnumerable<NotificationMessage>>() != null);
        return default(IEnumerable<NotificationMessage>);
      }
    }

    public bool IsAcknowledged
    {
      get
      {
        return default(bool);
      }
    }

    public string FormattedMessage
    {
      get
      {
        Contract.Ensures(Contract.Result<string>() != null);
        return default(string);
      }
    }

    public string FormattedMessageWithCount
    {
      get
      {
        Contract.Ensures(Contract.Result<string>() != null);
        return default(string);
      }
    }

    #endregion

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion
  }
}

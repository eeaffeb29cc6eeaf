/*
 * Holds one posted user notification whose ids, severity, token, creation time and parameters are
 * fixed when it is created. Count and IsAcknowledged can change, and each change raises
 * PropertyChanged. No text is stored: each read of FormattedMessage, FormattedMessageWithCount or
 * ResolutionStrings asks MessageLookupService, so the text follows whatever lookup is registered
 * for the facility id at that moment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using BelleRo.Globals;

namespace BelleRo.ErrorHandling
{
  /// <summary>
  /// A posted user notification. Its text comes from the facility's message lookup, formatted
  /// with the parameters; Count and IsAcknowledged change while it is listed.
  /// </summary>
  public class Notification : INotification
  {
    private readonly string[] _parameters;
    /// <summary>
    /// Starts at 1 because the first posting counts itself, and only this assembly can raise it
    /// through the internal setter.
    /// </summary>
    private          int      _count = 1;
    private          bool     _isAcknowledged;

    private Notification(int facilityId, int messageId, int operationToken, NotificationSeverity severity, string[] parameters)
    {
      FacilityId     = facilityId;
      MessageId      = messageId;
      OperationToken = operationToken;
      Severity       = severity;
      Timestamp      = DateTime.Now;
      // A null parameter array becomes empty, so Parameters and the formatting below never see
      // null.
      _parameters    = parameters ?? new string[0];
    }

    public static Notification Create(int facilityId, int messageId, int operationToken, NotificationSeverity severity,
                                      params string[] parameters)
    {
      return new Notification(facilityId, messageId, operationToken, severity, parameters);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public int                  FacilityId     { get; private set; }
    public int                  MessageId      { get; private set; }
    public int                  OperationToken { get; private set; }
    public DateTime             Timestamp      { get; private set; }
    public NotificationSeverity Severity       { get; private set; }

    public int Count
    {
      get { return _count; }
      internal set
      {
        _count = value;
        _RaisePropertyChanged("Count");
        // FormattedMessageWithCount depends on Count, so bindings to it are told to refresh as
        // well.
        _RaisePropertyChanged("FormattedMessageWithCount");
      }
    }

    public IEnumerable<string> Parameters
    {
      get { return _parameters; }
    }

    public IEnumerable<NotificationMessage> ResolutionStrings
    {
      get
      {
        // ToList runs the lookup once per read and makes one NotificationMessage per resolution
        // id, each paired with that id's text from the same facility.
        return MessageLookupService.LookupResolutions(FacilityId, MessageId)
                                   .Select(id => new NotificationMessage(id, MessageLookupService.LookupMessage(FacilityId, id)))
                                   .ToList();
      }
    }

    public bool IsAcknowledged
    {
      get { return _isAcknowledged; }
    }

    /// <summary>
    /// The looked-up text with the parameters put in its {0}, {1}... places. Without a text, the
    /// facility name and message id followed by the parameters, e.g. "Dataset 4011: a.tif".
    /// </summary>
    public string FormattedMessage
    {
      get
      {
        string text = MessageLookupService.LookupMessage(FacilityId, MessageId);
        if (text.Length > 0)
        {
          // string.Format throws FormatException when the text refers to a place beyond the
          // parameters given, e.g. {2} with two parameters.
          return string.Format(CultureInfo.CurrentCulture, text, _parameters);
        }
        IMessageLookup facility = MessageLookupService.GetFacility(FacilityId);
        // For an unknown facility id the id number is shown in place of a name, e.g. "7 4011".
        string source = (facility != null ? facility.FacilityName : FacilityId.ToString(CultureInfo.InvariantCulture)) + " " +
                        MessageId.ToString(CultureInfo.InvariantCulture);
        return _parameters.Length > 0 ? source + ": " + string.Join(", ", _parameters) : source;
      }
    }

    /// <summary>
    /// The formatted message, followed by the count in parentheses once it was posted more than
    /// once.
    /// </summary>
    public string FormattedMessageWithCount
    {
      get
      {
        // With Count 3 and the text "Disk full" this gives "Disk full (3)", while a count of 1
        // adds nothing.
        return Count > 1
                 ? string.Format(CultureInfo.CurrentCulture, "{0} ({1})", FormattedMessage, Count)
                 : FormattedMessage;
      }
    }

    internal void Acknowledge()
    {
      _isAcknowledged = true;
      _RaisePropertyChanged("IsAcknowledged");
    }

    private void _RaisePropertyChanged(string propertyName)
    {
      // The delegate is copied first, so a handler removed on another thread between the check and
      // the call cannot lead to calling null.
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}

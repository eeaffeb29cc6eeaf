using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BelleRo.Globals;

namespace BelleRo.ErrorHandling
{
  /// <summary>
  /// Posts user notifications for one facility, named by the component that owns the helper.
  /// Each post gets its own operation token, so equal posts stay separate entries; a repeating
  /// error always uses token 0, so its repeats merge into one entry with a count.
  /// </summary>
  public class NotificationHelper
  {
    private const  int s_repeatingOperationToken = 0;
    private static int s_lastOperationToken;

    private readonly int _facilityId;

    public NotificationHelper(string facilityName)
    {
      _facilityId = MessageLookupService.RegisterFacility(new NamedFacility(facilityName));
    }

    public int FacilityId
    {
      get { return _facilityId; }
    }

    public void Post(int id, NotificationSeverity severity, params string[] fields)
    {
      UserNotificationService.PostNotification(_facilityId, id, Interlocked.Increment(ref s_lastOperationToken), severity, fields);
    }

    public void Info(int id, params string[] fields)
    {
      Post(id, NotificationSeverity.Info, fields);
    }

    public void Warning(int id, params string[] fields)
    {
      Post(id, NotificationSeverity.Warning, fields);
    }

    public void Error(int id, params string[] fields)
    {
      Post(id, NotificationSeverity.Error, fields);
    }

    public void RepeatingError(int id, params string[] fields)
    {
      UserNotificationService.PostNotification(_facilityId, id, s_repeatingOperationToken, NotificationSeverity.Error, fields);
    }

    /// <summary>
    /// A facility known only by name: it has no message texts, so its notifications show the
    /// name, the message id and the parameters.
    /// </summary>
    private class NamedFacility : IMessageLookup
    {
      private readonly string _facilityName;

      public NamedFacility(string facilityName)
      {
        _facilityName = facilityName;
      }

      public string FacilityName
      {
        get { return _facilityName; }
      }

      public string LookupMessage(int messageId)
      {
        return string.Empty;
      }

      public IEnumerable<int> LookupResolutions(int messageId)
      {
        return Enumerable.Empty<int>();
      }
    }
  }
}

using System.Collections.Generic;
using System.Linq;

namespace BelleRo.ErrorHandling
{
  /// <summary>
  /// Registry of message facilities. Each facility name gets one id, starting at 1, and the id
  /// resolves to the lookup that holds the facility's message texts.
  /// </summary>
  public static class MessageLookupService
  {
    private static readonly object               s_lock       = new object();
    private static readonly List<IMessageLookup> s_facilities = new List<IMessageLookup>();

    /// <summary>
    /// Registers a facility and returns its id. A facility name that is already registered keeps
    /// its first lookup and id.
    /// </summary>
    public static int RegisterFacility(IMessageLookup messageLookup)
    {
      lock (s_lock)
      {
        int index = s_facilities.FindIndex(facility => facility.FacilityName == messageLookup.FacilityName);
        if (index < 0)
        {
          s_facilities.Add(messageLookup);
          index = s_facilities.Count - 1;
        }
        return index + 1;
      }
    }

    /// <summary>
    /// Returns the lookup registered under the id, or null for an unknown id.
    /// </summary>
    public static IMessageLookup GetFacility(int facilityId)
    {
      lock (s_lock)
      {
        return facilityId >= 1 && facilityId <= s_facilities.Count ? s_facilities[facilityId - 1] : null;
      }
    }

    /// <summary>
    /// The message text, or an empty string when the facility or message is unknown.
    /// </summary>
    public static string LookupMessage(int facilityId, int messageId)
    {
      IMessageLookup facility = GetFacility(facilityId);
      return facility != null ? facility.LookupMessage(messageId) : string.Empty;
    }

    /// <summary>
    /// The ids of the messages that describe resolutions of the message; none for an unknown
    /// facility.
    /// </summary>
    public static IEnumerable<int> LookupResolutions(int facilityId, int messageId)
    {
      IMessageLookup facility = GetFacility(facilityId);
      return facility != null ? facility.LookupResolutions(messageId) : Enumerable.Empty<int>();
    }
  }
}

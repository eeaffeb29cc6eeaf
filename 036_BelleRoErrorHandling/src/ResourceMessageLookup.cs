using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace BelleRo.ErrorHandling
{
  /// <summary>
  /// Message texts of one facility, read from an embedded string resource. A message is stored
  /// under its decimal id, e.g. "1000"; its resolutions, if any, under "1000.Resolutions" as a
  /// comma-separated list of message ids.
  /// </summary>
  public class ResourceMessageLookup : IMessageLookup
  {
    private readonly string          _facilityName;
    private readonly ResourceManager _resources;

    public ResourceMessageLookup(string facilityName, string resourcePath, Assembly assembly)
    {
      _facilityName = facilityName;
      _resources    = new ResourceManager(resourcePath, assembly);
    }

    public string FacilityName
    {
      get { return _facilityName; }
    }

    public string LookupMessage(int messageId)
    {
      return _resources.GetString(messageId.ToString(CultureInfo.InvariantCulture)) ?? string.Empty;
    }

    public IEnumerable<int> LookupResolutions(int messageId)
    {
      string resolutions = _resources.GetString(messageId.ToString(CultureInfo.InvariantCulture) + ".Resolutions");
      if (string.IsNullOrEmpty(resolutions))
      {
        return Enumerable.Empty<int>();
      }
      return resolutions.Split(',').Select(id => int.Parse(id, CultureInfo.InvariantCulture)).ToList();
    }
  }
}

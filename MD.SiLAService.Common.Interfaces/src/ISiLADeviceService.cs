using System.ServiceModel;

namespace MD.SiLAService.Common.Interfaces
{
    /// <summary>
    /// Contract of the SiLA device service of older readers; the instrument finder uses it only
    /// as the search key for discovery.
    /// </summary>
    [ServiceContract]
    public interface ISiLADeviceService
    {
    }
}

using System.Collections.Generic;
using GALRARIX.DeviceInterface;

namespace GALRARIX.DeviceDetection
{
    /// <summary>
    /// Device detection interface class.
    /// </summary>
    public interface IDeviceDetector
    {
        /// <summary>
        /// Initiates detection of the connected reader
        /// </summary>
        /// <param name="readers">device readers that auto detection should check against</param>
        /// <returns>Detected readers list.</returns>
		IEnumerable<DetectedDevice> AutoDetect(ICollection<IDeviceModel> readers);
    }	
}

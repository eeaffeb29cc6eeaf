/*
 * Base for the command payloads; it keeps serialized members the contract does not know, so they
 * survive a round trip.
 */
using System.Runtime.Serialization;

namespace GALRARIX.ImagingDeviceInterface
{
  public class CommandParams : IExtensibleDataObject
  {
    private ExtensionDataObject _extensionDataObjectValue;

    public ExtensionDataObject ExtensionData
    {
      get
      {
        return _extensionDataObjectValue;
      }

      set
      {
        _extensionDataObjectValue = value;
      }
    }
  }
}

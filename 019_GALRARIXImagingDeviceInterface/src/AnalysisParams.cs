/*
 * Holds an analysis name plus its settings packed into a single serialized string.
 */
using System.Runtime.Serialization;

namespace GALRARIX.ImagingDeviceInterface
{
  public class AnalysisParams : CommandParams
  {
    [DataMember]
    public string SerializedData
    {
      get;
      set;
    }

    [DataMember]
    public string Name
    {
      get;
      set;
    }
  }
}

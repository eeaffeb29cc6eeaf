/*
 * Identifies an experiment by path and name.
 */
using System.Runtime.Serialization;

namespace GALRARIX.ImagingDeviceInterface
{
  public class NewExperimentParams  : CommandParams
  {
    [DataMember]
    public string ExperimentPath
    {
      get;
      set;
    }
    [DataMember]
    public string ExperimentName
    {
      get;
      set;
    }
    /// <summary>
    /// Both values start non-null, so string operations on an unset instance do not throw.
    /// </summary>
    public NewExperimentParams()
    {
      ExperimentPath = "";
      ExperimentName = "";
    }
  }
}

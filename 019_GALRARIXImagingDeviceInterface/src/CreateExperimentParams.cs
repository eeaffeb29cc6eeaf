/*
 * Describes a new experiment in one request: naming and folder details in ExperimentInfo, plus the
 * acquisition and analysis settings for that same experiment.
 */
using System;
using System.Runtime.Serialization;

namespace GALRARIX.ImagingDeviceInterface
{
  public class ExperimentInfo : CommandParams
  {
    [DataMember]
    public string Name
    {
      get;
      set;
    }
    [DataMember]
    public string Description
    {
      get;
      set;
    }

    [DataMember]
    public string BaseDirectory
    {
      get;
      set;
    }
    [DataMember]
    public string ImagesDirectoryRelative
    {
      get;
      set;
    }
  }

  public class CreateExperimentParams : CommandParams
  {
    [DataMember]
    public ExperimentInfo ExperimentInfo;
    [DataMember]
    public ImageAcquisitionParams AcquisitionInfo;
    [DataMember]
    public AnalysisParams AnalysisInfo
    {
      get;
      set;
    }
   
    /// <summary>
    /// Only ExperimentInfo is created here; AcquisitionInfo and AnalysisInfo stay null until the
    /// caller sets them. BaseDirectory becomes an absolute path to a fixed subfolder of the user's
    /// Personal folder.
    /// </summary>
    public CreateExperimentParams()
    {
      ExperimentInfo = new ExperimentInfo();
    ExperimentInfo.BaseDirectory = System.IO.Path.GetFullPath(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Pellalin Experiments"));
    }
  }
}

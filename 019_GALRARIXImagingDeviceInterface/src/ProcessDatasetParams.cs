/*
 * Groups experiment details, acquisition settings and analysis settings into the one request that
 * ProcessDataset and RequestDatasetImages take.
 */
using System.Runtime.Serialization;

namespace GALRARIX.ImagingDeviceInterface
{
  public class ProcessDatasetParams : CommandParams
  {
    [DataMember]
    public ExperimentInfo ExperimentInfo
    {
      get;
      set;
    }
    [DataMember]
    public AnalysisParams AnalysisInfo
    {
      get;
      set;
    }
    [DataMember]
    public ImageAcquisitionParams AcquisitionInfo
    {
      get;
      set;
    }

        public ProcessDatasetParams()
    {
    }

        /// <summary>
        /// Takes acquisition before analysis, the reverse of the property order; the parameterless
        /// constructor leaves all three null.
        /// </summary>
        public ProcessDatasetParams(ExperimentInfo experimentInfo, ImageAcquisitionParams acquisitionParams, AnalysisParams analysisParams)
    {
      ExperimentInfo = experimentInfo;
      AcquisitionInfo = acquisitionParams;
      AnalysisInfo = analysisParams;
    }
  }
}

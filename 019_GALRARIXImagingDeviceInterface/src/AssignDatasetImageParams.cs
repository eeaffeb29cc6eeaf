/*
 * Bundles one image's bytes with the experiment path, dataset name and index that say where the
 * image belongs.
 */
using System.Runtime.Serialization;

namespace GALRARIX.ImagingDeviceInterface
{
  public class AssignDatasetImageParams : CommandParams
  {
    [DataMember]
    public string ExperimentPath{ set; get; }

    [DataMember]
    public string DatasetName
    {
      set;
      get;
    }

    [DataMember]
    public byte[] Image{ set; get; }

    [DataMember]
    public int ImageIndex
    {
      get;
      set;
    }

    [DataMember]
    public string ImageName{ set; get; }

    protected AssignDatasetImageParams()
    {
    }

    /// <summary>
    /// ImageName is left null here and must be set separately; note the argument order differs from
    /// the property order.
    /// </summary>
    public AssignDatasetImageParams(string experimentPath, string datasetName, int imageIndex, byte[] image)
    {
      ExperimentPath = experimentPath;
      DatasetName = datasetName;
      ImageIndex = imageIndex;
      Image = image;
    }
  }
}

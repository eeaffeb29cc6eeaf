/*
 * Both requests wrap one ImageAcquisitionParams field, which is null until the caller assigns it.
 */
using System.Runtime.Serialization;


namespace GALRARIX.ImagingDeviceInterface
{
  public class RequestImageParams : CommandParams
  {
    [DataMember]
    public ImageAcquisitionParams AcquisitionInfo;
  }

  public class GetDatasetImagesParams : CommandParams
  {
    [DataMember]
    public ImageAcquisitionParams AcquisitionInfo;
  }
}

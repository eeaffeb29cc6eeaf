using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GALRARIX.ImagingDeviceInterface
{
  public class ImageAcquisitionParams : CommandParams
  {
    [DataMember]
    public List<ImageDescription> ImageDescriptionList;
    [DataMember]
    public List<ChannelInfo> Channels;  //information for each channel in the dataset
  }
}

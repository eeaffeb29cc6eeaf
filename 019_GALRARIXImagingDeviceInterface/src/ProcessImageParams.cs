  /*
   * Describes a single image: where it was taken (well and site), which channel and wavelengths,
   * exposure and Z position, and its pixel layout. ImageDescription ties these together by holding
   * a ChannelInfo and a WellSite; WellSite alone does not derive from CommandParams, so it carries
   * no extension data.
   */
  using System.Runtime.Serialization;

  namespace GALRARIX.ImagingDeviceInterface
  {
public class WellSite
{
  public WellSite()
  {
  }


  [DataMember]
  public int WellX{ get; set; }

  [DataMember]
  public int WellY{ get; set; }

  [DataMember]
  public int SiteX{ get; set; }

  [DataMember]
  public int SiteY{ get; set; }

}

public class ChannelInfo : CommandParams
{
  public ChannelInfo()
  {
  }

  [DataMember]
  public string ChannelName{ get; set; }

  [DataMember]
  public double ExcitationWavelength{ get; set; }

  [DataMember]
  public double EmissionWavelength{ get; set; }

  [DataMember]
  public bool IsTransmittedLight{ get; set; }

}

public class ImageDescription : CommandParams
{
  public ImageDescription()
  {
    // New descriptions start with an exposure time of 10 rather than 0; Channel and SiteInfo stay
    // null.
    ExposureTime = 10;
  }


  [DataMember]
  public int ExposureTime{ get; set; }

  [DataMember]
  public double PositionZ{ get; set; }

  [DataMember]
  public ChannelInfo Channel{ get; set; }

  [DataMember]
  public WellSite SiteInfo{ get; set; }

}

public class ImageDimensions : CommandParams
{
  public ImageDimensions()
  {
  }


    [DataMember]
    public int Width { get; set; }

    [DataMember]
    public int Height { get; set; }

    [DataMember]
    public int Depth { get; set; }

    [DataMember]
    public int Stride { get; set; }
}

}

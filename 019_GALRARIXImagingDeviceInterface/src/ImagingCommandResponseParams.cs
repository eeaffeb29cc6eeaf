/*
 * Defines response payloads tagged with a CommandResponseType, plus notification delegates that
 * take a single args object and no sender. The base constructor is protected and takes the tag, so
 * each subclass fixes its own kind: image and dataset results report Data, command outcomes report
 * State. The base also keeps unknown serialized members through ExtensionData.
 */
using System;
using System.Runtime.Serialization;

namespace GALRARIX.ImagingDeviceInterface {
  public enum CommandResponseType
  {
    [EnumMember]
    Data,
    [EnumMember]
    Progress,
    [EnumMember]
    State
  }

  public delegate void ImageResultNotification (ImageResultArgs args);
  public delegate void ExperimentCompeletedEvent(ExperimentCompleted args);
  public delegate void ExperimentDatasetNotificationEvent(ExperimentDatasetArgs args);
  public delegate void RemoteErrorNotificationEvent(RemoteErrorNotificationArgs  args);
  public delegate void RemoteNotificationEvent (RemoteNotificationArgs args);



  public enum CommandState
  {
    [EnumMember]
    Completed,
    [EnumMember]
    Failed
  }

    


  [DataContract]
  public class ImagingCommandResponseParams : IExtensibleDataObject
  {
    [DataMember]
    public CommandResponseType ResponseType{ get; protected set; }
       
    /// <summary>
    /// ResponseType is written only here or by subclasses, so the tag cannot drift from the
    /// concrete type after construction.
    /// </summary>
    protected ImagingCommandResponseParams(CommandResponseType responseType)
      {
       ResponseType = responseType;
      }

    ExtensionDataObject _extensionDataObjectValue;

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

  [DataContract]
  public class ProcessImageParams : ImagingCommandResponseParams
  {
    /// <summary>
    /// Sets the Data tag but leaves Image, ImageInfo and Dimensions null; only derived types can
    /// call it.
    /// </summary>
    protected ProcessImageParams() : base(CommandResponseType.Data)
    {
    }
    public ProcessImageParams(byte[] image, ImageDescription imageDescription, ImageDimensions imageDimensions): base (CommandResponseType.Data)
    {
      Image = image;
      ImageInfo = imageDescription;
      Dimensions = imageDimensions;
    }

    [DataMember]
    public byte[] Image
    {
      get;
      set;
    }

    [DataMember]
    public ImageDescription ImageInfo
    {
      get;
      set;
    }

    [DataMember]
    public ImageDimensions Dimensions
    {
      get;
      set;
    }
  }

  [DataContract]
  public class ImagingCommandStateParams : ImagingCommandResponseParams
  {
    /// <summary>
    /// Example: new ImagingCommandStateParams(CommandState.Failed) yields ResponseType State with
    /// State Failed.
    /// </summary>
    public ImagingCommandStateParams (CommandState commandState): base(CommandResponseType.State)
    {
     State = commandState;
    }


    [DataMember]
    public CommandState State
    {
      get; protected set;
    }
  }
  [DataContract]
  public class ImagingCommandDataParams : ImagingCommandResponseParams
  {
    public ImagingCommandDataParams(): base(CommandResponseType.Data)
    {
    }
  }

  public class DatasetProcessingDataParams : ImagingCommandDataParams
  {
    /// <summary>
    /// Chains through the parameterless ImagingCommandDataParams constructor, so every dataset
    /// result is tagged Data.
    /// </summary>
    public DatasetProcessingDataParams()
    {
    }
    /// <summary>
    /// WellX and WellY are public fields, unlike the other members, and stay 0 until set.
    /// </summary>
    [DataMember]
    public int WellX;

    [DataMember]
    public int WellY;

    [DataMember]
    public string ExperimentID{ get; set; }

    [DataMember]
    public System.Data.DataTable SummaryResults{ get; set; }
  }
}

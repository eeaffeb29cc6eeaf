/*
 * Holds the instrument state enum and the small payloads used to report state, system info and
 * status, pass acquisition or experiment settings, and answer yes/no queries. AcquireImageParams
 * and ExperimentSettingsParams keep their parameterless constructor protected, so outside callers
 * must use the constructor that fills the fields. The boolean answer types start false and are set
 * by whoever fills the reply.
 */
using System.Runtime.Serialization;

namespace GALRARIX.ImagingDeviceInterface
{
  public enum ImagingState
  {
    /// <summary>
    /// Unlisted members count up from Unknown = 0, so ExperimentInProgress is 8 and the explicit
    /// Aborted = 9, BadArgument = 10 and UnexpectedError = 11 follow on with no gap or clash.
    /// </summary>
    [EnumMember]
    Unknown,
    [EnumMember]
    Idle,
    [EnumMember]
    Initializing,
    [EnumMember]
    Busy,
    [EnumMember]
    Stopping,
    [EnumMember]
    Error,
    [EnumMember]
    Timeout,
    [EnumMember]
    Offline,
    [EnumMember]
    ExperimentInProgress,
    // Names the LMB plug-in (075) uses.
    [EnumMember]
    Aborted = 9,
    [EnumMember]
    BadArgument = 10,
    [EnumMember]
    UnexpectedError = 11
  }
  public class ImagingSystemStateParams : CommandParams
  {
    /// <summary>
    /// Parameterless construction reports Idle, not Unknown, which is the enum's zero value.
    /// </summary>
    public ImagingSystemStateParams()
    {
      InstrumentState = ImagingState.Idle;
    }

    public ImagingSystemStateParams(ImagingState type)
    {
      InstrumentState = type;
    }

    [DataMember]
    public ImagingState InstrumentState
    {
      get;
      set;
    }
  }

  public class AcquireImageParams : CommandParams
  {
    protected AcquireImageParams()
    {
    }

    /// <summary>
    /// The only public way to build it; the protected constructor leaves AcquisitionSettings null
    /// and ImageIndex 0.
    /// </summary>
    public AcquireImageParams(string acquisitionSettings, int imageIndex)
    {
      AcquisitionSettings = acquisitionSettings;
      ImageIndex = imageIndex;
    }

    [DataMember]
    public string AcquisitionSettings;

    [DataMember]
    public int ImageIndex;
  }

  public class ExperimentSettingsParams : CommandParams
  {
    protected ExperimentSettingsParams()
    {
    }

    /// <summary>
    /// Arguments map in order: acquisition settings first, analysis settings second.
    /// </summary>
    public ExperimentSettingsParams(string acqSettings, string analysSettings)
    {
      AcquisitionSettings = acqSettings;
      AnalysisSettings = analysSettings;
    }

    [DataMember]
    public string AcquisitionSettings;

    [DataMember]
    public string AnalysisSettings;
  }

  public class ImagingSystemInfo : CommandParams
  {
    public ImagingSystemInfo()
    {
    }

    [DataMember]
    public string ApplicationVersion
    {
      get;
      set;
    }

    [DataMember]
    public string ApplicationName
    {
      get;
      set;
    }
  }

  public class ImagingSystemStatus : CommandParams
  {
    public ImagingSystemStatus()
    {
    }

    [DataMember]
    public string Info
    {
      get;
      set;
    }
  }

  public class NotificationArgsParams : CommandParams
  {
    protected NotificationArgsParams()
    {
    }
  }

  public class ExperimentExistsParams : CommandParams
  {
    public ExperimentExistsParams()
    {
      // Same as the bool default; the reply is false unless the responder sets it.
      _experimentsExists = false;
    }

    [DataMember]
    public bool _experimentsExists
    {
      get;
      set;
    }
  }

  public class DisplayDatasetParams : CommandParams
  {
    public DisplayDatasetParams()
    {
      _DatasetDisplayed = false;
    }

    [DataMember]
    public bool _DatasetDisplayed
    {
      get;
      set;
    }
  }

  public class OpenExperimentParams : CommandParams
  {
    public OpenExperimentParams()
    {
      _ExperimentOpened = false;
    }

    [DataMember]
    public bool _ExperimentOpened
    {
      get;
      set;
    }
  }
}

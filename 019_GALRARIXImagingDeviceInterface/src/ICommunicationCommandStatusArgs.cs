/*
 * Defines the event-argument types that carry motion progress, errors, dataset results, finished
 * experiments and single images to subscribers. Abstract bases and protected constructors limit
 * direct creation to subclasses, while each of the other types wraps one payload given to its
 * constructor.
 */
using System;

using GALRARIX.CommonComponents.ErrorHandling;

namespace GALRARIX.ImagingDeviceInterface 
{

  public abstract class CommunicationCommandStatusArgs : EventArgs
  {
    protected CommunicationCommandStatusArgs()
    {
    }
  }

  public class CommunicationMotionStatusArgs : CommunicationCommandStatusArgs
  {
    public CommunicationMotionStatusArgs(IImageCommand command)
    {
      Command = command;
    }

    /// <summary>
    /// The protected setter lets a subclass swap the command after construction; outside code can
    /// only read it.
    /// </summary>
    public IImageCommand Command{ get; protected set; }
    
  }

  public abstract class CommunicationActionStatusArgs : CommunicationCommandStatusArgs
  {
    protected CommunicationActionStatusArgs()
    {
    }
  }

  public class CommunicationErrorEventArgs : EventArgs
  {
    public CommunicationErrorEventArgs(IComponentError error)
    {
      Error = error;
    }

    /// <summary>
    /// Private setter: the error is fixed once the constructor runs, unlike the protected setters
    /// on the other wrappers.
    /// </summary>
    public IComponentError Error{ get; private set; }
  }


  public class RemoteNotificationArgs : EventArgs
  {
    /// <summary>
    /// Not abstract, yet the protected constructor still means only derived types can create
    /// instances.
    /// </summary>
    protected RemoteNotificationArgs()
    {
    }
  }

  public class RemoteErrorNotificationArgs :EventArgs
  {
    public IComponentError Error{ get; protected set; }

    public RemoteErrorNotificationArgs(IComponentError error)
    {
      Error = error;
    }
  }

  public class ExperimentDatasetArgs :EventArgs
  {
    public DatasetProcessingDataParams Params{ get; protected set; }

    public ExperimentDatasetArgs(DatasetProcessingDataParams param)
    {
      Params = param;
    }
  }

  public class ExperimentCompleted : EventArgs
  {
    public CreateExperimentParams Params { get; protected set; }

    public ExperimentCompleted(CreateExperimentParams param)
    {
      Params = param;
    }
  }

  public class ImageResultArgs : EventArgs
  {
    public ProcessImageParams Params{ get; protected set; }

    public ImageResultArgs(ProcessImageParams imageParams)
    {
      Params = imageParams;
    }
  }


}

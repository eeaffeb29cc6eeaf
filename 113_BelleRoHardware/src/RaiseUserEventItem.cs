/*
 * Queue item whose Execute raises a RaiseUserEvent message carrying its ID and the stored event
 * information.
 */
namespace BelleRo.Hardware
{
  #region Raise User Event Item

  class RaiseUserEventItem : DeviceQueueItem
  {
    readonly object _eventInfo;

    public RaiseUserEventItem(int operationID, object eventInfo)
      : base(operationID)
    {
      _eventInfo = eventInfo;
    }
    
    public override void Execute()
    {
      RaiseDeviceQueueEvent(DeviceQueueMessage.RaiseUserEvent, ID, _eventInfo, null);
    }
  }
  #endregion
}

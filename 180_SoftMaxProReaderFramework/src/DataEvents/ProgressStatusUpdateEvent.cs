/*
 * Relays a status string to a DataReady handler. Generate returns null when the handler is null.
 * Otherwise it returns an event whose Process copies the current Status into a private
 * StatusUpdateData and raises the handler with it.
 */
using SoftMaxPro.ReaderFramework.ReadEvents;
using SoftMaxPro.ReaderInterface.ReadDataTypes;
using System;

namespace SoftMaxPro.ReaderFramework.DataEvents
{
  class ProgressStatusUpdateEvent : IProcessDataEvent
  {
    private readonly IStatusUpdateData _data;
    private readonly EventHandler<ReadEventArgs> _dataReady;

    internal static IProcessDataEvent Generate(IStatusUpdateData data, EventHandler<ReadEventArgs> dataReady)
    {
      return dataReady == null ? null : new ProgressStatusUpdateEvent(data, dataReady);
    }

    private ProgressStatusUpdateEvent(IStatusUpdateData data, EventHandler<ReadEventArgs> dataReady)
    {
      _data = data;
      _dataReady = dataReady;
    }

    public void Process()
    {
      _dataReady(this, new ReadDataEventArgs(new StatusUpdateData(_data.Status)));
    }

    /// <summary>
    /// Holds its own copy of the status, so later changes in the source do not alter what a handler
    /// received.
    /// </summary>
    class StatusUpdateData : IProgressStatusUpdate
    {
      private readonly string _status;

      internal StatusUpdateData(string status)
      {
        _status = status;
      }

      public string Status
      {
        get { return _status; }
      }
    }
  }
}

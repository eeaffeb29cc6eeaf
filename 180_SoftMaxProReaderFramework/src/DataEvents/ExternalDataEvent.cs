/*
 * Delivers acquired external data later. Generate pairs the data with a DataReady handler. Process
 * copies it into a ReadExternalData and invokes the handler with that object wrapped in
 * ReadDataEventArgs, passing this event as sender.
 */
using SoftMaxPro.ReaderFramework.ReadEvents;
using SoftMaxPro.ReaderInterface.ReadDataTypes;
using System;

namespace SoftMaxPro.ReaderFramework.DataEvents
{
  class ExternalDataEvent : IProcessDataEvent
  {
    private readonly IAcquiredExternalData _externalData;
    private readonly EventHandler<ReadEventArgs> _dataReady;

    internal static IProcessDataEvent Generate(IAcquiredExternalData externalData, EventHandler<ReadEventArgs> dataReady)
    {
      // A null handler yields null rather than an event, so callers must check the result before
      // calling Process.
      return dataReady == null ? null : new ExternalDataEvent(externalData, dataReady);
    }

    private ExternalDataEvent(IAcquiredExternalData externalData, EventHandler<ReadEventArgs> dataReady)
    {
      _externalData = externalData;
      _dataReady = dataReady;
    }

    /// <summary>
    /// Runs only from Process, so the data and append flag copied are those current when Process
    /// runs, not when Generate ran.
    /// </summary>
    static IReadExternalData _Convert(IAcquiredExternalData data)
    {
      ReadExternalData readExternalData = new ReadExternalData();
      readExternalData.SetExternalData(data.GetExternalData());
      readExternalData.IsToAppend = data.IsToAppend;
      return readExternalData;
    }

    public void Process()
    {
      var externalData = _Convert(_externalData);
      _dataReady(this, new ReadDataEventArgs(externalData));
    }
  }
}

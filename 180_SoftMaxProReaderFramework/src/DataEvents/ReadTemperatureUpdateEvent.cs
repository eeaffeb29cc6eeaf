/*
 * Relays a temperature reading to a DataReady handler. Generate returns null when the handler is
 * null. Otherwise it returns an event whose Process copies the current Temperature into a private
 * ReadTemperatureUpdateData and raises the handler with it inside ReadDataEventArgs.
 */
using SoftMaxPro.ReaderFramework.ReadEvents;
using SoftMaxPro.ReaderInterface.ReadDataTypes;
using System;

namespace SoftMaxPro.ReaderFramework.DataEvents
{
  class ReadTemperatureUpdateEvent : IProcessDataEvent
  {
    private readonly IReadTemperatureUpdateData _data;
    private readonly EventHandler<ReadEventArgs> _dataReady;

    internal static IProcessDataEvent Generate(IReadTemperatureUpdateData data, EventHandler<ReadEventArgs> dataReady)
    {
      return dataReady == null ? null : new ReadTemperatureUpdateEvent(data, dataReady);
    }

    private ReadTemperatureUpdateEvent(IReadTemperatureUpdateData data, EventHandler<ReadEventArgs> dataReady)
    {
      _data = data;
      _dataReady = dataReady;
    }

    public void Process()
    {
      _dataReady(this, new ReadDataEventArgs(new ReadTemperatureUpdateData(_data.Temperature)));
    }

    class ReadTemperatureUpdateData : IReadTemperatureUpdate
    {
      /// <summary>
      /// The float is copied when Process runs, so handlers see the reading as it stood then,
      /// unaffected by later updates.
      /// </summary>
      private readonly float _temperature;

      internal ReadTemperatureUpdateData(float temperature)
      {
        _temperature = temperature;
      }

      public float Temperature
      {
        get { return _temperature; }
      }
    }
  }
}

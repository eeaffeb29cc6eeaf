/*
 * Picks the event type for acquired data by testing its interfaces in a fixed order. The first
 * match wins, so data implementing several of them is handled as the earliest.
 */
using SoftMaxPro.ReaderInterface.ReadDataTypes;
using System;

namespace SoftMaxPro.ReaderFramework.DataEvents
{
  static class ProcessDataEventFactory
  {
    internal static IProcessDataEvent Generate(IAcquiredData acquiredData, EventHandler<ReadEventArgs> dataReady)
    {
      if (acquiredData is IImagePathData)
        return ImageFileDataEvent.Generate(acquiredData as IImagePathData, dataReady);

      if (acquiredData is IAcquiredExternalData)
        return ExternalDataEvent.Generate(acquiredData as IAcquiredExternalData, dataReady);

      if (acquiredData is IStatusUpdateData)
        return ProgressStatusUpdateEvent.Generate(acquiredData as IStatusUpdateData, dataReady);

      if (acquiredData is IReadTemperatureUpdateData)
        return ReadTemperatureUpdateEvent.Generate(acquiredData as IReadTemperatureUpdateData, dataReady);

      // Unrecognised or null data yields null, and so does a null handler in each branch.
      return null;
    }
  }
}

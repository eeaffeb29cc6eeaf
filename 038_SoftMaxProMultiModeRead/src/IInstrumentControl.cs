/*
 * Declares the contracts the multi-mode read code uses to reach an instrument: finding ports, the
 * object on a port and the model name; reading setup flags such as simulation and bottom read;
 * controlling shaking and automation; and checking for and applying firmware updates.
 */
namespace SoftMaxPro.MultiModeRead
{
  using System;
  using System.Collections.Generic;
  using Apex.Device;
  using SoftMaxPro.ReaderInterface;

  public interface IInstrumentDetector
  {
    IEnumerable<string> GetInstrumentPorts();
    FluoroNG GetObjectOnPort(string communication, int version);
    string GetModelName();
  }

  internal interface InstrumentSettings
  {
    bool IsSimulated { get; }
    string Cartridge { get; }
    bool IsReadFromBottom { get; }
    bool IsSensitivityDefined { get; }
    Apex.Extensibility.Interfaces.MeasureTech CurrentMeasureTech { get; }
  }

  internal interface IMultiModeInstrument
  {
    bool IsShaking();
    void StopShaking();
    bool IsAutomated { get; set; }
  }

  internal interface IInstrumentFirmware : IDisposable
  {
    bool IsUpdateNeeded();
    ReaderStatus UpdateFirmware();
  }
}

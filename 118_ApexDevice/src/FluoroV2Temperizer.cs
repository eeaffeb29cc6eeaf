/*
 * Adds no behaviour of its own and passes the instrument and installed flag straight to
 * FluoroTemperizer.
 */
using Apex.Device;
using Apex.Device.Communication;
using System;

namespace Apex.Device
{
  [Serializable]
  public class FluoroV2Temperizer : FluoroTemperizer
  {
    public FluoroV2Temperizer(Apex.Device.InstrumentBase instr, bool installed) : base(instr, installed)
    {
    }
  }
}

/*
 * Exposes the name and serial number of the measuring unit in use, and the instrument's serial
 * number.
 */
namespace SoftMaxPro.MultiModeRead
{
  internal interface IInstrumentInfo
  {
    string UsedMeasuringUnitName { get; }
    string UsedMeasuringUnitSerialNumber { get; }
    string UsedInstrumentSerialNumber { get; }
  }
}

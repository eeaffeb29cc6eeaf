/*
 * VMax simulator port with its reader model name set to Emax.
 */
using GALRARIX.DeviceInterface;

namespace SoftMaxPro.Readers
{
public class SimulatedEMaxComPort : SimulatedVMaxComPort
{
public SimulatedEMaxComPort()
{
ReaderModel = "Emax";
}
}
}

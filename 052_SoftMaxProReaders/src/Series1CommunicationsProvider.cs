/*
 * Supplies ComPortSeries1 ports, so Series1 readers send commands character by character with echo
 * checks.
 */
using GALRARIX.DeviceInterface;

namespace SoftMaxPro.Readers
{
public class Series1CommunicationsProvider : SMPCommunicationsProvider
{
#region SMPCommunicationsProvider members

protected override Communication CreateComPort(string communicationName)
{
return new ComPortSeries1(communicationName);
}

#endregion
}
}

/*
 * Creates an ICmdConnector for an instrument and its communication-server proxy.
 */
using Apex.Remoting;

namespace Apex.Device.Communication
{
   public interface ICmdConnectorFactory
   {
      ICmdConnector CreateConnector(InstrumentBase instr, ICommServer serverProxy);
   }

}

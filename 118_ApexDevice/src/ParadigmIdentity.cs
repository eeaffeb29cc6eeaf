/*
 * Instrument identity built with fixed family and version values.
 */
using Apex.Remoting;

namespace Apex.Device
{
    public class ParadigmIdentity:InstrumentIdentity
    {
        public ParadigmIdentity():base(InstrumentFamily.Scorpion, InstrumentVersion.Sapphire)
        {
            
        }
    }
}

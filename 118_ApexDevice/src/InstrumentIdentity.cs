/*
 * Pairs an instrument family with a version, both fixed once constructed. The int overload casts
 * the raw numbers without range checks, and IsSame requires both parts to match.
 */
using Apex.Remoting;

namespace Apex.Device
{
    public class InstrumentIdentity
    {
        public InstrumentIdentity(int family, int version)
            : this((InstrumentFamily)family, (InstrumentVersion)version)
        { }

        public InstrumentIdentity(InstrumentFamily family, InstrumentVersion version)
        {
            Family = family;
            Version = version;
        }

        public InstrumentFamily Family { get; private set; }
        public InstrumentVersion Version { get; private set; }

        public bool IsSame(InstrumentFamily family, InstrumentVersion version)
        {
            return Family == family && Version == version;
        }
    }
}

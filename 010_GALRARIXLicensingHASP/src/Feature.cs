namespace GALRARIX.LicensingHASP
{
    /// <summary>
    /// This class provides additional license information about a feature.  This is given to
    /// downstream application components from a 3rd party vendor, as well as to the internal
    /// licensing infrastructure, to actually determine if specific features are enabled.
    /// </summary>
    internal class Feature
    {
        public Feature(bool locked, bool disabled, bool expired, bool usable, LicenseType type = null)
        {
            Usable = usable;
            // A null type becomes a default LicenseType, whose DaysLeft is 0, so IsActive is then
            // false.
            Type = type ?? new LicenseType();
            Expired = expired;
            Disabled = disabled;
            Locked = locked;
        }

        public bool IsActive
        {
            // Locked does not take part; a feature with zero days left is never active, even when
            // it is perpetual.
            get { return Disabled == false && Expired == false && DaysLeft != 0; }
        }

        public bool Locked { get; private set; }
        public bool Disabled { get; private set; }
        public bool Usable { get; private set; }
        public bool Expired { get; private set; }

        public long DaysLeft
        {
            get { return Type.DaysLeft; }
        }

        public LicenseType Type { get; private set; }
    }
}

namespace SoftMaxPro.PlateLibrary
{
    using System.Collections.Generic;
    using System.Globalization;

    public class CompareMicroplateName : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            // Reference or value equality shortcut; without it two equal "STANDARD" names would
            // each claim to sort first.
            if (x == y)
            {
                return 0;
            }

            // Tiers: "STANDARD CLR" names come before other "STANDARD" names, which come before
            // the rest; within a tier, x wins, so order inside a tier is not stable.
            if (x.ToUpperInvariant().Contains("STANDARD CLR"))
            {
                return -1;
            }
            if (y.ToUpperInvariant().Contains("STANDARD CLR"))
            {
                return 1;
            }

            if (x.ToUpperInvariant().Contains("STANDARD"))
            {
                return -1;
            }

            if (y.ToUpperInvariant().Contains("STANDARD"))
            {
                return 1;
            }

            return string.Compare(x, y, true, CultureInfo.CurrentCulture);
        }
    }
}

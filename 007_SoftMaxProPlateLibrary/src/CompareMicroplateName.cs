namespace SoftMaxPro.PlateLibrary
{
    using System.Collections.Generic;
    using System.Globalization;

    public class CompareMicroplateName : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            // Reference or value equality shortcut.
            if (x == y)
            {
                return 0;
            }

            // Tiers: "STANDARD CLR" names come before other "STANDARD" names, which come before
            // the rest; within a tier, names sort case-insensitively.
            if (x.ToUpperInvariant().Contains("STANDARD CLR") && !y.ToUpperInvariant().Contains("STANDARD CLR"))
            {
                return -1;
            }
            if (y.ToUpperInvariant().Contains("STANDARD CLR") && !x.ToUpperInvariant().Contains("STANDARD CLR"))
            {
                return 1;
            }

            if (x.ToUpperInvariant().Contains("STANDARD") && !y.ToUpperInvariant().Contains("STANDARD"))
            {
                return -1;
            }

            if (y.ToUpperInvariant().Contains("STANDARD") && !x.ToUpperInvariant().Contains("STANDARD"))
            {
                return 1;
            }

            return string.Compare(x, y, true, CultureInfo.CurrentCulture);
        }
    }
}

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
            int tier = Tier(x).CompareTo(Tier(y));
            if (tier != 0)
            {
                return tier;
            }

            return string.Compare(x, y, true, CultureInfo.CurrentCulture);
        }

        // 0 for "STANDARD CLR" names, 1 for other "STANDARD" names, 2 for the rest.
        private static int Tier(string name)
        {
            var upper = name.ToUpperInvariant();
            return upper.Contains("STANDARD CLR") ? 0 : upper.Contains("STANDARD") ? 1 : 2;
        }
    }
}

using System;
using System.Collections.Generic;

namespace SoftMaxPro.Utilities
{
    // String comparer to compare two strings using StringComparison Ignore Case.
    public class IgnoreCaseStringComparer : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            // A null x throws here, while the hash method below accepts null.
            return x.Equals(y, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(string obj)
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(obj);
        }
    }
}

/*
 * Two-level dictionary of ReadData keyed by two integers, carrying a wavelength name fixed at
 * construction and exposed read-only.
 */
using System.Collections.Generic;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers
{
    public class WavelengthData : Dictionary<int, Dictionary<int, ReadData>>
    {
        private readonly string mWavelengthName;

        public WavelengthData(string wavelengthName)
        {
            mWavelengthName = wavelengthName;
        }

        public string WavelengthName
        {
            get { return mWavelengthName; }
        }
    }
}

using System.Linq;

namespace SoftMaxPro.ReadersSpecL
{
    /// <summary>
    /// Utility class to store the information from workspace action options (Called Lum Reads)
    /// </summary>
    class ActionNumberAndReads
    {
        /// <summary>
        /// Both values are stored as given; there is no check for negative or zero counts.
        /// </summary>
        public ActionNumberAndReads(int actionNum, int numberOfReads)
        {
            ActionNumber = actionNum;
            NumberOfReads = numberOfReads;
        }

        public int ActionNumber { get; set; }
        public int NumberOfReads { get; set; }
    }
}

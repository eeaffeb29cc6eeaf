/*
 * Serializable request giving integer X and Y coordinates within a numbered image of the
 * acquisition identified by the token id.
 */
using System;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class FindTestAnalysisCellByCoordinates
    {
        public string AcquisitionTokenId { get; set; }
        public int CoordX { get; set; }
        public int CoordY { get; set; }
        public int ImageNumber { get; set; }
    }
}

/*
 * Mutable point with double X, Y and Z; all start at zero.
 */
using System;

namespace BelleRo.Globals
{
    public class ThreeDPoint
    {
        public Double X { get; set; }
        public Double Y { get; set; }
        public Double Z { get; set; }
    }
}

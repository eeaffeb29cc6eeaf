/*
 * Polarization film choices None, Horizontal and Vertical, stored as 0, 1 and 2.
 */
using System;

namespace Apex.Device.Filters
{
   [Serializable]
   public enum PolarizationFilm
   {
      None = 0,
      Horizontal = 1,
      Vertical = 2
   }

}

/*
 * Serializable enum that tells emission (0) filters from excitation (1) filters.
 */
using System;

namespace Apex.Device.Filters
{

   [Serializable]
   public enum FilterType
   {
      Emission = 0,
      Excitation = 1
   }

}

/*
 * Flag values, so Channel1 | Channel2 (3) names both channels.
 */
using System;

namespace Apex.Device.Filters
{
   [Flags]
   [Serializable]
   public enum FilterChannels
   {
      Channel1 = 1,
      Channel2 = 2
   }

}

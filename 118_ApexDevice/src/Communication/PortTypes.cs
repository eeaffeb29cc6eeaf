using System;

namespace Apex.Device.Communication
{
   /// <summary>
   /// Member names are the single parity letters; order gives E = 0, O = 1, N = 2.
   /// </summary>
   [Serializable]
   public enum PortParities
   {
      E, // Even parity
      O, // Odd parity
      N  // No parity
   }

   public enum PortTypes
   {
      SerialCOM = 0,
      USB = 1
   }

}

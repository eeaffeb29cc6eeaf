using System;

namespace Apex.Extensibility.Device {
   
   /// <summary>
   /// Specifies kind of problem with the hardware configuration.
   /// </summary>
   [Flags()]
   public enum ConfigurationProblems {
      /// <summary>
      /// Carrier might not be (correctly) mounted.
      /// </summary>
      WrongCarrierMounting   = 0x00000001,
      /// <summary>
      /// Carrier Serial numbers differ.
      /// </summary>
      DifferentCarrierSN     = 0x00000002,
      /// <summary>
      /// Bandwith mismatch.
      /// </summary>
      DifferentBandwith      = 0x00000004, HasWrongLevel = WrongCarrierMounting | DifferentCarrierSN
   }
}

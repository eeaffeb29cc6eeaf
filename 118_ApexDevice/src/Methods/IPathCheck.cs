using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
   /// <summary>
   /// Path check settings: wavelengths needed, water constant and plate background constant.
   /// </summary>
   public interface IPathCheck
   {
      /// <summary>
      /// Returns a value indicating whether path check [IsPathCheckSupported] exists.
      /// </summary>
      bool SupportPathCheck { get; }

      /// <summary>
      /// Returns a value indicating whether [PathCheck]
      /// </summary>
      MethodParameter PathCheck { get; }

      /// <summary>
      /// Wavelengths that must be measured for the path check.
      /// </summary>
      int[] WLNeededForPathCheck { get; }

      double PathCheckWaterConstant { get; }

      /// <summary>
      /// Returns Path Check for the current methoddefinition
      /// </summary>
      bool IsPathCheckSelected { get; }

      /// <summary>
      /// Returns the plate background constant for container specific
      /// path check
      /// </summary>
      double PlateBackgroundConstant { get; }

   }
}

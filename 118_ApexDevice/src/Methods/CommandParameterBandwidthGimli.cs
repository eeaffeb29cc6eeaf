using System.Globalization;
using Apex.Device.Filters;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
   /// <summary>
   /// Builds the bandwidth part that follows the filter values in a Gimli filter command. Gimli
   /// offers no bandwidth choices: a path read through the monochromator sends 1 (its fixed band),
   /// a path read through a filter, or not used, sends 0 (the filter decides the band).
   /// </summary>
   public static class CommandParameterBandwidthGimli
   {
      /// <summary>
      /// Starts with a space, so it can be appended to the filter values directly: " ex em", e.g.
      /// " 1 0". Luminescence has no excitation and sends the emission code only, and 0 for
      /// unfiltered detection.
      /// </summary>
      public static string GetCommandPartForBandwidth(IAdvancedWavelengthSelector selector, MeasureTech tech, bool unfilteredDetection = false)
      {
         if (MeasFilter.GetTech4Tech(tech) == FilterMeasureTech.Luminescence)
            return string.Format(CultureInfo.InvariantCulture, " {0}", unfilteredDetection ? 0 : BandwidthCode(selector.SelectedEmissionSource));
         return string.Format(CultureInfo.InvariantCulture, " {0} {1}", BandwidthCode(selector.SelectedExcitationSource), BandwidthCode(selector.SelectedEmissionSource));
      }

      private static int BandwidthCode(WavelengthSource source)
      {
         return source == WavelengthSource.Mono ? 1 : 0;
      }
   }
}

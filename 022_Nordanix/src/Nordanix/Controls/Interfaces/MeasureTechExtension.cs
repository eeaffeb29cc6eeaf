/*
 * Extension predicates that sort MeasureTech values into families with switch patterns; each
 * returns true only for its listed members and false for anything else, including values outside
 * the enum.
 */
using Apex.Extensibility.Interfaces;
using System.Runtime.CompilerServices;

namespace Nordanix.Controls.Interfaces {
   public static class MeasureTechExtension {
      /// <summary>
      /// Only the three time-resolved members count as TRF.
      /// </summary>
      public static bool IsKindOfTrf(this MeasureTech measTech) => measTech switch {
         MeasureTech.TimeResolvedFluorescence or MeasureTech.TimeResolvedFRET or MeasureTech.TimeResolvedFluorescenceDual => true,
         _ => false
      };
      /// <summary>
      /// BioLuminescenceRET is also true in IsKindOf2EmWl, so one technique can belong to several
      /// families.
      /// </summary>
      public static bool IsKindOfLum(this MeasureTech measTech) => measTech switch {
         MeasureTech.Luminescence or MeasureTech.LuminescenceFlash or MeasureTech.LuminescenceGlow or MeasureTech.BioLuminescenceRET => true,
         _ => false
      };
      /// <summary>
      /// FluorescencePolarization and FluorescenceRET are also two-emission techniques below.
      /// </summary>
      public static bool IsKindOfFl(this MeasureTech measTech) => measTech switch {
         MeasureTech.FluorescenceIntensityBottom or MeasureTech.FluorescenceIntensityDual or MeasureTech.FluorescenceIntensityTop or
         MeasureTech.FluorescencePolarization or MeasureTech.FluorescenceRET => true,
         _ => false
      };
      /// <summary>
      /// Single-emission techniques such as FluorescenceIntensityTop return false here.
      /// </summary>
      public static bool IsKindOf2EmWl(this MeasureTech measTech) => measTech switch {
         MeasureTech.BioLuminescenceRET or MeasureTech.FluorescenceIntensityDual or MeasureTech.TimeResolvedFluorescenceDual or
         MeasureTech.TimeResolvedFRET or MeasureTech.FluorescencePolarization or MeasureTech.FluorescenceRET => true,
         _ => false
      };
   }
}

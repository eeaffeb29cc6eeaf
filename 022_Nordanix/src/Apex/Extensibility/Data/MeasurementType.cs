using Apex.Extensibility.Interfaces;

namespace Apex.Extensibility.Data {

   /// <summary>
   /// Measurement-type flags tested against RawDataContainer.MeasType.
   /// </summary>
   public static class MeasurementType
   {
      /// <summary>
      /// Two wavelengths per well.
      /// </summary>
      public const MeasureTypes DualWavelength = MeasureTypes.Bichromatic;
      public const MeasureTypes FI = MeasureTypes.Fluorescence, Lum = MeasureTypes.Lumi;
      /// <summary>
      /// Data of a kinetic cycle phase (the Paradigm plug-in, 086, tests it).
      /// </summary>
      public const MeasureTypes ceCyclePhase = MeasureTypes.CyclePhase;
   }
}

namespace Apex.Device
{
   /// <summary>
   /// Members are ordered, so versions can be compared numerically from P2 = 0.
   /// </summary>
   public enum LmbVersion
   {
      P2 = 0,
      P3, // dual reading likears to access slot1 filters of lmb
      P4,
      P5, // bottom reading discoverable through module type
      // Names the LMB plug-in (075) uses.
      HSFeatureSetLmb = 4,
      NanoFeatureSetLmb = 5,
      VersatileFeatureSetLmb = 6
   }
}

namespace BelleRo.Utilities.Transforms {
   using System;

   /// <summary>
   /// Represents where a searched-for column will be found
   /// </summary>
   [CLSCompliant(true)]
   public enum ColumnSource {
      /// <summary>The normal location where measurements are found</summary>
      Measurement,

      /// <summary>The user-defined input file.</summary>
      Input,

      /// <summary>The measurement extents range specified by the user</summary>
      PlaneInfo,

      /// <summary>The classification results, if classification is applicable</summary>
      Classification,

      /// <summary>The dataset identifier.</summary>
      DatasetId,

      /// <summary>The well identifier.</summary>
      WellId,

      /// <summary>The region identifier.</summary>
      Region,

      /// <summary>The site identifier.</summary>
      Site
   }
}
